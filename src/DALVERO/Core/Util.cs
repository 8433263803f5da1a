using UnityEngine;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    /// <summary>
    /// Small helpers: screen density and resolution, entry lookup from a ref, and casts that give
    /// the default value instead of throwing.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Screen.dpi, or 160 when the device does not report it (0), so dividing by it is always
        /// safe.
        /// </summary>
        public static float dpi
        {
            get { return Screen.dpi > 0f ? Screen.dpi : 160f; }
        }

        /// <summary>
        /// Calls Screen.SetResolution only when the size or the full-screen flag differs from the
        /// current one, so an unchanged mode doesn't reset the display.
        /// </summary>
        public static void SetResolutionSafe(int width_, int height_, bool fullscreen_)
        {
            if (Screen.width != width_ || Screen.height != height_ || Screen.fullScreen != fullscreen_)
                Screen.SetResolution(width_, height_, fullscreen_);
        }

        /// <summary>
        /// The entry the ref points at, from EntryManager.instance (null for an invalid ref).
        /// </summary>
        public static T As<T>(this ManagedEntryRef entryRef_) where T : ManagedEntry
        {
            return EntryManager.instance.Get<T>(entryRef_);
        }

        /// <summary>
        /// obj_ as T, or default(T) when it is null or of another type.
        /// </summary>
        public static T DynamicCast<T>(this object obj_)
        {
            if (obj_ is T)
                return (T)obj_;
            return default(T);
        }

        /// <summary>
        /// Slot index_ as T; a null array, an index out of range or a value of another type give
        /// default(T).
        /// </summary>
        public static T GetIndexAs<T>(this object[] array_, int index_)
        {
            if (array_ == null || index_ < 0 || index_ >= array_.Length)
                return default(T);
            return array_[index_].DynamicCast<T>();
        }

        /// <summary>
        /// Writes value_ into slot index_; a null array or an index out of range is left alone.
        /// </summary>
        public static void SetIndexAs<T>(this object[] array_, T value_, int index_)
        {
            if (array_ == null || index_ < 0 || index_ >= array_.Length)
                return;
            array_[index_] = value_;
        }
    }
}

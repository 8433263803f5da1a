using System;

namespace DALVERO.Core
{
    /// <summary>
    /// Array helpers.
    /// </summary>
    public static class ArrayUtil
    {
        /// <summary>
        /// True when the array holds the value; a null array holds nothing.
        /// </summary>
        public static bool ContainsValue<T>(T[] array_, T value_)
        {
            return array_ != null && Array.IndexOf(array_, value_) >= 0;
        }
    }
}

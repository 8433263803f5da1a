/*
 * Tells whether an array holds a value, using Array.IndexOf.
 */
using System;

namespace DALVERO.Core
{
    public static class ArrayUtil
    {
        public static bool ContainsValue<T>(T[] array_, T value_)
        {
            // A missing value gives -1; a null array throws.
            return Array.IndexOf(array_, value_) >= 0;
        }
    }
}

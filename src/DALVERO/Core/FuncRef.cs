using System;

namespace DALVERO.Core
{
    /// <summary>
    /// Wraps a Func of 3 arguments so it can be called with a packed argument array.
    /// </summary>
    public class FuncRef<T1, T2, T3, TResult>
    {
        private readonly Func<T1, T2, T3, TResult> _func;

        public FuncRef(Func<T1, T2, T3, TResult> func_)
        {
            _func = func_;
        }

        /// <summary>
        /// Slot i of args_ goes to argument i. A null slot, a missing slot or a value of another
        /// type gives that argument its default value.
        /// </summary>
        public TResult Invoke(object[] args_)
        {
            return _func(args_.GetIndexAs<T1>(0), args_.GetIndexAs<T2>(1), args_.GetIndexAs<T3>(2));
        }
    }

    /// <summary>
    /// Wraps a Func of 4 arguments so it can be called with a packed argument array.
    /// </summary>
    public class FuncRef<T1, T2, T3, T4, TResult>
    {
        private readonly Func<T1, T2, T3, T4, TResult> _func;

        public FuncRef(Func<T1, T2, T3, T4, TResult> func_)
        {
            _func = func_;
        }

        /// <summary>
        /// Slot i of args_ goes to argument i. A null slot, a missing slot or a value of another
        /// type gives that argument its default value.
        /// </summary>
        public TResult Invoke(object[] args_)
        {
            return _func(args_.GetIndexAs<T1>(0), args_.GetIndexAs<T2>(1), args_.GetIndexAs<T3>(2), args_.GetIndexAs<T4>(3));
        }
    }

    /// <summary>
    /// Wraps a Func of 5 arguments so it can be called with a packed argument array.
    /// </summary>
    public class FuncRef<T1, T2, T3, T4, T5, TResult>
    {
        private readonly Func<T1, T2, T3, T4, T5, TResult> _func;

        public FuncRef(Func<T1, T2, T3, T4, T5, TResult> func_)
        {
            _func = func_;
        }

        /// <summary>
        /// Slot i of args_ goes to argument i. A null slot, a missing slot or a value of another
        /// type gives that argument its default value.
        /// </summary>
        public TResult Invoke(object[] args_)
        {
            return _func(args_.GetIndexAs<T1>(0), args_.GetIndexAs<T2>(1), args_.GetIndexAs<T3>(2), args_.GetIndexAs<T4>(3), args_.GetIndexAs<T5>(4));
        }
    }

    /// <summary>
    /// Wraps a Func of 6 arguments so it can be called with a packed argument array.
    /// </summary>
    public class FuncRef<T1, T2, T3, T4, T5, T6, TResult>
    {
        private readonly Func<T1, T2, T3, T4, T5, T6, TResult> _func;

        public FuncRef(Func<T1, T2, T3, T4, T5, T6, TResult> func_)
        {
            _func = func_;
        }

        /// <summary>
        /// Slot i of args_ goes to argument i. A null slot, a missing slot or a value of another
        /// type gives that argument its default value.
        /// </summary>
        public TResult Invoke(object[] args_)
        {
            return _func(args_.GetIndexAs<T1>(0), args_.GetIndexAs<T2>(1), args_.GetIndexAs<T3>(2), args_.GetIndexAs<T4>(3), args_.GetIndexAs<T5>(4), args_.GetIndexAs<T6>(5));
        }
    }
}

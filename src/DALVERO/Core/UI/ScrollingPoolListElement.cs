/*
 * Generic list elements carrying one to five typed values in the base class's _rawData field. The
 * one-value form keeps the value itself there; the others keep an object array whose slots Data1
 * to Data5 read and write through GetIndexAs and SetIndexAs. Each typed SetData passes the current
 * _poolObject and the values to a virtual _SetData, whose default packs them and ends in the
 * object-based SetData of the base, so subclasses can override _SetData to act on the pooled
 * object.
 */
using DALVERO.SharedCore;
using UnityEngine;
using DALVERO.Core;
using DALVERO.Core.UI;

namespace DALVERO.Core.UI
{
    /// <summary>
    /// One-value form: the value is handed over unwrapped, not inside an array.
    /// </summary>
    public class ScrollingPoolListElement<POOLOBJ, DAT1> : PoolListElement_ClickableDataElement<POOLOBJ> where POOLOBJ : IClickableDataElement
    {
        /// <summary>
        /// Only forwards to the base; every typed SetData path below ends in this call.
        /// </summary>
        public override void SetData(object data_)
        {
            base.SetData(data_);
        }

        /// <summary>
        /// Reads _rawData as the packed value array. Anything that is not an object array, including
        /// null, yields null.
        /// </summary>
        private object[] _data
        {
            get
            {
                if (_rawData is object[])
                    return (object[])_rawData;
                return null;
            }
            set
            {
                _rawData = value;
            }
        }
        /// <summary>
        /// DAT1 is stored in _rawData as is, the way SetData passes it.
        /// </summary>
        protected DAT1 _data1 { get { return _rawData is DAT1 ? (DAT1)_rawData : default(DAT1); } set { _rawData = value; } }

        public DAT1 Data1 { get { return _data1; } set { _data1 = value; } }

        /// <summary>
        /// Hands over the current _poolObject with the value so an override of _SetData can update
        /// the pooled object as well.
        /// </summary>
        public void SetData(DAT1 data1_)
        {
            _SetData(_poolObject, data1_);
        }

        /// <summary>
        /// The cast to object makes the call bind to SetData(object) rather than recursing into the
        /// typed overload.
        /// </summary>
        protected virtual void _SetData(POOLOBJ obj_, DAT1 data1_)
        {
            SetData((object)data1_);
        }
    }




    /// <summary>
    /// Two-value form: values travel as a two-slot object array, Data1 in slot 0 and Data2 in slot
    /// 1.
    /// </summary>
    public class ScrollingPoolListElement<POOLOBJ, DAT1, DAT2> : PoolListElement_ClickableDataElement<POOLOBJ>, ISetData<DAT1, DAT2> where POOLOBJ : IClickableDataElement
    {
        /// <summary>
        /// Static, so one array exists per closed generic type and is shared by every instance;
        /// each _SetData call overwrites its slots and passes that same array object on.
        /// </summary>
        private static object[] _argArray = new object[2];

        public override void SetData(object data_)
        {
            base.SetData(data_);
        }

        /// <summary>
        /// Gives _rawData as an object array, or null when it holds anything else.
        /// </summary>
        private object[] _data
        {
            get
            {
                if (_rawData is object[])
                    return (object[])_rawData;
                return null;
            }
            set
            {
                _rawData = value;
            }
        }
        /// <summary>
        /// Slot indices here must match the order in which _SetData writes them.
        /// </summary>
        protected DAT1 _data1 { get { return _data.GetIndexAs<DAT1>(0); } set { _data.SetIndexAs<DAT1>(value, 0); } }
        protected DAT2 _data2 { get { return _data.GetIndexAs<DAT2>(1); } set { _data.SetIndexAs<DAT2>(value, 1); } }

        public DAT1 Data1 { get { return _data1; } set { _data1 = value; } }
        public DAT2 Data2 { get { return _data2; } set { _data2 = value; } }

        /// <summary>
        /// Typed entry point; _poolObject is passed along exactly as in the one-value form.
        /// </summary>
        public void SetData(DAT1 data1_, DAT2 data2_)
        {
            _SetData(_poolObject, data1_, data2_);
        }

        /// <summary>
        /// Fills the shared array in parameter order before handing it to the base.
        /// </summary>
        protected virtual void _SetData(POOLOBJ obj_, DAT1 data1_, DAT2 data2_)
        {
            _argArray[0] = data1_;
            _argArray[1] = data2_;
            SetData(_argArray);
        }
    }


    /// <summary>
    /// Three-value form of the same pattern, with slots 0 to 2.
    /// </summary>
    public class ScrollingPoolListElement<POOLOBJ, DAT1, DAT2, DAT3> : PoolListElement_ClickableDataElement<POOLOBJ>, ISetData<DAT1, DAT2, DAT3> where POOLOBJ : IClickableDataElement
    {
        /// <summary>
        /// Shared three-slot array, refilled on every _SetData call.
        /// </summary>
        private static object[] _argArray = new object[3];

        public override void SetData(object data_)
        {
            base.SetData(data_);
        }

        private object[] _data
        {
            get
            {
                if (_rawData is object[])
                    return (object[])_rawData;
                return null;
            }
            set
            {
                _rawData = value;
            }
        }
        /// <summary>
        /// Data1, Data2 and Data3 map to slots 0, 1 and 2, matching _SetData.
        /// </summary>
        protected DAT1 _data1 { get { return _data.GetIndexAs<DAT1>(0); } set { _data.SetIndexAs<DAT1>(value, 0); } }
        protected DAT2 _data2 { get { return _data.GetIndexAs<DAT2>(1); } set { _data.SetIndexAs<DAT2>(value, 1); } }
        protected DAT3 _data3 { get { return _data.GetIndexAs<DAT3>(2); } set { _data.SetIndexAs<DAT3>(value, 2); } }

        public DAT1 Data1 { get { return _data1; } set { _data1 = value; } }
        public DAT2 Data2 { get { return _data2; } set { _data2 = value; } }
        public DAT3 Data3 { get { return _data3; } set { _data3 = value; } }

        public void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_)
        {
            _SetData(_poolObject, data1_, data2_, data3_);
        }

        /// <summary>
        /// Writes all three slots before the single SetData call, so the base receives the array
        /// only once it is fully filled.
        /// </summary>
        protected virtual void _SetData(POOLOBJ obj_, DAT1 data1_, DAT2 data2_, DAT3 data3_)
        {
            _argArray[0] = data1_;
            _argArray[1] = data2_;
            _argArray[2] = data3_;
            SetData(_argArray);
        }
    }

    /// <summary>
    /// Four-value form, slots 0 to 3.
    /// </summary>
    public class ScrollingPoolListElement<POOLOBJ, DAT1, DAT2, DAT3, DAT4> : PoolListElement_ClickableDataElement<POOLOBJ>, ISetData<DAT1, DAT2, DAT3, DAT4> where POOLOBJ : IClickableDataElement
    {
        /// <summary>
        /// Shared four-slot array, one per closed generic type.
        /// </summary>
        private static object[] _argArray = new object[4];

        public override void SetData(object data_)
        {
            base.SetData(data_);
        }

        private object[] _data
        {
            get
            {
                if (_rawData is object[])
                    return (object[])_rawData;
                return null;
            }
            set
            {
                _rawData = value;
            }
        }
        protected DAT1 _data1 { get { return _data.GetIndexAs<DAT1>(0); } set { _data.SetIndexAs<DAT1>(value, 0); } }
        protected DAT2 _data2 { get { return _data.GetIndexAs<DAT2>(1); } set { _data.SetIndexAs<DAT2>(value, 1); } }
        protected DAT3 _data3 { get { return _data.GetIndexAs<DAT3>(2); } set { _data.SetIndexAs<DAT3>(value, 2); } }
        protected DAT4 _data4 { get { return _data.GetIndexAs<DAT4>(3); } set { _data.SetIndexAs<DAT4>(value, 3); } }

        public DAT1 Data1 { get { return _data1; } set { _data1 = value; } }
        public DAT2 Data2 { get { return _data2; } set { _data2 = value; } }
        public DAT3 Data3 { get { return _data3; } set { _data3 = value; } }
        public DAT4 Data4 { get { return _data4; } set { _data4 = value; } }

        public void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_)
        {
            _SetData(_poolObject, data1_, data2_, data3_, data4_);
        }

        /// <summary>
        /// Same packing as the smaller forms, with a fourth slot carrying DAT4.
        /// </summary>
        protected virtual void _SetData(POOLOBJ obj_, DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_)
        {
            _argArray[0] = data1_;
            _argArray[1] = data2_;
            _argArray[2] = data3_;
            _argArray[3] = data4_;
            SetData(_argArray);
        }
    }

    /// <summary>
    /// Five-value form, slots 0 to 4.
    /// </summary>
    public class ScrollingPoolListElement<POOLOBJ, DAT1, DAT2, DAT3, DAT4, DAT5> : PoolListElement_ClickableDataElement<POOLOBJ>, ISetData<DAT1, DAT2, DAT3, DAT4, DAT5> where POOLOBJ : IClickableDataElement
    {
        /// <summary>
        /// Shared five-slot array reused across every instance of this closed type.
        /// </summary>
        private static object[] _argArray = new object[5];

        public override void SetData(object data_)
        {
            base.SetData(data_);
        }

        private object[] _data
        {
            get
            {
                if (_rawData is object[])
                    return (object[])_rawData;
                return null;
            }
            set
            {
                _rawData = value;
            }
        }
        /// <summary>
        /// Slot 4 holds DAT5; all five indices follow the order in which _SetData fills them.
        /// </summary>
        protected DAT1 _data1 { get { return _data.GetIndexAs<DAT1>(0); } set { _data.SetIndexAs<DAT1>(value, 0); } }
        protected DAT2 _data2 { get { return _data.GetIndexAs<DAT2>(1); } set { _data.SetIndexAs<DAT2>(value, 1); } }
        protected DAT3 _data3 { get { return _data.GetIndexAs<DAT3>(2); } set { _data.SetIndexAs<DAT3>(value, 2); } }
        protected DAT4 _data4 { get { return _data.GetIndexAs<DAT4>(3); } set { _data.SetIndexAs<DAT4>(value, 3); } }
        protected DAT5 _data5 { get { return _data.GetIndexAs<DAT5>(4); } set { _data.SetIndexAs<DAT5>(value, 4); } }

        public DAT1 Data1 { get { return _data1; } set { _data1 = value; } }
        public DAT2 Data2 { get { return _data2; } set { _data2 = value; } }
        public DAT3 Data3 { get { return _data3; } set { _data3 = value; } }
        public DAT4 Data4 { get { return _data4; } set { _data4 = value; } }
        public DAT5 Data5 { get { return _data5; } set { _data5 = value; } }

        public void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_, DAT5 data5_)
        {
            _SetData(_poolObject, data1_, data2_, data3_, data4_, data5_);
        }

        /// <summary>
        /// Fills slots 0 to 4 from the five arguments, then forwards the array through
        /// SetData(object).
        /// </summary>
        protected virtual void _SetData(POOLOBJ obj_, DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_, DAT5 data5_)
        {
            _argArray[0] = data1_;
            _argArray[1] = data2_;
            _argArray[2] = data3_;
            _argArray[3] = data4_;
            _argArray[4] = data5_;
            SetData(_argArray);
        }
    }
}

/*
 * Typed layer over PaginatedList that admits only items whose runtime type is assignable to DAT
 * and adapts typed selection callbacks to the base list's object-based events.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Linq.Expressions;

namespace DALVERO.Core.UI
{
    public class PaginatedList<DAT> : PaginatedList
    {
        public PaginatedList() { }

        /// <summary>
        /// Rebuilds the data from scratch: nulls and items of other types are dropped without
        /// error, so three items with one of the wrong type leave two, then Refresh redraws with
        /// the current prefab.
        /// </summary>
        public override void SetData(IEnumerable data_)
        {
            _data.Clear();
            IEnumerator enumerator = data_.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current != null && typeof(DAT).IsAssignableFrom(enumerator.Current.GetType()))
                    _data.Add(enumerator.Current);
            }
            Refresh(_currentElementPrefab);
        }
        public override void InsertData(object data_, int index_)
        {
            if (data_ != null && typeof(DAT).IsAssignableFrom(data_.GetType()))
                base.InsertData(data_, index_);
        }

        /// <summary>
        /// Null callbacks become no-ops so both events can be invoked without checks; each wrapper
        /// converts the object with DynamicCast before calling the typed callback.
        /// </summary>
        public virtual void SetDataSelectedEvents(Action<DAT> dataSelectedEvent_, Action<DAT> dataSelectedEvent_Alt_)
        {
            if (dataSelectedEvent_ == null)
                dataSelectedEvent_ = (DAT ob) => { };
            if (dataSelectedEvent_Alt_ == null)
                dataSelectedEvent_Alt_ = (DAT ob) => { };
            Event_DataSelected = (object ob) => { dataSelectedEvent_(ob.DynamicCast<DAT>()); };
            Event_DataSelected_Alt = (object ob) => { dataSelectedEvent_Alt_(ob.DynamicCast<DAT>()); };
        }
    }
}

namespace DALVERO.Core.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using DALVERO.Core.UI.Internal;

    /// <summary>
    /// A list of data items shown as pooled element objects, one per item, under container. A left
    /// click on an element selects its item, a right click selects it the alternative way.
    /// </summary>
    public abstract class PaginatedList
    {
        /// <summary>Parent of the element objects</summary>
        public Transform container;

        protected List<object> _data = new List<object>();
        protected GameObject _currentElementPrefab;

        protected Action<object> Event_DataSelected;
        protected Action<object> Event_DataSelected_Alt;

        private readonly List<PoolRef> _elements = new List<PoolRef>();

        /// <summary>Replaces the items and refreshes the elements</summary>
        public abstract void SetData(IEnumerable data_);

        /// <summary>Inserts the item before index_ and refreshes the elements</summary>
        public virtual void InsertData(object data_, int index_)
        {
            _data.Insert(index_, data_);
            Refresh(_currentElementPrefab);
        }

        /// <summary>
        /// Despawns the current elements and spawns one instance of elementPrefab_ per item, handing
        /// each its item (IScrollingListObject) and its click events (IClickable). A null prefab
        /// shows nothing.
        /// </summary>
        public virtual void Refresh(GameObject elementPrefab_)
        {
            _currentElementPrefab = elementPrefab_;

            foreach (PoolRef element in _elements) {
                element.Despawn();
            }
            _elements.Clear();

            if (elementPrefab_ == null) {
                return;
            }

            foreach (object item in _data) {
                PoolRef element = PoolObject.Spawn(elementPrefab_, container.position, Quaternion.identity, container);
                _elements.Add(element);

                IScrollingListObject listObject = element.GetPoolObject<IScrollingListObject>();
                if (listObject != null) {
                    listObject.SetData(item);
                }

                IClickable clickable = element.GetPoolObject<IClickable>();
                if (clickable != null) {
                    clickable.SetClickEvent(() => { if (Event_DataSelected != null) Event_DataSelected(item); }, PointerEventData.InputButton.Left);
                    clickable.SetClickEvent(() => { if (Event_DataSelected_Alt != null) Event_DataSelected_Alt(item); }, PointerEventData.InputButton.Right);
                }
            }
        }
    }
}

namespace DALVERO.Core.UI.Internal
{
    using UnityEngine;

    /// <summary>
    /// A list element that keeps its data while it has no object, and shows it on a pooled
    /// instance of prefab taken at Respawn and given back at Despawn.
    /// </summary>
    public class BaseScrollingPoolListElement
    {
        public GameObject prefab;

        protected IScrollingListObject _listObject;
        protected object _rawData;

        private PoolRef _poolRef;

        /// <summary>The object currently showing this element, or null</summary>
        public GameObject GameObject
        {
            get {
                Component component = _listObject as Component;
                return component != null ? component.gameObject : null;
            }
        }

        /// <summary>
        /// Keeps the data (an array is copied, so a caller may reuse its own) and shows it on the
        /// current object, if any.
        /// </summary>
        public virtual void SetData(object data_)
        {
            object[] array = data_ as object[];
            _rawData = array != null ? array.Clone() : data_;
            if (_listObject != null) {
                _listObject.SetData(_rawData);
            }
        }

        /// <summary>
        /// Gives back the current object and takes a new instance of prefab, which gets the kept
        /// data, if any. Without a prefab the element is left without an object.
        /// </summary>
        public virtual void Respawn()
        {
            Despawn();
            if (prefab == null) {
                return;
            }
            _poolRef = PoolObject.Spawn(prefab, Vector3.zero, Quaternion.identity, null);
            _listObject = _poolRef.GetPoolObject<IScrollingListObject>();
            // A reused object drops the click actions of the element that showed on it before.
            UI_ClickableElement clickable = _listObject as UI_ClickableElement;
            if (clickable != null) {
                clickable.ClearClickEvents(false);
            }
            if (_listObject != null && _rawData != null) {
                _listObject.SetData(_rawData);
            }
        }

        /// <summary>Gives the object back to its pool; the data is kept</summary>
        public virtual void Despawn()
        {
            _poolRef.Despawn();
            _poolRef = new PoolRef();
            _listObject = null;
        }
    }
}

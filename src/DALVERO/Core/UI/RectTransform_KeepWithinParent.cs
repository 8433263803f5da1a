/*
 * Keeps a UI element inside its parent's rect every frame, in edit mode too. If the scaled size
 * exceeds the parent on an axis, the element is shrunk to fit and its offset on that axis is
 * zeroed; its anchored position is then clamped so its scaled edges stay within the parent.
 * Nothing happens unless both the element and its parent are RectTransforms.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{
    [ExecuteInEditMode]
    public class RectTransform_KeepWithinParent : MonoBehaviour
    {
        [SerializeField]
        public bool lateUpdateEnabled = true;

        public void Update()
        {
            RectTransform parentRectTransform = transform.parent as RectTransform;
            RectTransform rectTransform = transform as RectTransform;

            if (rectTransform == null || parentRectTransform == null)
                return;

            // Width is divided by localScale.x so that the scaled width equals the parent's, e.g.
            // parent width 300 and scale 2 give width 150.
            if (rectTransform.rect.size.x * rectTransform.localScale.x > parentRectTransform.rect.size.x)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRectTransform.rect.size.x / rectTransform.localScale.x);
                rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);
            }
            if (rectTransform.rect.size.y * rectTransform.localScale.y > parentRectTransform.rect.size.y)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentRectTransform.rect.size.y / rectTransform.localScale.y);
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
            }

            // Bounds treat anchoredPosition as the pivot's offset from the parent's centre: parent
            // width 400, child width 100, scale 1 and pivot 0.5 give max 150 and min -150.
            Vector2 maxPosition = parentRectTransform.rect.size / 2 - Vector2.Scale(Vector2.one - rectTransform.pivot, Vector2.Scale((Vector2)rectTransform.localScale, rectTransform.rect.size));
            Vector2 minPosition = Vector2.Scale(rectTransform.pivot, Vector2.Scale((Vector2)rectTransform.localScale, rectTransform.rect.size)) - parentRectTransform.rect.size / 2;

            //keep within bounds
            if(rectTransform.anchoredPosition.x > maxPosition.x)
            {
                rectTransform.anchoredPosition = new Vector2(maxPosition.x, rectTransform.anchoredPosition.y);
            }
            else if (rectTransform.anchoredPosition.x < minPosition.x)
            {
                rectTransform.anchoredPosition = new Vector2(minPosition.x, rectTransform.anchoredPosition.y);
            }

            if(rectTransform.anchoredPosition.y > maxPosition.y)
            {
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, maxPosition.y);
            }
            else if (rectTransform.anchoredPosition.y < minPosition.y)
            {
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, minPosition.y);
            }
        }

        /// <summary>
        /// Runs a second clamp after all Update calls, catching moves made by other scripts earlier
        /// in the frame.
        /// </summary>
        public void LateUpdate()
        {
            if(lateUpdateEnabled)
                Update();
        }
    }
}

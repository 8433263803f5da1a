// Stand-in for the Dynamic Shadow Projector plugin (DynamicShadowProjector.DrawTargetObject): a component holding the
// object whose shadow it would draw; no drawing.
using UnityEngine;

namespace DynamicShadowProjector
{
    public class DrawTargetObject : MonoBehaviour
    {
        public Transform target;
    }
}

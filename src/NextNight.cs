/*
 * Advances the progression to the next night when Trigger is invoked.
 */
using UnityEngine;

public class NextNight : MonoBehaviour
{
    private void Trigger()
    {
        Progression.instance.AdvanceNight();
    }
}

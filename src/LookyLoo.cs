using UnityEngine;

/// <summary>
/// Something in the house the player can look at and pick: footprints and hiding places move the
/// player, collectibles go to the book, everything else gets a "Trigger" message. Its collider sits
/// on the LookyLoo layer so the touch and gaze rays of PlayerNodeController find it.
/// </summary>
public class LookyLoo : MonoBehaviour {
    public enum LookyLooType {
        FOOT_PRINTS,
        HIDING_PLACE,
        MOVING_THING,
        COLLECTIBLE,
        DOOR,
        LIGHT_SWITCH,
        MONSTER,
        TRIGGERER,
        TYPEWRITER,
    }

    public LookyLooType type;

    // Where FOOT_PRINTS and HIDING_PLACE take the player.
    public PlayerNode target;

    public OutlineBlinger outlineBlinger;

    // The room this loo belongs to, for PlayerNodeController.lookyLooOnlyRoom. Found in the parents
    // when left empty.
    public Room room;

    void Awake() {
        if (outlineBlinger == null) {
            outlineBlinger = GetComponentInChildren<OutlineBlinger>();
        }
        if (room == null) {
            room = GetComponentInParent<Room>();
        }
    }

    /// <summary>
    /// Called by PlayerNodeController when the player picks this loo.
    /// </summary>
    public void Activate() {
        switch (type) {
            case LookyLooType.FOOT_PRINTS:
            case LookyLooType.HIDING_PLACE:
                PlayerNodeController.instance.MoveTo(target);
                break;

            case LookyLooType.COLLECTIBLE:
                Collectible c = GetComponent<Collectible>();
                if (c.collected || c.isWaitingForBook || c.isCollecting) {
                    return;
                }
                // To MagicBook.CollectMe when the book is out, else collected at once.
                c.GiveToBook();
                break;

            default:
                // Room, LightSwitch, Door, Typewriter, NextNight, BackToMain... answer this.
                gameObject.SendMessage("Trigger");
                break;
        }
    }
}

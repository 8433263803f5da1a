/*
 * Rotates a collection book each frame to the active camera's yaw, with a pitch that one of three
 * sources sets in turn: the collectible hand-off timers, the timed manual lift and drop, or an
 * easing back to level. CollectMe queues items, Lift and JustDrop animate from time stamps, and
 * Drop runs a timed capture sequence that ends in a drop. Update also shows the page count and
 * handles the victory timeout.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DALVERO.Core;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;

public class MagicBook : MonoBehaviour {

    private static MagicBook _instance;
    /// <summary>
    /// Found in the scene and cached; if none exists it returns null and searches again on each
    /// access.
    /// </summary>
    public static MagicBook instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<MagicBook>();
            }
            return _instance;
        }
    }

    public string pageName = "page";
    private Text text;

    public AssetManagerRef captureVFX;
    public string bookOpenSound;
    public string bookCloseSound;
    public string bookCollectSound;

    public float pitchForRaised = 45.0f;
    /// <summary>
    /// Target x angle, written by the collection and lift logic and eased to zero in Update.
    /// </summary>
    private float pitch;

    private Collectible collectible;

    private Animator anim;

    private float victoryTime;

    private bool lifting;
    internal float timeToLiftBook = 1.0f;
    /// <summary>
    /// Raise time for a collectible hand-off, separate from the timeToLiftBook used by Lift and
    /// JustDrop.
    /// </summary>
    private float liftingTime = 0.5f;
    private float liftStartTime;

    private bool dropping;
    private float dropStartTime;

    public AssetManagerRef slappyPrefab;
    public float captureFxToSlappyTime = 5.0f;
    public float captureSlappyAnimTime = 5.0f;
    public float captureSlappyToDropTime = 2.0f;

    private bool closing;

    private bool collectedAll; //you win state

    public GameObject completedBookGlow;

    void Awake() {
        text = GetComponentInChildren<Text>();
        anim = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Reset can fire twice here if a lift and a held collectible are both active; pitch and the
    /// timers are left as they are.
    /// </summary>
    public void StartOver() {
        if (lifting) {
            anim.SetTrigger("Reset");
        }
        if (collectible) {
            anim.SetTrigger("Reset");
        }
        collectible = null;
        dropping = false;
        lifting = false;
        closing = false;
        collectedAll = false;
        completedBookGlow.SetActive(false);
    }
	
	void Update () {
        UpdateRotationToFront();
        // The && short-circuits, so the manual lift is not evaluated while a collectible controls
        // the pitch.
        if (!CollectingCollectible() && !UpdateManualBookLift()) {
            //need to rotate back to level
            if (Mathf.Abs(pitch) < 0.1f) {
                pitch = 0.0f;
            } else {
                // Wrap into -180..180 so the lerp takes the short way; for example 350 becomes -10
                // and then rises toward 0.
                if (pitch > 180.0f) {
                    pitch -= 360.0f;
                }
                if (pitch < -180.0f) {
                    pitch += 360.0f;
                }
                pitch = Mathf.Lerp(pitch, 0, Time.deltaTime);
            }
        }
        if (lifting || dropping || collectible != null) {
            text.text = string.Empty;
        } else {
            text.text = CollectionManager.instance.GetNumCollected(pageName).ToString() + "/ " + Progression.instance.GetPagesToWin();
        }

        // Win is called on every victory frame, and the book hides itself once victory has lasted
        // over 10 seconds.
        if (Progression.instance.IsVictory()) {
            victoryTime += Time.deltaTime;
            if (victoryTime > 10.0f) {
                gameObject.SetActive(false);
            }
            Progression.instance.Win();
        } else {
            victoryTime = 0.0f;
        }
        if (CollectionManager.instance.GetNumCollected(pageName) >= Progression.instance.GetPagesToWin()) {
            completedBookGlow.SetActive(true);
        }
    }

    void UpdateRotationToFront() {
        Vector3 cameraEuler = CameraController.instance.activeCamera.transform.rotation.eulerAngles;
        Vector3 parentEuler = CameraController.instance.transform.rotation.eulerAngles;

        // Roll comes from the controller, yaw from the active camera and x from pitch; the slerp
        // covers 3 * deltaTime of the gap per frame, so the book trails the view.
        Vector3 euler = parentEuler;
        euler.y = cameraEuler.y;
        euler.x = pitch;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(euler), 3 * Time.deltaTime);
    }

    /// <summary>
    /// If the held item is still waiting, it is collected to make room; if it is in progress, the
    /// new one collects at once; if nothing is held, the book opens.
    /// </summary>
    public void CollectMe(Collectible c) {
        if (collectible != null && collectible.isWaitingForBook) { //make this the thing on top
            collectible.Collect();
            MasterAudio.PlaySound(bookCollectSound);
            collectionTimer = 0.0f;
        } else if (collectible != null) {
            //queue up some more stuff
            c.Collect();
            MasterAudio.PlaySound(bookCollectSound);
        } else {
            anim.SetTrigger("OpenUp");
            MasterAudio.PlaySound(bookOpenSound);
            openTimer = 0.0f;
            collectionTimer = 0.0f;
        }
        collectible = c;
        closing = false;
    }
    /// <summary>
    /// Returns true while the hand-off controls the pitch, so Update skips leveling out and the
    /// manual lift.
    /// </summary>
    bool CollectingCollectible() {
        if (collectible == null && !closing) {
            return false;
        }
        //fudge
        if (closing) {
            collectionTimer += Time.deltaTime;
            if (collectionTimer > 1.0f) {
                closing = false;
                return false;
            }
            return true;
        }
        // An idle held item closes the book after 3 seconds, and collectionTimer is then reused
        // for a 1 second closing phase.
        if (!collectible.isCollecting && !collectible.isWaitingForBook) {
            collectionTimer += Time.deltaTime;
            if (collectionTimer > 3.0f) {
                collectible = null;
                anim.SetTrigger("Reset");
                MasterAudio.PlaySound(bookCloseSound);
                closing = true;
                collectionTimer = 0.0f;
                return true;
            }
        }
        
        if (collectible.isWaitingForBook) {
            openTimer += Time.deltaTime;
            // openingTime equals liftingTime, so the item goes in just as the raise toward camera
            // pitch minus pitchForRaised finishes.
            if (openTimer > openingTime) {
                collectible.Collect();
                MasterAudio.PlaySound(bookCollectSound);
            } else if (openTimer < liftingTime) {
                Vector3 cameraEuler = CameraController.instance.activeCamera.transform.rotation.eulerAngles;
                pitch = Mathf.Lerp(pitch, cameraEuler.x - pitchForRaised, openTimer / liftingTime);
            }
        }
        // While collecting, the idle timeout stays at zero and pitch locks 45 degrees by default
        // below the camera's x angle.
        if (collectible.isCollecting) {
            collectionTimer  = 0.0f;
            float cameraPitch = CameraController.instance.activeCamera.transform.rotation.eulerAngles.x;
            pitch = cameraPitch - pitchForRaised;
        }
        return true;
    }

    public void Lift() {
        if (lifting) {
            return;
        }
        lifting = true;
        liftStartTime = Time.timeSinceLevelLoad;
        // Resuming from a drop backdates the start: a drop 0.3 seconds in with timeToLiftBook 1
        // has t 0.7, and liftStartTime moves back 0.7, giving lift t 0.7.
        if (dropping) {
            float dt = Time.timeSinceLevelLoad - dropStartTime;
            liftStartTime -= (timeToLiftBook - dt); //go back to correct spot
            dropping = false;
        }
        anim.SetTrigger("OpenForward");
        MasterAudio.PlaySound(bookOpenSound);
    }

    public void Drop() {
        StartCoroutine(DropBookAfterCapture());
    }

    public void JustDrop() {
        if (!lifting) {
            return;
        }
        if (dropping) {
            return;
        }
        dropping = true;
        dropStartTime = Time.timeSinceLevelLoad;
        float dt = Time.timeSinceLevelLoad - liftStartTime;
        // Dropping mid-lift backdates the same way: a lift 0.4 seconds in gives t 0.4,
        // dropStartTime moves back 0.6, and (1 - 0.6) / 1 is also 0.4.
        if (lifting && dt < timeToLiftBook) {
            dropStartTime -= (timeToLiftBook - dt);
        }
        lifting = false;
        anim.SetTrigger("Reset");
        MasterAudio.PlaySound(bookCloseSound);
    }

    /// <summary>
    /// With the defaults, 5 + 5 + 2 = 12 seconds pass from the effect to the drop; both spawns are
    /// parented to the animator.
    /// </summary>
    IEnumerator DropBookAfterCapture() {
        if (captureVFX.IsValid) {
            PoolRef captureRef = PoolObject.Spawn(captureVFX, anim.transform.position, anim.transform.rotation, anim.transform);
            GameObject vfx = captureRef.gameObject;
            vfx.layer = gameObject.layer;
        }

        yield return new WaitForSeconds(captureFxToSlappyTime);

        GameObject slappyHead = null;
        if (slappyPrefab.IsValid) {
            slappyHead = PoolObject.Spawn(slappyPrefab, anim.transform.position, anim.transform.rotation, anim.transform).gameObject;
        }
        CameraController.instance.BloomOut(2.0f, captureSlappyAnimTime, 60.0f);
        yield return new WaitForSeconds(captureSlappyAnimTime);
        if (slappyHead != null) {
            slappyHead.GetComponent<PoolObject>().Despawn();
        }
        yield return new WaitForSeconds(captureSlappyToDropTime);

        // JustDrop does nothing unless the book is lifting, but the victory animation is flagged
        // complete either way.
        JustDrop();
        Progression.instance.victoryAnimationComplete = true;
    }

    /// <summary>
    /// Returns true during a lift or drop, with t running from 0 (camera pitch) to 1 (fully
    /// raised).
    /// </summary>
    bool UpdateManualBookLift() {
        if (!dropping && !lifting) {
            return false;
        }
        float t = 0.0f;
        if (dropping) {
            float dt = Time.timeSinceLevelLoad - dropStartTime;
            t = (timeToLiftBook - dt) / timeToLiftBook;
            if (dt > timeToLiftBook) {
                dropping = false;
            }
        }
        if (lifting) {
            float dt = Time.timeSinceLevelLoad - liftStartTime;
            if (dt >= timeToLiftBook) {
                t = 1.0f;
            } else {
                t = dt / timeToLiftBook;
            }
        }

        float cameraPitch = CameraController.instance.activeCamera.transform.rotation.eulerAngles.x;
        pitch = cameraPitch - pitchForRaised * t;
        return true;
    }

    private float openTimer;
    private float openingTime = 0.5f; // a waiting item goes in once the book has risen (liftingTime)
    private float collectionTimer;
}

/*
 * Drives a dialog panel with a title, a body, indexed buttons and labels, and a house map. The
 * text and button setters ignore null widgets and out-of-range indexes, so Clear can reset
 * everything by passing null. The first instance to wake registers itself as HintManager's dialog.
 * Map markers and the closest-target search both read the current night from Progression. They
 * treat each marker mapping as a collectible page or, when no page is set, as a blue gnome monster
 * scheduled on listed nights.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.Events;

using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;


/// <summary>
/// One map marker: a set colectiblePage decides visibility; otherwise dropMonster and the night
/// numbers in monsterNights do.
/// </summary>
[System.Serializable]
public class MarkerMapping {
    public GameObject markerObject;
    public Collectible colectiblePage;
    public Monster dropMonster;
    public int[] monsterNights;
}

/// <summary>
/// One night's floor map objects, picked from floorMappings by night number.
/// </summary>
[System.Serializable]
public class FloorMapping {
    public GameObject[] activeFloors;
    public GameObject[] inactiveFloors;
}

/// <summary>
/// Result of GetClosestPage: the target's room and the Floor above that room in the hierarchy.
/// </summary>
public class PageNode {
    public Room room;
    public Floor floor;
}

public class ChairDialog : MonoBehaviour {
    [SerializeField]
    private UIText title;

    [SerializeField]
    private UIText body;

    [SerializeField]
    private UnityEngine.UI.Button[] buttons;

    [SerializeField]
    private UIText[] labels;

    [SerializeField]
    private MarkerMapping[] markerMappings;

    [SerializeField]
    private GameObject[] allFloorMaps;

    [SerializeField]
    private FloorMapping[] floorMappings;

    /// <summary>
    /// One instance is reused by every GetClosestPage call, so a PageNode held by a caller changes
    /// on the next call.
    /// </summary>
    private PageNode closestPage = new PageNode();

    private void SetText(UIText uiText, LocalizedStringEntry localizedTextEntry) {
        if (uiText == null) {
            return;
        }

        // A null entry clears the text instead of leaving the old string showing.
        if (localizedTextEntry == null) {
            uiText.text = null;
        }
        else {
            uiText.SetLocalizedText(localizedTextEntry);
        }
    }

    private void SetButtonAction(UnityEngine.UI.Button button, UnityAction action) {
        if (button == null) {
            return;
        }

        // Clearing first means a button only runs the latest action; a null action leaves it with
        // none.
        button.onClick.RemoveAllListeners();

        if (action != null) {
            button.onClick.AddListener(action);
        }
    }

    void Awake() {
        // Later instances leave the shared slot unchanged.
        if (HintManager.chairDialog == null) {
            HintManager.chairDialog = this;
        }
    }

    // Call to clear dialog box
    public void Clear() {
        SetTitle(null);
        SetBody(null);

        for (int i = 0; i < buttons.Length; i++) {
            SetButtonAction(null, i);
        }

        for (int i = 0; i < labels.Length; i++) {
            SetButtonLabel(null, i);
        }
    }

    public void SetTitle(LocalizedStringEntry localizedTextEntry) {
        SetText(title, localizedTextEntry);
    }

    public void SetBody(LocalizedStringEntry localizedTextEntry) {
        SetText(body, localizedTextEntry);
    }

    // index corresponds to button index
    public void SetButtonAction(UnityAction action, int index = 0) {
        if (buttons == null) {
            return;
        }
        if (index < 0) {
            return;
        }
        if (index >= buttons.Length) {
            return;
        }

        SetButtonAction(buttons[index], action);
    }

    // index corresponds to button index
    public void SetButtonLabel(LocalizedStringEntry localizedTextEntry = null, int index = 0) {
        if (labels == null) {
            return;
        }
        if (index < 0) {
            return;
        }
        if (index >= labels.Length) {
            return;
        }

        SetText(labels[index], localizedTextEntry);
    }

    /// <summary>
    /// Hides every marker, then shows those whose page is active tonight and uncollected, or whose
    /// blue gnome is uncaptured and scheduled tonight.
    /// </summary>
    public void UpdateMapMarkers() {
        Night night = Progression.instance.GetNight();

        if (night == null) {
            return;
        }

        for (int i = 0; i < markerMappings.Length; i++) {
            markerMappings[i].markerObject.SetActive(false);
            if (markerMappings[i].colectiblePage != null) {
                Collectible c = markerMappings[i].colectiblePage;
                if (c.activeNights.Contains(night.night) && !c.collected) {
                    markerMappings[i].markerObject.SetActive(true);
                }
            }
            else {
                Monster m = markerMappings[i].dropMonster;
                if (m != null && m.IsBlueGnome() && !night.MonsterCaptured(m) && ArrayUtil.ContainsValue(markerMappings[i].monsterNights, night.night)) {
                    markerMappings[i].markerObject.SetActive(true);
                }
            }
        }

        // Maps change only when tonight has a mapping; e.g. with three mappings, night 3 leaves
        // them as they were.
        if (floorMappings.Length > night.night) {
            FloorMapping floorMapping = floorMappings[night.night];

            for (int i = 0; i < allFloorMaps.Length; i++) {
                allFloorMaps[i].SetActive(false);
            }

            // Both lists end up switched on; every map outside tonight's mapping stays off.
            for (int i = 0; i < floorMapping.inactiveFloors.Length; i++) {
                floorMapping.inactiveFloors[i].SetActive(true);
            }

            for (int i = 0; i < floorMapping.activeFloors.Length; i++) {
                floorMapping.activeFloors[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Scans all markers by squared distance to the player node. The first target on the player's
    /// floor replaces any earlier pick regardless of distance; every other replacement needs a
    /// smaller distance. Returns null when there is no night or nothing qualifies.
    /// </summary>
    public PageNode GetClosestPage(PlayerNode pn) {
        bool foundFloorPage = false;
        bool foundAny = false;
        float dist = float.MaxValue;
        Night night = Progression.instance.GetNight();

        if (night == null) {
            return null;
        }

        for (int i = 0; i < markerMappings.Length; i++) {
            if (markerMappings[i].colectiblePage != null) {
                Collectible c = markerMappings[i].colectiblePage;
                // Pages without a room are skipped, since the result must name a room.
                if (c.activeNights.Contains(night.night) && !c.collected && markerMappings[i].colectiblePage.room != null) {
                    Floor f = markerMappings[i].colectiblePage.room.gameObject.GetComponentInParent<Floor>();
                    if (pn.floor == f) {
                        float d = Vector3.SqrMagnitude(pn.transform.position - markerMappings[i].colectiblePage.transform.position);
                        // E.g. an off-floor page at squared distance 4, then a same-floor one at
                        // 25: the same-floor page wins and dist becomes 25.
                        if (d < dist || !foundFloorPage) {
                            dist = d;
                            closestPage.room = markerMappings[i].colectiblePage.room;
                            closestPage.floor = f;
                            foundAny = true;
                        }

                        foundFloorPage = true;
                    }
                    else {
                        float d = Vector3.SqrMagnitude(pn.transform.position - markerMappings[i].colectiblePage.transform.position);
                        if (d < dist) {
                            dist = d;
                            closestPage.room = markerMappings[i].colectiblePage.room;
                            closestPage.floor = f;
                            foundAny = true;
                        }
                    }
                }
            }
            else {
                Monster m = markerMappings[i].dropMonster;
                // The monster's room comes from its current node, so monsters without one are
                // skipped.
                if (m != null && m.IsBlueGnome() && m.currentNode != null && !night.MonsterCaptured(m) && ArrayUtil.ContainsValue(markerMappings[i].monsterNights, night.night)) {
                    Floor f = m.currentNode.room.gameObject.GetComponentInParent<Floor>();
                    if (pn.floor == f) {
                        float d = Vector3.SqrMagnitude(pn.transform.position - m.transform.position);
                        if (d < dist || !foundFloorPage) {
                            dist = d;
                            closestPage.room = m.currentNode.room;
                            closestPage.floor = f;
                            foundAny = true;
                        }

                        foundFloorPage = true;
                    }
                    else {
                        float d = Vector3.SqrMagnitude(pn.transform.position - m.transform.position);
                        if (d < dist) {
                            dist = d;
                            closestPage.room = m.currentNode.room;
                            closestPage.floor = closestPage.room.gameObject.GetComponentInParent<Floor>();
                            foundAny = true;
                        }
                    }
                }
            }
        }

        // Keeps the shared closestPage, possibly holding data from an earlier call, from being
        // returned when nothing matched.
        if (!foundAny) {
            return null;
        }

        return closestPage;
    }
}

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static GameHost;
using DALVERO.Core.UI;

/// <summary>
/// The hints and the page map: HintManager's spoken hint per room and floor is written on its own
/// line of the chair UI ("Hint"); the page map beside the pause menu (the first ChairDialog to
/// wake, so HintManager's too) shows tonight's floors, lit or greyed, and a marker per page and
/// for the blue gnome.
/// </summary>
public static partial class HouseScene
{
    static partial void BuildHints()
    {
        Transform chair = uiChair.transform;
        Set(hints, "subTitle", Obj("Hint", chair, chair.position).AddComponent<UIText>());
        uiChair.pageMap = pageMap;

        // each marker reads as what it stands for; the base file made them and hid them
        FieldInfo markers = typeof(ChairDialog).GetField("markerMappings", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (MarkerMapping m in (MarkerMapping[])markers.GetValue(pageMap))
            m.markerObject.AddComponent<TextMesh>().text = m.colectiblePage != null ? "page" : "blue gnome";

        // a floor is lit on the map on the nights one of its pages is out, greyed on the others
        Floor[] floors = { ground, upper };
        List<GameObject> all = new List<GameObject>();
        GameObject[] lit = new GameObject[floors.Length], greyed = new GameObject[floors.Length];
        for (int i = 0; i < floors.Length; i++)
        {
            all.Add(lit[i] = Sign(floors[i].name + " map", pageMap.transform, pageMap.transform.position, floors[i].name));
            all.Add(greyed[i] = Sign(floors[i].name + " map (greyed)", pageMap.transform, pageMap.transform.position, floors[i].name + " (nothing tonight)"));
        }
        foreach (GameObject map in all)
            map.SetActive(false);
        FloorMapping[] perNight = new FloorMapping[nights.Length];
        for (int n = 0; n < nights.Length; n++)
        {
            List<GameObject> active = new List<GameObject>(), inactive = new List<GameObject>();
            for (int i = 0; i < floors.Length; i++)
            {
                bool pages = false;
                foreach (Collectible c in collectibles.Values)
                    pages |= c.collectionType == "page" && c.activeNights.Contains(n) && c.room.GetComponentInParent<Floor>() == floors[i];
                if (pages)
                    active.Add(lit[i]);
                else
                    inactive.Add(greyed[i]);
            }
            perNight[n] = new FloorMapping { activeFloors = active.ToArray(), inactiveFloors = inactive.ToArray() };
        }
        Set(pageMap, "allFloorMaps", all.ToArray());
        Set(pageMap, "floorMappings", perNight);
    }
}

using UnityEngine;
using DynamicShadowProjector;

/// <summary>
/// The house scene's monster part: more places for the monsters in the Living Room (a doorway to
/// the kitchen, hiding places, one only the gnome fits), the kitchen's shadow light taken from its
/// lamp, what the player sees of a monster and of its jump scare, and Slappy's shadow projector.
/// </summary>
public static partial class HouseScene
{
    public static DrawTargetObject monsterShadow;

    static partial void BuildMonsters()
    {
        Room living = rooms["Living Room"];
        MonsterNode corner = MNodeNamed("Living Room corner");
        MNode(living, "Kitchen doorway", new Vector3(3, 0, 0), false, corner, MNodeNamed("Kitchen corner"));
        MNode(living, "Living Room curtains", new Vector3(-2.5f, 0, 2), true, corner);
        MNode(living, "Living Room closet", new Vector3(2.5f, 0, -2.5f), true, corner);
        MNode(living, "Under the armchair", new Vector3(-2, 0, 0), true, corner).allowedTypes.Add(Monster.Type.BlueGnome);

        // no projector for the lit kitchen: its shadow falls from the ceiling lamp
        ArtRoom kitchenArt = artHouse.Find("Kitchen").GetComponent<ArtRoom>();
        kitchenArt.monsterShadowProjectorLit = null;
        Obj("Ceiling lamp", kitchenArt.litChild.transform, new Vector3(6, 2.8f, 0)).AddComponent<Light>();

        foreach (Monster m in monsters.Values)
        {
            string name = m.name;
            Sign("Look", m.transform, m.transform.position, name + " is here");
            m.jumpScareCam.singleCamParent.AddComponent<TextMesh>().text = name + " jumps at you!";
            m.jumpScareCam.dualCamParent.AddComponent<TextMesh>().text = name + " jumps at you! (both eyes)";
        }

        // the gnome waits in the Bedroom: picked from the bedside, it is caught (Monster.Trigger)
        Loo(nodes["Bedside"], monsters[Monster.Type.BlueGnome].gameObject, LookyLoo.LookyLooType.MONSTER, null);

        // made after the monsters, so Slappy has registered when it is enabled
        monsterShadow = Obj("Monster shadow", null, Vector3.zero).AddComponent<DrawTargetObject>();
        monsterShadow.gameObject.AddComponent<SetShadowTargetMonster>();
    }
}

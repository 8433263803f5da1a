using System;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using static Play;
using C = NightCondition.NightConditionType;

/// <summary>The monsters' jobs (spawning, death and restart, puppets, room helpers, leaving), through the host.</summary>
public class MonsterTests
{
    private static Monster Slappy { get { return HouseScene.monsters[Monster.Type.Slappy]; } }
    private static MonsterNode MNode(string name) { return HouseScene.monsterNodes[name]; }
    private static Room Room(string name) { return HouseScene.rooms[name]; }

    // A device that has reached every chapter, in chapter n past its intro dialog.
    private static void Chapter(int n, params string[] options)
    {
        Play.Chapter(n, options);
        Do("click Dialog Button");
    }

    private static void Until(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
            EngineHost.Frame();
        Assert.True(done());
    }

    private static bool Sent(string analyticsEvent)
    {
        return Analytics.events.Exists(e => e.Key == analyticsEvent);
    }

    // A condition on Slappy with its settings as name, value pairs.
    private static bool Cond(C type, params object[] settings)
    {
        NightCondition c = new NightCondition { type = type };
        GameHost.Set(c, "monster", Monster.Type.Slappy);
        for (int i = 0; i + 1 < settings.Length; i += 2)
            GameHost.Set(c, (string)settings[i], settings[i + 1]);
        return c.Satisfied(0);
    }

    [Fact]
    public void SpawningAndDanger()
    {
        Chapter(3);
        Assert.False(Cond(C.MONSTER_SPAWNED));
        Assert.True(Cond(C.TIME_SINCE_DESPAWN, "f", 1f));
        Do("wait 44");
        Until(() => Slappy.gameObject.activeSelf); // chapter 3's event: Slappy at 45 s, hunting
        Assert.Same(MNode("Landing corner"), Slappy.currentNode);
        Assert.Contains("Slappy/Look: Slappy is here", Do());
        Assert.True(Cond(C.MONSTER_SPAWNED));
        Assert.True(Cond(C.MONSTER_IN_ROOM, "room", Room("Landing")));
        Assert.False(Cond(C.MONSTER_IN_ROOM, "room", Room("Living Room")));
        Assert.False(Cond(C.MONSTER_PUPPETING));
        Assert.False(Cond(C.TIME_SINCE_DESPAWN, "f", 1f, "not", true));
        Assert.True(Cond(C.MONSTER_SEEN)); // up the stairs, ahead of the sofa
        Do("drag 1280 0");
        Assert.False(Cond(C.MONSTER_SEEN));
        Assert.False(Monster.IsDangerMonsterActiveAndInPlayerRoom());
        Until(() => Monster.IsDangerMonsterActiveAndInPlayerRoom());
        Assert.Same(Room("Living Room"), Slappy.currentNode.room);
    }

    [Fact]
    public void DeathAndRestart()
    {
        Chapter(3);
        Do("tap Footprints to Hall", "wait 3.2", "tap Hall page", "wait 1");
        Collectible loose = HouseScene.collectibles["Kitchen page"];
        Progression.instance.AddLooseCollectible(loose);
        Until(() => State() == Progression.State.JUMP_SCARE); // Slappy comes down the stairs
        string p = Do();
        Assert.Contains("Single cam: Slappy jumps at you!", p);
        Assert.DoesNotContain("Dual cam", p);
        Assert.True(HouseScene.player.IsCaught());
        Assert.True(Sent("Slappy_3") && Sent("PlayerDeaths_3") && !Sent("PlayerDeathsWhileHiding_3"));
        Assert.False(Slappy.gameObject.activeSelf);
        p = Do("wait 2.2");
        Assert.Equal(Progression.State.PLAY, State());
        Assert.Contains("View: at Foot of the stairs", p); // the Hall's safe node
        Assert.Contains("Pages: 1/ 2", p);
        Assert.DoesNotContain("Subtitle", p);
        Assert.DoesNotContain("jumps at you", p);
        Assert.False(loose.gameObject.activeSelf);
        Assert.False(HouseScene.player.IsCaught());

        // what the first restart put away and is used again since is left alone by the next one
        loose.gameObject.SetActive(true);
        Until(() => State() == Progression.State.JUMP_SCARE);
        Do("wait 2.2");
        Assert.Equal(Progression.State.PLAY, State());
        Assert.True(loose.gameObject.activeSelf);

        // hiding behind the sofa when he comes: he gives up and leaves
        Chapter(3);
        Do("drag 1800 0", "tap Hide behind the sofa", "wait 1");
        EngineHost.SetPointer(true, new Vector2(640, 360)); // the finger held down: hiding
        EngineHost.Run(56);
        EngineHost.SetPointer(false, new Vector2(640, 360));
        Assert.Contains("View: at Behind the sofa", Do("wait 0.1"));
        Assert.False(Sent("PlayerDeaths_3"));
        Assert.True(Slappy.timeOfLastDespawn > 50); // came at 45 s, gave up after 5 s in the room
        Assert.True(Cond(C.TIME_SINCE_DESPAWN, "f", 1f));

        // in VR the scare plays on the dual rig, and the chapter goes on at once
        Chapter(3, "--vr", "true");
        Until(() => State() == Progression.State.JUMP_SCARE);
        p = Do();
        Assert.Contains("Dual cam: Slappy jumps at you! (both eyes)", p);
        Assert.DoesNotContain("Single cam", p);
        Assert.Contains("View: at Sofa", Do("wait 2.2"));
        Assert.Equal(Progression.State.PLAY, State());
    }

    [Fact]
    public void DangerReturnsAfterADeath()
    {
        Chapter(3);
        Until(() => State() == Progression.State.JUMP_SCARE);
        Until(() => State() == Progression.State.PLAY);
        float restart = Time.time;
        Until(() => Slappy.gameObject.activeSelf);
        Assert.InRange(Time.time - restart, 44.9f, 45.2f); // the night's clock started again
    }

    [Fact]
    public void Puppeting()
    {
        Chapter(3);
        Do("drag 1800 0", "tap Hide behind the sofa", "wait 1");
        Slappy.Spawn(MNode("Living Room corner"), false);
        Do("wait 1");
        Assert.True(Cond(C.MONSTER_PUPPETING));
        Assert.Equal(Monster.State.IDLE, Slappy.state); // in the player's room, but a puppet
        NightAction walk = new NightAction { obj = MNode("Kitchen doorway").gameObject, s = "Walking" };
        Slappy.PuppetWalk(walk);
        Assert.Equal(Monster.PuppetState.Walking, Slappy.puppetState);
        Until(() => walk.complete);
        Assert.Same(MNode("Kitchen doorway"), Slappy.currentNode);
        Assert.Equal(walk.obj.transform.position, Slappy.transform.position);
        Slappy.AnimRun();
        Assert.Equal(new[] { "Walking", "Run" }, Slappy.GetComponentInChildren<Animator>().triggers);

        EngineHost.SetPointer(true, new Vector2(640, 360)); // hide, then set him free: he waits
        EngineHost.Run(0.5f);
        Slappy.Puppet(false);
        EngineHost.Run(1);
        Assert.Equal(Monster.State.HUNT, Slappy.state);
        GameHost.Set(Slappy, "iTutorialForcePounce", true); // as the tutorial does
        Until(() => State() == Progression.State.JUMP_SCARE);
        Assert.True(Sent("PlayerDeathsWhileHiding_3"));
    }

    [Fact]
    public void RoomAndFloorHelpers()
    {
        Chapter(3); // on the sofa, facing the stairs
        Room living = Room("Living Room");
        Monster.Type s = Monster.Type.Slappy, g = Monster.Type.BlueGnome;
        MonsterNode curtains = MNode("Living Room curtains"), closet = MNode("Living Room closet");
        bool armchair = false; // only the gnome fits under it
        for (int i = 0; i < 30; i++)
        {
            Assert.Contains(living.GetMonsterHidingPlace(s), new[] { curtains, closet });
            Assert.Same(closet, living.GetMonsterHidingPlace(s, curtains));
            Assert.Same(closet, living.GetMonsterHidingPlacePlayerNotFacing(s)); // the curtains are in view
            armchair |= living.GetMonsterHidingPlace(g) == MNode("Under the armchair");
        }
        Assert.True(armchair);
        Assert.Null(Room("Kitchen").GetMonsterHidingPlace(s));
        Assert.Same(MNode("Living Room corner"), living.GetMonsterNonHidingPlaceNearestPlayer(s));
        Assert.Same(MNode("Kitchen doorway"), living.GetMonsterNonHidingPlacePlayerNotFacing(s));
        Assert.Same(MNode("Kitchen doorway"), living.GetNearestLightswitchToNode(s, MNode("Kitchen corner")));
        Assert.Same(MNode("Living Room corner"), living.GetNearestLightswitchToNode(s, MNode("Hall corner")));
        Assert.True(living.IsThereAMonsterLightSwitch());
        Assert.False(Room("Bedroom").IsThereAMonsterLightSwitch());
        Assert.Equal(new Vector3(6, 2.8f, 0), Room("Kitchen").GetNearestMonsterLight(Vector3.zero)); // its lamp
        Assert.Equal(new Vector3(0, 2.5f, 0), living.GetNearestMonsterLight(Vector3.zero)); // its projector
        MNode("Kitchen doorway").transform.position = new Vector3(1f, 0, -1f); // nearer the sofa than the corner now
        Assert.Same(MNode("Kitchen doorway"), living.GetMonsterNonHidingPlaceNearestPlayer(s));

        Floor ground = HouseScene.ground, upper = HouseScene.upper;
        Assert.True(ground.IsFloorAdjacent(upper) && !ground.IsFloorAdjacent(ground));
        Assert.Same(MNode("Hall corner"), ground.GetPortalNode(upper));
        Assert.Same(MNode("Landing corner"), ground.GetExitToFloor(upper));
        Assert.Same(MNode("Hall corner"), upper.GetTeleportNode(MNode("Landing corner")));
        Assert.True(ground.IsPortalNode(MNode("Hall corner")) && !ground.IsPortalNode(MNode("Living Room corner")));
        Assert.Equal(3, ground.NumberOfRooms());
    }

    [Fact]
    public void ShadowAndLeaving()
    {
        Chapter(3);
        Assert.Same(Slappy.transform, HouseScene.monsterShadow.target);
        Do("click Options Button", "click Main Menu");
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
        Assert.Null(Monster.GetMonster(Monster.Type.Slappy));

        Chapter(3);
        Progression.instance.BackToMainMenu();
        Assert.Empty(Monster.MonsterArray); // at once, before the menu loads
        Chapter(5);
        Progression.instance.AdvanceNight();
        Assert.Empty(Monster.MonsterArray);
        Do("wait 0.2");
        Assert.Equal("MainWithChapters", EngineHost.sceneName);
    }
}

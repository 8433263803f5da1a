/*
 * Tests a set of small game components, each in a scene built either by starting the menu through
 * GameHost.Start (Menu) or from bare GameObjects after EngineHost.Reset. Each test advances engine
 * time with EngineHost.Frame or EngineHost.Run and then asserts on what the components left
 * behind: image state, shader globals, colliders, sounds, resource lists. GameHost.Set writes
 * private fields by name before the component runs with them, and Obj builds the object tree.
 * Several tests end by asserting that EngineHost.exceptions is empty, so an exception thrown
 * inside a component during a frame fails the test even when every other assert passes. The tests
 * share static state (ReticleFiller.Fill, Shader globals, MasterAudio.playingSounds), and the
 * assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Small components: in the menu scene where they are, else in a scene of their own.</summary>
public class ComponentTests
{
    /// <summary>
    /// Lets the press helper in ReferenceResourceListButtons find the button's method whether it is
    /// public or private.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    // Sets a private serialized field, as the editor does.
    private static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        // Without a parent the object stays at the scene root; with one its transform is attached
        // so Find paths and child lookups reach it.
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    // The menu on a save folder of its own: touch mode, or VR.
    private static void Menu(bool vr)
    {
        // All Menu calls use the same folder, so a save left by an earlier test would leak into
        // the next one.
        string dir = Path.Combine(Path.GetTempPath(), "componenttests");
        // Deleting the folder first means each menu starts with no saved data.
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        // vr.ToString() passes "True" or "False" as the --vr value.
        GameHost.Start(new[] { "--data", dir, "--vr", vr.ToString() });
    }

    // Seen at that pixel, on the probe plane one unit before the camera.
    private static void AssertUnderFinger(Transform cursor, float x, float y)
    {
        // WorldToScreenPoint gives pixel x and y plus the distance from the camera as z. Comparing
        // against z = 1 therefore also checks that the cursor sits one unit in front, within 0.01
        // overall.
        Assert.True((Camera.main.WorldToScreenPoint(cursor.position) - new Vector3(x, y, 1f)).magnitude < 0.01f);
    }

    [Fact]
    public void ReticleFillerFillsDrawsAndHandsOver()
    {
        Menu(false);
        ReticleFiller filler = Object.FindObjectOfType<ReticleFiller>();
        Image image = filler.transform.Find("Reticle/Cursor").GetComponent<Image>();
        Transform cursor = image.transform;
        // The private fader field is pointed at a Fader placed on the Reticle object.
        GameHost.Set(filler, "fader", cursor.parent.gameObject.AddComponent<Fader>());
        // Turning the object off and on makes the filler start again with that fader in place.
        filler.gameObject.SetActive(false);
        filler.gameObject.SetActive(true);
        Assert.False(image.enabled); // hidden until drawn

        // A fill above 1 reaches the Image as 1, and the colour is applied straight away, before
        // any frame.
        ReticleFiller.Fill = 1.5f;
        ReticleFiller.Color = Color.yellow;
        Assert.Equal(1f, image.fillAmount);
        Assert.Equal(Color.yellow, image.color);
        EngineHost.Frame();
        EngineHost.Frame();
        // The fill holds at 1 for two frames. The third frame takes 1/30 off, giving 1 - 1/30 ≈
        // 0.9667, checked to four decimals.
        Assert.Equal(1f, filler.GetFill()); // held two frames
        EngineHost.Frame();
        Assert.Equal(1f - 1f / 30f, filler.GetFill(), 4);
        // After another 1.1 s the fill is expected to have run down to 0 and the colour to have
        // returned to white.
        EngineHost.Run(1.1f);
        Assert.Equal(0f, image.fillAmount);
        Assert.Equal(Color.white, image.color);
        // Even with decayRate forced to 0, a fill of 0.5 and a red colour set now read back as 0
        // and white after 0.1 s.
        GameHost.Set(filler, "decayRate", 0f);
        ReticleFiller.Fill = 0.5f;
        ReticleFiller.Color = Color.red;
        EngineHost.Run(0.1f);
        Assert.Equal(0f, filler.GetFill());
        Assert.Equal(Color.white, image.color);

        // Pressing the pointer shows the cursor under the finger, partly faded in after one frame.
        EngineHost.SetPointer(true, new Vector2(100f, 100f));
        EngineHost.Frame();
        Assert.True(image.enabled);
        Assert.InRange(image.color.a, 0.01f, 0.99f); // fading in
        AssertUnderFinger(cursor, 100f, 100f);
        // After 0.3 s at the new spot the cursor is fully opaque and has followed the pointer to
        // (1000, 600).
        EngineHost.SetPointer(true, new Vector2(1000f, 600f));
        EngineHost.Run(0.3f);
        Assert.Equal(1f, image.color.a);
        AssertUnderFinger(cursor, 1000f, 600f);
        // Releasing the pointer fades the cursor out and disables its image within 0.4 s.
        EngineHost.SetPointer(false, new Vector2(1000f, 600f));
        EngineHost.Run(0.4f);
        Assert.False(image.enabled); // faded out

        // In VR the pointer position is ignored: a cursor moved off centre is put back at (0, 0,
        // 1) with unit scale after one frame.
        Menu(true);
        filler = Object.FindObjectOfType<ReticleFiller>();
        cursor = filler.transform.Find("Reticle/Cursor");
        cursor.localPosition = new Vector3(0.3f, 0.2f, 1f);
        EngineHost.SetPointer(true, new Vector2(100f, 100f));
        EngineHost.Frame();
        Assert.True(cursor.localPosition == new Vector3(0f, 0f, 1f) && cursor.localScale == Vector3.one); // centred

        // With two fillers, Fill reaches only the newest one. Once Enable(false) deactivates it,
        // Fill goes to the earlier one instead.
        ReticleFiller newer = Object.Instantiate(filler);
        ReticleFiller.Fill = 0.5f;
        Assert.Equal(0.5f, newer.GetFill());
        Assert.Equal(0f, filler.GetFill());
        ReticleFiller.Enable(false);
        Assert.False(newer.gameObject.activeSelf);
        ReticleFiller.Fill = 0.25f;
        Assert.Equal(0.25f, filler.GetFill());
        ReticleFiller.Enable(false); // the last one: Enable(true) brings it back
        ReticleFiller.Enable(true);
        Assert.True(filler.gameObject.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void BlingersSetTheGlobalsAndPulseTheOutline()
    {
        EngineHost.Reset();
        Palette palette = Obj("Palette").AddComponent<Palette>();
        // The pulse speeds bound the sweep, and door1 and door2 are the two ends of the door
        // outline colour.
        GameHost.Set(palette, "minPulseSpeed", 1f);
        GameHost.Set(palette, "maxPulseSpeed", 2f);
        GameHost.Set(palette, "door1", Color.red);
        GameHost.Set(palette, "door2", Color.blue);
        GameObject simple = Obj("Blinger");
        simple.AddComponent<SimpleBlinger>();
        // After 1.5 s the bling alpha is 1 with a zero offset. The pulse is Sin(3) ≈ 0.141,
        // checked to three decimals.
        EngineHost.Run(1.5f); // 1.5 % 2: halfway through the sweep
        Assert.Equal(1f, Shader.GetGlobalFloat("_GlobalBlingAlpha"), 3);
        // Vector4 == allows a tiny tolerance, so a near-zero offset also passes.
        Assert.True(Shader.GetGlobalVector("_GlobalBlingOffset") == new Vector4(0f, 0f, 0f, 0f));
        Assert.Equal(Mathf.Sin(3f), Shader.GetGlobalFloat("_GlobalHighlightPulse"), 3);

        // The simple blinger is removed so that, from here on, only the outline blinger drives the
        // globals.
        Object.Destroy(simple);
        LookyLoo loo = Obj("Door").AddComponent<LookyLoo>();
        loo.type = LookyLoo.LookyLooType.DOOR;
        Renderer outline = loo.gameObject.AddComponent<Renderer>();
        loo.gameObject.AddComponent<OutlineBlinger>();
        PlayerNode node = Obj("Node").AddComponent<PlayerNode>();
        node.lookyLoos.Add(loo);
        // The door becomes pickable by being listed on the controller's current node.
        Obj("Nodes").AddComponent<PlayerNodeController>().currentNode = node;
        // At 2 s in total the alpha drops to 0. The outline is expected to be red blended toward
        // blue by (Sin(4) + 1) / 2 ≈ (-0.757 + 1) / 2 ≈ 0.122.
        EngineHost.Run(0.5f); // 2 % 2 is below the min: no bling
        Assert.Equal(0f, Shader.GetGlobalFloat("_GlobalBlingAlpha"), 3);
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        outline.GetPropertyBlock(block);
        Assert.True(block.GetColor("_OutlineColor") == Color.Lerp(Color.red, Color.blue, (Mathf.Sin(4f) + 1f) / 2f));

        PlayerNodeController.instance.currentNode = null; // the loo can't be picked
        EngineHost.Frame();
        outline.GetPropertyBlock(block);
        // Once the door can no longer be picked, the outline colour is cleared to fully
        // transparent after a frame.
        Assert.Equal(Color.clear, block.GetColor("_OutlineColor"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void PaletteColoursDefaultsAndOneInstance()
    {
        EngineHost.Reset();
        // With no Palette in the scene, these static getters return fallbacks: white for
        // footprints, green for an unknown type such as 99, and a line width of 1.
        Assert.Equal(Color.white, Palette.GetLookyLooColor1(LookyLoo.LookyLooType.FOOT_PRINTS));
        Assert.Equal(Color.green, Palette.GetLookyLooColor1((LookyLoo.LookyLooType)99));
        Assert.Equal(1f, Palette.BoundsLineWidth2);

        // Once a Palette exists, the same getters return its colours and widths instead.
        Palette first = Obj("Palette").AddComponent<Palette>();
        Assert.Equal(Color.yellow, Palette.GetLookyLooColor1(LookyLoo.LookyLooType.FOOT_PRINTS));
        Assert.Equal(Color.red, Palette.GetLookyLooColor2(LookyLoo.LookyLooType.FOOT_PRINTS, true));
        Assert.Equal(Color.green, Palette.GetLookyLooColor2(LookyLoo.LookyLooType.TYPEWRITER));
        Assert.Equal(new Color(0f, 0f, 1f, 0.25f), Palette.BoundsLineColor1);
        Assert.Equal(6f, Palette.BoundsLineWidth2);

        GameObject second = Obj("Palette 2");
        second.AddComponent<Palette>();
        // A second Palette is destroyed by the next frame while the first survives. The == null
        // checks use Unity's object comparison, which treats a destroyed object as null.
        EngineHost.Frame();
        Assert.True(second == null);
        Assert.True(first != null);
    }

    private static Renderer Scroller(bool u, bool v)
    {
        GameObject go = Obj("Scroller");
        Renderer renderer = go.AddComponent<Renderer>();
        Texture_scrolling_Script scroll = go.AddComponent<Texture_scrolling_Script>();
        scroll.u = u;
        scroll.v = v;
        // Scrolling starts only after this 0.5 s delay.
        scroll.delay = 0.5f;
        return renderer;
    }

    [Fact]
    public void TextureScrollsAfterItsDelayAndWraps()
    {
        EngineHost.Reset();
        Renderer u = Scroller(true, false), v = Scroller(false, true), uv = Scroller(true, true);
        // The scroll offset is read from the _MainTex slot of the renderer's material.
        Func<Renderer, Vector2> offset = r => r.material.GetTextureOffset("_MainTex");
        // At 0.4 s the delay has not yet run out, so the offset is still zero.
        EngineHost.Run(0.4f);
        Assert.True(offset(uv) == Vector2.zero);
        // Total time is 1.5 s, so (1.5 - 0.5) × 0.5 = 0.5 on each axis the scroller is set to
        // move.
        EngineHost.Run(1.1f); // (1.5 - 0.5) * 0.5
        Assert.True(offset(u) == new Vector2(0.5f, 0f) && offset(v) == new Vector2(0f, 0.5f) && offset(uv) == new Vector2(0.5f, 0.5f));
        // Total time is now 2.7 s, giving (2.7 - 0.5) × 0.5 = 1.1, which wraps to 0.1, checked to
        // four decimals.
        EngineHost.Run(1.2f); // 1.1 wraps to 0.1
        Assert.Equal(0.1f, offset(u).x, 4);
    }

    [Fact]
    public void MultiColliderBoxesItsChildRenderers()
    {
        EngineHost.Reset();
        GameObject root = Obj("Wardrobe");
        // The root's own renderer gets no box, and neither does the particle child.
        root.AddComponent<Renderer>(); // its own: no box
        GameObject far = Obj("Far", root), near = Obj("Near", root), sparks = Obj("Sparks", root);
        far.transform.position = new Vector3(0f, 0f, 10f);
        near.transform.position = new Vector3(0f, 0f, 5f);
        foreach (GameObject child in new[] { far, near, sparks })
            child.AddComponent<Renderer>();
        // Near already carries a BoxCollider, so the assert on its component count shows none is
        // added beside it.
        BoxCollider own = near.AddComponent<BoxCollider>();
        sparks.AddComponent<ParticleSystem>();
        MultiCollider multi = root.AddComponent<MultiCollider>();
        Assert.True(root.GetComponent<Collider>() == null && sparks.GetComponent<Collider>() == null);
        Assert.Single(near.GetComponents<Collider>());

        // The ray runs along +z from the origin through Near at z = 5 and Far at z = 10.
        Ray ray = new Ray(Vector3.zero, Vector3.forward);
        RaycastHit hit;
        Assert.True(multi.Raycast(ray, out hit, 100f));
        Assert.Same(far.GetComponent<BoxCollider>(), hit.collider); // first in its list, not the nearest
        // With Far inactive, the ray falls through to Near's own collider.
        far.SetActive(false);
        Assert.True(multi.Raycast(ray, out hit, 100f));
        Assert.Same(own, hit.collider);
        // Disabling the MultiCollider also disables the colliders it uses and makes Raycast miss.
        // Enabling it switches them back on.
        multi.enabled = false;
        Assert.False(own.enabled);
        Assert.False(multi.Raycast(ray, out hit, 100f));
        multi.enabled = true;
        Assert.True(own.enabled);
    }

    [Fact]
    public void JumpScareCamLengthAndRig()
    {
        EngineHost.Reset();
        CameraController cc = Obj("Player").AddComponent<CameraController>();
        JumpScareCam cam = Obj("ScareCam").AddComponent<JumpScareCam>();
        // The particle system's duration of 3 s is what an unset length is expected to pick up.
        Obj("Particles", cam.gameObject).AddComponent<ParticleSystem>().duration = 3f;
        cam.singleCamParent = Obj("Single", cam.gameObject);
        cam.dualCamParent = Obj("Dual", cam.gameObject);
        // The copy gets a length of 2 before any frame; the frame that follows fills in only the
        // original's length.
        JumpScareCam timed = Object.Instantiate(cam);
        timed.length = 2f;
        EngineHost.Frame();
        Assert.Equal(3f, cam.length);
        Assert.Equal(2f, timed.length);

        // VR mode is expected to show the dual camera parent, and TouchOnly the single one.
        cc.mode = CameraController.Mode.VR;
        cam.SetCamerasByMode();
        Assert.True(cam.dualCamParent.activeSelf && !cam.singleCamParent.activeSelf);
        cc.mode = CameraController.Mode.TouchOnly;
        cam.SetCamerasByMode();
        Assert.True(!cam.dualCamParent.activeSelf && cam.singleCamParent.activeSelf);
    }

    [Fact]
    public void MergeCursorKeepsItsImageHidden()
    {
        Menu(false);
        Image image = Object.FindObjectOfType<MergeCursor>().GetComponent<Image>();
        Assert.False(image.enabled);
        // The cursor image is switched off again by the next frame even after being turned on from
        // outside.
        image.enabled = true;
        EngineHost.Frame();
        Assert.False(image.enabled);
    }

    private static bool Playing(string group, Transform at)
    {
        // A sound counts as playing only if its group and the transform it plays on both match.
        return MasterAudio.playingSounds.Exists(s => s.group == group && s.transform == at);
    }

    [Fact]
    public void SoundsPlayOnTheirTransforms()
    {
        EngineHost.Reset();
        Obj("HouseAudio").AddComponent<HouseAudio>();
        MasterAudio.groupLengths["tick"] = 100f;
        GameObject clock = Obj("Clock");
        // The looping sound starts on the first frame, not when the component is added.
        clock.AddComponent<HouseAudioLooper>().loopingSoundGroup = "tick";
        Assert.False(Playing("tick", clock.transform));
        EngineHost.Frame();
        Assert.True(Playing("tick", clock.transform));
        // Deactivating the clock stops its loop at once, with no frame in between.
        clock.SetActive(false);
        Assert.False(Playing("tick", clock.transform));

        GameObject monster = Obj("Monster");
        monster.AddComponent<SoundEvent>();
        AnimationEvent step = new AnimationEvent { stringParameter = "creak" };
        // With no Progression in the scene, playing a sound is expected not to throw; the final
        // exceptions assert checks this.
        monster.SendMessage("PlaySound", step); // no Progression
        GameObject ui = Obj("UI");
        // The UI prefab carries a Video RawImage and a Canvas/Options Button, and it is registered
        // under the path the Progression's uiPrefab names.
        Obj("Video", ui).AddComponent<RawImage>();
        Obj("Options Button", Obj("Canvas", ui)).AddComponent<Button>();
        EngineHost.RegisterResource("UI/Chair", ui);
        GameObject house = Obj("Progression");
        house.SetActive(false);
        Progression progression = house.AddComponent<Progression>();
        progression.uiPrefab = new AssetManagerRef("UI/Chair");
        house.SetActive(true); // no frames after this: its rules need the house
        monster.SendMessage("PlaySound", step); // no night
        Night night = Obj("Night", house).AddComponent<Night>();
        GameHost.Set(progression, "activeNight", night); // as StartOver does
        // At 0.9 the creak does not play, and at 1.1 it does: the assert pair checks the night
        // time at which it starts.
        night.timeOfNight = 0.9f;
        monster.SendMessage("PlaySound", step);
        Assert.False(Playing("creak", monster.transform));
        night.timeOfNight = 1.1f;
        monster.SendMessage("PlaySound", step);
        Assert.True(Playing("creak", monster.transform));

        GameObject rig = Obj("Player");
        // The rig stays inactive until blinkCam is set, so the Player first runs with that field
        // filled in.
        rig.SetActive(false);
        Player player = rig.AddComponent<Player>();
        player.blinkCam = Obj("BlinkCam").transform;
        rig.SetActive(true);
        // With no runSound set, nothing plays on the rig. Once it is "run", the sound plays on the
        // rig's transform.
        player.PlayRunSound();
        Assert.DoesNotContain(MasterAudio.playingSounds, s => s.transform == rig.transform);
        player.runSound = "run";
        player.PlayRunSound();
        Assert.True(Playing("run", rig.transform));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ReferenceResourceListButtons()
    {
        EngineHost.Reset();
        GameObject prefab = Obj("Slappy");
        AudioClip clip = AudioClip.Create("creak", 1, 1, 1, false);
        EngineHost.RegisterResource("Monsters/Slappy", prefab);
        EngineHost.RegisterResource("Sounds/creak", clip);
        ReferenceResourceList list = Obj("Resources").AddComponent<ReferenceResourceList>();
        Action<string> press = method => // as the editor does for an InspectorButton naming it
        {
            // The press helper first asserts that the resources field carries an InspectorButton
            // naming the method. It then calls that method through reflection, as clicking the
            // button would.
            Assert.Contains(list.GetType().GetField("resources").GetCustomAttributes<InspectorButton>(), b => b.methodName == method);
            list.GetType().GetMethod(method, Any).Invoke(list, null);
        };
        press("PopulateWithAllResources");
        // Both registered resources are expected in the order they were registered, prefab before
        // clip.
        Assert.Equal(new Object[] { prefab, clip }, list.resources);
        press("ClearAll");
        Assert.Empty(list.resources);
    }
}

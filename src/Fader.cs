using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the UI graphics under it in and out (the reticle cursor). Hidden graphics are switched
/// off.
/// </summary>
public class Fader : MonoBehaviour {
    private Graphic[] graphics;
    private float alpha;
    private float target;
    private float speed;
    private bool hideWhenDone;

    Graphic[] Graphics {
        get {
            // Looked up on first use: ReticleFiller hides us from its OnEnable, maybe before our
            // Awake.
            if (graphics == null) {
                graphics = GetComponentsInChildren<Graphic>(true);
            }
            return graphics;
        }
    }

    void Update() {
        if (alpha != target) {
            Step(speed * Time.deltaTime);
        }
    }

    void Step(float delta) {
        alpha = Mathf.MoveTowards(alpha, target, delta);
        Apply(true);
        if (alpha == target && hideWhenDone) {
            Hide();
        }
    }

    void Apply(bool visible) {
        Graphic[] g = Graphics;
        for (int i = 0; i < g.Length; i++) {
            Color c = g[i].color;
            c.a = alpha;
            g[i].color = c;
            g[i].enabled = visible;
        }
    }

    public void Hide() {
        alpha = target = 0;
        hideWhenDone = false;
        Apply(false);
    }

    public void FadeIn(float time) {
        Fade(1, time, false);
    }

    /// <summary>
    /// Fades to nothing over time; with hide the graphics are switched off at the end.
    /// </summary>
    public void FadeOut(float time, bool hide) {
        Fade(0, time, hide);
    }

    /// <summary>
    /// A time of 0 or less jumps to the end at once.
    /// </summary>
    void Fade(float to, float time, bool hide) {
        target = to;
        speed = 1 / time;
        hideWhenDone = hide;
        Step(time > 0 ? 0 : 1);
    }
}

using UnityEngine;

/// <summary>
/// Pulses the outline colour of its LookyLoo's renderer between the palette's two colours for the
/// loo's type, while the loo can be picked. KillHighlight clears the outline.
/// </summary>
public class OutlineBlinger : SimpleBlinger {
    private Renderer outlineRenderer;
    private LookyLoo loo;
    private MaterialPropertyBlock block;

    protected override void Awake() {
        base.Awake();
        loo = GetComponentInParent<LookyLoo>();
        outlineRenderer = GetComponentInChildren<Renderer>();
        block = new MaterialPropertyBlock();
    }

    protected override void Update() {
        base.Update();
        if (!PlayerNodeController.instance.IsLooActive(loo)) {
            KillHighlight();
            return;
        }

        // Same rhythm as the global highlight pulse: 0..1 at MaxPulseSpeed radians per second.
        float t = (Mathf.Sin(Time.timeSinceLevelLoad * Palette.MaxPulseSpeed) + 1) * 0.5f;
        SetOutline(Color.Lerp(Palette.GetLookyLooColor1(loo.type), Palette.GetLookyLooColor2(loo.type), t));
    }

    public void KillHighlight() {
        SetOutline(Color.clear);
    }

    void SetOutline(Color color) {
        outlineRenderer.GetPropertyBlock(block);
        block.SetColor("_OutlineColor", color);
        outlineRenderer.SetPropertyBlock(block);
    }
}

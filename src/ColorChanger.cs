/*
 * Tween subclass that blends startColor toward endColor by the tween's progress and writes the
 * color to the renderer's material and to a UI Graphic, whichever of them exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : Tween {
    private Material material;
    private Graphic graphic;

    public Color startColor = Color.white;
    public Color endColor = Color.white;

    private void OnEnable() {
        Reset();
    }

    public override void Start() {
        base.Start();

        ApplyAction = Apply;

        if (renderer != null) {
            material = renderer.material;
        }

        if (graphic == null) {
            graphic = GetComponent<Graphic>();
        }
    }

    private void Apply(float percentage) {
        // Mathf.Lerp clamps progress to 0..1, so a frame past the end still gives endColor.
        float value = Mathf.Lerp(0, 1, percentage);
        Color color = Color.Lerp(startColor,endColor,value);
        if (material != null) {
            material.color = color;
        }
        if (graphic != null) {
            graphic.color = color;
        }
    }
}

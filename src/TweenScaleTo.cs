/*
 * Sets the local scale between the fixed startScale and endScale, optionally shaped by scaleCurve.
 * When isAutoReset is on, a tween that has already played restarts on enable.
 */
using UnityEngine;

public class TweenScaleTo : Tween {
    public AnimationCurve scaleCurve;
    public Vector3 startScale;
    public Vector3 endScale;

    public bool isAutoReset = true;

    private void OnEnable() {
        if (isAutoReset) {
            Reset();
        }
    }

    public override void Start() {
        base.Start();

        ApplyAction = Apply;
    }

    private void Apply(float percentage) {
        float value = Mathf.Lerp(0, 1, percentage);
        if (scaleCurve != null && scaleCurve.keys.Length > 1) {
            Vector3 evalValue = Vector3.zero;
            // The curve output scales the start-to-end difference, so 0 gives startScale and 1
            // gives endScale.
            evalValue = (endScale - startScale) * scaleCurve.Evaluate(Mathf.Clamp(value, 0, 1));
            transform.localScale = startScale + evalValue;
        } else {
            transform.localScale = Vector3.Lerp(startScale, endScale, value);
        }
    }
}

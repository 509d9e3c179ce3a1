/*
 * Adds an offset based on scaleValue to the local scale captured at Start, and scaleCurve can
 * shape that offset.
 */
using UnityEngine;

public class TweenScale : Tween {
    public AnimationCurve scaleCurve;
    public Vector3 scaleValue;

    public bool isAutoReset = true;

    private Vector3 originScale;

    /// <summary>
    /// With isAutoReset off, re-enabling the object does not restart a tween that has already
    /// played.
    /// </summary>
    private void OnEnable() {
        if (isAutoReset) {
            Reset();
        }
    }

    public override void Start() {
        SetScale();

        base.Start();

        ApplyAction = Apply;
    }

    public void SetScale() {
        originScale = transform.localScale;
    }

    private void Apply(float percentage) {
        float value = Mathf.Lerp(0, 1, percentage);
        if (scaleCurve != null && scaleCurve.keys.Length > 1) {
            Vector3 evalValue = Vector3.zero;
            evalValue = scaleValue * scaleCurve.Evaluate(Mathf.Clamp(value, 0, 1));
            // For example, scaleValue (1,1,1) with a curve output of 0.5 grows the scale by 0.5 on
            // each axis.
            transform.localScale = originScale + evalValue;
        } else {
            transform.localScale = originScale + Vector3.Lerp(Vector3.zero, scaleValue, value);
        }
    }
}

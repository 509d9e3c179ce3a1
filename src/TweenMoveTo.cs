/*
 * Moves the transform between the fixed startPosition and endPosition, in world or local space,
 * regardless of where the object was before.
 */
using UnityEngine;

public class TweenMoveTo : Tween {
    public AnimationCurve moveCurve;

    public Vector3 startPosition;
    public Vector3 endPosition;

    public bool IsLocal;

    private void OnEnable() 
    {
        Reset();
    }

    public override void Start()
    {
        base.Start();

        ApplyAction = Apply;
    }

    private void Apply(float percentage)
	{
        float value = Mathf.Lerp(0, 1, percentage);
        // A curve with two or more keys scales the start-to-end vector by its output: 0 is the
        // start, 1 is the end, and other values may overshoot. Without such a curve the move is
        // linear.
        if (moveCurve != null && moveCurve.keys.Length > 1) {
            Vector3 evalMove = Vector3.zero;

            evalMove = (endPosition - startPosition) * moveCurve.Evaluate(Mathf.Clamp(value, 0, 1));
            if (IsLocal) {
                transform.localPosition = startPosition + evalMove;
            } else {
                transform.position = startPosition + evalMove;
            }
        } else {
            if (IsLocal) {
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp(value, 0, 1));
            } else {
                transform.position = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp(value, 0, 1));
            }
        }
    }
}

/*
 * Moves the transform by an offset of moveValue from the position captured at Start, in world or
 * local space.
 */
using UnityEngine;

public class TweenMove : Tween {
    public AnimationCurve moveCurve;
    public Vector3 moveValue;
    public bool IsLocal;

    private Vector3 position;
    private Vector3 localPosition;

    private void OnEnable() 
    {
        Reset();
    }

    public override void Start()
    {
        // The base position is captured before the tween starts. Calling SetPath later makes the
        // current position the new base.
        SetPath();

        base.Start();

        ApplyAction = Apply;
    }

    public void SetPath()
	{
        position = transform.position;
        localPosition = transform.localPosition;
    }

    private void Apply(float percentage)
	{
        float value = Mathf.Lerp(0, 1, percentage);
        // A curve with two or more keys scales moveValue by its output, which may exceed 1. For
        // example, moveValue (0,2,0) with a curve value of 0.5 gives (0,1,0). Without such a curve
        // the offset is linear.
        if (moveCurve != null && moveCurve.keys.Length > 1) {
            Vector3 evalValue = Vector3.zero;
            evalValue = moveValue * moveCurve.Evaluate(Mathf.Clamp(value, 0, 1));
            if (IsLocal) {
                transform.localPosition = localPosition + evalValue;
            } else {
                transform.position = position + evalValue;
            }
        } else {
            if (IsLocal) {
                transform.localPosition = localPosition + Vector3.Lerp(Vector3.zero, moveValue, Mathf.Clamp(value, 0, 1));
            } else {
                transform.position = position + Vector3.Lerp(Vector3.zero, moveValue, Mathf.Clamp(value, 0, 1));
            }
        }
    }
}

/*
 * Starts or restarts a Tween on collision, then ignores further collisions for the tween's time
 * plus 0.1 seconds.
 */
using UnityEngine;

public class TweenCollider : MonoBehaviour {
    public Tween tweenTarget;

    private bool isTween;
	
    public void OnCollisionEnter(Collision col) {
        if (!isTween && tweenTarget != null) {
            // A finished non-looping tween is rewound with Reset; otherwise TweenStart resumes it.
            if (!tweenTarget.IsComplete()) {
                tweenTarget.TweenStart();
            } else {
                tweenTarget.Reset();
            }
            isTween = true;
            Invoke("TweenCancel", tweenTarget.time + 0.1f);
        }
    }

    public void TweenCancel() {
        isTween = false;
    }
}

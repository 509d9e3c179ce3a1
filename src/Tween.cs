/*
 * Base component that moves a progress value from 0 to 1 over time seconds and passes it each
 * frame to ApplyAction, which subclasses assign in Start. When progress reaches an end, Complete
 * snaps it to 0 or 1 and calls CompleteAction. Loop then stops, restarts from 0 after waitTime, or
 * flips direction. TweenStart, TweenPause, Reset and Reverse let other components control
 * playback.
 */
using UnityEngine;
using System;

public class Tween : MonoBehaviour {

    public enum LoopType {
        None,
        Loop,
        Pingpong
    }

    public LoopType loopType;
    public float waitTime;//往復、くりかえす際の待機時間

    public float time = 1f;
    public bool isAutoStart = true;
    public bool isRealTime;

    public System.Action<float> ApplyAction;
    public System.Action CompleteAction;

    private float runningTime;
    private float lastRealTime;
    private float percentage;
    private bool isStart;
    private bool isUpdate;
    private bool isReverse;
    private bool isComplete;

    // StartはUpdateメソッドが最初に実行される直前に呼び出されます 

    public virtual void Start () {
        if (isAutoStart) {
            TweenStart();
        }
    }

    private void Update() {
        if (isUpdate) {
            if (!isReverse) {
                if (percentage < 1) {
                    Change();
                } else {
                    Complete();
                }
            } else {
                if (percentage > 0) {
                    Change();
                } else {
                    Complete();
                }
            }
        }
    }

    private void UpdatePercentage() {

        if (isRealTime) {
            // Real time counts from lastRealTime, which TweenStart, Reset and Reverse refresh, so
            // time spent paused is not added. realtimeSinceStartup also ignores Time.timeScale.
            runningTime += Time.realtimeSinceStartup - lastRealTime;
            lastRealTime = Time.realtimeSinceStartup;
        } else {
            runningTime += Time.deltaTime;
        }

        if (isReverse) {
            // In reverse the same elapsed time counts down from 1. For example, time 2 and
            // runningTime 0.5 give 0.75.
            percentage = 1 - (runningTime / time);
        } else {
            percentage = (runningTime / time);
        }
    }

    private void Apply() {
        if (ApplyAction != null) {
            ApplyAction(percentage);
        }
    }

    private void Change() {
        if (!isStart) {
            isStart = true;
        }
        // Apply runs before the advance, so each frame shows the value from the previous frame.
        // With time 1 and 0.3s frames the applied values are 0, 0.3, 0.6 and 0.9. Progress then
        // reaches 1.2, and the next frame completes.
        Apply();
        UpdatePercentage();
    }


    private void Complete() {
        isUpdate = false;
        isComplete = true;

        //完了時の値を０か１かの端折した値にする
        if (percentage > 0.5f) {
            percentage = 1f;
        } else {
            percentage = 0f;
        }
        Apply();
        isUpdate = false;

        //完了時の処理コールバック
        if (CompleteAction != null) {
            CompleteAction();
        }

        Loop();

    }

    //くりかえし処理
    private void Loop() {
         
       switch (loopType) {

       case LoopType.None:

           //アニメーション停止
           isUpdate = false;

           break;

       case LoopType.Loop:

           //値をリセットして最初から始める
           percentage = 0f;
           runningTime = 0f;
           Apply();

           //アニメーションスタート
           Invoke("TweenStart",waitTime);

           //再トリガー用
           isComplete = false;

           break;

       case LoopType.Pingpong:

           //再生方向を切り替える
           isReverse = !isReverse;

           runningTime = 0f;

           // Only the return to the forward direction waits waitTime; the reverse half starts at
           // once.
           if (!isReverse) {
               Invoke("TweenStart",waitTime);
           } else {
               TweenStart();
           }

           //再トリガー用
           isComplete = false;

           break;
       }

    }


    public void TweenStart() {
        lastRealTime = Time.realtimeSinceStartup;
        isUpdate = true;
    }

    public void TweenPause(){	
        isUpdate = false;
    }

    //Reset
    public void Reset(bool force=false) {
        // Unless force is set, this does nothing until the tween has run once. As a result, the
        // OnEnable calls in subclasses only restart a tween that has already played. A reset
        // always plays forward from 0.
        if (isStart || force) {
            if (!isStart)
                isStart = true;
            percentage = 0f;
            runningTime = 0f;
            Apply();

            lastRealTime = Time.realtimeSinceStartup;
            isUpdate = true;
            isComplete = false;
            isReverse = false;
        }
    }

    public void Reverse() {
        isReverse = true;
        runningTime = 0f;
        Apply();

        isComplete = false;
        if (!isUpdate) {
            lastRealTime = Time.realtimeSinceStartup;
            isUpdate = true;
        }
    }

    public bool IsComplete() {
        // Looping tweens never report complete, because Loop restarts them.
        if (this.loopType != Tween.LoopType.None) {
            return false;
        }
        return isComplete;
    }


}

/*
 * Runs callbacks after a Unity yield instruction, or every frame while a condition holds, from one
 * shared MonoBehaviour. Its coroutines stop if that object is disabled or destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public delegate bool CustomUpdateDelegate(float timeElapsed);
public delegate bool CustomWaitDelegate();


public class BasicCoroutineHandler : MonoBehaviour {
    public static BasicCoroutineHandler Instance { get; private set; }

    void Awake() {
        // The first instance wins; each later one destroys its whole GameObject.
        if (Instance) {
            Destroy(gameObject);
        } else {
            Instance = this;
        }
    }

    #region YieldMethods
    public void WaitForFixedUpdate(Action callback) {
        StartCoroutine(WaitingCoroutines(new WaitForFixedUpdate(), callback));
    }

    public void WaitForSeconds(float time, Action callback) {
        StartCoroutine(WaitingCoroutines(new WaitForSeconds(time), callback));
    }

    public void WaitForEndOfFrame(Action callback) {
        StartCoroutine(WaitingCoroutines(new WaitForEndOfFrame(), callback));
    }

    private IEnumerator WaitingCoroutines<T>(T yieldType, Action callback) where T: YieldInstruction {
        yield return yieldType;
        callback?.Invoke();
    }
    #endregion

    #region Timers
    private IEnumerator UpdateWhile(CustomUpdateDelegate callback, Action onCompletedCallback = null) {
        float timeElapsed = 0;
        // The do-while waits a frame before the first check, so the condition is first tested
        // after one frame's time has elapsed.
        do {
            yield return null;
            timeElapsed += Time.deltaTime;
        } while (callback(timeElapsed));
        onCompletedCallback?.Invoke();
    }

    public void WaitUntil(CustomWaitDelegate callback, Action onCompletedCallback = null) {
        // Inverts the wait condition: updating continues while callback returns false.
        StartCoroutine(UpdateWhile(timeElapsed => { return !callback(); }, () => { onCompletedCallback?.Invoke(); }));
    }

    /// <summary>
    /// The update receives elapsed time clamped to sec; e.g. sec 1 with 0.4 s frames calls it with
    /// 0.4, 0.8, then 1, and then finishes.
    /// </summary>
    public void UpdateForSeconds(float sec, Action<float> callback, Action onCompletedCallback = null) {
        StartCoroutine(UpdateWhile(timeElapsed => {
            callback(Mathf.Clamp(timeElapsed, 0, sec));
            return timeElapsed < sec;
        }, onCompletedCallback));
    }
    #endregion
}

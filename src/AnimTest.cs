/*
 * Every frame restarts the Animator's "Loop" state on layer 0 at normalized time testTime, pinning
 * the pose there.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {
    Animator anim;
    public float testTime;
    private void Start() {
        anim = GetComponentInChildren<Animator>();
    }

    private void Update() {
        anim.Play("Loop", 0, testTime);
    }

}

using UnityEngine;

/// <summary>
/// On the animated character: an object tagged "RootMotion" plays the root-motion state.
/// </summary>
public class RootMotionManager : MonoBehaviour
{
    [SerializeField] private string motionState = "RootMotion";

    public void MotionCollision()
    {
        GetComponent<Animator>().Play(motionState);
    }
}

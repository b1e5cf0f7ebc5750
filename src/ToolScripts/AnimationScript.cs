/*
 * Start snaps every target to its start value and gives each entry its own coroutine, so entries
 * run side by side; after an entry's delay its progress t climbs toward 1 at speedFactor per
 * second, and the curve's value at t sets how far the scale, local position or world position sits
 * between startValue and destValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ToolScripts
{
    public enum AnimationType
    {
        Move,
        Scale
    }

    public enum LoopType
    {
        Once
    }

    [Serializable]
    public class AnimationData
    {
        public Transform transform;
        public AnimationType animationType;
        public Vector3 startValue;
        public Vector3 destValue;
        public bool localSpace;
        public float delayOnStart;
    }

    /// <summary>
    /// Plays each animation from its start value to its destination along the curve, speedFactor runs
    /// of the curve a second, after its delay. Every target is put at its start value first.
    /// </summary>
    public class AnimationScript : MonoBehaviour
    {
        public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        public LoopType loopType = LoopType.Once;
        public float speedFactor = 1f;
        public bool animatePhysics;
        public List<AnimationData> animations = new List<AnimationData>();

        private void Start()
        {
            foreach (var data in animations)
            {
                // Passes 0 itself, not the curve at 0, so during its delay the target sits exactly
                // at startValue.
                Apply(data, 0);
                StartCoroutine(Animate(data));
            }
        }

        private IEnumerator Animate(AnimationData data)
        {
            yield return new WaitForSeconds(data.delayOnStart);
            for (float t = 0; t < 1;)
            {
                yield return animatePhysics ? new WaitForFixedUpdate() : null;
                // Min stops t at exactly 1 for the last step; speedFactor 2 ends the run after
                // about half a second.
                t = Mathf.Min(1, t + speedFactor * Time.deltaTime);
                Apply(data, animationCurve.Evaluate(t));
            }
        }

        private void Apply(AnimationData data, float f)
        {
            // f is not clamped, so a curve above 1 overshoots: start 0, dest 10 and f 0.25 give
            // 2.5 on that axis.
            var value = data.startValue + (data.destValue - data.startValue) * f;
            if (data.animationType == AnimationType.Scale)
                data.transform.localScale = value;
            else if (data.localSpace)
                data.transform.localPosition = value;
            else
                data.transform.position = value;
        }
    }
}

// Stands in for the DOTween package (DG.Tweening): sequences of transform moves that play over the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Transform target;
        internal Vector3 endValue;
        internal float duration;
    }

    public class Sequence
    {
        private readonly List<Tweener> tweens = new List<Tweener>();
        private Action onComplete;

        public Sequence Append(Tweener tween) { tweens.Add(tween); return this; }
        public Sequence OnComplete(Action action) { onComplete = action; return this; }

        public Sequence Play()
        {
            DOTween.Runner.StartCoroutine(Run());
            return this;
        }

        private IEnumerator Run()
        {
            foreach (var tween in tweens)
            {
                var start = tween.target.position;
                for (float t = 0; t < tween.duration;)
                {
                    yield return null;
                    t += Time.deltaTime;
                    tween.target.position = Vector3.Lerp(start, tween.endValue, t / tween.duration);
                }
            }
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        private static TweenRunner runner;

        internal static TweenRunner Runner =>
            runner ? runner : runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();

        public static Sequence Sequence() => new Sequence();
    }

    internal class TweenRunner : MonoBehaviour { }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener { target = target, endValue = endValue, duration = duration };
    }
}

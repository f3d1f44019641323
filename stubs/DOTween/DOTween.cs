// Stand-in for DOTween (DG.Tweening), which NuGet does not serve: tweens of colours and positions
// that advance with the engine's frames, through a hidden updater object as DOTween's own does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutCubic }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        static TweenUpdater updater;

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Start(new Tweener(duration, () => { var from = getter(); return t => setter(from + (endValue - from) * t); }));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Start(new Tweener(duration, () => { var from = getter(); return t => setter(from + (endValue - from) * t); }));

        static Tweener Start(Tweener tweener)
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<TweenUpdater>();
            }
            tweens.Add(tweener);
            return tweener;
        }
    }

    public class Tweener
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;
        /// <summary>
        /// Tweens start out Linear in this stub, unlike DOTween, whose default ease is OutQuad.
        /// Only Linear and OutCubic exist here.
        /// </summary>
        Ease ease = Ease.Linear;
        TweenCallback onComplete;

        internal Tweener(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public bool IsPlaying() => DOTween.tweens.Contains(this);

        /// <summary>Stops the tween; with complete it first jumps to the end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!DOTween.tweens.Remove(this)) return;
            if (complete) Finish();
        }

        internal void Advance(float deltaTime)
        {
            apply ??= begin();
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                float t = elapsed / duration;
                apply(ease == Ease.OutCubic ? 1 - (1 - t) * (1 - t) * (1 - t) : t);
                return;
            }
            DOTween.tweens.Remove(this);
            Finish();
        }

        void Finish()
        {
            (apply ??= begin())(1);
            onComplete?.Invoke();
        }
    }

    class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            foreach (var tweener in DOTween.tweens.ToArray())
                if (DOTween.tweens.Contains(tweener)) tweener.Advance(Time.deltaTime);
        }
    }
}

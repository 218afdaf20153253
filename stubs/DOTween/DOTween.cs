// Stand-in for DOTween (DG.Tweening): a small tween runner. Each tween moves its value from the
// current one to the end value over its duration, after its delay, on the host's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Only two eases exist here, with OutQuad as the default as in DOTween, which offers many
    /// more.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InSine
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public delegate void TweenCallback();

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// All three arguments are ignored and nothing is set up here; DOTween's Init applies these
        /// settings and creates the component that drives tweens.
        /// </summary>
        public static void Init(bool? recycleAllByDefault, bool? useSafeMode, LogBehaviour? logBehaviour)
        {
        }

        internal static Tweener Play(Tweener tweener)
        {
            tweens.Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Advances every tween by one frame; a tween whose target was destroyed is dropped.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            // The host calls this once per frame with its fixed step; DOTween instead advances
            // tweens from its own component, using the engine's frame time.
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (tweener.target == null || tweener.Advance(deltaTime))
                {
                    tweens.Remove(tweener);
                }
            }
        }
    }

    public class Tweener
    {
        internal readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;
        private float delay;
        private int loops = 1;
        private LoopType loopType;
        private Ease ease = Ease.OutQuad;
        private TweenCallback onStart;
        private TweenCallback onComplete;

        /// <summary>
        /// begin runs when the tween starts: it reads the current value and gives the setter for
        /// a position from 0 to 1.
        /// </summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Returns true once the tween has ended.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (apply == null)
            {
                if (elapsed < delay)
                {
                    return false;
                }
                elapsed -= delay;
                apply = begin();
                if (onStart != null)
                {
                    onStart();
                }
            }
            if (loops < 0 || elapsed < duration * loops)
            {
                int loop = (int)(elapsed / duration);
                float position = (elapsed - loop * duration) / duration;
                apply(Eased(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - position : position));
                return false;
            }
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            if (onComplete != null)
            {
                onComplete();
            }
            return true;
        }

        private float Eased(float t)
        {
            if (ease == Ease.InSine)
            {
                return 1 - (float)Math.Cos(t * Math.PI / 2);
            }
            return t * (2 - t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return t => target.color = new Color(Lerp(from.r, endValue.r, t), Lerp(from.g, endValue.g, t),
                    Lerp(from.b, endValue.b, t), Lerp(from.a, endValue.a, t));
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = new Vector3(Lerp(from.x, endValue.x, t), Lerp(from.y, endValue.y, t),
                    Lerp(from.z, endValue.z, t));
            }));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return t => target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, t), Lerp(from.y, endValue.y, t));
            }));
        }

        /// <summary>
        /// With snapping the position is rounded to whole units.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    float x = Lerp(from, endValue, t);
                    target.localPosition = new Vector3(snapping ? (float)Math.Round(x) : x, target.localPosition.y, target.localPosition.z);
                };
            }));
        }

        private static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }
    }
}

// Stand-in for DOTween (DG.Tweening): tweens move a transform linearly over game time, frame by frame.
// Eases and loops are accepted and not applied.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        internal Transform target;
        internal float duration, elapsed;
        internal Action<float> apply;
        bool killed;

        static Tween()
        {
            Engine.Ticked += Tick;
            Engine.Restarted += running.Clear;
        }

        internal static Tweener Start(Transform target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            running.Add(tween);
            return tween;
        }

        static void Tick(float deltaTime)
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.killed || tween.target == null)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                var t = tween.duration <= 0 ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
                tween.apply(t);
                if (t >= 1f)
                {
                    running.Remove(tween);
                }
            }
        }

        public void Kill() => killed = true;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween => tween;
        public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion = true) where T : Tween => tween;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localPosition;
            return Tween.Start(target, duration, t => target.localPosition = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var from = target.localPosition.y;
            return Tween.Start(target, duration, t =>
            {
                var position = target.localPosition;
                position.y = from + (endValue - from) * t;
                target.localPosition = position;
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var from = target.localRotation;
            var fromEuler = target.localEulerAngles;
            float Shortest(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
            var by = mode == RotateMode.LocalAxisAdd
                ? endValue
                : new Vector3(Shortest(fromEuler.x, endValue.x), Shortest(fromEuler.y, endValue.y), Shortest(fromEuler.z, endValue.z));
            return Tween.Start(target, duration, t => target.localRotation = mode == RotateMode.LocalAxisAdd
                ? from * Quaternion.Euler(by * t)
                : Quaternion.Euler(fromEuler + by * t));
        }
    }

    /// <summary>An animation set up in the editor; the idle animation it plays is art, so restarting it changes nothing.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DORestart() { }
    }
}

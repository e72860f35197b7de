// Stand-in for DOTween's tweens and their updater (DG.Tweening), advanced by the engine's frames on game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal double elapsed;   // double, so n frames of dt add up to n * dt
        internal Action<float> apply;   // sets the target at progress 0..1
        internal TweenCallback onComplete;

        internal static Tweener Make(UnityEngine.Object target, float duration, Action<float> apply)
        {
            return DOTweenComponent.Add(new Tweener { target = target, duration = duration, apply = apply });
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p)
        {
            return new Vector2(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    // The hidden updater: one behaviour on "[DOTween]", made again after Engine.Reset destroyed it.
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    // target destroyed: dropped silently
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                bool done = t.elapsed >= t.duration;
                // Progress here grows in a straight line with elapsed time, unlike DOTween, whose
                // tweens use the OutQuad ease by default.
                t.apply(done ? 1f : (float)(t.elapsed / t.duration));
                if (done)
                {
                    tweens.Remove(t);
                    if (t.onComplete != null)
                        Engine.Guard(() => t.onComplete());
                }
            }
        }
    }
}

// Stand-in for DOTween's shortcut extensions (DG.Tweening) on Transform, RectTransform, Text and Image.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return Tween.Make(target, duration, p => target.localScale = Tween.Lerp(start, endValue, p));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return Tween.Make(target, duration, p => target.position = Tween.Lerp(start, endValue, p));
        }

        // Swings around the z axis through vibrato * duration random turns, back to the start rotation.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            // Only the z angle moves in this stub, while DOTween's DOShakeRotation with a float
            // strength shakes all three axes.
            Quaternion startRotation = target.localRotation;
            Vector3 start = target.localEulerAngles;
            int n = System.Math.Max(2, (int)(vibrato * duration));
            float spread = System.Math.Clamp(randomness / 180f, 0f, 1f);
            float[] angles = new float[n + 1];
            for (int i = 1; i < n; i++)
            {
                float amp = fadeOut ? strength * (n - i) / n : strength;
                angles[i] = (i % 2 == 0 ? -amp : amp) * Random.Range(1f - spread, 1f);
            }
            return Tween.Make(target, duration, p =>
            {
                if (p >= 1f)
                {
                    target.localRotation = startRotation;
                    return;
                }
                float f = p * n;
                int i = (int)f;
                float z = angles[i] + (angles[i + 1] - angles[i]) * (f - i);
                target.localEulerAngles = new Vector3(start.x, start.y, start.z + z);
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return Tween.Make(target, duration, p => target.anchoredPosition = Tween.Lerp(start, endValue, p));
        }

        // Serves Text and Image alike.
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = target.color;
            return Tween.Make(target, duration, p => target.color = Tween.Lerp(start, endValue, p));
        }
    }
}

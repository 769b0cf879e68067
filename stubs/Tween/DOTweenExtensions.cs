// Stand-in for DOTween's shortcut tweens on engine objects (DG.Tweening.ShortcutExtensions and UI module); not the library's code.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.anchoredPosition.x, f =>
            {
                target.anchoredPosition = new Vector2(start + (endValue - start) * f, target.anchoredPosition.y);
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return To(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, f =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * f;
                target.color = c;
            });
        }

        private static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default(Vector3);
            return new Tweener(target, duration, () => start = get(), f => set(new Vector3(
                start.x + (end.x - start.x) * f, start.y + (end.y - start.y) * f, start.z + (end.z - start.z) * f)));
        }

        private static Tweener To(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            Color start = default(Color);
            return new Tweener(target, duration, () => start = get(), f => set(new Color(
                start.r + (end.r - start.r) * f, start.g + (end.g - start.g) * f, start.b + (end.b - start.b) * f,
                start.a + (end.a - start.a) * f)));
        }
    }
}

// Stand-in for the DOTween tween engine: the shortcut tweens on Transform, Material and UI Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Turns by the shortest way from the current rotation to the given euler angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // This stub takes no RotateMode argument, unlike DOTween's DORotate, which offers
            // other modes besides its default shortest turn (RotateMode.Fast).
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return new Tweener(duration, () =>
            {
                from = target.eulerAngles;
                by = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
            }, p => target.rotation = Quaternion.Euler(from + by * p));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color from = Color.white;
            return new Tweener(duration, () => from = target.color, p => target.color = Lerp(from, endValue, p));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.color.a, p => target.color = Fade(target.color, from, endValue, p));
        }

        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
        }

        internal static Color Fade(Color c, float from, float to, float p)
        {
            c.a = from + (to - from) * p;
            return c;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = Color.white;
            return new Tweener(duration, () => from = target.color, p => target.color = ShortcutExtensions.Lerp(from, endValue, p));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.color.a, p => target.color = ShortcutExtensions.Fade(target.color, from, endValue, p));
        }
    }
}

// Working replacement for DOTween's shortcut methods (transforms, UI, sprites, TextMeshPro): each makes a
// tween of the named property with the component as its target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return DOTween.Vector(() => t.localScale, v => t.localScale = v, end, duration, t); }
        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(new Vector3(end, end, end), duration); }
        /// <summary>
        /// This stub ignores snapping here and in the other move and anchor shortcuts; DOTween
        /// rounds the values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return DOTween.Vector(() => t.position, v => t.position = v, end, duration, t); }
        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Float(() => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, duration, t);
        }
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Float(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration, t);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return DOTween.Vector(() => t.localPosition, v => t.localPosition = v, end, duration, t); }
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Float(() => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, duration, t);
        }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Float(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration, t);
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The RotateMode is ignored: Euler angles are lerped as plain numbers, so 350 to 10
            // degrees goes the long way through 180, where DOTween's default Fast mode takes the
            // shortest route.
            return DOTween.Vector(() => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, t);
        }
        /// <summary>Swings the rotation by a fading strength, then puts it back where it was.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var start = t.localEulerAngles;
            // Unlike DOTween, randomness is ignored and fadeOut is always on: the swing keeps the
            // strength's direction, following a sine of vibrato cycles that shrinks to nothing.
            return DOTween.Float(() => 0f, p => t.localEulerAngles = start + strength * ((1 - p) * Mathf.Sin(p * vibrato * Mathf.PI * 2)), 1f, duration, t)
                .SetEase(Ease.Linear);
        }
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored: moves are straight lines between
            // waypoints, where DOTween's CatmullRom curves through them.
            return Path(() => t.position, v => t.position = v, path, duration, t);
        }
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return Path(() => t.localPosition, v => t.localPosition = v, path, duration, t);
        }

        /// <summary>Moves along the waypoints from the current position, at an even speed along the path's length.</summary>
        static Tweener Path(DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3[] path, float duration, object target)
        {
            var points = new List<Vector3>();
            return DOTween.Float(() => { points.Clear(); points.Add(get()); points.AddRange(path); return 0f; }, p =>
            {
                float total = 0;
                for (var i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
                var along = p * total;
                for (var i = 1; i < points.Count; i++)
                {
                    var len = Vector3.Distance(points[i - 1], points[i]);
                    if (along <= len || i == points.Count - 1) { set(Vector3.Lerp(points[i - 1], points[i], len == 0 ? 1 : along / len)); return; }
                    along -= len;
                }
            }, 1f, duration, target);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false)
        {
            return DOTween.Vector(() => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, t);
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false)
        {
            return DOTween.Float(() => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, duration, t);
        }

        public static Tweener DOFade(this Graphic g, float end, float duration) { return DOTween.Alpha(() => g.color, c => g.color = c, end, duration, g); }
        public static Tweener DOColor(this Graphic g, Color end, float duration) { return DOTween.Colour(() => g.color, c => g.color = c, end, duration, g); }
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) { return DOTween.Float(() => g.alpha, a => g.alpha = a, end, duration, g); }
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) { return DOTween.Alpha(() => r.color, c => r.color = c, end, duration, r); }
        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) { return DOTween.Colour(() => r.color, c => r.color = c, end, duration, r); }
        public static Tweener DOFade(this TMPro.TMP_Text x, float end, float duration) { return DOTween.Alpha(() => x.color, c => x.color = c, end, duration, x); }
        public static Tweener DOColor(this TMPro.TMP_Text x, Color end, float duration) { return DOTween.Colour(() => x.color, c => x.color = c, end, duration, x); }
        public static Tweener DOMaxVisibleCharacters(this TMPro.TMP_Text x, int end, float duration)
        {
            return DOTween.To(() => x.maxVisibleCharacters, v => x.maxVisibleCharacters = v, end, duration).SetTarget(x);
        }

        public static Tweener DOFade(this tk2dBaseSprite s, float end, float duration) { return DOTween.Alpha(() => s.color, c => s.color = c, end, duration, s); }
        public static Tweener DOColor(this tk2dBaseSprite s, Color end, float duration) { return DOTween.Colour(() => s.color, c => s.color = c, end, duration, s); }

        public static int DOKill(this Component c, bool complete = false) { return DOTween.Kill(c, complete); }
    }
}

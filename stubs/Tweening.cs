// Replacement for the tween library (DG.Tweening): scale, fade and anchored-position tweens that move over game time in the host loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback ();

	public enum Ease
	{
		Linear,
		OutBack,
		InBack
	}

	public class Tween
	{
		internal static readonly List<Tween> all = new List<Tween> ();
		float elapsed, from;
		bool started;
		readonly int frame = Host.frame;
		readonly float to, duration;
		readonly Func<float> get;
		readonly Action<float> set;
		/// <summary>
		/// Tweens here default to Linear; DOTween's default ease is OutQuad.
		/// </summary>
		Ease ease = Ease.Linear;
		TweenCallback onComplete;

		internal Tween (Func<float> get, Action<float> set, float to, float duration)
		{
			this.get = get;
			this.set = set;
			this.to = to;
			this.duration = duration;
			all.Add (this);
		}

		public Tween SetEase (Ease e)
		{
			ease = e;
			return this;
		}

		public Tween OnComplete (TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		float Eased (float t)
		{
			const float s = 1.70158f;
			if (ease == Ease.OutBack) {
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			}
			return ease == Ease.InBack ? t * t * ((s + 1) * t - s) : t;
		}

		internal static void StepAll (float dt)
		{
			if (dt <= 0)
				return;
			foreach (var tween in all.ToArray ()) {
				if (tween.frame == Host.frame)
					continue;
				if (!tween.started) {
					tween.started = true;
					tween.from = tween.get ();
				} else
					tween.elapsed += dt;
				bool done = tween.elapsed >= tween.duration;
				tween.set (done ? tween.to : tween.from + (tween.to - tween.from) * tween.Eased (tween.elapsed / tween.duration));
				if (done) {
					all.Remove (tween);
					if (tween.onComplete != null)
						tween.onComplete ();
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOScale (this Transform t, float to, float duration) =>
			new Tween (() => t.localScale.x, v => t.localScale = new Vector3 (v, v, v), to, duration);

		public static Tween DOFade (this CanvasGroup g, float to, float duration) =>
			new Tween (() => g.alpha, v => g.alpha = v, to, duration);

		public static Tween DOAnchorPosY (this RectTransform t, float to, float duration, bool snapping) =>
			new Tween (() => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2 (t.anchoredPosition.x, snapping ? (float)Math.Round (v) : v), to, duration);
	}
}

namespace DG.Tweening.Plugins.Options
{
	/// <summary>The options a float tween carries; the tweens here need none.</summary>
	public struct FloatOptions
	{
	}
}

// Stand-in for DOTween (DG.Tweening): sequences of scale tweens and intervals that really run on
// the host's frame clock (EngineLoop.onFrame); not the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InQuad, OutQuad }

	public abstract class Tween
	{
		internal float duration;
		internal float elapsed;
		internal bool autoKill = true;
		internal bool complete, killed, started;
		internal TweenCallback onUpdate, onComplete;

		// Moves to fraction t (0..1) of the tween.
		internal abstract void Goto(float t);

		public Tween SetAutoKill(bool autoKill)
		{
			this.autoKill = autoKill;
			return this;
		}

		public Tween OnUpdate(TweenCallback callback)
		{
			onUpdate = callback;
			return this;
		}

		public Tween OnComplete(TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public Tween Play()
		{
			DOTween.Run(this);
			return this;
		}

		// A finished tween that was left alive (SetAutoKill(false)) can be run again from its start.
		public void Restart(bool includeDelay = true)
		{
			if (killed)
				return;
			elapsed = 0f;
			complete = false;
			Goto(0f);
			DOTween.Run(this);
		}

		internal void Tick(float dt)
		{
			elapsed = Math.Min(elapsed + dt, duration);
			Goto(duration > 0f ? elapsed / duration : 1f);
			if (onUpdate != null)
				onUpdate();
			if (elapsed >= duration)
			{
				complete = true;
				killed = autoKill;
				DOTween.Stop(this);
				if (onComplete != null)
					onComplete();
			}
		}
	}

	// Tweens a transform's scale; the start value is taken when it first runs.
	public class Tweener : Tween
	{
		readonly Transform target;
		readonly Vector3 endValue;
		Vector3 startValue;
		Ease ease = Ease.OutQuad;

		internal Tweener(Transform target, Vector3 endValue, float duration)
		{
			this.target = target;
			this.endValue = endValue;
			this.duration = duration;
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		internal override void Goto(float t)
		{
			if (!started)
			{
				started = true;
				startValue = target.localScale;
			}
			t = ease == Ease.InQuad ? t * t : ease == Ease.OutQuad ? t * (2f - t) : t;
			target.localScale = startValue + (endValue - startValue) * t;
		}
	}

	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		public Sequence Append(Tween tween)
		{
			DOTween.Stop(tween);
			items.Add(new KeyValuePair<float, Tween>(duration, tween));
			duration += tween.duration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		// Tweens not reached yet wait; a restart puts those already run back to their start, last first.
		internal override void Goto(float t)
		{
			float time = t * duration;
			if (t == 0f)
			{
				for (int i = items.Count - 1; i >= 0; i--)
					if (items[i].Value.started)
						items[i].Value.Goto(0f);
				return;
			}
			foreach (var item in items)
			{
				if (time < item.Key)
					break;
				float d = item.Value.duration;
				item.Value.Goto(d > 0f ? Math.Min((time - item.Key) / d, 1f) : 1f);
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		// Like DOTween's autoplay, a new sequence runs from the next frame.
		public static Sequence Sequence()
		{
			var s = new Sequence();
			Run(s);
			return s;
		}

		internal static void Run(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				EngineLoop.onFrame += Update;
			}
			if (!t.complete && !t.killed && !running.Contains(t))
				running.Add(t);
		}

		internal static void Stop(Tween t)
		{
			running.Remove(t);
		}

		static void Update()
		{
			foreach (var t in running.ToArray())
				if (running.Contains(t))
					t.Tick(Time.deltaTime);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			var t = new Tweener(target, new Vector3(endValue, endValue, endValue), duration);
			DOTween.Run(t);
			return t;
		}
	}
}

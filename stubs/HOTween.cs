// Stand-in for HOTween (Holoville.HOTween): every tween finishes at once (end values set by
// reflection on the target), a played sequence runs its tweens and callbacks in time order and
// then its OnComplete; not the plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseOutSine, EaseInExpo, EaseOutExpo, EaseOutBounce }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();

		public TweenParms Prop(string propName, object endVal)
		{
			props.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}

		// Easing only shapes the way, and there is none.
		public TweenParms Ease(EaseType easeType)
		{
			return this;
		}

		public TweenParms Ease(EaseType easeType, float amplitude, float period)
		{
			return this;
		}

		public TweenParms Id(object id)
		{
			return this;
		}
	}

	public class SequenceParms
	{
		internal int intId = -1;
		internal TweenDelegate.TweenCallback onComplete;

		public SequenceParms IntId(int intId)
		{
			this.intId = intId;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public class Tweener
	{
		readonly object target;
		readonly TweenParms parms;
		readonly bool isFrom;

		internal Tweener(object target, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.parms = parms;
			this.isFrom = isFrom;
		}

		// A From tween ends on the value the property had, so nothing changes.
		internal void Finish()
		{
			if (isFrom)
				return;
			foreach (var p in parms.props)
			{
				var type = target.GetType();
				var prop = type.GetProperty(p.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null)
					prop.SetValue(target, p.Value);
				else
					type.GetField(p.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, p.Value);
			}
		}
	}

	public class Sequence
	{
		readonly SequenceParms parms;
		readonly List<KeyValuePair<float, Action>> steps = new List<KeyValuePair<float, Action>>();
		bool done;

		public int loops = 1;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			this.parms = parms;
			HOTween.pending.Add(this);
		}

		internal int IntId { get { return parms.intId; } }

		public float Insert(float time, Tweener tweener)
		{
			steps.Add(new KeyValuePair<float, Action>(time, tweener.Finish));
			return time;
		}

		public void InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			steps.Add(new KeyValuePair<float, Action>(time, () => callback()));
		}

		public void Play()
		{
			if (done)
				return;
			Kill();
			// OrderBy is stable: steps at the same time keep their insertion order.
			foreach (var step in steps.OrderBy(s => s.Key))
				step.Value();
			if (parms.onComplete != null)
				parms.onComplete();
		}

		public void Kill()
		{
			done = true;
			HOTween.pending.Remove(this);
		}
	}

	public static class HOTween
	{
		// Sequences made and not yet played: the only tweens alive between calls.
		internal static readonly List<Sequence> pending = new List<Sequence>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			var t = new Tweener(target, parms, false);
			t.Finish();
			return t;
		}

		public static Tweener From(object target, float duration, TweenParms parms)
		{
			return new Tweener(target, parms, true);
		}

		public static int Kill(int intId)
		{
			var killed = pending.FindAll(s => s.IntId == intId);
			killed.ForEach(s => s.Kill());
			return killed.Count;
		}
	}
}

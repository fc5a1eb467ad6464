/*
 * Shows an integer on a TextMeshPro label and animates changes toward a target value. Init creates
 * the wrapper and must run before Set or Add. Set without isUpdate writes the value at once. Add,
 * or Set with isUpdate, plays a reusable DOTween sequence: its update callback steps the shown
 * value toward the target, and its completion callback snaps it to the exact value. The sequence
 * is built on first use with auto-kill off and restarted on later calls, so the animation type
 * active at that first use is the one kept.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class Counter : MonoBehaviour
{
	public enum TYPE
	{
		NORMAL,
		SCALE,
	}

	[SerializeField] private TextMeshPro countText;
	[SerializeField] private TYPE animationType;
	[SerializeField] private float inAniDuration = 0.3f;
	[SerializeField] private Ease inAniEaseType = Ease.InQuad;
	[SerializeField] private float outAniDuration = 0.2f;
	[SerializeField] private Ease outAniEaseType = Ease.InQuad;

	private TextMeshProWrap<int> txcurrentCount;
	private int currentCount = 0;
	
	private Sequence seq;
	
	public void Init()
	{
		if (txcurrentCount == null)
			txcurrentCount = new TextMeshProWrap<int>(countText, currentCount, string.Empty);
		
		Set(0);
	}

	public void Add(int count)
	{
		currentCount += count;
		StartCountAnimation();
	}

	public void Set(int count, bool isUpdate = false)
	{
		currentCount = count;

		if (isUpdate)
		{
			StartCountAnimation();
		}
		else
		{
			txcurrentCount.Value = currentCount;
		}		
	}
	
	protected void StartCountAnimation()
	{
		if (animationType == TYPE.NORMAL)
		{
			NormalCountAnimation();
		}
		else if (animationType == TYPE.SCALE)
		{
			ScaleCountAnimation();
		}
		else
		{
			Debug.LogError("--- wrong animation type");
		}
	}

	protected void NormalCountAnimation()
	{
		if (seq == null)
		{
			seq = DOTween.Sequence();
			seq.SetAutoKill(false);
			// The empty interval only keeps the update callback running for inAniDuration +
			// outAniDuration, which is 0.5 s by default.
			seq.AppendInterval(inAniDuration + outAniDuration);
			seq.OnUpdate(UpdateCountCallback).OnComplete(SafeUpdateCountCallback);
			seq.Play();
		}
		else
		{
			seq.Restart(true);
		}
	}

	protected void ScaleCountAnimation()
	{
		if (seq == null)
		{
			seq = DOTween.Sequence();
			seq.SetAutoKill(false);
			// Scales the text up to 1.3 and then back to 1. The count keeps stepping during both
			// halves.
			seq.Append(countText.transform.DOScale(1.3f, inAniDuration).SetEase(inAniEaseType));
			seq.Append(countText.transform.DOScale(1f, outAniDuration).SetEase(outAniEaseType));
			seq.OnUpdate(UpdateCountCallback).OnComplete(SafeUpdateCountCallback);
			seq.Play();
		}
		else
		{
			seq.Restart(true);
		}
	}

	private void UpdateCountCallback()
	{
		if (txcurrentCount.Value != currentCount)
		{
			// Moves a tenth of the remaining gap per update, and at least 1. From 0 toward 50 the
			// first step is 5. With 45 shown and a target of 48, the step would be 0.3, so it
			// becomes 1.
			float val = (currentCount - txcurrentCount.Value) * 0.1f;
			if (Mathf.Abs(val) < 1f)
			{
				val = Mathf.Sign(val);
			}
			// The int cast truncates toward zero, so 1.9 steps by 1.
			txcurrentCount.Value += (int)val;
		}
	}

	private void SafeUpdateCountCallback()
	{
		// Guarantees the label ends on the exact target even if the stepping had not reached it
		// when the sequence finished.
		txcurrentCount.Value = currentCount;
	}
}

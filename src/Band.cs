/*
 * Shows a congratulation band that cycles through a fixed list of words. Show disables the play
 * buttons, picks the next word for the label and its shadow, and calls Animate. Animate runs a
 * HOTween sequence: the band opens vertically, the word slides in, holds, then slides out, and the
 * band closes. The completion callback hides everything and recenters the word for the next run.
 */
using Holoville.HOTween;
using System;
using UnityEngine;

public class Band : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh wordLabel;

	[SerializeField]
	private tk2dTextMesh wordShadow;

	[SerializeField]
	private GameObject word;

	[SerializeField]
	private GameObject band;

	[SerializeField]
	private float delay;

	[SerializeField]
	private GameObject bg;

	private int clearSentenceIndex;

	private string[] clearSentence = new string[]
	{
		"NICE WORK!",
		"CRAZY GOOD!",
		"THUMBS UP!",
		"BODACIOUS!",
		"AWESOME!",
		"FANTASTIC!",
		"BEAUTIFUL!",
		"SUPER!",
		"AMAZING!",
		"MARVELLOUS!",
		"WONDERFUL!",
		"GORGEOUS!",
		"BRAVO!",
		"BRILLIANT!",
		"DELIGHTFUL!"
	};

	public void Show()
	{
		PlaySceneHandler.EnableBtn(false);
		// Moves forward before showing, so the first word shown is index 1, and it wraps at the
		// array's end.
		clearSentenceIndex++;
		if (clearSentenceIndex == clearSentence.Length)
		{
			clearSentenceIndex = 0;
		}
		wordLabel.text = clearSentence[clearSentenceIndex];
		wordShadow.text = wordLabel.text;
		BMSoundHelper.Play("bubble_spread", false, 1f);
		Animate(delegate
		{
			word.SetActive(false);
			// Recentering matters because the next run's From tween ends at the word's current
			// position.
			word.transform.localPosition = new Vector3(0f, 0f, -2f);
			bg.SetActive(false);
			band.SetActive(false);
		});
	}

	public void Reset()
	{
		bg.SetActive(false);
		band.SetActive(false);
		word.SetActive(false);
	}

	private void OnEscape()
	{
		Reset();
	}

	private void Animate(Action callback = null)
	{
		bg.SetActive(true);
		band.SetActive(true);
		// Kills any sequence still running under this band's id before a new one is built, so two
		// runs never fight over the same transforms.
		HOTween.Kill(band.GetInstanceID());
		word.SetActive(false);
		BMSoundHelper.Play("bubble_spread", false, 1f);
		band.transform.localScale = new Vector3(1f, 0f, 1f);
		// Timeline with d as delay: band opens over 0.1s at d; word appears at d+0.1 and arrives
		// by d+0.6; it holds 0.2s; it leaves from d+0.8 to d+1.3; band closes from d+1.3 to d+1.4.
		Sequence sequence = new Sequence(new SequenceParms().IntId(band.GetInstanceID()).OnComplete(delegate
		{
			if (callback != null)
			{
				callback();
			}
		}));
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one);
		sequence.Insert(delay, HOTween.To(band.transform, 0.1f, parms));
		sequence.InsertCallback(delay + 0.1f, delegate
		{
			word.SetActive(true);
		});
		parms = new TweenParms().Prop("localPosition", new Vector3(15f, 0f, -2f)).Ease(EaseType.EaseOutExpo);
		// From animates from x=15 to the word's current position, here the center.
		sequence.Insert(delay + 0.1f, HOTween.From(word.transform, 0.5f, parms));
		parms = new TweenParms().Prop("localPosition", new Vector3(-15f, 0f, -2f)).Ease(EaseType.EaseInExpo);
		sequence.Insert(delay + 0.1f + 0.2f + 0.5f, HOTween.To(word.transform, 0.5f, parms));
		parms = new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f));
		sequence.Insert(delay + 0.1f + 0.2f + 0.5f + 0.5f, HOTween.To(band.transform, 0.1f, parms));
		sequence.Play();
	}
}

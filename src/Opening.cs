/*
 * Runs the opening scene: after the fade-in the filter tween plays, and its first finish starts
 * the typewriter text. A later finish fades from the paper to the background and plays the "OP"
 * text block, whose entries show and hide props, swap the bell sprites and hand the light over to
 * flushlight. When the text ends, the fade is locked and the scene moves to "Stage01".
 */
using EscapeSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Opening : MonoBehaviour
{
	[SerializeField]
	private UIToolBar toolbar;

	[SerializeField]
	private UITextWindow textwindow;

	[SerializeField]
	private TweenAlpha filter;

	[SerializeField]
	private UILabelTypewriter typewriter;

	[SerializeField]
	private SpriteRenderer bg;

	[SerializeField]
	private GameObject paper;

	[SerializeField]
	private Animation coinanima;

	[SerializeField]
	private GameObject amulet;

	[SerializeField]
	private List<SpriteRenderer> bells;

	[SerializeField]
	private Light light;

	[SerializeField]
	private FlushLight flushlight;

	/// <summary>
	/// False until the filter tween first finishes; it picks which branch FilterTweenFinish takes.
	/// </summary>
	private bool isfilter;

	private bool istrueanima;

	private int animaindex;

	private IEnumerator Start()
	{
		toolbar.Init();
        textwindow.Init(null);
		flushlight.Init();
		yield return StartCoroutine(IFadeEnd());
		filter.PlayForward();
	}

	protected virtual IEnumerator IFadeEnd()
	{
		CameraFade.IsFadeLock = false;
		yield return new WaitWhile(() => CameraFade.IsActive);
	}

	public void FilterTweenFinish()
	{
		// The first finish starts the typewriter; every later finish starts the opening script.
		if (!isfilter)
		{
			isfilter = true;
			typewriter.Play();
		}
		else
		{
			StartCoroutine(IOPStart());
		}
	}

	private IEnumerator IOPStart()
	{
		CameraFade.IsLoadingTextShow = false;
		// During a 1 second fade, the paper is hidden and the background shown.
		yield return CameraFade.Trans(1f, 1f, delegate
		{
			paper.SetActive(false);
			bg.enabled = true;
		});
		yield return CoroutineCommon.Wait(1f);
		// The hooks are attached by index to entries of the "OP" text block before it is shown.
		TextDataAsset.TextData data = textwindow.GetData.GetTextData("OP", "op");
		data.dataobjs[6].start.action = delegate
		{
			paper.SetActive(true);
			coinanima.Play();
		};
		data.dataobjs[7].start.action = delegate
		{
			paper.SetActive(false);
			coinanima.Stop();
		};
		data.dataobjs[22].start.action = delegate
		{
			amulet.SetActive(true);
		};
		data.dataobjs[25].start.action = delegate
		{
			bells[0].enabled = false;
			bells[1].enabled = true;
		};
		data.dataobjs[28].start.action = delegate
		{
			light.enabled = false;
			flushlight.Play();
			amulet.SetActive(false);
		};
		yield return textwindow.OnGameOutShow("OP", "op");
		// The fade is locked before the transition to "Stage01".
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(1f, "Stage01");
	}

	private void TrueAnima(Animation anima, string animaname)
	{
		istrueanima = true;
		anima.gameObject.SetActive(true);
		if (string.IsNullOrEmpty(animaname))
		{
			anima.Play();
		}
		else
		{
			anima.Play(animaname);
		}
	}

	public void TrueAnimaFinish()
	{
		istrueanima = false;
	}

	private IEnumerator ITruePlay(Animation anima)
	{
		yield return IAnimaPlay(anima, null, null);
	}

	private IEnumerator ITruePlay(Animation anima, Action start)
	{
		yield return IAnimaPlay(anima, null, start);
	}

	private IEnumerator IAnimaPlay(Animation anima, string animaname, Action start)
	{
		if (start != null)
		{
			start();
		}
		TrueAnima(anima, animaname);
		yield return new WaitWhile(() => istrueanima);
	}
}

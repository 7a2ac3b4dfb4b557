using EscapeSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Drives the opening scene. It starts with a filter fade and typewriter text, then illustrated
/// dialogue, and finally loads Stage01.
/// </summary>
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

	private bool isfilter;

	private bool istureanima;

	private int animaindex;

	private IEnumerator Start()
	{
		this.toolbar.Init();
        this.textwindow.Init(null);
		this.flushlight.Init();
		yield return StartCoroutine(this.IFadeEnd());
		this.filter.PlayForward();
		yield break;
	}

	protected virtual IEnumerator IFadeEnd()
	{
		CameraFade.IsFadeLock = false;
		yield return new WaitWhile(() => CameraFade.IsActive);
		yield break;
	}

	/// <summary>
	/// The filter tween finishes twice. The first time starts the typewriter text. The second time
	/// starts the dialogue sequence.
	/// </summary>
	public void FilterTweenFinish()
	{
		if (!this.isfilter)
		{
			this.isfilter = true;
			this.typewriter.Play();
		}
		else
		{
			base.StartCoroutine(this.IOPStart());
		}
	}

	private IEnumerator IOPStart()
	{
		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(1f, 1f, delegate
		{
			this.paper.SetActive(false);
			this.bg.enabled = true;
		});
		yield return CoroutineCommon.Wait(1f);
		// Hooks are attached by entry index before the text is shown, so these indices must match
		// the "op" text asset's entries.
		TextDataAsset.TextData data = this.textwindow.GetData.GetTextData("OP", "op");
		data.dataobjs[6].start.action = delegate
		{
			this.paper.SetActive(true);
			this.coinanima.Play();
		};
		data.dataobjs[7].start.action = delegate
		{
			this.paper.SetActive(false);
			this.coinanima.Stop();
		};
		data.dataobjs[22].start.action = delegate
		{
			this.amulet.SetActive(true);
		};
		data.dataobjs[25].start.action = delegate
		{
			this.bells[0].enabled = false;
			this.bells[1].enabled = true;
		};
		data.dataobjs[28].start.action = delegate
		{
			this.light.enabled = false;
			this.flushlight.Play();
			this.amulet.SetActive(false);
		};
		yield return this.textwindow.OnGameOutShow("OP", "op");
		// The fade lock keeps the screen covered through the scene load.
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(1f, "Stage01");
		yield break;
	}

	private void TrueAnima(Animation anima, string animaname)
	{
		this.istureanima = true;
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

	/// <summary>
	/// Public so an animation can call it. IAnimaPlay waits until this runs.
	/// </summary>
	public void TrueAnimaFinish()
	{
		this.istureanima = false;
	}

	private IEnumerator ITruePlay(Animation anima)
	{
		yield return this.IAnimaPlay(anima, null, null);
		yield break;
	}

	private IEnumerator ITruePlay(Animation anima, Action start)
	{
		yield return this.IAnimaPlay(anima, null, start);
		yield break;
	}

	private IEnumerator IAnimaPlay(Animation anima, string animaname, Action start)
	{
		if (start != null)
		{
			start();
		}
		this.TrueAnima(anima, animaname);
		yield return new WaitWhile(() => this.istureanima);
		yield break;
	}
}

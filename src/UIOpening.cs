/*
 * Plays the opening pages with the same forward and reverse stepping as the ending panel, driven
 * by each page tween's finish. After the last page, or on Skip, it stores the "オープニング見た" flag and
 * moves to "Stage01". The skip button only appears once that flag has been stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIOpening : MonoBehaviour
{
	[SerializeField]
	private GameObject body;

	[SerializeField]
	private GameObject nextbutton;

	[SerializeField]
	private GameObject skipbutton;

	[SerializeField]
	private List<TweenAlpha> pages;

	private int pagecount;

	private bool isforward;

	public bool IsActive
	{
		get
		{
			return body.activeSelf;
		}
		set
		{
			body.SetActive(value);
		}
	}

	public void EventStart()
	{
		// The skip button shows only when the opening has been seen before, and only after 2
		// seconds.
		if (PlayerPrefs.GetInt("オープニング見た", 0) == 1)
		{
			StartCoroutine(ISkipButton());
		}
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetOnFinished(PageTweenFinish);
		}
		isforward = true;
		pages[pagecount].PlayForward();
	}

	private IEnumerator ISkipButton()
	{
		yield return new WaitForSeconds(2f);
		skipbutton.SetActive(true);
	}

	public void PageTweenFinish()
	{
		// Reached after Next on the last page; storing the flag lets the skip button appear on
		// later runs.
		if (pagecount > pages.Count - 1)
		{
			PlayerPrefs.SetInt("オープニング見た", 1);
			StartCoroutine(IGameMove());
		}
		else if (!isforward)
		{
			pages[pagecount - 1].SetActive(false);
			isforward = true;
			pages[pagecount].PlayForward();
		}
		else
		{
			nextbutton.SetActive(true);
		}
	}

	public void OnNext()
	{
		nextbutton.SetActive(false);
		isforward = false;
		pages[pagecount].PlayReverse();
		pagecount++;
	}

	public void OnSkip()
	{
		nextbutton.SetActive(false);
		skipbutton.SetActive(false);
		// A page tween still running stops, so it cannot step the pages on.
		pages.ForEach(page => page.enabled = false);
		StartCoroutine(IGameMove());
	}

	private IEnumerator IGameMove()
	{
		// The fade is locked before the transition to "Stage01".
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(1f, "Stage01", 0.1f);
	}
}

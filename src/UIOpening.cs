using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opening page viewer, using the same page stepping as UIEnding. The skip button is only offered
/// to players who have seen the opening before.
/// </summary>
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
			return this.body.activeSelf;
		}
		set
		{
			this.body.SetActive(value);
		}
	}

	public void EventStart()
	{
		if (PlayerPrefs.GetInt("オープニング見た", 0) == 1)
		{
			base.StartCoroutine(this.ISkipButton());
		}
		for (int i = 0; i < this.pages.Count; i++)
		{
			this.pages[i].SetOnFinished(new EventDelegate.Callback(this.PageTweenFinish));
		}
		this.isforward = true;
		this.pages[this.pagecount].PlayForward();
	}

	private IEnumerator ISkipButton()
	{
		yield return new WaitForSeconds(2f);
		this.skipbutton.SetActive(true);
		yield break;
	}

	/// <summary>
	/// After the last page, the opening is marked as seen before the scene changes, so the skip
	/// button appears the next time.
	/// </summary>
	public void PageTweenFinish()
	{
		if (this.pagecount > this.pages.Count - 1)
		{
			PlayerPrefs.SetInt("オープニング見た", 1);
			base.StartCoroutine(this.IGameMove());
		}
		else if (!this.isforward)
		{
			this.pages[this.pagecount - 1].SetActive(false);
			this.isforward = true;
			this.pages[this.pagecount].PlayForward();
		}
		else
		{
			this.nextbutton.SetActive(true);
		}
	}

	public void OnNext()
	{
		this.nextbutton.SetActive(false);
		this.isforward = false;
		this.pages[this.pagecount].PlayReverse();
		this.pagecount++;
	}

	/// <summary>
	/// Both buttons are hidden so no page step can run during the scene change.
	/// </summary>
	public void OnSkip()
	{
		this.nextbutton.SetActive(false);
		this.skipbutton.SetActive(false);
		// A page tween still running stops, so it cannot step the pages on.
		this.pages.ForEach(page => page.enabled = false);
		base.StartCoroutine(this.IGameMove());
	}

	/// <summary>
	/// The fade lock keeps the screen covered while Stage01 loads.
	/// </summary>
	private IEnumerator IGameMove()
	{
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(1f, "Stage01", 0.1f);
		yield break;
	}
}

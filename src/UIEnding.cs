/*
 * Shows a paged ending panel and then a question dialog. Each page tween's finish steps a small
 * state machine: a forward finish shows the Next button, and a reverse finish hides the old page
 * and plays the next one. After the last page the background tweens in, and 3 seconds later the
 * question dialog opens. The dialog's first finish enables the buttons, and the finish after
 * QuestionClose shows the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEnding : MonoBehaviour
{
	[SerializeField]
	private GameObject body;

	[SerializeField]
	private GameObject nextbutton;

	[SerializeField]
	private List<TweenAlpha> pages;

	[SerializeField]
	private TweenAlpha bg;

	[SerializeField]
	private TweenScale question;

	[SerializeField]
	private List<GameObject> questions;

	[SerializeField]
	private List<Collider2D> buttons;

	[SerializeField]
	private TweenAlpha result;

	/// <summary>
	/// Index of the current page; after Next on the last page it equals pages.Count.
	/// </summary>
	private int pagecount;

	private bool isforward;

	/// <summary>
	/// False while the question dialog opens, true once it has opened, so the next finish is taken
	/// as the close.
	/// </summary>
	private bool isclose;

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
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		question.SetOnFinished(QuestionTweenFinish);
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetOnFinished(PageTweenFinish);
		}
		isforward = true;
		pages[pagecount].PlayForward();
	}

	/// <summary>
	/// With 3 pages, page 0 finishing forward shows Next, and OnNext reverses it and sets pagecount
	/// to 1. The reverse finish then hides page 0 and plays page 1, and after Next on page 2 the
	/// count of 3 is past the end, so the background plays after 1 second.
	/// </summary>
	public void PageTweenFinish()
	{
		if (pagecount > pages.Count - 1)
		{
			CoroutineCommon.Wait(1f, delegate
			{
				bg.PlayForward();
			});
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

	public void BgTweenFinish()
	{
		CoroutineCommon.Wait(3f, delegate
		{
			question.PlayForward();
		});
	}

	private void QuestionTweenFinish()
	{
		if (isclose)
		{
			question.SetActive(false);
			result.PlayForward();
		}
		else
		{
			isclose = true;
			StartCoroutine(IButtonCollActive());
		}
	}

	/// <summary>
	/// The buttons are switched on one frame later rather than in the frame that asked for them.
	/// </summary>
	private IEnumerator IButtonCollActive()
	{
		yield return null;
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = true;
		});
	}

	/// <summary>
	/// Buttons are turned off before the review URL opens; Question2No then moves on to the closing
	/// page and turns them back on.
	/// </summary>
	public void OnReview()
	{
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
		Question2No();
	}

	public void OnMail()
	{
		Question2No();
	}

	public void OnQuestion1Yes()
	{
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		questions[0].SetActive(false);
		questions[1].SetActive(true);
		StartCoroutine(IButtonCollActive());
	}

	public void OnQuestion1No()
	{
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		questions[0].SetActive(false);
		questions[2].SetActive(true);
		StartCoroutine(IButtonCollActive());
	}

	public void Question2No()
	{
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		questions[1].SetActive(false);
		questions[2].SetActive(false);
		questions[3].SetActive(true);
		StartCoroutine(IButtonCollActive());
	}

	public void QuestionClose()
	{
		AudioController.Play("UI_Btn");
		question.PlayReverse();
	}

	public void OnTitle()
	{
		buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		// The fade is locked before the transition to "Home".
		CameraFade.IsFadeLock = true;
		CameraFade.Trans(1f, "Home", 0.1f);
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ending page viewer. pagecount always indexes the page currently on screen.
/// </summary>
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

	private int pagecount;

	private bool isforward;

	private bool isclose;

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
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		this.question.SetOnFinished(new EventDelegate.Callback(this.QuestionTweenFinish));
		for (int i = 0; i < this.pages.Count; i++)
		{
			this.pages[i].SetOnFinished(new EventDelegate.Callback(this.PageTweenFinish));
		}
		this.isforward = true;
		this.pages[this.pagecount].PlayForward();
	}

	/// <summary>
	/// Runs after every page tween. After a reverse (fade-out) it hides the previous page and fades
	/// in the next one. After a forward tween it shows the Next button. Once every page has been
	/// passed, it starts the background tween after 1s.
	/// </summary>
	public void PageTweenFinish()
	{
		if (this.pagecount > this.pages.Count - 1)
		{
			CoroutineCommon.Wait(1f, delegate
			{
				this.bg.PlayForward();
			});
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

	/// <summary>
	/// The count moves on immediately, so when the reverse tween finishes, PageTweenFinish sees the
	/// next page's index. For example, with 3 pages, the third press makes pagecount 3, which is
	/// greater than 2 and ends the pages.
	/// </summary>
	public void OnNext()
	{
		this.nextbutton.SetActive(false);
		this.isforward = false;
		this.pages[this.pagecount].PlayReverse();
		this.pagecount++;
	}

	public void BgTweenFinish()
	{
		CoroutineCommon.Wait(3f, delegate
		{
			this.question.PlayForward();
		});
	}

	/// <summary>
	/// The question tween finishes twice: once on open, which enables the buttons, and once after
	/// QuestionClose, which shows the result.
	/// </summary>
	private void QuestionTweenFinish()
	{
		if (this.isclose)
		{
			this.question.SetActive(false);
			this.result.PlayForward();
		}
		else
		{
			this.isclose = true;
			base.StartCoroutine(this.IButtonCollActive());
		}
	}

	/// <summary>
	/// Waits one frame so the tap that changed the page cannot also land on the newly enabled
	/// buttons.
	/// </summary>
	private IEnumerator IButtonCollActive()
	{
		yield return null;
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = true;
		});
		yield break;
	}

	public void OnReview()
	{
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
		this.Question2No();
	}

	public void OnMail()
	{
		this.Question2No();
	}

	public void OnQuestion1Yes()
	{
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		this.questions[0].SetActive(false);
		this.questions[1].SetActive(true);
		base.StartCoroutine(this.IButtonCollActive());
	}

	public void OnQuestion1No()
	{
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		this.questions[0].SetActive(false);
		this.questions[2].SetActive(true);
		base.StartCoroutine(this.IButtonCollActive());
	}

	/// <summary>
	/// Hides both second-step questions, since either one may be open, then shows the final
	/// question.
	/// </summary>
	public void Question2No()
	{
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		this.questions[1].SetActive(false);
		this.questions[2].SetActive(false);
		this.questions[3].SetActive(true);
		base.StartCoroutine(this.IButtonCollActive());
	}

	public void QuestionClose()
	{
		AudioController.Play("UI_Btn");
		this.question.PlayReverse();
	}

	public void OnTitle()
	{
		this.buttons.ForEach(delegate(Collider2D button)
		{
			button.enabled = false;
		});
		CameraFade.IsFadeLock = true;
		CameraFade.Trans(1f, "Home", 0.1f);
	}
}

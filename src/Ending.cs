/*
 * Runs the ending scene for the ending type stored in PlayerPrefs under "EDタイプ" (1 Bad, 2 Normal,
 * anything else True). Start prepares that ending's objects while the screen is still faded, waits
 * for the fade to end, then starts the matching script coroutine. Each script attaches actions and
 * coroutines to entries of a text data block by index and lets the text window play the text.
 * Public handlers then drive the result panel and a survey dialog whose answer is stored under
 * "アンケート". The True script shares istrueanima and animaindex with its animation helpers.
 */
using EscapeSystem;
using GameExtention;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Ending : MonoBehaviour
{
	[SerializeField]
	private UIToolBar toolbar;

	[SerializeField]
	private UITextWindow textwindow;

	[SerializeField]
	private SpriteRenderer paper;

	[SerializeField]
	private SpriteRenderer blood;

	[SerializeField]
	private BadObj baded;

	[SerializeField]
	private NormalObj normaled;

	[SerializeField]
	private TrueObj trueed;

	[SerializeField]
	private TweenAlpha uicommonbg;

	[SerializeField]
	private EnqueteObj enquete;

	/// <summary>
	/// Set by TrueAnima and cleared only by TrueAnimaFinish; ITruePlay waits on it.
	/// </summary>
	private bool istrueanima;

	/// <summary>
	/// Index into trueed.animas of the animation started last; TrueAnimaDisable hides that one.
	/// </summary>
	private int animaindex;

	private float count = 3f;

	private IEnumerator Start()
	{
		// Survey buttons start disabled; DialogTweenFinish turns them on once the dialog has
		// tweened in.
		enquete.body.Init();
		enquete.CollActive(false);
		toolbar.Init();
        textwindow.Init(null);
		// A missing key reads as 0 with PlayerPrefs.GetInt, so it falls to the True branch, as
		// does any value other than 1 or 2.
		if (PlayerPrefs.GetInt("EDタイプ") == 1)
		{
			baded.uiresult.Init();
			// When the Bad result panel's position tween finishes, the hint starts fading in.
			baded.uiresult.SetFinishEvent(TweenObjExtention.TweenerType.Position, baded.hint.PlayForward);
			baded.body.SetActive(true);
		}
		else if (PlayerPrefs.GetInt("EDタイプ") == 2)
		{
			normaled.uiresult.Init();
			normaled.body.SetActive(true);
		}
		else
		{
			trueed.uiresult.Init();
			trueed.bghsv = new HSV(trueed.bg.color);
			trueed.body.SetActive(true);
		}
		// The ending scripts only begin after the fade-in is over, so no text shows behind the
		// fade.
		yield return StartCoroutine(IFadeEnd());
		if (PlayerPrefs.GetInt("EDタイプ") == 1)
		{
			Bad();
		}
		else if (PlayerPrefs.GetInt("EDタイプ") == 2)
		{
			Normal();
		}
		else
		{
			True();
		}
	}

	protected virtual IEnumerator IFadeEnd()
	{
		// The lock is cleared first; the wait then lasts until CameraFade reports no active fade.
		CameraFade.IsFadeLock = false;
		yield return new WaitWhile(() => CameraFade.IsActive);
	}

	private IEnumerator IFlash(float interval)
	{
		yield return IFlash(interval, 0f, Color.white, null, null);
	}

	private IEnumerator IFlash(float interval, float wait)
	{
		yield return IFlash(interval, wait, Color.white, null, null);
	}

	private IEnumerator IFlash(float interval, float wait, Action callback)
	{
		yield return IFlash(interval, wait, Color.white, callback);
	}

	private IEnumerator IFlash(float interval, float wait, Color color, Action callback)
	{
		yield return IFlash(interval, wait, color, callback, null);
	}

	/// <summary>
	/// The send button is off for the whole transition so the text cannot be advanced mid-flash; it
	/// is switched back on after the finish action.
	/// </summary>
	private IEnumerator IFlash(float interval, float wait, Color color, Action callback, Action finish)
	{
		textwindow.IsSendButtonColl = false;
		CameraFade.IsLoadingTextShow = false;
		// The callback is wrapped so a null callback is allowed; finish runs only after Trans has
		// completed.
		yield return CameraFade.Trans(interval, wait, color, delegate
		{
			if (callback != null)
			{
				callback();
			}
		});
		if (finish != null)
		{
			finish();
		}
		textwindow.IsSendButtonColl = true;
	}

	private void Bad()
	{
		StartCoroutine(IBadStart());
	}

	private IEnumerator IBadStart()
	{
		// The entry indexes must match the entries of the "Bad" text block; every hook is assigned
		// before OnGameOutShow so it is in place when that text plays.
		TextDataAsset.TextData data = textwindow.GetData.GetTextData("Bad", "バッドエンド");
		// IFlash only builds an enumerator here; nothing runs until the text window consumes it at
		// that entry.
		data.dataobjs[2].start.ienumerator = IFlash(0.1f, 0f, delegate
		{
			blood.enabled = true;
		});
		data.dataobjs[4].start.action = CommonSpriteDisable;
		data.dataobjs[20].start.action = delegate
		{
			baded.kaho.SetActive(true);
		};
		data.dataobjs[21].start.action = delegate
		{
			baded.eyes[0].enabled = false;
			baded.eyes[1].enabled = true;
		};
		yield return textwindow.OnGameOutShow("Bad", "バッドエンド");
		// After the text ends there is a 2 second pause, then a 1 second fade that swaps the kaho
		// object for the result screen.
		yield return CoroutineCommon.Wait(2f);
		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(1f, 1f, delegate
		{
			baded.kaho.SetActive(false);
			baded.result.SetActive(true);
		});
		uicommonbg.PlayForward();
	}

	private void Normal()
	{
		StartCoroutine(INormalStart());
	}

	private IEnumerator INormalStart()
	{
		TextDataAsset.TextData data = textwindow.GetData.GetTextData("Normal", "ノーマルエンド");
		data.dataobjs[3].start.ienumerator = IFlash(0.1f, 0f, delegate
		{
			blood.enabled = true;
		});
		data.dataobjs[4].start.action = CommonSpriteDisable;
		// riko is shown at entry 7; the white flash at the start of entry 12 swaps it for rei.
		data.dataobjs[7].start.action = delegate
		{
			normaled.riko.enabled = true;
		};
		data.dataobjs[12].start.ienumerator = IFlash(0.1f, 1f, delegate
		{
			normaled.riko.enabled = false;
			normaled.rei.enabled = true;
		});
		data.dataobjs[12].end.action = delegate
		{
			textwindow.IsWindow = false;
		};
		// The close of entry 13 is a slower black fade that hides rei and brings up the result
		// screen.
		data.dataobjs[13].end.ienumerator = IFlash(1f, 1f, Color.black, delegate
		{
			normaled.rei.enabled = false;
			normaled.result.SetActive(true);
			textwindow.IsWindow = false;
		});
		yield return textwindow.OnGameOutShow("Normal", "ノーマルエンド");
		uicommonbg.PlayForward();
	}

	private IEnumerator ISpriteFade(float interval, SpriteRenderer sprite)
	{
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		while (diff <= interval)
		{
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			sprite.SetColor(alpha);
			yield return null;
			diff = Time.realtimeSinceStartup - starttime;
		}
		sprite.SetColor(0f);
		sprite.enabled = false;
	}

	private void True()
	{
		StartCoroutine(ITrueStart());
	}

	/// <summary>
	/// The True ending plays four text blocks in order: blocks 1 to 3 carry hooks, then a white
	/// fade shows the result screen before block 4.
	/// </summary>
	private IEnumerator ITrueStart()
	{
		TextDataAsset.TextData data = textwindow.GetData.GetTextData("True", "トゥルーエンド1");
		data.dataobjs[3].start.ienumerator = IFlash(0.1f, 0f, delegate
		{
			blood.enabled = true;
		});
		data.dataobjs[4].start.action = delegate
		{
			CommonSpriteDisable();
			trueed.riko.enabled = true;
		};
		data.dataobjs[6].end.action = delegate
		{
			trueed.riko.enabled = false;
			trueed.rei.enabled = true;
		};
		data.dataobjs[7].end.ienumerator = IFlash(1f, 1f, Color.white, delegate
		{
			textwindow.IsWindow = false;
		});
		yield return textwindow.OnGameOutShow("True", "トゥルーエンド1");
		data = textwindow.GetData.GetTextData("True", "トゥルーエンド2");
		// Each ITruePlay hook holds that text entry open until the animation reports it has
		// finished through TrueAnimaFinish.
		data.dataobjs[1].end.ienumerator = ITruePlay(0, delegate
		{
			trueed.rei.enabled = false;
		});
		// TrueAnimaDisable runs as the start action, before TrueAnima updates animaindex, so here
		// it hides animation 0 and then plays 1; the hook below hides 1 and then plays 2.
		data.dataobjs[9].end.ienumerator = ITruePlay(1, TrueAnimaDisable);
		yield return textwindow.OnGameOutShow("True", "トゥルーエンド2");
		data = textwindow.GetData.GetTextData("True", "トゥルーエンド3");
		data.dataobjs[3].end.ienumerator = ITruePlay(2, TrueAnimaDisable);
		yield return textwindow.OnGameOutShow("True", "トゥルーエンド3");
		yield return CoroutineCommon.Wait(2f);
		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(1f, 0.25f, Color.white, delegate
		{
			// animaindex is still 2 here, so the last animation played is hidden as the result
			// appears.
			TrueAnimaDisable();
			trueed.result.SetActive(true);
		});
		yield return textwindow.OnGameOutShow("True", "トゥルーエンド4");
		yield return CoroutineCommon.Wait(1f);
		uicommonbg.PlayForward();
	}

	/// <summary>
	/// A null or empty name plays the Animation's default clip.
	/// </summary>
	private void TrueAnima(int index, string animaname)
	{
		animaindex = index;
		istrueanima = true;
		trueed.animas[animaindex].gameObject.SetActive(true);
		if (string.IsNullOrEmpty(animaname))
		{
			trueed.animas[animaindex].Play();
		}
		else
		{
			trueed.animas[animaindex].Play(animaname);
		}
	}

	public void TrueAnimaFinish()
	{
		istrueanima = false;
	}

	private void TrueAnimaDisable()
	{
		trueed.animas[animaindex].gameObject.SetActive(false);
	}

	private IEnumerator ITruePlay(int index)
	{
		yield return ITruePlay(index, null, null);
	}

	private IEnumerator ITruePlay(int index, Action start)
	{
		yield return ITruePlay(index, null, start);
	}

	private IEnumerator ITruePlay(int index, string animaname)
	{
		yield return ITruePlay(index, animaname, null);
	}

	/// <summary>
	/// The start action runs before the new animation begins; the wait only ends when
	/// TrueAnimaFinish is called, so it never ends without that call.
	/// </summary>
	private IEnumerator ITruePlay(int index, string animaname, Action start)
	{
		if (start != null)
		{
			start();
		}
		TrueAnima(index, animaname);
		yield return new WaitWhile(() => istrueanima);
	}

	private void CommonSpriteDisable()
	{
		paper.enabled = false;
		blood.enabled = false;
	}

	/// <summary>
	/// Called when the UI background tween finishes. It starts the result display for the current
	/// ending. Any type other than 1 and 2 is the True ending, as in Start.
	/// </summary>
	public void UIBgTweenFinish()
	{
		if (PlayerPrefs.GetInt("EDタイプ") == 1)
		{
			baded.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
		}
		else if (PlayerPrefs.GetInt("EDタイプ") == 2)
		{
			normaled.effect.Play();
		}
		else
		{
			trueed.effect.Play();
		}
	}

	/// <summary>
	/// Runs after a 2 second pause; type 2 uses the Normal objects and any other type uses the True
	/// objects.
	/// </summary>
	public void TypewriterFinish()
	{
		StartCoroutine(ITypewriterFinish());
	}

	private IEnumerator ITypewriterFinish()
	{
		yield return CoroutineCommon.Wait(2f);
		if (PlayerPrefs.GetInt("EDタイプ") == 2)
		{
			yield return normaled.effect.IFadeout(0.5f);
			// The survey flag reads 0 until OnDialogClose stores 1, so the survey is shown until
			// it has been closed once; after that the result panel opens directly.
			if (PlayerPrefs.GetInt("アンケート", 0) == 1)
			{
				normaled.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
			}
			else
			{
				enquete.body.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
			}
		}
		else
		{
			yield return trueed.effect.IFadeout(0.5f);
			if (PlayerPrefs.GetInt("アンケート", 0) == 1)
			{
				trueed.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
			}
			else
			{
				enquete.body.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
			}
		}
	}

	public void OnHome()
	{
		// Presses during a fade are ignored, so two scene transitions cannot stack.
		if (CameraFade.IsActive)
		{
			return;
		}
		StartCoroutine(IOnButton("Home", null));
	}

	private IEnumerator IOnButton(string scenename, IEnumerator ienumerator = null)
	{
		AudioObject audio = AudioController.Play("btn");
		// Waits for the button sound's length so it is not cut off by the scene change, or 0.2
		// seconds when Play returns no AudioObject.
		yield return new WaitForSeconds((!(audio != null)) ? 0.2f : audio.clipLength);
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(0.25f, scenename);
	}

	public void DialogTweenFinish()
	{
		enquete.CollActive(true);
	}

	/// <summary>
	/// contents[0] is the first question; Yes leads to contents[1] and No to contents[2], and both
	/// of those lead to contents[3].
	/// </summary>
	public void OnFirstYes()
	{
		// The button sound plays only when an AudioController instance exists.
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		enquete.contents[0].SetActive(false);
		enquete.contents[1].SetActive(true);
	}

	public void OnFirstNo()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		enquete.contents[0].SetActive(false);
		enquete.contents[2].SetActive(true);
	}

	public void OnReviewYes()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		// After opening the review URL stored in PlayerPrefs, OnReviewNo moves the dialog on to
		// the closing page.
		Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
		OnReviewNo();
	}

	public void OnReviewNo()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		enquete.contents[1].SetActive(false);
		enquete.contents[3].SetActive(true);
	}

	public void OnMailYes()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		string MailaddressName = "bugreport@example.com";
		// The subject is joined from fixed parts, URL-escaped, and placed in a mailto link that
		// Application.OpenURL hands to the device.
		string SubjectName = PublicMethod.StringBuild("android", " ", "1.0.3", " ", "\u4e03\u4e0d\u601d\u8b70", "\uff1a\u4e0d\u5177\u5408\u5831\u544a"); 
		SubjectName = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(SubjectName)); 
		string mailto = PublicMethod.StringBuild("mailto:", MailaddressName, "?subject=",SubjectName);
		Application.OpenURL(mailto);
		OnMailNo();
	}

	public void OnMailNo()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		enquete.contents[2].SetActive(false);
		enquete.contents[3].SetActive(true);
	}

	public void OnDialogClose()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}
		// Storing 1 makes later runs of ITypewriterFinish skip the survey.
		PlayerPrefs.SetInt("アンケート", 1);
		enquete.contents[3].SetActive(false);
		enquete.body.IsActive = false;
		// Type 2 opens the Normal result panel and type 3 the True result panel; any other value
		// opens no panel here.
		if (PlayerPrefs.GetInt("EDタイプ") == 2)
		{
			normaled.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
		}
		else if (PlayerPrefs.GetInt("EDタイプ") == 3)
		{
			trueed.uiresult.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
		}
	}

	[Serializable]
	private class BadObj
	{
		public GameObject body;

		public GameObject result;

		public List<SpriteRenderer> eyes;

		public GameObject kaho;

		public TweenObj uiresult;

		public TweenAlpha hint;
	}

	[Serializable]
	private class NormalObj
	{
		public GameObject body;

		public GameObject result;

		public SpriteRenderer riko;

		public SpriteRenderer rei;

		public TweenObj uiresult;

		public UILabelTypewriter effect;
	}

	[Serializable]
	private class TrueObj
	{
		public GameObject body;

		public GameObject result;

		public SpriteRenderer riko;

		public SpriteRenderer rei;

		public SpriteRenderer bg;

		public HSV bghsv;

		public TweenObj uiresult;

		public UILabelTypewriter effect;

		public List<Animation> animas;
	}

	[Serializable]
	private class EnqueteObj
	{
		public TweenObj body;

		public List<GameObject> contents;

		public List<Collider2D> buttons;

		/// <summary>
		/// Sets enabled on every collider in buttons; an empty list leaves nothing to change.
		/// </summary>
		public void CollActive(bool isenable)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].enabled = isenable;
			}
		}
	}
}

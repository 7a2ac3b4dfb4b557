/*
 * Sets up the gym stage and drives its opening sequence. After the base initialisation it picks a
 * background, labels the toolbar, binds the three question components to this manager and attaches
 * close-up dialogue. When the fade ends, the first visit plays an intro and records a save flag.
 * Later visits let q01 and q02 restore the stage before fading in. Saved progress flags then
 * choose which small-target effect to start, and q01 and q02 resume any interrupted event. Each
 * frame is passed to q02 and q03 until q03 is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Gym : BaseGameManager
{
	public Gym_Q01 q01 { get; private set; }
	public Gym_Q02 q02 { get; private set; }
	public Gym_Q03 q03 { get; private set; }

	protected override IEnumerator IInit ()
	{
		// Waits for the base initialisation coroutine to finish before the stage, toolbar and
		// questions are touched.
		yield return StartCoroutine (base.IInit ());

		GetBgObj.ActiveStage ("体育館", "体育館A");

		GetUIManager.ToolBar.MovedLocation ("体育館");
		GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

		// IFadeEnd, Update and OnApplicationPause use q01, q02 and q03 without null checks, so all
		// three components must be on this GameObject.
		q01 = QuestionInit<Gym_Q01> ();
		q02 = QuestionInit<Gym_Q02> ();
		q03 = QuestionInit<Gym_Q03> ();

		SetSerif ();
	}

	/// <summary>
	/// Looks up a T on this same GameObject and returns null without calling Init when there is
	/// none; otherwise Init(this) hands the question its manager.
	/// </summary>
	protected T QuestionInit<T> () where T : StageExtension.BaseQuestion<Gym>
	{
		T m_component = gameObject.GetComponent<T> ();
		if (m_component == null) return null;
		m_component.Init (this);
		return m_component;
	}

	/// <summary>
	/// Each close-up name registered here must match the name passed to GetUpScreen.Show in the
	/// OnUp handlers at the end of the class.
	/// </summary>
	private void SetSerif ()
	{
		UpObj m_door = GetUpScreen.GetUpObj ("ドア");
		m_door.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "ドアアップ");
		});
		
		UpObj m_bench = GetUpScreen.GetUpObj ("ベンチ");
		m_bench.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "ベンチアップ");
		});
		
		UpObj m_dustbox = GetUpScreen.GetUpObj ("ゴミ箱");
		m_dustbox.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "ゴミ箱アップ");
		});
		
		UpObj m_basketgoal = GetUpScreen.GetUpObj ("バスケットゴール");
		m_basketgoal.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "ゴールアップ");
		});
		
		UpObj m_window = GetUpScreen.GetUpObj ("窓");
		m_window.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "窓アップ");
		});
		
		UpObj m_tent = GetUpScreen.GetUpObj ("天幕");
		m_tent.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "天幕アップ");
		});
		
		UpObj m_warehouse = GetUpScreen.GetUpObj ("倉庫");
		m_warehouse.AddShowEvent (() =>
		{
			TextWindowShow ("体育館", "体育倉庫アップ（閉）");
		});
	}

	protected override IEnumerator IFadeEnd ()
	{
		if (!SaveDataUtility.GetBool ("開始イベント終了", false))
		{
			EventLock (UI.ToolBarType.All, true);
			
			yield return StartCoroutine (base.IFadeEnd ());
			
			GetFlushLight.Play ();
			
			yield return CoroutineCommon.Wait (2F);
			
			yield return TextWindowShow ("体育館", "ステージ開始");

			SaveDataUtility.SetBool ("開始イベント終了", true);
		}
		else
		{
			// On later visits the questions switch the stage before the fade, so the restored
			// background is already in place when the screen appears.
			q01.StageActiveChange ();
			q02.StageActiveChange ();

			EventLock (true);

			yield return StartCoroutine (base.IFadeEnd ());
			
			GetFlushLight.Play ();
		}
		
		// Waits one frame before the toolbar lock from either branch is released.
		yield return null;
		EventLock (UI.ToolBarType.All, false);
		
		// The effects form a chain: 0 until the amulet is cleared or its event seen, 1 after the
		// amulet until the shoes, 2 after the shoes until the warehouse clear. With the amulet
		// cleared, the shoes event seen and shoes not cleared, no branch matches and no effect
		// starts.
		if (!SaveDataUtility.GetBool ("必勝お守りを手に入れる_クリア", false) && !SaveDataUtility.GetBool ("御守りイベント見た", false))
		{
			GetSmallTarget.EffectStart (0, () =>
			{
				GetMessage.NewMessageIncoming ("レイ");
			});
		}
		else if (SaveDataUtility.GetBool ("必勝お守りを手に入れる_クリア", false) && !SaveDataUtility.GetBool ("シューズイベント見た", false) && !SaveDataUtility.GetBool ("シューズを手に入れる_クリア", false))
		{
			GetSmallTarget.EffectStart (1, () =>
			{
				GetMessage.NewMessageIncoming ("ミキ");
			});
		}
		else if (SaveDataUtility.GetBool ("シューズを手に入れる_クリア", false) && !SaveDataUtility.GetBool ("全て体育倉庫に入れる_クリア", false))
		{
			GetSmallTarget.EffectStart (2, () =>
			{
				GetMessage.NewMessageIncoming ("リコ");
			});
		}

		// Resumes an event whose flags were saved but whose clear flag was not, for example the
		// amulet or shoes pickup after a restart.
		q01.Continue ();
		q02.Continue ();
	}

	protected override void Update ()
	{
		if (!IsInit) return;
		base.Update ();
		// Once q03 is cleared, q02 and q03 get no more per-frame calls, so photo dragging also
		// stops.
		if (q03.IsClear) return;
		
		q02.UpDate ();
		q03.UpDate ();
	}
	
	protected override void OnApplicationPause (bool pauseStatus)
	{
		base.OnApplicationPause (pauseStatus);
		if (!IsInit) return;
		// On resume (pauseStatus false), q02 ends any drag that was in progress.
		if (!pauseStatus && !q03.IsClear)
		{
			q02.AppliBackGroundReturn ();
		}
	}

	public void OnUpDoor ()
	{
		GetUpScreen.Show ("ドア");
	}

	public void OnUpBench ()
	{
		GetUpScreen.Show ("ベンチ");
	}

	public void OnUpDustBox ()
	{
		GetUpScreen.Show ("ゴミ箱");
	}

	public void OnUpBasketGoal ()
	{
		GetUpScreen.Show ("バスケットゴール");
	}

	public void OnUpTent ()
	{
		GetUpScreen.Show ("天幕");
	}

	public void OnUpWindow ()
	{
		GetUpScreen.Show ("窓");
	}

	public void OnUpWarehouse ()
	{
		GetUpScreen.Show ("倉庫");
	}
}

/*
 * Runs the basketball and amulet puzzle. The ball is picked up from the dust box and used on the
 * goal. Its animation then shows balls in the window, and tapping the window ball reveals the
 * amulet. Taking the amulet grants the amulet and photo items, saves flags and runs an event that
 * advances the small target. Init, StageActiveChange and Continue rebuild this state from the save
 * flags on each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;

public class Gym_Q01 : BaseQuestion<Gym>
{
	private SaveDataToObj item_ball;
	public IObjEvent item_amulet { get; private set; }
	private Animation basketgoal_anima;
	/// <summary>
	/// Not saved and never reset, so only the first animation event per session takes the sound
	/// branch of BasketGoalAnimaFinish.
	/// </summary>
	private bool isbasket_firstevent;
	private List<IObjEvent> balls = new List<IObjEvent> ();
	
	public override void Init (Gym _manager)
	{
		base.Init (_manager);

		item_ball = GetUpScreen.GetUpObjEvent ("ゴミ箱", "バスケットボール").GetSaveData;

		basketgoal_anima = GetUpScreen.GetUpObjComponent<Animation> ("バスケットゴール");
		basketgoal_anima.GetComponent<AddEventSystem> ().AddEvent (BasketGoalAnimaFinish);

		balls.Add (GetBgObj.GetBgObjEvent ("体育館B", "窓"));
		balls.Add (GetBgObj.GetBgObjEvent ("体育館B", "ボール(背景)"));
		balls.Add (GetUpScreen.GetUpObjEvent ("窓", "ボール"));
		// Only the window background ball is restored here; StageActiveChange shows all three
		// while the amulet is still untaken.
		balls [0].IsActive = SaveDataUtility.GetBool ("ボール使用", false);

		item_amulet = GetUpScreen.GetUpObjEvent ("窓", "お守り");

		SetItem ();
		SetSerif ();
	}

	public override void StageActiveChange ()
	{
		if (!SaveDataUtility.GetBool ("お守りゲット", false) && SaveDataUtility.GetBool ("ボール使用", false))
		{
			for (int i = 0; i < balls.Count; i++)
			{
				balls [i].IsActive = true;
			}
		}

		// After the amulet is taken but before its clear flag is set, the stage shows background
		// B.
		if (SaveDataUtility.GetBool ("お守りゲット", false) && !SaveDataUtility.GetBool ("必勝お守りを手に入れる_クリア", false))
		{
			manager.StageActiveChange ("体育館", "体育館B");
		}
	}

	public override void Continue ()
	{
		if (SaveDataUtility.GetBool ("お守りゲット", false) && !SaveDataUtility.GetBool ("必勝お守りを手に入れる_クリア", false))
		{
			StartCoroutine (IGetAmulet ());
		}
	}

	private void SetItem ()
	{
		// Puts items back in the inventory from saved state, passing false where the pickup
		// handlers pass true. The ball counts as held when its object is no longer rendered and it
		// has not been used.
		if (!item_ball.IsRenderer && !SaveDataUtility.GetBool ("ボール使用", false))
		{
			GetItem.ItemGet ("item(gym_ball)", "バスケットボール(アイテム)", false);
		}
		
		if (SaveDataUtility.GetBool ("お守りゲット", false))
		{
			GetItem.ItemGet ("item(gym_amulet)", "お守り(アイテム)", false);
		}

		if (SaveDataUtility.GetBool ("写真ゲット", false) && !SaveDataUtility.GetBool ("写真使用", false))
		{
			GetItem.ItemGet ("item(gym_picture)", "写真(アイテム)", false);
		}
	}

	private void SetSerif ()
	{
		UpObj m_ball = GetUpScreen.GetUpObj ("バスケットボール(アイテム)");
		m_ball.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "ボールアップ");
		});
		
		UpObj m_amulet = GetUpScreen.GetUpObj ("お守り(アイテム)");
		m_amulet.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "御守りアップ");
		});

		UpObj m_piece = GetUpScreen.GetUpObj ("写真(アイテム)");
		m_piece.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "写真パーツアップ");
		});
	}

	public void OnGetBasketBall ()
	{
		item_ball.IsActive = false;
		item_ball.Save ();
		GetItem.ItemGet ("item(gym_ball)", "バスケットボール(アイテム)", true);
		GetUpScreen.NoEventShow ("バスケットボール(アイテム)");
		manager.TextWindowShow ("体育館", "ボールゲット");
	}

	public void OnBasketGoal ()
	{
		// Acts only when the basketball is the selected item in Session.
		if (!Session.GetBoolean ("バスケットボール(アイテム)", false)) return;
		
		// Saved before the animation plays, so StageActiveChange can show the balls even if the
		// animation never finishes.
		SaveDataUtility.SetBool ("ボール使用", true);
		
		GetItem.ItemUsed ("バスケットボール(アイテム)");
		manager.GetTextWindow.OnClose ();
		
		// Input stays locked through the animation until IBasketGoalAnimaFinish unlocks it.
		manager.EventLock (true, true);
		
		basketgoal_anima.Play ();
	}

	/// <summary>
	/// Animation event callback. The first call only plays the sound; every later call shows the
	/// balls and starts the closing event.
	/// </summary>
	private void BasketGoalAnimaFinish ()
	{
		if (!isbasket_firstevent)
		{
			isbasket_firstevent = true;

			if (AudioController.Instance != null)
			{
				AudioController.Play ("basket");
			}
		}
		else
		{
			for (int i = 0; i < balls.Count; i++)
			{
				balls [i].IsActive = true;
			}
			StartCoroutine (IBasketGoalAnimaFinish ());
		}
	}
	
	private IEnumerator IBasketGoalAnimaFinish ()
	{
		yield return manager.TextWindowEventShow ("体育館", "ボール使用");
		
		GetUpScreen.Close ();
		// Locks, then unlocks one frame later, so the tap that closed the text does not reach the
		// stage underneath.
		manager.EventLock (true, true);
		yield return null;
		manager.EventLock (false, true);
	}

	public void OnWindowBall ()
	{
		// Starts at 1, so the window background ball stays shown while the background and close-up
		// balls are hidden.
		for (int i = 1; i < balls.Count; i++)
		{
			balls [i].IsActive = false;
		}
		item_amulet.IsActive = true;
		manager.TextWindowShow ("体育館", "ボール回収");
	}

	public void OnGetAmulet ()
	{
		// Both flags are saved before the event runs, so if it is cut off, Continue replays
		// IGetAmulet on the next load.
		SaveDataUtility.SetBool ("お守りゲット", true);
		SaveDataUtility.SetBool ("写真ゲット", true);
		item_amulet.IsActive = false;
		GetItem.ItemGet ("item(gym_amulet)", "お守り(アイテム)", true);
		GetItem.ItemGet ("item(gym_picture)", "写真(アイテム)", true);
		StartCoroutine (IGetAmulet ());
	}

	private IEnumerator IGetAmulet ()
	{
		SaveDataUtility.SetBool ("御守りイベント見た", true);
		
		manager.EventLock (true, true);
		GetUpScreen.NoEventShow (false, "お守りと写真");
		
		yield return manager.TextWindowEventShow ("体育館", "御守りゲット");
		
		GetUpScreen.RemoveUpObj ("窓");
		GetUpScreen.Close ();
		
		manager.EventLock (true, true);
		yield return null;
		manager.EventLock (false, true);

		// Shows the Rectan once per save, and only when its IsShowFlag is set.
		if (!SaveDataUtility.GetBool ("レクタン表示1", false) && manager.GetRectan.IsShowFlag)
		{
			SaveDataUtility.SetBool ("レクタン表示1", true);
			yield return manager.GetRectan.Show ();
		}

		// Clears target 0 and starts effect 1, the same step Gym.IFadeEnd takes when the amulet is
		// cleared but the shoes event is unseen.
		manager.GetMemo.SmallTargetClear (0);

		manager.GetSmallTarget.EffectStart (1, () =>
		{
			manager.GetMessage.NewMessageIncoming ("ミキ");
		});
	}
}

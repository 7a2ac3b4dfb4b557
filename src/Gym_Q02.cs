/*
 * Runs three gym puzzles. Shoe box 2 has a toggling door and a shoe bag to collect. The photo
 * close-up has four pieces that can be dragged inside the frame, and piece D replaces the body
 * once the photo item is used. Shoe box 1 has a number lock checked against a fixed list, opens
 * only after the amulet clear flag, and holds shoes whose pickup runs an event that moves the
 * small target to 2. PhoteTap, PhoteUpDate (called each frame through UpDate), OnPhoteRelease and
 * AppliBackGroundReturn share the drag state in isphotetap, photeindex and photeoffset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;

public class Gym_Q02 : BaseQuestion<Gym>
{
	private List<IObjEvent> shoesbox2_doors = new List<IObjEvent> ();
	private SaveDataToObj item_shoesbag;

	private IObjEvent photebody;
	private List<UpObjEvent> photes = new List<UpObjEvent> ();
	private bool isphotetap;
	private int photeindex;
	private Vector3 photeoffset;
	private List<SpriteRenderer> photerenders = new List<SpriteRenderer> ();
	private SpriteRenderer upframerender;

	private List<IObjEvent> shoesbox1_doors = new List<IObjEvent> ();
	public UpShelfNumberLock upshoesbox1_lock { get; private set; }
	/// <summary>
	/// Compared with ListEqual against the keys entered on the lock.
	/// </summary>
	private List<int> upshoesbox1_lockanswers = new List<int> (){0,8,9,6};
	private SaveDataToObj item_shoes;
	
	public override void Init (Gym _manager)
	{
		base.Init (_manager);

		// 靴箱2
		shoesbox2_doors.Add (GetUpScreen.GetUpObjEvent ("靴箱2", "閉"));
		shoesbox2_doors.Add (GetUpScreen.GetUpObjEvent ("靴箱2", "開"));
		
		item_shoesbag = GetUpScreen.GetUpObjEvent ("靴箱2", "シューズ袋").GetSaveData;
		
		// 写真
		photebody = GetUpScreen.GetUpObjEvent ("写真", "本体");
		photebody.IsActive = !SaveDataUtility.GetBool ("写真使用", false);
		
		photes.Add (GetUpScreen.GetUpObjEvent ("写真", "A"));
		photes.Add (GetUpScreen.GetUpObjEvent ("写真", "B"));
		photes.Add (GetUpScreen.GetUpObjEvent ("写真", "C"));
		photes.Add (GetUpScreen.GetUpObjEvent ("写真", "D"));
		// Piece D, the last entry, is shown exactly when the body is hidden, which is once the
		// photo item has been used.
		photes [photes.Count - 1].IsActive = !photebody.IsActive;
		
		for (int i = 0; i < photes.Count; i++)
			photerenders.Add (photes [i].GetComponent<SpriteRenderer> ());
		
		upframerender = GetUpScreen.Frame.GetComponent<SpriteRenderer> ();

		// 靴箱1
		shoesbox1_doors.Add (GetUpScreen.GetUpObjEvent ("靴箱1", "閉"));
		shoesbox1_doors.Add (GetUpScreen.GetUpObjEvent ("靴箱1", "開"));
		
		item_shoes = GetUpScreen.GetUpObjEvent ("靴箱1", "シューズ").GetSaveData;
		
		upshoesbox1_lock = GetUpScreen.GetUpObjComponent<UpShelfNumberLock> ("靴箱1の鍵");
		// Restored from the save, so a lock that was already opened stays open.
		upshoesbox1_lock.IsAnswer = SaveDataUtility.GetBool ("靴箱1開けた", false);
		upshoesbox1_lock.Init (UpShoesBox1_LockCheck);

		SetItem ();
		SetSerif ();
	}

	public void AppliBackGroundReturn ()
	{
		if (isphotetap)
		{
			isphotetap = false;
		}
	}

	public override void StageActiveChange ()
	{
		// Shoes taken but the stage not cleared means background A is shown; Continue then reopens
		// box 1 with the door open and replays IGetShoes.
		if (!item_shoes.IsRenderer && !SaveDataUtility.GetBool ("シューズを手に入れる_クリア", false))
		{
			manager.StageActiveChange ("体育館", "体育館A");
		}
	}

	public override void Continue ()
	{
		if (!item_shoes.IsRenderer && !SaveDataUtility.GetBool ("シューズを手に入れる_クリア", false))
		{
			GetUpScreen.NoEventShow ("靴箱1");
			shoesbox1_doors [0].IsActive = false;
			shoesbox1_doors [1].IsActive = true;
			StartCoroutine (IGetShoes ());
		}
	}

	public void UpDate ()
	{
		PhoteUpDate ();
	}
	
	private void SetItem ()
	{
		if (!item_shoesbag.IsRenderer)
		{
			GetItem.ItemGet ("item(gym_bag_close)", "シューズ袋(アイテム)", false);
		}

		if (!item_shoes.IsRenderer)
		{
			GetItem.ItemGet ("item(gym_shoes)", "シューズ(アイテム)", false);
		}
	}

	private void SetSerif ()
	{
		UpObj m_phote = GetUpScreen.GetUpObj ("写真");
		m_phote.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "ベンチの写真アップ");
		});

		UpObj m_shoesbox = GetUpScreen.GetUpObj ("靴箱2");
		m_shoesbox.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "美ロッカーアップ");
		});

		UpObj m_shoesbag = GetUpScreen.GetUpObj ("シューズ袋(アイテム)");
		m_shoesbag.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "シューズ袋アップ");
		});
		
		UpObj m_shoesboxa = GetUpScreen.GetUpObj ("靴箱1");
		m_shoesboxa.AddShowEvent (() =>
		{
			string m_dialog = upshoesbox1_lock.IsAnswer ? "傷ロッカーアップ（開）" : "傷ロッカーアップ（閉）";
			manager.TextWindowShow ("体育館", m_dialog);
		});
		
		UpObj m_shoesboxlocka = GetUpScreen.GetUpObj ("靴箱1の鍵");
		m_shoesboxlocka.AddShowEvent (() =>
		{
			string m_dialog = upshoesbox1_lock.IsAnswer ? "ロック解除" : "ロック";
			manager.TextWindowShow ("共通", m_dialog);
		});
		
		UpObj m_shoes  = GetUpScreen.GetUpObj ("シューズ(アイテム)");
		m_shoes.AddShowEvent (() =>
		{
			manager.TextWindowShow ("体育館", "シューズアップ");
		});
	}
	
	public void OnUpPhote ()
	{
		GetUpScreen.Show ("写真");
	}

	public void OnUpShoesBox2 ()
	{
		// The close-up always opens with the door closed, whatever state it was left in.
		shoesbox2_doors [0].IsActive = true;
		shoesbox2_doors [1].IsActive = false;
		GetUpScreen.Show ("靴箱2");
	}

	public void OnShoesBox2Door ()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play ("door");
		}
		// Flips the closed state, then sets the open state to its opposite, so exactly one door
		// image is active.
		shoesbox2_doors [0].IsActive = !shoesbox2_doors [0].IsActive;
		shoesbox2_doors [1].IsActive = !shoesbox2_doors [0].IsActive;
	}

	public void OnGetShoesBag ()
	{
		item_shoesbag.IsActive = false;
		item_shoesbag.Save ();
		GetItem.ItemGet ("item(gym_bag_close)", "シューズ袋(アイテム)", true);
		GetUpScreen.NoEventShow ("シューズ袋(アイテム)");
		manager.TextWindowShow ("体育館", "シューズ袋ゲット");
	}

	public void OnPhote ()
	{
		// Acts only when the photo is the selected item.
		if (!Session.GetBoolean ("写真(アイテム)", false)) return;

		SaveDataUtility.SetBool ("写真使用", true);
		photes [photes.Count - 1].IsActive = true;
		photebody.IsActive = false;
		GetItem.ItemUsed ("写真(アイテム)");
		manager.TextWindowShow ("体育館", "写真パーツ使用");
	}

	public void OnPhote_A_Dowm ()
	{
		PhoteTap (0);
	}
	
	public void OnPhote_B_Dowm ()
	{
		PhoteTap (1);
	}
	
	public void OnPhote_C_Dowm ()
	{
		PhoteTap (2);
	}
	
	public void OnPhote_D_Dowm ()
	{
		PhoteTap (3);
	}

	private void PhoteTap (int index)
	{
		// A second tap is ignored while a piece is already being dragged.
		if (isphotetap) return;

		manager.ButtonLock (true);

		isphotetap = true;
		photeindex = index;
		for (int i = 0; i < photes.Count; i++)
		{
			// Only the grabbed piece keeps its collider during the drag; OnPhoteRelease turns all
			// of them back on.
			photes [i].IsColl = i == photeindex;
		}
		
		// Keeps the grab point under the finger. A piece at (2,1) tapped at (1.5,1) gets offset
		// (0.5,0), so a finger at (3,1) puts the piece at (3.5,1).
		photeoffset = photes [photeindex].Position - InputEventTrigger.UpTapPoint;
	}

	private void PhoteUpDate ()
	{
		if (!isphotetap) return;
		
		Vector3 m_pos = InputEventTrigger.UpTapPoint + photeoffset;
		// Half-width and half-height of the piece, taken from its renderer bounds.
		float dif_rightposx = photerenders[photeindex].bounds.max.x - photerenders [photeindex].bounds.center.x;
		float dif_upposy = photerenders[photeindex].bounds.max.y - photerenders [photeindex].bounds.center.y;
		// Keeps the piece at its own depth; only x and y follow the finger.
		m_pos.z = photes [photeindex].Position.z;
		photes [photeindex].Position = m_pos;
		Vector3 m_clampPoss = photes [photeindex].Position;
		// Bounds now reflect the position just assigned. If the piece sticks out past the frame on
		// one side, its centre moves back so that edge touches the frame. With frame min.x -5,
		// half-width 1 and piece min.x -5.5, x becomes -4.
		if (upframerender.bounds.min.x >= photerenders [photeindex].bounds.min.x)
		{
			m_clampPoss.x = upframerender.bounds.min.x + dif_rightposx;
		}
		else if (upframerender.bounds.max.x <= photerenders [photeindex].bounds.max.x)
		{
			m_clampPoss.x = upframerender.bounds.max.x - dif_rightposx;
		}
		
		if (upframerender.bounds.min.y >= photerenders [photeindex].bounds.min.y)
		{
			m_clampPoss.y = upframerender.bounds.min.y + dif_upposy;
		}
		else if (upframerender.bounds.max.y <= photerenders [photeindex].bounds.max.y)
		{
			m_clampPoss.y = upframerender.bounds.max.y - dif_upposy;
		}
		
		// Applies the clamped position, overwriting the unclamped one set above.
		photes [photeindex].Position = m_clampPoss;
	}
	
	public void OnPhoteRelease ()
	{
		manager.ButtonLock (false);

		isphotetap = false;

		for (int i = 0; i < photes.Count; i++)
		{
			photes [i].IsColl = true;
		}
	}

	public void OnUpShoesBoxA ()
	{
		shoesbox1_doors [0].IsActive = true;
		shoesbox1_doors [1].IsActive = false;
		GetUpScreen.Show ("靴箱1");
	}

	public void OnShoesBox1Door ()
	{
		// While the lock is unsolved, tapping the door opens the lock close-up instead.
		if (upshoesbox1_lock.IsAnswer)
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play ("door");
			}
			shoesbox1_doors [0].IsActive = !shoesbox1_doors [0].IsActive;
			shoesbox1_doors [1].IsActive = !shoesbox1_doors [0].IsActive;

			if (!item_shoes.IsRenderer)
			{
				// While the shoes are still inside, the text shows the inside or the open-door
				// view depending on the new door state.
				string m_dialog = !shoesbox1_doors [0].IsActive ? "傷ロッカーアップ（中）" : "傷ロッカーアップ（開）";
				manager.TextWindowShow ("体育館", m_dialog);
			}
		}
		else
		{
			GetUpScreen.Show ("靴箱1の鍵");
		}
	}

	private void UpShoesBox1_LockCheck (List<int> pushkeys)
	{
		if (pushkeys.ListEqual(upshoesbox1_lockanswers))
		{
			// A correct code entered before the amulet clear only shows a message; the lock stays
			// closed and nothing is saved. A wrong code does nothing.
			if (!SaveDataUtility.GetBool ("必勝お守りを手に入れる_クリア", false))
			{
				manager.TextWindowShow ("共通", "ロック解除_未フラグ");
			}
			else
			{
				if (AudioController.Instance != null)
				{
					AudioController.Play ("key");
				}
				upshoesbox1_lock.IsAnswer = true;
				SaveDataUtility.SetBool ("靴箱1開けた", true);
				manager.TextWindowShow ("共通", "ロック解除");
			}
		}
	}

	public void OnGetShoes ()
	{
		item_shoes.IsActive = false;
		item_shoes.Save ();
		GetItem.ItemGet ("item(gym_shoes)", "シューズ(アイテム)", true);
		StartCoroutine (IGetShoes ());
	}

	private IEnumerator IGetShoes ()
	{
		// Set first so Gym.IFadeEnd stops offering effect 1 even if this event is cut off.
		SaveDataUtility.SetBool ("シューズイベント見た", true);
		
		manager.EventLock (true, true);
		GetUpScreen.NoEventShow ("シューズ(アイテム)");
		
		yield return manager.TextWindowEventShow ("体育館", "シューズゲット");
		
		GetUpScreen.Close ();

		// Shows the Rectan once per save; unlike the amulet event, there is no IsShowFlag check
		// here.
		if (!SaveDataUtility.GetBool ("レクタン表示2", false))
		{
			SaveDataUtility.SetBool ("レクタン表示2", true);
			yield return manager.GetRectan.Show ();
		}

		manager.GetMemo.SmallTargetClear (1);

		manager.GetSmallTarget.EffectStart (2, () =>
		{
			manager.GetMessage.NewMessageIncoming ("リコ");
		});

		manager.TextWindowShow ("体育館", "傷ロッカーアップ（中）");
		
		// Releases the input lock taken at the start of the event, only after the whole sequence
		// has finished.
		manager.EventLock (false, true);
	}
}

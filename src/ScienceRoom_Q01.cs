/*
 * Handles the first science-room question: a stir rod placed in two spots and picked up together,
 * a numeric lock on shelf A, the model-shelf key kept behind it, and the model shelf that key
 * opens. Init reads saved flags to restore the lock and collider states, and SetItem re-adds items
 * already collected. Using the key runs IModelShelfKeyUse, which saves the key-used flag first and
 * the examined flag only near its end. While only the first flag is set, StageActiveChange (before
 * the fade) and Continue (after it) replay the stage B view and the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAPIDefine;
using EscapeSystem;
using StageExtension;


public class ScienceRoom_Q01 : BaseQuestion<ScienceRoom>
{
	/// <summary>
	/// The background and chair close-up copies of the stir rod; taking either one hides and saves
	/// both.
	/// </summary>
	List<SaveDataToObj> item_stirbars = new List<SaveDataToObj>();

	public UpShelfNumberLock upshelf_a_lock { get; private set; }
	/// <summary>
	/// Keypad answer, compared in order against the pressed keys by UpShelf_A_LockCheck.
	/// </summary>
	List<int> upshelf_a_lockanswers = new List<int>() { 8, 5, 3 };


	SaveDataToObj item_modelshelfkey;
	/// <summary>
	/// Tap area for the lock on shelf A, kept active only while the lock is unsolved.
	/// </summary>
	IObjEvent shelf_a_lockcoll;
	/// <summary>
	/// Index 0 is the closed door, index 1 the open one.
	/// </summary>
	List<IObjEvent> upmodelshelf_doors = new List<IObjEvent>();


	public override void Init(ScienceRoom _manager)
	{
		base.Init(_manager);


		item_stirbars.Add(GetBgObj.GetBgObjEvent("理科室A", "撹拌棒(背景)").GetSaveData);
		item_stirbars.Add(GetUpScreen.GetUpObjEvent("椅子", "撹拌棒(アップ)").GetSaveData);

		upshelf_a_lock = GetUpScreen.GetUpObjComponent<UpShelfNumberLock>("棚Aの鍵");
		// IsAnswer is restored from the "棚A開けた" flag before Init, and the lock collider is hidden
		// when the lock is already solved.
		upshelf_a_lock.IsAnswer = SaveDataUtility.GetBool("棚A開けた", false);
		upshelf_a_lock.Init(UpShelf_A_LockCheck);

		item_modelshelfkey = GetUpScreen.GetUpObjEvent("棚A", "人体模型の棚の鍵").GetSaveData;

		shelf_a_lockcoll = GetUpScreen.GetUpObjEvent("棚A", "鍵");
		shelf_a_lockcoll.IsActive = !upshelf_a_lock.IsAnswer;

		upmodelshelf_doors.Add(GetUpScreen.GetUpObjEvent("人体模型の棚", "扉(閉)"));
		upmodelshelf_doors.Add(GetUpScreen.GetUpObjEvent("人体模型の棚", "扉(開)"));


		SetItem();
		SetSerif();
	}
	public override void StageActiveChange()
	{
		if (SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) == true
			&& SaveDataUtility.GetBool("人体模型調べた", false) == false)
		{
			manager.StageActiveChange("理科室", "理科室B");

			GetUpScreen.NoEventShow("人体模型の棚");
		}
	}
	public override void Continue()
	{
		if (SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) == true
			&& SaveDataUtility.GetBool("人体模型調べた", false) == false)
		{
			StartCoroutine(IModelShelfKeyUse());
		}
	}

	void SetSerif()
	{
		UpObj StirBar = GetUpScreen.GetUpObj("撹拌棒(アイテム)");
		StirBar.AddShowEvent(() => { manager.TextWindowShow("理科室", "ガラス棒アップ"); });

		UpObj BackBeaker = GetUpScreen.GetUpObj("青のビーカー");
		BackBeaker.AddShowEvent(() => { manager.TextWindowShow("理科室", "ビーカーアップ（青）"); });

		UpObj RedBeaker = GetUpScreen.GetUpObj("緑のビーカー");
		RedBeaker.AddShowEvent(() => { manager.TextWindowShow("理科室", "ビーカーアップ（緑）"); });

		UpObj ShelfAKey = GetUpScreen.GetUpObj("棚Aの鍵");
		ShelfAKey.AddShowEvent(() => {
			string serif = upshelf_a_lock.IsAnswer ? "ロック解除" : "ロック";

			manager.TextWindowShow("共通", serif);
		});

		UpObj ModelShelfKey = GetUpScreen.GetUpObj("人体模型の棚の鍵(アイテム)");
		ModelShelfKey.AddShowEvent(() => { manager.TextWindowShow("理科室", "人体模型の鍵アップ"); });
	}
	void SetItem()
	{
		// ガラス棒
		if (item_stirbars[0].IsRenderer == false)
		{
			// An item whose scene object no longer renders was already taken, so it is
			// re-registered through ItemGet with false, where the pickup handlers pass true; the
			// key is also skipped once it has been used.
			GetItem.ItemGet("item(science_glassrod)", "撹拌棒(アイテム)", false);
		}

		// 人体模型の棚の鍵
		if (item_modelshelfkey.IsRenderer == false
			&& SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) == false)
		{
			GetItem.ItemGet("item(science_mannequin_key)", "人体模型の棚の鍵(アイテム)", false);
		}
	}

	/// <summary>
	/// Hides and saves both stir-rod placements, then adds the item and shows its close-up.
	/// </summary>
	public void OnGetStirBar()
	{
		for (int i = 0; i < item_stirbars.Count; ++i)
		{
			item_stirbars[i].IsActive = false;
			item_stirbars[i].Save();
		}

		GetItem.ItemGet("item(science_glassrod)", "撹拌棒(アイテム)", true);
		GetUpScreen.NoEventShow("撹拌棒(アイテム)");
		manager.TextWindowShow("理科室", "ガラス棒ゲット");
	}

	public void OnUpRedBeaker()
	{
		GetUpScreen.Show("赤のビーカー");
	}
	public void OnUpBlueBeaker()
	{
		GetUpScreen.Show("青のビーカー");
	}
	public void OnUpGreenBeaker()
	{
		GetUpScreen.Show("緑のビーカー");
	}
  public void OnUpShelf_A_Lock()
  {
    GetUpScreen.Show("棚Aの鍵");
  }
  /// <summary>
  /// Called by the lock with the pressed keys. A mismatch does nothing; a match plays the key
  /// sound, hides the lock collider, marks the lock answered and saves "棚A開けた".
  /// </summary>
  void UpShelf_A_LockCheck(List<int> pushkeys)
	{
		if (pushkeys.ListEqual(upshelf_a_lockanswers))
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("key");
			}

			shelf_a_lockcoll.IsActive = false;
			upshelf_a_lock.IsAnswer = true;
			SaveDataUtility.SetBool("棚A開けた", true);
			manager.TextWindowShow("共通", "ロック解除");
		}
	}

	public void OnGetModelShelfKey()
	{
		StartCoroutine(IGetModelShelfKey());
	}
	/// <summary>
	/// Hides and saves the key object, adds it to the items, and closes the close-up once the text
	/// event finishes.
	/// </summary>
	IEnumerator IGetModelShelfKey()
	{
		item_modelshelfkey.IsActive = false;
		item_modelshelfkey.Save();

		GetItem.ItemGet("item(science_mannequin_key)", "人体模型の棚の鍵(アイテム)", true);
		GetUpScreen.NoEventShow("人体模型の棚の鍵(アイテム)");
		yield return manager.TextWindowEventShow("理科室", "人体模型の鍵ゲット");

		GetUpScreen.Close();
	}

	/// <summary>
	/// Before the key is used, a tap does nothing unless the Session holds the key item; if it
	/// does, the text window closes and the key sequence starts. After that, taps toggle the door.
	/// </summary>
	public void OnShelf_A_Door()
	{
		if (SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) == false)
		{
			if (Session.GetBoolean("人体模型の棚の鍵(アイテム)", false) == false) return;

			manager.GetTextWindow.OnClose();

			StartCoroutine(IModelShelfKeyUse());
		}
		else
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("door");
			}

			upmodelshelf_doors[0].IsActive = !upmodelshelf_doors[0].IsActive;
			// Set from the already-toggled closed door, so the two always show opposite states.
			upmodelshelf_doors[1].IsActive = !upmodelshelf_doors[0].IsActive;
		}
	}
	public void ModelShelfDoorReset()
	{
		upmodelshelf_doors[0].IsActive = true;
		upmodelshelf_doors[1].IsActive = false;
	}

	IEnumerator IModelShelfKeyUse()
	{
		manager.EventLock(true, true);

		AudioObject audio = null;
		if (AudioController.Instance != null)
		{
			audio = AudioController.Play("key");
		}
			
		// Saved before any wait so that, if the sequence is interrupted, StageActiveChange and
		// Continue resume it on the next load.
		SaveDataUtility.SetBool("人体模型の棚の鍵使用", true);
		GetItem.ItemUsed("人体模型の棚の鍵(アイテム)");
		GetUpScreen.RemoveUpObj("人体模型の棚の鍵(アイテム)");
		// Waits for the key sound's length, or 0.5 seconds when no audio played.
		yield return CoroutineCommon.Wait(audio != null ? audio.clipLength : 0.5f);
		yield return manager.TextWindowEventShow("理科室", "人体模型の鍵使用");
		// The lock is set again after each text window.
		manager.EventLock(true, true);

		upmodelshelf_doors[0].IsActive = false;
		upmodelshelf_doors[1].IsActive = true;

		yield return manager.TextWindowEventShow("理科室", "人体模型の鍵使用後");

		GetUpScreen.AllClose(false);
		manager.EventLock(true, true);
		// Marking the model as examined ends the replay condition checked by StageActiveChange and
		// Continue.
		SaveDataUtility.SetBool("人体模型調べた", true);

		// The Rectan panel shows once per save, and only when its IsShowFlag is set.
		if (SaveDataUtility.GetBool("レクタン表示1", false) == false
			&& manager.GetRectan.IsShowFlag == true)
		{
			SaveDataUtility.SetBool("レクタン表示1", true);
			yield return manager.GetRectan.Show();
		}

		// Clears small target 0 and starts hint 1 with the same message that IFadeEnd's second
		// hint branch sends.
		manager.GetMemo.SmallTargetClear(0);

		manager.GetSmallTarget.EffectStart(1, () =>
		{
			manager.GetMessage.NewMessageIncoming("レイ");
		});

		yield return null;
		// Input is unlocked one frame after the hint starts.
		manager.EventLock(false, true);
	}
}

/*
 * Runs the science-room stage. After the base setup it activates the room's background, creates
 * the three question components found on the same GameObject, caches the sliding doors of shelves
 * A and B and the sprite pairs of shelf C, and registers the text each close-up shows. On fade-in
 * it plays an opening event once per save; on later loads it instead lets Q01 restore and resume
 * its sequence, then picks a hint effect from save flags. Shelf doors respond only after the
 * question that owns that shelf's lock is answered, and the Q03 thermometer is updated every frame
 * until Q03 is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;


public class ScienceRoom : BaseGameManager
{

	/// <summary>
	/// Assigned in IInit from components on this GameObject; the handlers below dereference them
	/// without null checks.
	/// </summary>
	public ScienceRoom_Q01  q01 { get; private set; }
	public ScienceRoom_Q02  q02 { get; private set; }
	public ScienceRoom_Q03 q03 { get; private set; }

	/// <summary>
	/// 棚 Aの扉
	/// </summary>
	List<TweenPosition>                          upshelf_a_doors        = new List<TweenPosition>();
	/// <summary>
	/// One entry per door, in the same order as upshelf_a_doors: element 0 is the tween's from
	/// position (closed) and element 1 its to position (open), captured in IInit so
	/// SlideDoorTweenReset can restore them.
	/// </summary>
	List<List<Vector3>>                          upshelf_a_doorposs     = new List<List<Vector3>>();
	/// <summary>
	/// Open flags for the left (0) and right (1) door; SlideDoorTweenPlay toggles the entry and
	/// uses it as the tween direction.
	/// </summary>
	List<bool>                                   isshelf_a_opendoors    = new List<bool>() { false, false };

	/// <summary>
	/// 棚 Bの扉
	/// </summary>
	List<TweenPosition>                          upshelf_b_doors        = new List<TweenPosition>();
	List<List<Vector3>>                          upshelf_b_doorposs     = new List<List<Vector3>>();
	/// <summary>
	/// Left/right open flags for shelf B, indexed like upshelf_b_doors.
	/// </summary>
	List<bool>                                   isshelf_b_opendoors    = new List<bool>() { false, false };

	/// <summary>
	/// 棚 Cの扉
	/// </summary>
	List<IObjEvent>                              upshelf_c_doors        = new List<IObjEvent>();
	List<List<Vector3>>                          upshelf_c_doorposs     = new List<List<Vector3>>();
	bool                                         isshelf_c_opendoor     = false;


	/// <summary>
	/// Waits for the base initialisation to finish before any stage setup runs.
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		GetBgObj.ActiveStage("理科室", "理科室A");
		GetUIManager.ToolBar.MovedLocation("理科室");
		// Set after ActiveStage, so it reads the location name once the stage is active.
		GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

		// Each question is a component on this same GameObject; QuestionInit hands it this
		// manager, or yields null if the component is absent.
		q01   = QuestionInit<ScienceRoom_Q01>();
		q02   = QuestionInit<ScienceRoom_Q02>();
		q03   = QuestionInit<ScienceRoom_Q03>();

		TweenPosition upshelf_a_doorleft = GetUpScreen.GetUpObjComponent<TweenPosition>("棚A", "左");
		upshelf_a_doorleft.SetOnFinished(Shelf_A_LeftTweenFinish);
		upshelf_a_doors.Add(upshelf_a_doorleft);
		TweenPosition upshelf_a_doorright = GetUpScreen.GetUpObjComponent<TweenPosition>("棚A", "右");
		upshelf_a_doorright.SetOnFinished(Shelf_A_RightTweenFinish);
		upshelf_a_doors.Add(upshelf_a_doorright);
		// The endpoints are copied as they are set on the scene tweens, so SlideDoorTweenReset can
		// put back the closed and open positions.
		List<Vector3> shelf_a_lefttweenposs = new List<Vector3>() { upshelf_a_doors[0].from, upshelf_a_doors[0].to };
		upshelf_a_doorposs.Add(shelf_a_lefttweenposs);
		List<Vector3> shelf_a_righttweenposs = new List<Vector3>() { upshelf_a_doors[1].from, upshelf_a_doors[1].to };
		upshelf_a_doorposs.Add(shelf_a_righttweenposs);


		TweenPosition upshelf_b_doorleft = GetUpScreen.GetUpObjComponent<TweenPosition>("棚B", "左");
		upshelf_b_doorleft.SetOnFinished(Shelf_B_LeftTweenFinish);
		upshelf_b_doors.Add(upshelf_b_doorleft);
		TweenPosition upshelf_b_doorright = GetUpScreen.GetUpObjComponent<TweenPosition>("棚B", "右");
		upshelf_b_doorright.SetOnFinished(Shelf_B_RightTweenFinish);
		upshelf_b_doors.Add(upshelf_b_doorright);
		List<Vector3> shelf_b_lefttweenposs = new List<Vector3>() { upshelf_b_doors[0].from, upshelf_b_doors[0].to };
		upshelf_b_doorposs.Add(shelf_b_lefttweenposs);
		List<Vector3> shelf_b_righttweenposs = new List<Vector3>() { upshelf_b_doors[1].from, upshelf_b_doors[1].to };
		upshelf_b_doorposs.Add(shelf_b_righttweenposs);

		// Order matters: indices 0 and 1 are the closed left and right doors, 2 and 3 the open
		// ones, and OnShelf_C_Door relies on this when swapping them.
		upshelf_c_doors.Add(GetUpScreen.GetUpObjEvent("棚C", "左扉(閉)"));
		upshelf_c_doors.Add(GetUpScreen.GetUpObjEvent("棚C", "右扉(閉)"));
		upshelf_c_doors.Add(GetUpScreen.GetUpObjEvent("棚C", "左扉(開)"));
		upshelf_c_doors.Add(GetUpScreen.GetUpObjEvent("棚C", "右扉(開)"));

		// The show callbacks read the lock states when a close-up opens, not at registration.
		SetSerif();
	}
	/// <summary>
	/// The opening event runs only while the "開始イベント終了" flag is unset: the whole toolbar is locked,
	/// the light flashes, there is a 2-second wait and the intro text, and then the flag is saved
	/// so later loads take the other branch.
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		// イベントを止める
		if (!SaveDataUtility.GetBool("開始イベント終了", false))
		{
			EventLock(UI.ToolBarType.All, true);

			yield return StartCoroutine(base.IFadeEnd());

			GetFlushLight.Play();
			yield return CoroutineCommon.Wait(2f);

			yield return TextWindowShow("理科室", "ステージ開始");

			SaveDataUtility.SetBool("開始イベント終了", true);
		}
		else
		{
			// On a returning load, Q01 switches to the stage B background before the fade ends,
			// but only when the model-shelf key was used and the model was not yet examined.
			q01.StageActiveChange();

			EventLock(true);

			yield return StartCoroutine(base.IFadeEnd());

			GetFlushLight.Play();
		}

		// One frame passes before every toolbar lock is released.
		yield return null;


		// イベントを動かす

		EventLock(UI.ToolBarType.All, false);


		// 棚A設定ヒント

		// 普通に進んで、人体模型へ鍵を使っていない時
		if (SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) == false
			&& SaveDataUtility.GetBool("人体模型調べた", false) == false
			&& SaveDataUtility.GetBool("人体模型を調べる_クリア", false) == false)
		{
			// Hint 0 starts only when none of the three model flags is set. For example, with
			// "人体模型を調べる_クリア" true and the heart flag false, the next branch starts hint 1 and a
			// message arrives. Once both the heart and eye flags are true, no hint starts.
			GetSmallTarget.EffectStart(0);
		}
		// 人体模型を調べた後、ハート移動が出来る頃
		else if (SaveDataUtility.GetBool("人体模型を調べる_クリア", false) == true
			&& SaveDataUtility.GetBool("人体模型に心臓を返す_クリア", false) == false)
		{
			// 確定でレイのメッセージが来ている
			GetSmallTarget.EffectStart(1, () => { GetMessage.NewMessageIncoming("レイ"); });
		}
		// 反対側の背景から戻ってきた時
		else if (SaveDataUtility.GetBool("人体模型に心臓を返す_クリア", false) == true
			&& SaveDataUtility.GetBool("人体模型に目玉を返す_クリア", false) == false)
		{
			GetSmallTarget.EffectStart(2);
		}

		// Called last, after the unlock, so Q01 can restart an interrupted key-use sequence, which
		// applies its own locks.
		q01.Continue();
	}
	/// <summary>
	/// Nothing runs until IsInit is set, not even base.Update; after that, Q03's thermometer is
	/// updated each frame until Q03 is cleared.
	/// </summary>
	protected override void Update()
	{
		if (!IsInit) return;

		base.Update();

		if (q03.IsClear) return;

		// 温度計
		q03.UpDate();
	}
	/// <summary>
	/// The base handler always runs, but Q03 is told about a return from the background
	/// (pauseStatus false) only once the stage is initialised and Q03 is unsolved.
	/// </summary>
	protected override void OnApplicationPause(bool pauseStatus)
	{
		base.OnApplicationPause(pauseStatus);

		if (!IsInit) return;


		// 温度
		if (!pauseStatus && !q03.IsClear)
		{
			q03.AppliBackGroundReturn();
		}
	}


	/// <summary>
	/// For the three shelves and the model shelf, the line is chosen at show time from the lock's
	/// IsAnswer or the key-used save flag, so the open variant appears as soon as the lock is
	/// solved.
	/// </summary>
	void SetSerif()
	{
		UpObj Door = GetUpScreen.GetUpObj("ドア");
		Door.AddShowEvent(() => { TextWindowShow("理科室", "ドアアップ"); });

		UpObj Desk_A = GetUpScreen.GetUpObj("机A");
		Desk_A.AddShowEvent(() => { TextWindowShow("理科室", "机１アップ"); });

		UpObj Chair = GetUpScreen.GetUpObj("椅子");
		Chair.AddShowEvent(() => { TextWindowShow("理科室", "椅子アップ"); });

		UpObj upshelf_a = GetUpScreen.GetUpObj("棚A");
		upshelf_a.AddShowEvent(() =>
		{
			string serif = q01.upshelf_a_lock.IsAnswer ? "瓶のある棚アップ（開）" : "瓶のある棚アップ（閉）";

			TextWindowShow("理科室", serif);
		});

		UpObj BookShelf = GetUpScreen.GetUpObj("本棚");
		BookShelf.AddShowEvent(() => { TextWindowShow("理科室", "本棚アップ"); });

		UpObj Book = GetUpScreen.GetUpObj("本");
		Book.AddShowEvent(() => { TextWindowShow("理科室", "本アップ"); });

		UpObj Beaker = GetUpScreen.GetUpObj("ビーカー");
		Beaker.AddShowEvent(() => { TextWindowShow("理科室", "ビーカーアップ"); });

		UpObj upshelf_b = GetUpScreen.GetUpObj("棚B");
		upshelf_b.AddShowEvent(() =>
		{
			string serif = q03.upshelf_b_lock.IsAnswer ? "ダンボール棚アップ（開）" : "ダンボール棚アップ（閉）";

			TextWindowShow("理科室", serif);
		});

		UpObj upshelf_c = GetUpScreen.GetUpObj("棚C");
		upshelf_c.AddShowEvent(() =>
		{
			string serif = q02.upshelf_c_lock.IsAnswer ? "心臓棚アップ（開）" : "心臓棚アップ（閉）";

			TextWindowShow("理科室", serif);
		});

		UpObj ModelShelf = GetUpScreen.GetUpObj("人体模型の棚");
		ModelShelf.AddShowEvent(() =>
		{
			string serif = SaveDataUtility.GetBool("人体模型の棚の鍵使用", false) ? "人体模型棚アップ（開）" : "人体模型棚アップ（閉）";
				
			TextWindowShow("理科室", serif);
		});

		UpObj Desk_B = GetUpScreen.GetUpObj("机B");
		Desk_B.AddShowEvent(() => { TextWindowShow("理科室", "顕微鏡のある机アップ"); });
	}

	/// <summary>
	/// Looks up the question of type T on this GameObject and initialises it with this manager;
	/// returns null, without calling Init, when the component is missing.
	/// </summary>
	protected T QuestionInit<T>() where T : StageExtension.BaseQuestion<ScienceRoom>
	{
		T question = gameObject.GetComponent<T>();
		if (question == null) return null;

		question.Init(this);

		return question;
	}


	/// <summary>
	/// スライドドアの TweenPlay 処理
	/// </summary>
	/// <param name="tweeners">スライドドアの TweenPosition</param>
	/// <param name="isopens">スライドドアの開閉フラグ</param>
	/// <param name="index">座標リストの index</param>
	void SlideDoorTweenPlay(List<TweenPosition> tweeners, List<bool> isopens, int index)
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("slide");
		}
			
		// Flips the door's flag and plays the tween forward when it becomes open and backward when
		// it closes; for example, a closed left door (false) becomes true and slides from its from
		// position to its to position.
		isopens[index] = !isopens[index];
		tweeners[index].Play(isopens[index]);
	}

	/// <summary>
	/// スライドドアの Reset 処理
	/// </summary>
	/// <param name="tweeners">スライドドアの TweenPosition</param>
	/// <param name="doorposs">スライドドアの開閉の座標リスト</param>
	/// <param name="isopens">スライドドアの開閉フラグ</param>
	void SlideDoorTweenReset(List<TweenPosition> tweeners, List<List<Vector3>> doorposs, List<bool> isopens)
	{
		// Puts every door back to closed: clears its flag, snaps the transform to the stored
		// closed position and restores the from/to pair captured in IInit, resetting the tween
		// before and after.
		for (int i = 0; i < tweeners.Count; ++i)
		{
			isopens[i] = false;
			tweeners[i].ResetToBeginning();
			tweeners[i].cachedTransform.localPosition = doorposs[i][0];
			tweeners[i].from = doorposs[i][0];
			tweeners[i].to = doorposs[i][1];
			tweeners[i].ResetToBeginning();
		}
	}



	/// <summary>
	/// Close-up handlers, each showing the close-up registered under the given name.
	/// </summary>
	public void OnUpDoor()
	{
		GetUpScreen.Show("ドア");
	}
	public void OnUpDesk_A()
	{
		GetUpScreen.Show("机A");
	}
	public void OnUpChair()
	{
		GetUpScreen.Show("椅子");
	}
	public void OnUpShelf_A()
	{
		GetUpScreen.Show("棚A");
	}
	public void OnUpBookShelf()
	{
		GetUpScreen.Show("本棚");
	}
	public void OnUpBook()
	{
		if (AudioController.Instance != null)
		{
			AudioController.Play("paper");
		}

		GetUpScreen.Show("本");
	}
	public void OnUpBeaker()
	{
		GetUpScreen.Show("ビーカー");
	}

	public void OnShelf_A_DoorLeft()
	{
		// Both shelf A doors ignore taps until Q01's keypad lock is answered.
		if (q01.upshelf_a_lock.IsAnswer == false) return;

		SlideDoorTweenPlay(upshelf_a_doors, isshelf_a_opendoors, 0);
	}
	void Shelf_A_LeftTweenFinish()
	{

	}
	public void OnShelf_A_DoorRight()
	{
		if (q01.upshelf_a_lock.IsAnswer == false) return;

		SlideDoorTweenPlay(upshelf_a_doors, isshelf_a_opendoors, 1);
	}
	void Shelf_A_RightTweenFinish()
	{

	}


	public void OnUpShelf_B()
	{
		GetUpScreen.Show("棚B");
	}
	public void OnShelf_B_DoorLeft()
	{
		// Shelf B's doors are gated on Q03's lock rather than Q01's.
		if (q03.upshelf_b_lock.IsAnswer == false) return;

		SlideDoorTweenPlay(upshelf_b_doors, isshelf_b_opendoors, 0);
	}
	void Shelf_B_LeftTweenFinish()
	{
		
	}
	public void OnShelf_B_DoorRight()
	{
		if (q03.upshelf_b_lock.IsAnswer == false) return;

		SlideDoorTweenPlay(upshelf_b_doors, isshelf_b_opendoors, 1);
	}
	void Shelf_B_RightTweenFinish()
	{

	}

	public void OnUpShelf_C()
	{
		GetUpScreen.Show("棚C");
	}
	/// <summary>
	/// Shelf C's doors open and close together by swapping sprite pairs instead of tweening, gated
	/// on Q02's lock.
	/// </summary>
	public void OnShelf_C_Door()
	{
		if (q02.upshelf_c_lock.IsAnswer == false) return;

		if (AudioController.Instance != null)
		{
			AudioController.Play("door");
		}
		// If the closed left door is showing, indices 2 and 3 (open) are enabled and 0 and 1
		// disabled; otherwise the reverse, so exactly one pair is visible.
		if (upshelf_c_doors[0].IsActive)
		{
			for (int i = 0; i < upshelf_c_doors.Count; ++i)
			{
				upshelf_c_doors[i].IsActive = i >= 2;
			}
		}
		else
		{
			for (int i = 0; i < upshelf_c_doors.Count; ++i)
			{
				upshelf_c_doors[i].IsActive = i < 2;
			}
		}	
	}

	/// <summary>
	/// Opening the model-shelf close-up also returns Q01's doors to closed and resets Q02's right
	/// lung, so each visit starts from that state.
	/// </summary>
	public void OnUpModelShelf()
	{
		GetUpScreen.Show("人体模型の棚");
		q01.ModelShelfDoorReset();
		q02.ModelLungRightReset();
	}
	public void OnUpDesk_B()
	{
		GetUpScreen.Show("机B");
	}
}

/*
 * Runs two end-game stages. Infirmary_Q03 waits for a bed tap made while the doll item and its
 * saved flag are both set, then plays a scripted ending that splits on silent mode. With silent
 * mode off it plays a ringtone and an animation that lead to the game-over effect; with it on, the
 * stage is cleared. LastRoom first restores saved progress (bad-end route, notes, salt, window
 * blood), then hooks the paper inputs and blood tweens to its handlers and plays the intro. Salt
 * that Last_ScienceRoom grants cleans the window and notes; once the window is open, lighting all
 * four paper sprites of one ending sends play to the ending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 保健室３問目
/// 三角木馬に正解した場合
/// 奥にドールが表示されクリック出来るようになる。
/// すごく心霊的な何かが起こってからのエンド
/// </summary>
public class Infirmary_Q03 : StageExtension.BaseQuestion<Infirmary>
{

	/// <summary>
	/// Backdrop that ActiveGameoverBack enables before the game-over effect starts.
	/// </summary>
	[SerializeField]
	GameObject gameover;
	[SerializeField]
	Animation lastanima;
	[SerializeField]
	Transform hidebg;

	/// <summary>
	/// Two sheet variants on the "ベッド俯瞰" up screen; SetDoll makes the doll variant active and hides
	/// the plain one.
	/// </summary>
	EscapeSystem.IObjEvent bed_normalsheet;
	EscapeSystem.IObjEvent bedindoll;

	public bool IsClear { get; private set; }

	UI.UIGameOver ui_gameover;

	/// <summary>
	/// base.Init runs before the lookups below, which read manager.
	/// </summary>
	public override void Init(Infirmary _manager)
    {
		base.Init(_manager);

		// The true argument includes inactive children, so the game-over UI is found even while it
		// is hidden.
		ui_gameover = manager.GetUIManager.transform.GetComponentInChildren<UI.UIGameOver>(true);

		bed_normalsheet = GetUpScreen.GetUpObjEvent("ベッド俯瞰", "シーツ(人形無し)");
		bedindoll = GetUpScreen.GetUpObjEvent("ベッド俯瞰", "シーツ(人形有り)");

		SetItem();
		SetSerif();
	}

	public override void StageActiveChange()
    {
    }

	public override void Continue()
    {

	}

	void SetItem()
	{

	}

	void SetSerif()
	{

	}


	/// <summary>
	/// ドールイベント
	/// </summary>
	public void SetDoll()
	{
		// Resets q01's bed state before the sheets are swapped to the doll version.
		manager.q01.BedOverReset();
		bedindoll.IsActive = true;
		bed_normalsheet.IsActive = false;

		// Places hidebg at the background camera's x and y with z forced to 0; for example, a
		// camera at (3, 1, -10) puts it at (3, 1, 0).
		Vector3 setpos = manager.GetCameraCon.GetBgCamera.Position;
		setpos.z = 0;

		hidebg.position = setpos;

		StartCoroutine(ILastEvent());
	}


	/// <summary>
	/// ベッドタップ時の判定
	/// </summary>
	public void OnBed()
	{
        // Both the session item flag and the saved "人形完成" flag must be true; any other bed tap
        // does nothing here.
        if (
			Session.GetBoolean("人形(アイテム)", false) &&
			EscapeSystem.SaveDataUtility.GetBool("人形完成", false)
		)
        {
			SetDoll();
        }
    }

	/// <summary>
	/// ラストイベント処理
	/// </summary>
	IEnumerator ILastEvent()
	{
		// IsClear is set before any wait, so it already reads true while the ending plays.
		IsClear = true;
		manager.EventLock(UI.ToolBarType.All, true);

		//お化けが現れた
		yield return manager.TextWindowEventShow("保健室", "人形使用");
		// The full toolbar lock is set again after the text step and inside the fade callback;
		// keep these calls when reordering the steps.
		manager.EventLock(UI.ToolBarType.All, true);

		//広告をここで消す（動画再生がある場合ダメ）
		if (AdManager.Instance != null)
			AdManager.Instance.BannerHide();

		//カメラロード系なら文字を出さない
		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(0.25f, 0.25f, ()=> {
			GetUpScreen.AllClose(false);
			manager.EventLock(UI.ToolBarType.All, true);
			manager.StageActiveChange("保健室最後イベント", "イベント用背景");
		});

		yield return CoroutineCommon.Wait(2f);

		// With silent mode off, the ending runs through the ringtone, text and lastanima; with it
		// on, the stage is cleared instead.
		if (!manager.GetSilentMode.IsEnable)
        {
			if (AudioController.Instance != null)
            {
				// The ringtone plays only when an AudioController instance exists; the text that
				// follows shows either way.
				AudioController.Play("ringtone");
            }

			yield return manager.TextWindowEventShow("保健室", "音がなったエンド");
			yield return CoroutineCommon.Wait(3f);

			// The coroutine ends after this call; the shake and the game-over steps live in
			// AnimaFinish, not here.
			lastanima.Play();
		}
        else
        {
            //成功エンド
            yield return manager.TextWindowEventShow("保健室", "成功エンド");
			manager.EventLock(UI.ToolBarType.All, true);

			//ステージクリア
			yield return manager.IStageClear(() => {
				//先に保健室Bに戻して置く
				manager.StageActiveChange("保健室", "保健室B");
				manager.GetMemo.SmallTargetClear(2);
				manager.GetUIManager.GetStageClear.EventStart();
			});
		}
	}


	/// <summary>
	/// 演出
	/// 音もならなくて異常な状態
	/// </summary>
	public void AnimaFinish()
	{
		// Shakes the screen and turns off the flash light, then starts the backdrop-and-effect
		// coroutine.
		manager.GetSetting.ShakeOn();
		manager.GetFlushLight.enabled = false;

		StartCoroutine(IAnimaFinish());
	}
	public void ActiveGameoverBack()
    {
        // Activates only when inactive, so repeated calls leave the backdrop as it is.
        if(!gameover.activeSelf)
			gameover.SetActive(true);
	}

	IEnumerator IAnimaFinish()
    {

		ActiveGameoverBack();
		// The game-over effect starts one second after the backdrop appears.
		yield return CoroutineCommon.Wait(1f);
		ui_gameover.EffectStart();

	}

}


/// <summary>
/// Stage manager for the last room: holds the saved-progress flags read in IInit and routes taps on
/// the door, desks, notes, window and paper to the handlers below.
/// </summary>
public class LastRoom : BaseGameManager
{

	[SerializeField]
	Transform bgupwindow;

	[SerializeField]
	SpriteGroupTweenAlpha bgwindow_blood;
	[SerializeField]
	List<GameObject> windowdoors;


	/// <summary>
	/// Item tags for the four notes; this order matches the NoteTap indexes 0 to 3 and the order of
	/// notebloods.
	/// </summary>
	string[] notes = new string[]
	{
		"青ノート(アイテム)",
		"緑ノート(アイテム)",
		"ピンクノート(アイテム)",
		"赤ノート(アイテム)",
	};

	/// <summary>
	/// Four slots each, filled in IInit; index 0 to 3 matches Paper00_Check to Paper03_Check.
	/// </summary>
	List<UIInput> uiinputs = new List<UIInput>();
	/// <summary>
	/// Indexed as answersprites[ending][slot]: endings 0 (bad), 1 (normal) and 2 (true), with four
	/// slot sprites each.
	/// </summary>
	List<List<EscapeSystem.IObjEvent>> answersprites = new List<List<EscapeSystem.IObjEvent>>();
	List<TweenAlpha> notebloods = new List<TweenAlpha>();
	List<EscapeSystem.IObjEvent> upnoteinput_guis = new List<EscapeSystem.IObjEvent>();

	bool issaltfind;
	/// <summary>
	/// Set when any of Stage02 to Stage06 saved the reply flag; it decides the intro text, the
	/// accepted paper answers and whether SetItem restores anything.
	/// </summary>
	bool isbadend;

	SaveDataToObj item_note;

	EscapeSystem.UpObj paperinput;

	Last_ScienceRoom science;

	protected override IEnumerator IInit()
    {
		yield return StartCoroutine(base.IInit());

		//バック情報
		GetBgObj.ActiveStage("廊下", "廊下");
		GetUIManager.ToolBar.MovedLocation("廊下");
		//ツールバーのバックネーム
		GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

		//初期化
		issaltfind = EscapeSystem.SaveDataUtility.GetBool("Stage04", "塩化ナトリウム見つけた", false);

		// Read before the bad-end check, because that route hides the desk note.
		item_note = GetUpScreen.GetUpObjEvent("机B", "机Bのノート").GetSaveData;

        //見つかっている正解を調べ入れ直す
        for (int i = 2; i <= 6; ++i)
        {
			// Formatting with d2 gives Stage02 through Stage06; the loop stops at the first stage
			// whose flag is true, and otherwise isbadend ends false.
			string stagename = "Stage" + i.ToString("d2");
			isbadend = EscapeSystem.SaveDataUtility.GetBool(stagename, "リコ_メッセージ返信", false);

			if (isbadend) break;
		}

		if(isbadend)
        {
			//バッドエンドルート
            GetMemo.BadInit();
			item_note.IsActive = false;
		}

		paperinput = GetUpScreen.GetUpObj("紙(入力)");
		uiinputs.Add(GetUpScreen.GetUpObjComponent<UIInput>("紙(入力)", "00"));
		uiinputs.Add(GetUpScreen.GetUpObjComponent<UIInput>("紙(入力)", "01"));
		uiinputs.Add(GetUpScreen.GetUpObjComponent<UIInput>("紙(入力)", "02"));
		uiinputs.Add(GetUpScreen.GetUpObjComponent<UIInput>("紙(入力)", "03"));

		upnoteinput_guis.Add(GetUpScreen.GetUpObjEvent("紙(入力)", "GUI00"));
		upnoteinput_guis.Add(GetUpScreen.GetUpObjEvent("紙(入力)", "GUI01"));
		upnoteinput_guis.Add(GetUpScreen.GetUpObjEvent("紙(入力)", "GUI02"));
		upnoteinput_guis.Add(GetUpScreen.GetUpObjEvent("紙(入力)", "GUI03"));

		//紙決定イベント
		uiinputs[0].GetComponent<EscapeSystem.AddEventSystem>().AddEvent(Paper00_Check);
		uiinputs[1].GetComponent<EscapeSystem.AddEventSystem>().AddEvent(Paper01_Check);
		uiinputs[2].GetComponent<EscapeSystem.AddEventSystem>().AddEvent(Paper02_Check);
		uiinputs[3].GetComponent<EscapeSystem.AddEventSystem>().AddEvent(Paper03_Check);

		//紙に燃やされる文字の画像を出す
		string[] edtypes =
		{
			"バッド_",
			"ノーマル_",
			"トゥルー_",
		};

		for (int i = 0; i < edtypes.Length; i++)
		{
			var badmojis = new List<EscapeSystem.IObjEvent>();

			for (int j = 0; j < 4; j++)
			{
				// Each tag is the ending prefix plus a two-digit slot; for example, i = 1 and j =
				// 3 gives the normal prefix followed by "03".
				string upobjtag = edtypes[i] + j.ToString("d2");
				badmojis.Add(GetUpScreen.GetUpObjEvent("紙", upobjtag));
			}

			answersprites.Add(badmojis);
		}

		//ノートの塩振りかけたときの処理
		for (int i = 0; i < notes.Length; i++)
		{
			// Each note's blood tween reports to NoteBloodtweenFinish when it ends.
			var tweenalpha = GetUpScreen.GetUpObjComponent<TweenAlpha>(notes[i], "血糊");
			tweenalpha.SetOnFinished(NoteBloodtweenFinish);

			notebloods.Add(tweenalpha);
		}

		//ウインドウ
		bgwindow_blood.OnFinished = WindowBloodTweenFinish;
		//アップ元背景イベント
		GetUIManager.ToolBar.Bottombar.BgUpClose.AddEvent(UpBgBack);

		//理科質
		science = QuestionInit<Last_ScienceRoom>();
	

		// These run last because they use item_note, notebloods and paperinput, all set above.
		SetItem();
		SetSerif();

	}

	/// <summary>
	/// カートリッジ抜き差し
	/// Extensionメソッド使って初期化取得
	/// </summary>
	protected T QuestionInit<T>() where T : StageExtension.BaseQuestion<LastRoom>
    {
		// Returns null without initialising anything when no component of type T is on this
		// object.
		T question = gameObject.GetComponent<T>();

		if (question == null) return null;
		question.Init(this);
		return question;
	}

    /// <summary>
    /// 注釈文上書きする処理
    /// </summary>
    void SetSerif()
    {

		EscapeSystem.UpObj upobj;

		//ドア
		upobj = GetUpScreen.GetUpObj("ドア");
		upobj.AddShowEvent(() => {
			// The alternate door text is used only when the window was seen, salt was found and
			// salt has not been collected, the same test OnSicenceRoomMove requires.
			string  calltag = "ドアアップ（塩前）";

			if (EscapeSystem.SaveDataUtility.GetBool("窓見た", false) &&
				issaltfind &&
				!EscapeSystem.SaveDataUtility.GetBool("塩ゲット", false))
			{
				calltag = "ドアアップ（塩後）";
			}

			TextWindowShow("ラスト", calltag);
		});

		//机A
		upobj = GetUpScreen.GetUpObj("机A");
		upobj.AddShowEvent(() => {
			TextWindowShow("ラスト", "机Aアップ");
		});

		upobj = GetUpScreen.GetUpObj("机B");
		upobj.AddShowEvent(() => {
			TextWindowShow("ラスト", "机Bアップ");
		});

		upobj = GetUpScreen.GetUpObj("紙");
		upobj.AddShowEvent(() => {
			// Showing the paper turns its input layer on; closing it turns the layer off and hides
			// every slot GUI.
			if (!paperinput.IsActive) paperinput.IsActive = true;

			TextWindowShow("ラスト", "こっくりさん紙アップ");
		});
		upobj.AddCloseEvent(() => {
			paperinput.IsActive = false;
			UpNoteUIInputHide();
		});

		//ノート
		for (int i = 0; i < notes.Length; i++)
        {
			upobj = GetUpScreen.GetUpObj(notes[i]);
			// All notes share this handler, so the text depends only on the saved note-salt flag
			// and not on which note is shown.
			upobj.AddShowEvent(() =>
			{
				string calltag = EscapeSystem.SaveDataUtility.GetBool("ノートに塩使用", false) ? "ノートアップ（塩後）" : "ノートアップ（塩前）";
				TextWindowShow("ラスト", calltag);
			});
		}


		//塩
		upobj = GetUpScreen.GetUpObj("塩(アイテム)");
		upobj.AddShowEvent(() => {
			TextWindowShow("ラスト", "塩アップ");
		});
	}


	/// <summary>
	/// アイテム所持状態をセット
	/// </summary>
	void SetItem()
	{
		// On the bad-end route no items or cleaned states are restored.
		if (isbadend) return;

		//ノート
		if (!item_note.IsRenderer)
		{
			// The desk note no longer being rendered means it was taken, so all four notes are
			// given back.
			GetItem.ItemGet("item(last_note_b)", "青ノート(アイテム)");
			GetItem.ItemGet("item(last_note_g)", "緑ノート(アイテム)");
			GetItem.ItemGet("item(last_note_p)", "ピンクノート(アイテム)");
			GetItem.ItemGet("item(last_note_r)", "赤ノート(アイテム)");

			//セーブに血が書かれてオフになっていたら
			if (EscapeSystem.SaveDataUtility.GetBool("ノートに塩使用", false))
			{
				// Salt already used on the notes hides all four blood tweens, matching what
				// NoteBloodtweenFinish leaves.
				for (int i = 0; i < notebloods.Count; ++i)
				{
					notebloods[i].SetActive(false);
				}
			}
		}

		//塩で血を消した
		if (EscapeSystem.SaveDataUtility.GetBool("窓に塩使用", false))
		{
			bgwindow_blood.IsActive = false;
		}

		//塩セット
		if (EscapeSystem.SaveDataUtility.GetBool("塩ゲット", false))
		{
			GetItem.ItemGet("item(science_salt)", "塩(アイテム)");
		}

		//窓/ノート　両方に塩を使用済み
		//アイテム消費
		if (EscapeSystem.SaveDataUtility.GetBool("窓に塩使用", false) &&
			EscapeSystem.SaveDataUtility.GetBool("ノートに塩使用", false))
		{
			// Salt is consumed only when both uses are saved, the same rule OnWindow and NoteTap
			// apply when salt is used.
			GetItem.ItemUsed("塩(アイテム)");
		}
	}


	/// <summary>
	/// フェード後演出 テキスト送り出す前に呼ばれるのでフェードはこの下で呼ぶのがいいかな
	/// </summary>
	protected override IEnumerator IFadeEnd()
    {
		//初回登場２周目判定 段々すごいことになるように
		if (!EscapeSystem.SaveDataUtility.GetBool("開始イベント終了", false))
		{
            // First visit only: lock, run the base fade, flash, wait, then wait for the ringtone
            // before the start text; the saved flag skips all of this on later loads.
            EventLock(UI.ToolBarType.All, true);
			yield return StartCoroutine(base.IFadeEnd());

			GetFlushLight.Play();
			yield return CoroutineCommon.Wait(1f);

			AudioObject audio = null;
			if (AudioController.Instance != null)
			{
				audio = AudioController.Play("ringtone");
			}

			// Waits for the clip length, or 0.11 s when no audio object was returned.
			yield return CoroutineCommon.Wait(audio == null ? 0.11f : audio.clipLength);

			string calltag = isbadend ? "ステージ開始バッド" : "ステージ開始共通";
			yield return TextWindowShow("ラスト", calltag);

			EscapeSystem.SaveDataUtility.SetBool("開始イベント終了", true);
		}
		else
		{
			// On later loads, the stage goes straight to classroom A when the branch flag is
			// saved; otherwise the toolbar is locked for the branch sequence below.
			EventLock(true);

			//ステージは教室指定
			if (EscapeSystem.SaveDataUtility.GetBool("分岐", false))
			{
				StageActiveChange("教室", "教室A");
            }
            else
            {
                EventLock(UI.ToolBarType.All, true);
            }

			yield return StartCoroutine(base.IFadeEnd());

			GetFlushLight.Play();
		}

		// The branch sequence runs once, only off the bad-end route: a 1 s fade to classroom A, a
		// wait, the text, and then the flag is saved. Every other case takes a 0.25 s fade.
		if(!EscapeSystem.SaveDataUtility.GetBool("分岐", false) && !isbadend)
        {
			CameraFade.IsLoadingTextShow = false;
			yield return CameraFade.Trans(1f, 0.25f, () => {
				StageActiveChange("教室", "教室A");
			});

			yield return CoroutineCommon.Wait(1f);
			yield return TextWindowShow("ラスト", "ステージ開始バッド以外");

			EscapeSystem.SaveDataUtility.SetBool("分岐", true);
			EventLock(UI.ToolBarType.All, false);
		}
		else
        {
			CameraFade.IsLoadingTextShow = false;
			yield return CameraFade.Trans(0.25f, () => {
				StageActiveChange("教室", "教室A");
			});

        }
		// Waits one frame before unlocking the toolbar.
		yield return null;

		EventLock(UI.ToolBarType.All, false);


		//バッドエンドルート
		if (isbadend)
		{
			// On the bad-end route, a new message arrives when the small-target effect finishes.
			GetSmallTarget.EffectStart(0, () =>
			{
				GetMessage.NewMessageIncoming("リコ");
			});
		}
		else
			GetSmallTarget.EffectStart(0);
		
	}

    protected override void ItemUpEvent(string itemuptag)
    {
        // Any item up view hides the paper input layer.
        if (paperinput.IsActive) paperinput.IsActive = false;
		
	}

    //ーーーーーー机上-------------

    /// <summary>
    /// 机アップ
    /// </summary>
    public void OnUpDesk_A()
	{
		GetUpScreen.Show("机A");
	}

	/// <summary>
	/// こっくりさん紙アップ
	/// </summary>
	public void OnUpPaper()
	{
		GetUpScreen.Show("紙");
		paperinput.IsActive = true;
	}

	//----ーーーーーーーーー廊下↑-------
	//
	//-↓-ーーーーーーーー教室----------

	/// <summary>
	/// ドアアップ
	/// </summary>
	public void OnUpDoor()
	{
		GetUpScreen.Show("ドア");
	}

	/// <summary>
	/// 理科室移動
	/// </summary>
	public void OnSicenceRoomMove()
	{

		// Moving to the science room is allowed only after salt was found and the window seen, and
		// before salt is collected.
		if (!issaltfind || !EscapeSystem.SaveDataUtility.GetBool("窓見た", false) || EscapeSystem.SaveDataUtility.GetBool("塩ゲット", false))
			return;

		GetUpScreen.AllClose(false);
		GetTextWindow.OnClose();
        CameraFade.IsLoadingTextShow = false;
        CameraFade.Trans(0.25f, 0.25f, () => { StageActiveChange("理科室", "理科室A"); });

	}

	/// <summary>
	/// 机BアップからBGアップ
	/// </summary>
	public void OnUpDesk_B()
	{
		GetUpScreen.Show("机B");
	}

	/// <summary>
	/// ノートゲット
	/// </summary>
	public void OnGetNote()
	{
		// Hiding and saving the desk note lets SetItem treat it as taken on the next load.
		item_note.IsActive = false;
		item_note.Save();

		GetItem.ItemGet("item(last_note_b)", "青ノート(アイテム)", true);
		GetItem.ItemGet("item(last_note_g)", "緑ノート(アイテム)");
		GetItem.ItemGet("item(last_note_p)", "ピンクノート(アイテム)");
		GetItem.ItemGet("item(last_note_r)", "赤ノート(アイテム)");

		GetUpScreen.NoEventShow("全ノート(アイテム)");

		TextWindowShow("ラスト", "ノートゲット");
	}

	/// <summary>
	/// 机A窓アップから直で窓アップへ
	/// 塩降りかけ処理（決定的な腐敗）
	/// </summary>
	public void OnUpWindow()
	{
		// Moves bgupwindow to the background camera's x and y with z set to 0, as SetDoll does for
		// hidebg.
		Vector3 setpos = GetCameraCon.GetBgCamera.Position;
		setpos.z = 0;

		bgupwindow.position = setpos;

		GetBgObj.ActiveStage("窓", "窓");
		GetUIManager.GetBgSlider.IsActive = false;
		GetUIManager.ToolBar.Bottombar.IsArrowActive(UI.UIBottombar.ArrowType.All, false);
		GetUIManager.ToolBar.Bottombar.BgUpClose.SetActive(false, true);

		// The first look (not on the bad-end route) locks the toolbar and saves the seen flag
		// after the text; later looks choose the text by whether the window blood still shows.
		if(!EscapeSystem.SaveDataUtility.GetBool("窓見た", false) && !isbadend)
        {
			EventLock(UI.ToolBarType.All, true);
			StartCoroutine(IFirstWindowLook());
        }
        else
        {
			string calltag = !bgwindow_blood.IsActive ? "窓アップ（清）" : "窓アップ（血）";
			TextWindowShow("ラスト", calltag);
		}
	}

	IEnumerator IFirstWindowLook()
    {
		yield return TextWindowEventShow("ラスト", "窓アップ");
		EscapeSystem.SaveDataUtility.SetBool("窓見た", true);
		EventLock(UI.ToolBarType.All, false);
	}

	/// <summary>
	/// 窓調べる（１回目のみ処理分岐）
	/// </summary>
	public void OnWindow()
    {
        // While the blood shows, a tap uses salt if it is held; once the blood is gone, a tap
        // opens the window.
        if (bgwindow_blood.IsActive)
        {
			if (!Session.GetBoolean("塩(アイテム)", false)) return;
			 
			EventLock(true, true);

			EscapeSystem.SaveDataUtility.SetBool("窓に塩使用", true);
			GetItem.ItemUsedToFrame("塩(アイテム)");

			// If the notes were already salted, this is the last use, so the salt is consumed and
			// its up object removed.
			if (EscapeSystem.SaveDataUtility.GetBool("ノートに塩使用", false))
			{
				GetItem.ItemUsed("塩(アイテム)");
				GetUpScreen.RemoveUpObj("塩(アイテム)");
			}

			StartCoroutine(IUseSalt_Window());
		}
		else
		{
			if (!windowdoors[0].activeSelf) return;

			if (AudioController.Instance != null)
				AudioController.Play("slide");

			// After this pair, windowdoors[0] is inactive and windowdoors[1] is active, so the
			// early return above stops later taps and the window opens only once.
			windowdoors[0].SetActive(!windowdoors[0].activeSelf);
			windowdoors[1].SetActive(!windowdoors[0].activeSelf);

			// Opening the window finishes at once if some ending already has all four sprites lit.
			int answerindex = IsPaperAnswer();

			if (answerindex != -1)
				StartCoroutine(IED_Trans(answerindex));
			else
				TextWindowShow("ラスト", "窓開ける");
		}


	}

	IEnumerator IUseSalt_Window()
    {
		EventLock(true, true);

		yield return TextWindowEventShow("ラスト", "塩使用1");
		EventLock(true, true);

		// When this tween ends, WindowBloodTweenFinish runs through the OnFinished hook set in
		// IInit.
		bgwindow_blood.Play();

	}

	void UpBgBack()
	{
		// A back tap while text is showing first advances the text and stays in the window view if
		// more lines remain.
		if(GetUIManager.GetTextWindow.IsActive)
        {
			GetUIManager.GetTextWindow.OnSend();
			//テキスト送り続いてたら
			if (GetUIManager.GetTextWindow.IsTalkCount > 0) return;
        }

		GetBgObj.ActiveStage("教室", "教室B");
		GetUIManager.GetBgSlider.IsActive = true;
		GetUIManager.ToolBar.Bottombar.IsArrowActive(UI.UIBottombar.ArrowType.All, true);
		GetUIManager.ToolBar.BottombarActiveSwitch();
		GetUIManager.ToolBar.Bottombar.BgUpClose.SetActive(false, false);

	}

	/// <summary>
	/// 窓ウインドウが表示された後
	/// </summary>
	void WindowBloodTweenFinish()
    {
		// With the blood object inactive, OnWindow takes the open-window path and the window text
		// uses the clean version.
		bgwindow_blood.IsActive = false;

		StartCoroutine(IWindowBloodTweenFinish());

	}

	IEnumerator IWindowBloodTweenFinish()
    {
		EventLock(true, true);
		yield return TextWindowEventShow("ラスト", "塩使用2");
		EventLock(false, true);
	}


	public void OnNoteBlue()
	{
		NoteTap(0);
	}

	public void OnNoteGreen()
	{
		NoteTap(1);
	}

	public void OnNotePink()
	{
		NoteTap(2);
	}

	public void OnNoteRed()
	{
		NoteTap(3);
	}

	/// <summary>
	/// ノートに塩ふりかけ処理
	/// </summary>
	/// <param name="index"></param>
	void NoteTap(int index)
	{
		// Requires salt in the session; index picks which note's blood tween plays.
		if (!Session.GetBoolean("塩(アイテム)", false)) return;

		EscapeSystem.SaveDataUtility.SetBool("ノートに塩使用", true);
		GetItem.ItemUsedToFrame("塩(アイテム)");

		// If the window was already salted, this is the last use, so the salt is consumed.
		if (EscapeSystem.SaveDataUtility.GetBool("窓に塩使用", false))
			GetItem.ItemUsed("塩(アイテム)");

		EventLock(true, true);
		StartCoroutine(IUseSalt_Note(index));

	}

	//ーーーーーーー↑机-----------------

	IEnumerator IUseSalt_Note(int index)
    {

		EventLock(true, true);

		yield return TextWindowEventShow("ラスト", "塩使用1");

		EventLock(true, true);

		
		// Only the tapped note's tween plays, but its finish callback hides all four.
		notebloods[index].PlayForward();

	}

	void NoteBloodtweenFinish()
	{
		for (int i = 0; i < notebloods.Count; ++i)
		{
			notebloods[i].SetActive(false);
		}
		StartCoroutine(INoteBloodtweenFinish());
	}

	IEnumerator INoteBloodtweenFinish()
    {
		GetUpScreen.NoEventShow("全ノート血無し(アイテム)");

		EventLock(true, true);
		yield return TextWindowEventShow("ラスト", "塩使用2");

		GetUpScreen.Close();

		EventLock(false, true);
	}

	//-------紙-Start-------
	public void UpNoteUIInput00()
	{
		UpNoteUIInputHide();
		upnoteinput_guis[0].IsActive = true;
	}

	public void UpNoteUIInput01()
	{
		UpNoteUIInputHide();
		upnoteinput_guis[1].IsActive = true;
	}

	public void UpNoteUIInput02()
	{
		UpNoteUIInputHide();
		upnoteinput_guis[2].IsActive = true;
	}

	public void UpNoteUIInput03()
	{
		UpNoteUIInputHide();
		upnoteinput_guis[3].IsActive = true;
	}

	void UpNoteUIInputHide()
	{
		// The UpNoteUIInput methods call this first, so at most one slot GUI is shown.
		for (int i = 0; i < upnoteinput_guis.Count; ++i)
		{
			if (upnoteinput_guis[i].IsActive)
				upnoteinput_guis[i].IsActive = false;
		}
	}

	/// <summary>
	/// 文字チェック用
	/// </summary>
	/// <param name="index"></param>
	/// <param name="endindex"></param>
	/// <param name="answers"></param>
	void PaperCheck(int index, int endindex, params string[] answers)
	{
		// Tries each accepted answer with MultipleConsistent; the first match lights
		// answersprites[endindex][index] and returns, and no match shows the failure text and
		// lights nothing.
		for (int i = 0; i < answers.Length; i++)
		{
			Debug.Log("uiinputs[index].value----------->" + uiinputs[index].value);

			if (uiinputs[index].value.MultipleConsistent(answers[i]))
			{
				PaperInputCheck(index, endindex);
				return;
			}
		}

		TextWindowShow("ラスト", "こっくりさん紙文字失敗");
	}

	public void Paper00_Check()
	{
		UpNoteUIInputHide();

		// An empty entry clears this slot's sprites in every ending.
		if(uiinputs[0].value == string.Empty)
        {
			PaperClear(0);
			return;
        }

		// On the bad-end route only ending 0 can be lit.
		if (isbadend)
		{
			PaperCheck(0, 0, "放");
			return;
		}

		//外出る方
		if (windowdoors[0].activeSelf)
		{
			// While windowdoors[0] is still active (window not opened), only the ending 1 answer
			// is checked.
			PaperCheck(0, 1, "封");
		}
		else  //内側
		{
			// Window opened: the slot is cleared first so it holds only one ending's sprite, then
			// ending 1 or 2 is lit by the character; for example, 消 in slot 0 lights
			// answersprites[2][0].
			if (uiinputs[0].value.MultipleConsistent("封"))
			{
				PaperClear(0);
				PaperInputCheck(0, 1);
			}
			else if (uiinputs[0].value.MultipleConsistent("消"))
			{
				PaperClear(0);
				PaperInputCheck(0, 2);
			}
			else
			{
				PaperClear(0);
			}
		}

	}

	/// <summary>
	/// Same rules as Paper00_Check for slot 1, with its own characters.
	/// </summary>
	public void Paper01_Check()
	{
		UpNoteUIInputHide();

		if (uiinputs[1].value == string.Empty)
		{
			PaperClear(1);
			return;
		}

		if (isbadend)
		{
			PaperCheck(1, 0, "放");
			return;
		}

		//外出る方
		if (windowdoors[0].activeSelf)
		{
			PaperCheck(1, 1, "悲");
		}
		else  //内側
		{
			if (uiinputs[1].value.MultipleConsistent("悲"))
			{
				PaperClear(1);
				PaperInputCheck(1, 1);
			}
			else if (uiinputs[1].value.MultipleConsistent("霊"))
			{
				PaperClear(1);
				PaperInputCheck(1, 2);
			}
			else
			{
				PaperClear(1);
			}
		}

	}

	/// <summary>
	/// Same rules as Paper00_Check for slot 2, with its own characters.
	/// </summary>
	public void Paper02_Check()
	{
		UpNoteUIInputHide();

		if (uiinputs[2].value == string.Empty)
		{
			PaperClear(2);
			return;
		}

		if (isbadend)
		{
			PaperCheck(2, 0, "儀");
			return;
		}

		//外出る方
		if (windowdoors[0].activeSelf)
		{
			PaperCheck(2, 1, "泉");
		}
		else  //内側
		{
			if (uiinputs[2].value.MultipleConsistent("泉"))
			{
				PaperClear(2);
				PaperInputCheck(2, 1);
			}
			else if (uiinputs[2].value.MultipleConsistent("永"))
			{
				PaperClear(2);
				PaperInputCheck(2, 2);
			}
			else
			{
				PaperClear(2);
			}
		}

	}

	/// <summary>
	/// Same rules as Paper00_Check for slot 3, with its own characters.
	/// </summary>
	public void Paper03_Check()
	{
		UpNoteUIInputHide();

		if (uiinputs[3].value == string.Empty)
		{
			PaperClear(3);
			return;
		}

		if (isbadend)
		{
			PaperCheck(3, 0, "換");
			return;
		}

		//外出る方
		if (windowdoors[0].activeSelf)
		{
			PaperCheck(3, 1, "縛");
		}
		else  //内側
		{
			if (uiinputs[3].value.MultipleConsistent("縛"))
			{
				PaperClear(3);
				PaperInputCheck(3, 1);
			}
			else if (uiinputs[3].value.MultipleConsistent("放"))
			{
				PaperClear(3);
				PaperInputCheck(3, 2);
			}
			else
			{
				PaperClear(3);
			}
		}

	}

	/// <summary>
	/// バットとトゥルー
	/// </summary>
	/// <param name="index"></param>
	/// <param name="edindex"></param>
	void PaperInputCheck(int index, int edindex, params string[] answers)
    {

		bool istrue = false;
		for (int i = 0; i < answers.Length; i++)
		{
			
		}


		int id = IsPaperAnswer();

		if (!istrue)
		{
			TextWindowShow("ラスト", "こっくりさん紙文字失敗");
		}
		else if (id != -1)
			StartCoroutine(IED_Trans(id));

	}


	void PaperInputCheck(int index, int edindex)
	{
		// Lights this slot's sprite for the given ending, then checks whether any ending is now
		// complete.
		answersprites[edindex][index].IsActive = true;
		TextWindowShow("ラスト", "こっくりさん紙文字成功");

		int id = IsPaperAnswer();
		if (id != -1)
			StartCoroutine(IED_Trans(id));
	}

	void PaperClear(int index)
	{
		for (int j = 0; j < answersprites.Count; j++)
		{
			// The Count check skips any ending with too few sprites for this index.
			if (answersprites[j].Count > index && answersprites[j][index].IsActive)
				answersprites[j][index].IsActive = false;
		}
		TextWindowShow("ラスト", "こっくりさん紙文字失敗");

	}

	int IsPaperAnswer()
	{
		int answerindex = -1;

		for (int i = 0; i < answersprites.Count; i++)
		{
			// An ending counts only when all four of its sprites are active; the lowest such index
			// wins, so bad and normal both full returns 0.
			bool isanswer = answersprites[i].Count(element => element.IsActive) == 4;
			if (isanswer)
			{
				answerindex = i;
				break;
			}
		}

		return answerindex;
	}

	IEnumerator IED_Trans(int answerindex)
    {
		paperinput.IsActive = false;
		// Stores the ending as 1 to 3 and posts clearstage 7, 8 or 9 for ending 0, 1 or 2.
		PlayerPrefs.SetInt("EDタイプ", answerindex + 1);
		if (answerindex == 0)
		{
			//バットED
			ActTransmission.PostData clearstage = new ActTransmission.PostData("clearstage", 7);
			StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, clearstage));
		}
		else if (answerindex == 1)
		{
			//ノーマルED
			ActTransmission.PostData clearstage = new ActTransmission.PostData("clearstage", 8);
			StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, clearstage));
		}
		else
		{
			//トゥルーED
			ActTransmission.PostData clearstage = new ActTransmission.PostData("clearstage", 9);
			StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, clearstage));
		}

		// Saves the last-classroom clear flag under "Stage" before the fade.
		EscapeSystem.SaveDataUtility.SetBool("Stage", "最後の教室_クリア", true);

		//広告をここで消す（動画再生がある場合ダメ）
		if (AdManager.Instance != null)
			AdManager.Instance.BannerHide();

		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(1f, "ED", GetUpScreen.IDestroy());
	}

	//-------紙-End-------

}


/// <summary>
/// 最後の理科室
/// </summary>
public class Last_ScienceRoom : StageExtension.BaseQuestion<LastRoom>
{

	/// <summary>
	/// LastRoom's QuestionInit calls this with itself as the manager.
	/// </summary>
	public override void Init(LastRoom _manager)
	{
		base.Init(_manager);
	}

	public void OnGetSalt()
	{
		StartCoroutine(IGetSalt());
	}

	IEnumerator IGetSalt()
    {
		// Shows the first salt text, saves and grants the salt, shows the second text, saves the
		// left-room flag and then fades back to classroom A.
		manager.EventLock(true, true);

		yield return manager.TextWindowEventShow("ラスト", "塩ゲット1");

		EscapeSystem.SaveDataUtility.SetBool("塩ゲット", true);

		GetItem.ItemGet("item(science_salt)", "塩(アイテム)", true);
		GetUpScreen.NoEventShow("塩(アイテム)");

		manager.EventLock(true, true);

		yield return manager.TextWindowEventShow("ラスト", "塩ゲット2");

		EscapeSystem.SaveDataUtility.SetBool("理科室から出た", true);

		GetUpScreen.Close();

		manager.EventLock(true, true);

		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans(0.25f, 0.25f, () => {
			manager.StageActiveChange("教室", "教室A");
			manager.EventLock(true, true);
		});

		yield return null;

		manager.EventLock(false, true);
	}

	public void OnSaltExcepting()
	{
	}

}

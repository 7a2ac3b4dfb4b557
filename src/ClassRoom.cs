/*
 * Runs the classroom stage of an escape game: initialization wires the up-screen objects, their
 * texts and the tutorial, and then the fade-in handler resumes play from saved flags. Progress
 * moves through persistent SaveDataUtility flags, in order: opening event, phone pickup, phone
 * light, window event, window photo, speaker check, and finally the volume-knob answer that clears
 * the stage. Each click handler checks and sets these same flags, so reloading mid-stage replays
 * only the step still unfinished. Many steps lock input with EventLock and release it at the end
 * of a text sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;
using EscapeSystem;
using StageExtension;

public class ClassRoom : BaseGameManager {
    [SerializeField]
    GameObject light;
    [SerializeField]
    Transform bgupwindow;
    UITutorial tutorial;
    UISilentMode silentbutton;
    /// <summary>
    /// Save data of the phone object on the chairman's seat; IsActive false means the phone has
    /// been taken.
    /// </summary>
    SaveDataToObj item_sp;
    /// <summary>
    /// Diary states by index: 0 closed, 1 first page, 2 second page; the diary handlers keep
    /// exactly one of them active.
    /// </summary>
    List<IObjEvent> updiarys = new List<IObjEvent>();
    /// <summary>
    /// Locker states: 0 closed, 1 open; OnLockerDoor keeps them opposite.
    /// </summary>
    List<IObjEvent> uplockers = new List<IObjEvent>();
    [SerializeField]
    GameObject bloodeffect;
    SpeakerVolume speakervol;
    /// <summary>
    /// Target turn counts per knob, compared with SpeakerVolume's counts list in index order.
    /// </summary>
    List<int> answers = new List<int> { 3, 7, 2 };

    /// <summary>
    /// 初期化開始
    /// </summary>
    protected override IEnumerator IInit() {
        // Finishes the base initialization before any stage-specific setup uses the manager
        // accessors.
        yield return StartCoroutine(base.IInit());

        GetBgObj.ActiveStage("教室", "教室A");
        GetUIManager.ToolBar.MovedLocation("教室");
        GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

        tutorial = GetUIManager.GetComponentInChildren<UITutorial>(true);
        silentbutton = GetUIManager.GetComponentInChildren<UISilentMode>(true);

        // オブジェクトの初期化
        item_sp = GetUpScreen.GetUpObjEvent("委員長の席", "スマホ").GetSaveData;
        // Reapplies the Home button state that ISPGetEvent sets at pickup, so a reload after
        // taking the phone restores it.
        if (!item_sp.IsActive) {
            GetUIManager.ToolBar.Topbar.Home.SetActive(false, true);
        }

        updiarys.Add(GetUpScreen.GetUpObjEvent("日誌", "閉じてる"));
        updiarys.Add(GetUpScreen.GetUpObjEvent("日誌", "1ページ"));
        updiarys.Add(GetUpScreen.GetUpObjEvent("日誌", "2ページ"));
       
        uplockers.Add(GetUpScreen.GetUpObjEvent("ロッカー", "閉じてる"));
        uplockers.Add(GetUpScreen.GetUpObjEvent("ロッカー", "開いてる"));

        speakervol = GetUpScreen.GetUpObjComponent<SpeakerVolume>("スピーカー音量");
        // Every knob turn reports its counts to SpeakerVolumeCheck.
        speakervol.Init(SpeakerVolumeCheck);

		// Closing the window view routes through UpBgBack, which also restores the classroom
		// controls.
		GetUIManager.ToolBar.Bottombar.BgUpClose.AddEvent(UpBgBack);

        // セリフの初期化
        SetSerif();
        // Until the light step is cleared, each opening of the menu starts the menu-content
        // tutorial.
        GetUIManager.GetMenu.showfinish = () => {
            if(!SaveDataUtility.GetBool("スマホのライトを点ける_クリア", false)) {
                tutorial.MenuContentTutorialStart();
            }
        };
        tutorial.firstend = FirstTutorialFinish;
        // This tutorial step hides the menu content buttons; IWindowEventNoLooking shows them
        // again with MenuContentActive(true).
        tutorial.menu.SetEvent(()=> {
            MenuContentActive(false);
            GetUIManager.GetMenu.OnMenu();
            GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
        });
	}

    /// <summary>
    /// Registers one text per up object, shown each time that object is opened through
    /// GetUpScreen.Show.
    /// </summary>
    void SetSerif() {
        var tdesk = GetUpScreen.GetUpObj("教卓");
        tdesk.AddShowEvent(() => {
            TextWindowShow("教室", "教卓アップ");
        });
        var diary = GetUpScreen.GetUpObj("日誌");
        diary.AddShowEvent(() => {
            TextWindowShow("教室", "学級日誌アップ");
        });
        var blackboard = GetUpScreen.GetUpObj("黒板");
        blackboard.AddShowEvent(() => {
            TextWindowShow("教室", "黒板アップ");
        });
        var bulletinboard = GetUpScreen.GetUpObj("掲示板");
        bulletinboard.AddShowEvent(()=> {
            TextWindowShow("教室", "掲示板アップ");
        });
        var seatingchart = GetUpScreen.GetUpObj("座席表");
        seatingchart.AddShowEvent(() => {
            TextWindowShow("教室", "座席表アップ");
        });
        var door = GetUpScreen.GetUpObj("ドア");
        door.AddShowEvent(() => {
            TextWindowShow("教室", "ドアアップ");
        });
        var sp = GetUpScreen.GetUpObj("委員長の席");
        sp.AddShowEvent(() => {
            // Before 委員長の席見た is set this adds no text, because the first visit's text comes from
            // IChairmanSeatEvent.
            if(SaveDataUtility.GetBool("委員長の席見た", false)) {
                // Picks the pre-pickup text while the phone is still on the desk, and the later
                // text once it has been taken.
                var key = !SaveDataUtility.GetBool("Stage01", "スマホゲット", false) ? "スマホゲット前" : "委員長の席アップ後";
                TextWindowShow("教室", key);
            }
        });
        var locker = GetUpScreen.GetUpObj("ロッカー");
        locker.AddShowEvent(() => {
            TextWindowShow("教室", "掃除道具入れアップ");
        });
        var otherseat = GetUpScreen.GetUpObj("他の席");
        otherseat.AddShowEvent(() => {
            TextWindowShow("教室", "花瓶のある机アップ");
        });
        // 花瓶の底
        var vasebottom = GetUpScreen.GetUpObj("花瓶の底");
        vasebottom.AddShowEvent(() => {
            TextWindowShow("教室", "花瓶の底アップ");
        });
        // スピーカー
        var speaker = GetUpScreen.GetUpObj("スピーカー");
        speaker.AddShowEvent(() => {
            TextWindowShow("教室", "スピーカーアップ");
        });
        // スピーカー音量
        var vol = GetUpScreen.GetUpObj("スピーカー音量");
        vol.AddShowEvent(() => {
            TextWindowShow("教室", "ボリュームつまみアップ");
        });
    }
    /// <summary>
    /// フェードインが終わった後
    /// </summary>
    protected override IEnumerator IFadeEnd() {
        // A first run plays the opening sequence under a full lock; a later run goes to the else
        // branch and resumes progress.
        if(!SaveDataUtility.GetBool("開始イベント終了", false)) {
            EventLock(ToolBarType.All, true);
            yield return StartCoroutine(base.IFadeEnd());
            GetFlushLight.Play();
            yield return CoroutineCommon.Wait(2f);
            yield return TextWindowShow("教室", "ステージ開始");
			SaveDataUtility.SetBool("開始イベント終了", true);
		} else {
            EventLock(true);
            yield return StartCoroutine(base.IFadeEnd());
            GetFlushLight.Play();
            // スマホスタート
            if(SaveDataUtility.GetBool("Stage01", "スマホゲット", false) && !SaveDataUtility.GetBool("スマホのライトを点ける_クリア", false)) {
                GetSmallTarget.EffectStart(1);
                yield return CoroutineCommon.Wait(0.5f);
                yield return TextWindowShow("教室", "スマホゲット");
                tutorial.MenuTutorialStart();
            }
            // ライト後スタート
            if(SaveDataUtility.GetBool("スマホのライトを点ける_クリア", false)) {
                // The else-if chain resumes at the first unfinished step. For example, light
                // cleared and window event set but not seen replays IWindowEventNoLooking; seen
                // but not photographed only restores the blood effect.
                if(!SaveDataUtility.GetBool("窓のイベント", false)) {
                    // ライトのイベント
                    yield return ISPLightOn(false);
                } else if(!SaveDataUtility.GetBool("窓のイベント見た", false)) {
                    // 窓のイベント+窓のイベント見てない
                    yield return IWindowEventNoLooking();
                } else if(!SaveDataUtility.GetBool("窓カメラ撮影後", false)) {
                    // 窓のイベント+窓のイベント見てる+窓のカメラ撮影後ではない
                    bloodeffect.SetActive(true);
                } else if(SaveDataUtility.GetBool("スピーカー調べる", false)) {
                    yield return ISpeakerCheckEvent();
                }
            }
        }
        // Waits one frame, then unlocks the toolbars before any tutorial prompt starts.
        yield return null;
        EventLock(ToolBarType.All, false);
        // Runs the item tutorial until it has finished once; after that, it highlights small
        // target 0 while the phone is not yet taken.
        if(!SaveDataUtility.GetBool("1番目のチュートリアル終了", false)) {
            tutorial.ItemTutorialStart();
        } else if(!SaveDataUtility.GetBool("スマホゲット", false)) {
            GetSmallTarget.EffectStart(0);
        }
    }

    /// <summary>
    /// 教卓アップ
    /// </summary>
    public void OnUpTeacherDesk() {
        GetUpScreen.Show("教卓");
    }
    /// <summary>
    /// 黒板アップ
    /// </summary>
    public void OnUpBlackBoard() {
        GetUpScreen.Show("黒板");
    }
    /// <summary>
    /// 掲示板アップ
    /// </summary>
    public void OnUpBulletinBoard() {
        GetUpScreen.Show("掲示板");
    }
    /// <summary>
    /// 座席表アップ
    /// </summary>
    public void OnUpSeatingChart() {
        // Together with 日誌見た, this flag unlocks the first chairman-seat event.
        if(!SaveDataUtility.GetBool("座席表見た", false)) {
            SaveDataUtility.SetBool("座席表見た", true);
        }
        GetUpScreen.Show("座席表");
    }
    /// <summary>
    /// ドアアップ
    /// </summary>
    public void OnUpDoor() {
        GetUpScreen.Show("ドア");
    }
    /// <summary>
    /// 委員長の席アップ
    /// </summary>
    public void OnUpChairmanSeat() {
		// Three cases: already seen gives a normal view; diary and seating chart both seen plays
		// the first-time event; otherwise the click does nothing.
		if(SaveDataUtility.GetBool("委員長の席見た", false)) {
			GetUpScreen.Show("委員長の席");
		} else if(SaveDataUtility.GetBool("日誌見た", false) && SaveDataUtility.GetBool("座席表見た", false)) {
			SaveDataUtility.SetBool("委員長の席見た", true);
			GetUpScreen.NoEventShow("委員長の席");
			// Input stays locked until IChairmanSeatEvent releases it.
			EventLock(true);
			StartCoroutine(IChairmanSeatEvent());
		}
    }

    IEnumerator IChairmanSeatEvent() {
        var textdata = GetUIManager.GetTextWindow.GetData.GetTextData("教室", "委員長の席アップ");
        // Attaches the lock release to the end of the second text entry, so the text data needs at
        // least two entries.
        textdata.dataobjs[1].end.ienumerator = IEventLockRelease();
        yield return TextWindowShow("教室", "委員長の席アップ");
    }

    /// <summary>
    /// スマホ取得
    /// </summary>
    public void OnGetSP() {
        // Locks input for the pickup sequence, which waits 0.5 s before acting.
        EventLock(true, true);
        StartCoroutine(ISPGetEvent());
    }

    IEnumerator ISPGetEvent() {
        yield return CoroutineCommon.Wait(0.5f);
        GetUIManager.GetTextWindow.OnClose();
        SaveDataUtility.SetBool("Stage01", "スマホゲット", true);
        // Persists the phone as taken, so both this scene and IInit treat it as gone on reload.
        item_sp.IsActive = false;
        item_sp.Save();
        // Closes all up screens so the player returns to the room before the pickup text.
        GetUpScreen.AllClose(false);
        GetUIManager.ToolBar.Topbar.Home.SetActive(false, true);
        EventLock(true, true);
        yield return CoroutineCommon.Wait(.5f);
        GetMemo.SmallTargetClear(0);
        GetSmallTarget.EffectStart(1);
        yield return TextWindowShow("教室", "スマホゲット");
        // Turns collision back on for the background and the up screen after the pickup text.
        GetBgObj.IsColl = true;
        GetUpScreen.IsColl = true;
        tutorial.MenuTutorialStart();
    }
    /// <summary>
    /// 学級日誌アップ
    /// </summary>
    public void OnUpDiary() {
        // Every new opening of the diary starts from the closed state, whatever page was last
        // shown.
        updiarys.ForEach(updiary => {
            updiary.IsActive = false;
        });
        updiarys[0].IsActive = true;
        GetUpScreen.Show("日誌");
    }
    /// <summary>
    /// 学級日誌前のページめくる
    /// </summary>
    public void OnPrevDiaryPage() {
        // Steps back one page (2 to 1, or 1 to closed); when already closed, only the text is
        // shown again.
        if (updiarys[1].IsActive) {
            updiarys[1].IsActive = false;
            updiarys[0].IsActive = true;
        } else if (updiarys[2].IsActive) {
            if (AudioController.Instance != null) {
                AudioController.Play("paper");
            }
            updiarys[2].IsActive = false;
            updiarys[1].IsActive = true;
        }
        // Closed diary gets the close-up text and an open page gets the opened text; for example,
        // going back from page 1 shows 学級日誌アップ.
        var key = !updiarys[0].IsActive ? "学級日誌開く" : "学級日誌アップ";
        TextWindowShow("教室", key);
	}
    /// <summary>
    /// 学級日誌次のページめくる
    /// </summary>
    public void OnNextDiaryPage() {
        // Turns forward one page; on page 2 nothing changes but the text is shown again.
        if (updiarys[0].IsActive) {
            if (AudioController.Instance != null) {
                AudioController.Play("paper");
            }
            // The first page turn records the diary as read, one of the two conditions for the
            // chairman seat.
            if (!SaveDataUtility.GetBool("日誌見た", false)) {
                SaveDataUtility.SetBool("日誌見た", true);
            }
            updiarys[0].IsActive = false;
            updiarys[1].IsActive = true;
        } else if (updiarys[1].IsActive) {
            if (AudioController.Instance != null) {
                AudioController.Play("paper");
            }
            updiarys[1].IsActive = false;
            updiarys[2].IsActive = true;
        }
        TextWindowShow("教室", "学級日誌開く");
    }
    /// <summary>
    /// ロッカーアップ
    /// </summary>
    public void OnUpLocker() {
        GetUpScreen.Show("ロッカー");
    }
    /// <summary>
    /// ロッカードアアップ
    /// </summary>
    public void OnLockerDoor() {
        if (AudioController.Instance != null) {
            // Stops any locker sound still playing, with a 0.6 s fade, before restarting it.
            if (AudioController.IsPlaying("locker")) {
                AudioController.Stop("locker", .6f);
            }
            AudioController.Play("locker");
        }
        // Toggles the closed state and makes the open state its inverse, so exactly one locker
        // image shows.
        uplockers[0].IsActive = !uplockers[0].IsActive;
        uplockers[1].IsActive = !uplockers[0].IsActive;
    }
    /// <summary>
    /// スピーカーアップ
    /// </summary>
    public void OnUpSpeaker() {
        GetUpScreen.Show("スピーカー");
    }
    /// <summary>
    /// スピーカー音量アップ
    /// </summary>
    public void OnUpSpeakerVolume() {
        // The volume knobs can be inspected only once the phone light has been used; before that a
        // darkness text is shown.
        if (SaveDataUtility.GetBool("スマホのライトを点ける_クリア", false)) {
            GetUpScreen.Show("スピーカー音量");
        } else {
			TextWindowShow("共通", "暗くてよく見えない");
        }
    }

    /// <summary>
    /// 窓アップ
    /// </summary>
    public void OnUpWindow() {
        // 窓位置移動
        Vector3 position = GetCameraCon.GetBgCamera.Position;
        position.z = 0;
        bgupwindow.position = position;
        GetBgObj.ActiveStage("窓", "窓");

        // Disables the slider, arrows and close button while the window is viewed; UpBgBack
        // re-enables them.
        GetUIManager.GetBgSlider.IsActive = false;
        GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, false);
        var bgclose = GetUIManager.ToolBar.Bottombar.BgUpClose;
        bgclose.SetActive(false, true);
        // Window event not yet triggered gives the normal text; triggered and seen gives the
        // after-sound text until it is photographed; triggered but unseen plays the first event
        // under a lock.
        if (SaveDataUtility.GetBool("窓のイベント", false)) {
            if(SaveDataUtility.GetBool("窓のイベント見た", false)) {
                if (!SaveDataUtility.GetBool("窓カメラ撮影後", false)) {
                    // スマホのライトを当ててからの窓のイベント
                    TextWindowShow("教室", "窓から音後");					
				} else {
                    // イベントは見たから通常アップ
                    TextWindowShow("教室", "窓通常アップ");					
				}
            } else {
                EventLock(true);
                SaveDataUtility.SetBool("窓のイベント見た", true);
                bloodeffect.SetActive(true);
                StartCoroutine(IFirstWindowEvent());
            }
        } else {
            TextWindowShow("教室", "窓通常アップ");
        }
    }

    public void WindowEventSound() {
	}

    IEnumerator IFirstWindowEvent() {
        if (AudioController.Instance != null) {
            AudioController.Play("ghost_app");
        }
        var textdata = GetUIManager.GetTextWindow.GetData.GetTextData("教室", "窓アップ");
        // Releases the lock when the last entry of the window text ends, whatever the entry count.
        textdata.dataobjs[textdata.dataobjs.Count - 1].end.ienumerator = IEventLockRelease();
        yield return (TextWindowShow("教室", "窓アップ"));
    }

    /// <summary>
    /// 他の席アップ
    /// </summary>
    public void OnUpOtherSeat() {
        GetUpScreen.Show("他の席");
    }
    /// <summary>
    /// 花瓶の底アップ
    /// </summary>
    public void OnUpVaseBottom() {
        GetUpScreen.Show("花瓶の底");
    }

    /// <summary>
    /// Closes the window view and returns to the classroom background.
    /// </summary>
    void UpBgBack() {
        // While text is showing, the close button first advances it and returns early until no
        // talk remains.
        if (GetUIManager.GetTextWindow.IsActive) {
            GetUIManager.GetTextWindow.OnSend();
            if (GetUIManager.GetTextWindow.IsTalkCount > 0) {
                return;
            }
        }
        GetBgObj.ActiveStage("教室", "教室B");
        GetUIManager.GetBgSlider.IsActive = true;
        GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
        GetUIManager.ToolBar.BottombarActiveSwitch();
        var bgclose = GetUIManager.ToolBar.Bottombar.BgUpClose;
        bgclose.SetActive(false, false);
        // The first return after the window photo sets 窓カメラ撮影後 and starts the speaker event,
        // showing the rectangle once (レクタン表示2) before it.
        if (SaveDataUtility.GetBool("窓カメラ撮影後", false) && !SaveDataUtility.GetBool("スピーカー調べる", false)) {
            SaveDataUtility.SetBool("スピーカー調べる", true);
            if (!SaveDataUtility.GetBool("レクタン表示2", false)) {
                SaveDataUtility.SetBool("レクタン表示2", true);
				GetRectan.Show(() => {
					StartCoroutine(ISpeakerCheckEvent());
				});
			} else {
				StartCoroutine(ISpeakerCheckEvent());
            }
        }
    }

    /// <summary>
    /// Applies one state to every menu content button and the silent-mode button; it is used both
    /// to hide them during the tutorial and to restore them.
    /// </summary>
    void MenuContentActive(bool isactive) {
        GetUIManager.GetMenu.GetButton.home.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.stageselect.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.back.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.sns.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.memo.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.camera.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.album.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.hint.SetActive(true, isactive);
        silentbutton.ButtonActive(true, isactive);
		GetUIManager.GetMenu.GetButton.setting.SetActive(true, isactive);
        GetUIManager.GetMenu.GetButton.mail.SetActive(true, isactive);
    }

    /// <summary>
    /// Runs when the first tutorial ends: highlights small target 0 and records the tutorial as
    /// done.
    /// </summary>
    void FirstTutorialFinish() {
        GetSmallTarget.EffectStart(0);
        SaveDataUtility.SetBool("1番目のチュートリアル終了", true);
    }

    IEnumerator IFirstTutorialFinish() {
        yield return null;
    }

    /// <summary>
    /// Runs once per save: the ライト点けた flag blocks repeats, and the light button's collision is
    /// switched off.
    /// </summary>
    protected override void OnAppliLight() {
        if (!SaveDataUtility.GetBool("ライト点けた", false)) {
            SaveDataUtility.SetBool("ライト点けた", true);
            GetUIManager.GetMenu.GetButton.light.IsColl2D = false;
            StartCoroutine(ISPLightOn(true));
        }
    }

    /// <summary>
    /// Passing true closes the menu first, for use from the menu light button; IFadeEnd passes
    /// false when resuming.
    /// </summary>
    IEnumerator ISPLightOn(bool ismenuclose) {
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        if(ismenuclose) {
            GetUIManager.GetMenu.OnBack();
        }
        EventLock(true, true);
        GetUIManager.GetTextWindow.IsLock = true;
        // Clears small target 1 and shows the light text, then chains straight into the window
        // sound event.
        GetMemo.SmallTargetClear(1);
        yield return TextWindowEventShow("教室", "ライト点けた");
        EventLock(true, true);
        yield return IWindowEventNoLooking();
    }

    IEnumerator IWindowEventNoLooking() {
        // ライトは点いたから点かないようにする
        // 見る部分がなくなったので全部表示する
        GetUIManager.GetMenu.GetButton.light.IsColl2D = true;
        // Restores the menu content buttons hidden by the tutorial step.
        MenuContentActive(true);
        yield return CoroutineCommon.Wait(1f);
        if (AudioController.Instance != null) {
            AudioController.Play("gan");
        }
        GetSetting.ShakeOn();
        GetUIManager.GetTextWindow.IsLock = true;
        yield return TextWindowShow("教室", "窓から音");
        // Unlocks input and sets 窓のイベント only after the sound text ends, so an interrupted run
        // resumes here.
        EventLock(false, true);
        SaveDataUtility.SetBool("窓のイベント", true);
        // Shows the rectangle once, and only when GetRectan allows it.
        if (GetRectan.IsShowFlag && !SaveDataUtility.GetBool("レクタン表示1", false)) {
            SaveDataUtility.SetBool("レクタン表示1", true);
            GetRectan.Show();
        }
    }
    protected override void OnAppliCamera() {
        // Only the window view hooks the shutter, and only before the photo exists; the close
        // button is toggled off with the camera.
        if (GetBgObj.GetLocationName == "窓") {
            if (!SaveDataUtility.GetBool("窓カメラ撮影後", false)) {
                GetCameraMode.othershutter_event = OnShutter;
            }
            GetUIManager.ToolBar.Bottombar.BgUpClose.SetActive(false, false);
        }
        base.OnAppliCamera();
    }
    protected override void OnAppliCameraBack() {
        if (GetBgObj.GetLocationName == "窓") {
            GetUIManager.ToolBar.Bottombar.BgUpClose.SetActive(false, true);
        }
        // Clears the shutter hook on every camera exit, so OnShutter cannot fire outside the
        // window camera session.
        GetCameraMode.othershutter_event = null;
        base.OnAppliCameraBack();
    }

    void OnShutter() {
        // Takes effect once: it sets the flag and removes its own hook.
        if (!SaveDataUtility.GetBool("窓カメラ撮影後", false)) {
            if (AudioController.Instance != null) {
                AudioController.Play("camera");
            }
            EventLock(true);
            SaveDataUtility.SetBool("窓カメラ撮影後", true);
            GetAlbum.ClassRoomPhoto();
            GetCameraMode.othershutter_event = null;
            StartCoroutine(IWindowCameraEvent());
        }
    }
    IEnumerator IWindowCameraEvent() {
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTextureColor(Color.white);
        // White flash of 0.05 s; its callback calls the base camera-back directly, skipping this
        // class's override, so the close button comes back only at the end of this coroutine.
        yield return (CameraFade.Trans(0.05f, 0, Color.white, () => {
            bloodeffect.SetActive(false);
            base.OnAppliCameraBack();
            GetCameraMode.albumbutton.SetActive(true, true);
        }));
        GetUIManager.GetTextWindow.IsLock = true;
        yield return (TextWindowShow("教室", "窓撮影後"));
        // Releases the lock after the photo text, before the close button reappears.
        yield return IEventLockRelease(true);
        GetUIManager.ToolBar.Bottombar.BgUpClose.SetActive(false, true);
    }

    IEnumerator ISpeakerCheckEvent() {
        // Highlights small target 2 and shows the speaker text under a lock.
        GetSmallTarget.EffectStart(2);
        EventLock(true);
        yield return (TextWindowShow("教室", "スピーカーイベント"));
        yield return IEventLockRelease();
    }
    void SpeakerVolumeCheck(List<int> pushedkeys) {
        // Before the window photo, every knob turn shows the locked text; after it, the turn
        // counts are compared with answers. For example, knobs turned 3, 7 and 2 times match and
        // start the clear.
        if (!SaveDataUtility.GetBool("窓カメラ撮影後", false)) {
            TextWindowShow("共通", "ロック解除_未フラグ");
        } else {
            if (pushedkeys.ListEqual(answers)) {
				GetUIManager.GetTextWindow.OnClose();
				EventLock(ToolBarType.All, true);
                StartCoroutine(IClearEvent());
            }
        }
    }
    
	IEnumerator IClearEvent() {
        // Clear sequence: hide the banner, clear memo target 2, close up screens, show the text,
        // then wait for the chime.
        if(AdManager.Instance != null) {
            AdManager.Instance.BannerHide();
        }
		GetMemo.SmallTargetClear(2);
		yield return CoroutineCommon.Wait(.5f);
		GetUpScreen.AllClose(false);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return (TextWindowEventShow("教室", "ボリュームつまみ正解"));
        EventLock(ToolBarType.All, true);
        yield return CoroutineCommon.Wait(0.5f);
        if (AudioController.Instance != null) {
            var audio = AudioController.Play("chime");
            // Waits one second less than the chime clip, for example 3 s for a 4 s clip, or 0.5 s
            // if no clip is returned.
            yield return CoroutineCommon.Wait(audio != null ? audio.clipLength - 1f : 0.5f);
        }
		CameraFade.IsLoadingTextShow = false;
		// Starts the stage-clear screen from the 1 s fade, and shows the rectangle ad after the
		// fade.
		yield return (CameraFade.Trans(1f, 0.5f, () => {
			GetUIManager.GetStageClear.EventStart();
        }));
        if (AdManager.Instance != null) {
            AdManager.Instance.RectangleShow("レクタングル");
        }
    }
}

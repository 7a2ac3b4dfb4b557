/*
 * Runs a game scene as a singleton. Once the merged scenes load, it finds its child managers and
 * the UI root, initializes them in a fixed order, then fades in, and only after that lets input
 * run. It registers itself as the callback target for toolbar background moves, menu buttons and
 * upper-screen show and close events. It also exposes EventLock, ButtonLock and TextWindowShow
 * helpers that block or restore touch while scripted events play. Save data is flushed through the
 * issaveflush guard on pause, quit and destroy, and subclasses extend the protected virtual hooks.
 */
using System;
using System.Collections;
using System.Linq;
using GameExtention;
using UI;
using UnityEngine;
using EscapeSystem;
using UnityEngine.SceneManagement;
using EscapeSystem.ObjReference;

/// <summary>
/// The properties below hold whatever IInit and GameInit found, and stay null until then; Update
/// checks IsInit so nothing polls input before they are set.
/// </summary>
public class BaseGameManager : Singleton<BaseGameManager>
{
    /// <summary>
    /// 初期化した
    /// </summary>
    public bool IsInit { get; private set; }

    public UIManager GetUIManager
    {
        get;
        private set;
    }

    public CameraController GetCameraCon
    {
        get;
        private set;
    }

    public InputEventTrigger GetInputEvent
    {
        get;
        private set;
    }

    public BgObjManager GetBgObj
    {
        get;
        private set;
    }

    public UpScreenManager GetUpScreen
    {
        get;
        private set;
    }

    public ItemManager GetItem
    {
        get;
        private set;
    }

    public CommonMethod GetCommonMethod
    {
        get;
        private set;
    }

    protected ObjReferenceGroup GetObjReference
    {
        get;
        private set;
    }

    /// <summary>
    /// Set only by OnApplicationPause, so repeated pause or resume notifications after the first do
    /// nothing.
    /// </summary>
    public bool IsPause
    {
        get;
        private set;
    }

    public bool IsCleared { get; protected set; }

    protected EscapeDoor GetEscapeDoor
    {
        get;
        private set;
    }

    public UITextWindow GetTextWindow
    {
        get;
        private set;
    }

    public FlushLight GetFlushLight
    {
        get;
        private set;
    }

    public Seven_AmbienteLight GetAmbienteLight
    {
        get;
        private set;
    }

    public GhostGenerator GetGhostGene
    {
        get;
        private set;
    }

    public UISPLight GetSPLight
    {
        get;
        private set;
    }

    public UISetting GetSetting
    {
        get;
        private set;
    }

    public UIMemo GetMemo
    {
        get;
        private set;
    }

    public UICameraMode GetCameraMode
    {
        get;
        private set;
    }

    public UIAlbum GetAlbum
    {
        get;
        private set;
    }

    public UIBrightness GetBrightness
    {
        get;
        private set;
    }

    public UIMessage GetMessage
    {
        get;
        private set;
    }

    public UISmallTarget GetSmallTarget
    {
        get;
        private set;
    }

    public UISilentMode GetSilentMode
    {
        get;
        private set;
    }

    public UIHint GetHint
    {
        get;
        private set;
    }

    public UIRectan GetRectan
    {
        get;
        private set;
    }

    // 次のイベントはこれで待っていい
    protected IEnumerator escapedoor_event = null;

    /// <summary>
    /// ゲームを終了したとき
    /// </summary>
    void OnDestroy()
    {
        // Save is skipped if issaveflush is still set from an earlier flush, for example a pause
        // with no resume; the session store is cleared afterwards and unused assets are released.
        Save();
        Session.AllDelete();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    IEnumerator Start()
    {
        // The merged scenes must finish loading before IInit, because IInit looks up the scene
        // named UI to find the UI root.
        yield return SceneMerge.LoadScenes();

        // IInit must finish before IFadeEnd, which uses the camera controller and toolbar that
        // IInit assigns.
        yield return StartCoroutine(IInit());
        yield return StartCoroutine(IFadeEnd());

        // 広告表示イベント
        if (AdManager.Instance != null)
        {
            AdManager.Instance.BannerShow("上段バナー");
            AdManager.Instance.BannerShow("下段バナー");
        }
    }

    protected virtual void Update()
    {
        // Input is polled only after IFadeEnd sets IsInit, so taps during loading and the opening
        // fade are ignored.
        if (IsInit == false) return;
        GetInputEvent.InputUpdate();
    }

    protected virtual IEnumerator IInit()
    {
        // Loading comes before every manager Init, so any saved value they read is already
        // present.
        SaveDataUtility.Load();

        #region   Manager

        // Each lookup passes true so inactive children are found too. A missing component leaves
        // its property null and skips its Init, but GameInit and the event handlers use several of
        // them without checks, so the scene must contain them.
        GetAmbienteLight = transform.GetComponentInChildren<Seven_AmbienteLight>(true);

        GetGhostGene = transform.GetComponentInChildren<GhostGenerator>(true);
        if (GetGhostGene != null)
        {
            GetGhostGene.Init();
        }

        GetCommonMethod = transform.GetComponentInChildren<CommonMethod>(true);
        if (GetCommonMethod != null)
            GetCommonMethod.Init(Singleton<BaseGameManager>.Instance);

        GetCameraCon = transform.GetComponentInChildren<CameraController>(true);
        if (GetCameraCon != null)
        {
            GetCameraCon.Init();
        }

        GetBgObj = transform.GetComponentInChildren<BgObjManager>(true);
        if (GetBgObj != null)
        {
            // Background setup is a coroutine and is awaited, so every later step starts only once
            // it completes.
            yield return StartCoroutine(GetBgObj.Init());
        }

        // 上画面に干渉するコンポーネントがあるため先に初期化しとく
        GetUpScreen = transform.GetComponentInChildren<UpScreenManager>(true);

        // UI
        Scene ui_scene = SceneMerge.GetScene("UI");
        // The UI lives in a separately loaded scene, so its root is found there by name rather
        // than under this transform; with no root of that name GetUIManager stays null and the UI
        // setup is skipped.
        GameObject uiobj = ui_scene.GetRootGameObjects()
            .Where(obj => obj.name == "UI Root")
            .FirstOrDefault();
        if (uiobj != null)
        {
            GetUIManager = uiobj.GetComponent<UIManager>();
        }

        if (GetUIManager != null)
        {
            GetUIManager.Init(Singleton<BaseGameManager>.Instance);
            // Toolbar background moves call back into BgMovedEvent and OnBgMove, which restores
            // the per-stage slider position.
            GetUIManager.ToolBar.SetBgMoveDelegate(BgMovedEvent);
            GetUIManager.ToolBar.OnBgMove = OnBgMove;
        }

        if (GetUpScreen != null)
        {
            GetUpScreen.Init(Singleton<BaseGameManager>.Instance);
        }

        GetInputEvent = transform.GetComponentInChildren<InputEventTrigger>(true);
        if (GetInputEvent != null)
        {
            GetInputEvent.Init(Singleton<BaseGameManager>.Instance);
        }

        GetItem = transform.GetComponentInChildren<ItemManager>(true);
        if (GetItem != null)
        {
            // ItemUpEvent is handed over as the item callback; here it is empty, so reacting to
            // item events is left to subclass overrides.
            GetItem.Init(Singleton<BaseGameManager>.Instance, ItemUpEvent);
        }

        // Unlike most managers, this one is taken from this object itself with GetComponent, not
        // from children.
        GetObjReference = transform.GetComponent<ObjReferenceGroup>();
        if (GetObjReference != null)
        {
            GetObjReference.Init(Singleton<BaseGameManager>.Instance);
        }

        #endregion

        // GameInit runs synchronously once every manager is set. It binds the UI sub-panels and
        // menu callbacks, and expects UIManager, FlushLight and UpScreenManager to exist.
        GameInit();

        yield return null;
    }

    /// <summary>
    /// 初期化完了後カメラからフェードをアウト
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator IFadeEnd()
    {
        // Unlocking the fade lets the camera fade proceed, and the wait holds until it is no
        // longer active.
        CameraFade.IsFadeLock = false;

        yield return new WaitWhile(() => { return CameraFade.IsActive; });

        // Image effects, the bottom bar and IsInit change only after the fade ends, and IsInit is
        // what lets Update start polling input.
        GetCameraCon.GetBgCamera.ImageEffectSwitch();
        GetUIManager.ToolBar.BottombarActiveSwitch();
        IsInit = true;
    }

    /// <summary>
    /// アプリが終了の待機状態
    /// </summary>
    /// <param name="pauseStatus"></param>
    protected virtual void OnApplicationPause(bool pauseStatus)
    {
        // Pausing flushes save data once. Resuming clears issaveflush so the next pause flushes
        // again, and shows an interstitial ad if that component exists.
        if (pauseStatus)
        {
            if (IsPause == false)
            {
                IsPause = true;
                Save();
            }
        }
        else
        {
            if (IsPause)
            {
                IsPause = false;
                issaveflush = false;

                // 広告表示イベント
                if (AdInterstitial.Instance != null)
                {
                    AdInterstitial.Instance.FullScreenAdShow();
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        // Quit and OnDestroy both call Save; with issaveflush set by the first call, the second
        // does nothing.
        Save();
    }

    /// <summary>
    /// ゲーム初期化
    /// </summary>
    private void GameInit()
    {
        // フラッシュ開始
        GetFlushLight = transform.GetComponent<FlushLight>();
        // FlushLight is read from this object and used without a null check.
        GetFlushLight.Init(Singleton<BaseGameManager>.Instance);

        // スクエアライト
        GetSPLight = GetUIManager.GetComponentInChildren<UISPLight>(true);
        GetSPLight.GetUpLight();

        GetMemo = GetUIManager.GetComponentInChildren<UIMemo>(true);

        GetCameraMode = GetUIManager.GetComponentInChildren<UICameraMode>(true);
        // Leaving camera mode routes to OnAppliCameraBack, which reverses what OnAppliCamera
        // turned on.
        GetCameraMode.OnBackEvent = OnAppliCameraBack;

        GetAlbum = GetUIManager.GetComponentInChildren<UIAlbum>(true);

        GetBrightness = GetUIManager.GetComponentInChildren<UIBrightness>(true);

        GetMessage = GetUIManager.GetComponentInChildren<UIMessage>(true);

        GetSmallTarget = GetUIManager.GetComponentInChildren<UISmallTarget>(true);

        GetSetting = GetUIManager.GetUISetting;
        GetTextWindow = GetUIManager.GetTextWindow;
        GetSilentMode = GetUIManager.GetComponentInChildren<UISilentMode>(true);
        GetHint = GetUIManager.GetComponentInChildren<UIHint>(true);
        GetRectan = GetUIManager.GetComponentInChildren<UIRectan>(true);

        // Cleared here so the first Save after startup actually flushes.
        issaveflush = false;

        // The Home button is hidden in every scene whose active ID is not 1.
        if (SceneMerge.GetActiveSceneID() != 1)
        {
            GetUIManager.ToolBar.Topbar.Home.SetActive(false, true);
        }

        // Menu
        GetUIManager.GetMenu.GetButton.sns.SetEvent(OnAppliSNS);
        // Each menu button is bound to a virtual handler that subclasses can override. OnGameClose
        // receives OnMenuClose's bool, which is true when a panel was closed.
        GetUIManager.GetMenu.GetButton.camera.SetEvent(OnAppliCamera);
        GetUIManager.GetMenu.GetButton.light.SetEvent(OnAppliLight);
        GetUIManager.GetMenu.GetButton.album.SetEvent(OnAppliAlbum);
        GetUIManager.GetMenu.GetButton.memo.SetEvent(OnAppliMemo);
        GetUIManager.GetMenu.GetButton.setting.SetEvent(OnAppliSetting);
        GetUIManager.GetMenu.GetButton.hint.SetEvent(OnHint);
        GetUIManager.GetMenu.OnGameClose = OnMenuClose;

        // 上スクリーンのデリゲートを登録
        GetUpScreen.OnShow = UpShowEvent;
        // These two callbacks keep isup in step with the upper screen.
        GetUpScreen.OnAllClose = UpAllCloseEvent;
    }

    /// <summary>
    /// 上画面が表示した
    /// 上画面がコールされたときはこっち
    /// </summary>
    protected virtual void UpShowEvent()
    {
        // isup makes this run once per opening: only the first show after everything closed
        // disables the background light and stops background flushing.
        if (isup == false)
        {
            isup = true;
            GetUIManager.GetMenu.GetButton.camera.SetActive(true, false);

            // 背景
            GetSPLight.IsBgLightEnable = false;
            GetFlushLight.BgFlushStop(true);
        }
    }

    /// <summary>
    /// 上画面が閉じた
    /// <para>使わない</para>
    /// </summary>
    protected virtual void UpCloseEvent( string upobjtag)
    {
    
    }

    /// <summary>
    /// 上画面をすべて閉じた
    /// 閉じたときにコールされる
    /// </summary>
    protected virtual void UpAllCloseEvent()
    {
        // Clearing isup lets the next UpShowEvent run its body again.
        isup = false;
        GetUIManager.GetMenu.GetButton.camera.SetActive(true, true);

        //背景
        if (SaveDataUtility.GetBool("Stage01", "スマホゲット", false))
        {
            // The background light returns to its saved setting only when the saved Stage01 flag
            // is true; otherwise it stays disabled as UpShowEvent left it.
            GetSPLight.IsBgLightEnable = GetSPLight.IsSaveLight;
        }
        GetFlushLight.BgFlushStop(false);
    }

    #region  BgMove

    /// <summary>
    /// 背景が移動する
    /// </summary>
    /// <param name="nowbgid"></param>
    protected void OnBgMove(int nowbgid)
    {
        // Called by the toolbar with the destination background id; the transition runs as a
        // coroutine so the fade can span several frames.
        StartCoroutine(IBgMove(nowbgid));
    }

    /// <summary>
    /// 移動処理
    /// </summary>
    /// <param name="nowbgid"></param>
    /// <returns></returns>
    private IEnumerator IBgMove(int nowbgid)
    {
        // The key comes from the destination stage tag and matches the key SaveBgSlider writes for
        // the stage being left. For example, leaving stage A stores its slider under A's key, and
        // returning to A reads that value back.
        string sessiontag = PublicMethod.StringBuild("移動量_", GetBgObj.GetStageTag(nowbgid));

        // 移動開始
        EventLock(true, true);

        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        // The callback runs inside the fade, where the new background group is activated, the name
        // label updated and the slider restored. A stage never visited in this session starts its
        // slider at 0.
        yield return CameraFade.Trans(0.25f, 0.25f, () =>
        {
            CameraFade.AddFadeTextureRote(Vector3.forward * 180);

            GetBgObj.EventGroupActive(nowbgid);
            GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

            if (!Session.HasKey(sessiontag))
            {
                GetUIManager.GetBgSlider.SliderValue = 0;
            }
            else
            {
                float moveval = Session.GetFloat(sessiontag, GetUIManager.GetBgSlider.SliderValue);
                GetUIManager.GetBgSlider.SliderValue = moveval;
            }
        });

        // The texture rotation is reset after the fade, and one frame passes before the lock is
        // released.
        CameraFade.SetFadeTextureRote(Quaternion.identity);
        yield return null;

        // 移動完了
        EventLock(false, true);

        // EventLock(false, true) has just set background IsColl to false, so if camera mode is
        // open it is set back to true as camera mode expects.
        if (GetCameraMode.IsActive)
        {
            GetBgObj.IsColl = true;
        }
    }

    /// <summary>
    /// 左へ移動
    /// </summary>
    public virtual void StageLeftMove(string bgtag)
    {
        // The current slider is stored under the stage being left, before the move starts.
        SaveBgSlider(bgtag);
        // Left and right moves differ only in the fade texture rotation: 180 degrees for left,
        // none for right.
        CameraFade.SetFadeTextureRote(Vector3.forward * 180);
    }

    /// <summary>
    /// 右へ移動
    /// </summary>
    public virtual void StageRightMove(string bgtag)
    {
        SaveBgSlider(bgtag);
        CameraFade.SetFadeTextureRote(Quaternion.identity);
    }

    /// <summary>
    /// 移動前にスライダーを保存しとく
    /// </summary>
    void SaveBgSlider(string bgtag)
    {
        string sessiontag = PublicMethod.StringBuild("移動量_", bgtag);
        Session.SetFloat(sessiontag, GetUIManager.GetBgSlider.SliderValue);
    }

    /// <summary>
    /// 背景が切り替わった
    /// </summary>
    /// <param name="bgtag"></param>
    protected virtual void BgMovedEvent(string bgtag)
    {

    }
    #endregion

    /// <summary>
    /// items get
    /// </summary>
    protected virtual void ItemUpEvent(string itemuptag)
    {
        // ベクトル重複するから使わない関数にしとく
    }

    /// <summary>
    /// 上画面を閉じる
    /// </summary>
    public virtual void UpScreenClose()
    {
        GetUpScreen.Close();
    }

    /// <summary>
    /// 背景の切り替え
    /// </summary>
    protected void ActiveChange(BgObjEvent defaultobj, BgObjEvent newobj)
    {
        // Swaps which of two backgrounds is shown. If both arguments are the same object, it ends
        // up active.
        defaultobj.IsActive = false;
        newobj.IsActive = true;
    }

    /// <summary>
    /// 脱出扉発生
    /// </summary>
    protected virtual void EscapeDoorOpen(bool isfirst=true)
    {
        // Before the door sequence starts, all toolbars, upper-screen camera activity and
        // background collision are locked.
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.All, false);
        GetBgObj.IsCollLock = true;
        GetCameraCon.GetUpCamera.IsActive = false;

        StartCoroutine(IEscapeDoorOpen(isfirst));
    }

    /// <summary>
    /// 脱出扉開いた
    /// </summary>
    /// <returns></returns>
    private IEnumerator IEscapeDoorOpen(bool isfirst)
    {
        // イベント終了するまで待つ
        if (escapedoor_event != null)
            yield return StartCoroutine(escapedoor_event);
        // When a subclass has set escapedoor_event, the door opens only after that coroutine has
        // finished.
        GetEscapeDoor.Open(isfirst);
    }

    /// <summary>
    /// Passing true locks the named toolbar, upper-screen collision, text window and item taps, and
    /// false restores them. Background IsColl is assigned islock itself, while every other flag
    /// gets its negation.
    /// </summary>
    public void EventLock(ToolBarType toolbar, bool islock)
    {
        // 上画面が開いているときは背景コリジョンに関して何もしない
        // 背景とのコリジョンは上画面がすべて閉じたときに戻す
        if (GetUpScreen.IsUp == false)
        {
            GetBgObj.IsColl = islock;
        }
        GetUpScreen.IsCollLock = islock;
        GetUIManager.GetTextWindow.IsLock = islock;
        GetUIManager.ToolBar.IsToolBarActive(toolbar, !islock);
        GetUIManager.ToolBar.IsToolBarCollActive(toolbar, !islock);
        GetItem.IsItemColl(!islock);
    }

    /// <summary>
    /// Unlike the overload above, this one leaves the text window alone, toggles the bottom bar
    /// only when isbottom is true, and always toggles collision on the top bar.
    /// </summary>
    public void EventLock(bool islock, bool isbottom)
    {
        // 上画面が開いているときは背景コリジョンに関して何もしない
        // 背景とのコリジョンは上画面がすべて閉じたときに戻す
        if (GetUpScreen.IsUp == false)
        {
            GetBgObj.IsColl = islock;
        }
        GetUpScreen.IsCollLock = islock;
        if (isbottom) GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
        GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
        GetItem.IsItemColl(!islock);
    }

    /// <summary>
    /// Shorthand that never changes the bottom bar's visibility.
    /// </summary>
    public void EventLock(bool islock)
    {
        EventLock(islock, false);
    }

    /// <summary>
    /// Unlocks one frame later rather than at once; callers yield on it to get that delay.
    /// </summary>
    protected IEnumerator IEventLockRelease(bool isbottom)
    {
        yield return null;
        EventLock(false, isbottom);
    }

    protected IEnumerator IEventLockRelease()
    {
        yield return null;
        EventLock(false, false);
    }

    public void ItemGet(string itemname, string upobjtag)
    {
        GetItem.ItemGet(itemname, upobjtag, true);
        GetUpScreen.Show(upobjtag);
    }

    /// <summary>
    /// These overloads forward to the text window and return its Coroutine, so callers can yield
    /// until the text finishes.
    /// </summary>
    public Coroutine TextWindowShow(string leveltag, string calltag)
    {
        return GetUIManager.GetTextWindow.OnShow(leveltag, calltag);
    }

    public Coroutine TextWindowShow(string leveltag, string calltag, bool issendbutton)
    {
        return GetUIManager.GetTextWindow.OnShow(leveltag, calltag, issendbutton);
    }

    public Coroutine TextWindowShow(string leveltag, string calltag, float waittime)
    {
        return GetUIManager.GetTextWindow.OnShow(leveltag, calltag, waittime);
    }


    public Coroutine TextWindowShow(bool isauto, string leveltag, string calltag)
    {
        return GetUIManager.GetTextWindow.OnShow(isauto, leveltag, calltag);
    }


    public Coroutine TextWindowEventShow(string leveltag, string calltag)
    {
        return GetUIManager.GetTextWindow.OnEventShow(leveltag, calltag);
    }


    /// <summary>
    /// True once save data has been flushed; GameInit and resuming from pause clear it, so at most
    /// one flush happens between resumes.
    /// </summary>
    bool issaveflush;

    /// <summary>
    /// ゲームデータの保存
    /// </summary>
    protected virtual void Save()
    {
        if (issaveflush == false)
        {
            issaveflush = true;
            SaveDataUtility.Flush();
        }
    }

    protected virtual void OnAppliSNS()
    {
        GetMessage.IsActive = true;
    }

    /// <summary>
    /// Opening camera mode closes the menu, hides the top bar, enables background IsColl and closes
    /// any open text window. OnAppliCameraBack reverses all of these except the menu and text
    /// window.
    /// </summary>
    protected virtual void OnAppliCamera()
    {
        GetUIManager.GetMenu.MenuClose();
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Top, false);
        GetCameraMode.IsActive = true;
        GetBgObj.IsColl = true;
        if ( GetUIManager.GetTextWindow.IsActive)
        {
            GetUIManager.GetTextWindow.OnClose();
        }
    }

    protected virtual void OnAppliCameraBack()
    {
        GetBgObj.IsColl = false;
        GetCameraMode.IsActive = false;
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Top, true);
    }

    protected virtual void OnAppliLight()
    {
    }

    protected virtual void OnAppliAlbum()
    {
        GetAlbum.IsActive = true;
    }

    protected virtual void OnAppliMemo()
    {
        GetMemo.IsActive = true;
    }

    protected virtual void OnAppliSetting()
    {
        GetUIManager.GetUISetting.IsActive = true;
    }

    protected virtual void OnHint()
    {
        GetHint.IsActive = true;
    }

    /// <summary>
    /// True while an upper screen is shown, from UpShowEvent until UpAllCloseEvent.
    /// </summary>
    bool isup = false;

    /// <summary>
    /// Closes the first open panel, checked in the order setting, memo, album, message, hint, and
    /// returns true; returns false with none open. Only one panel closes per call, so two open
    /// panels need two calls.
    /// </summary>
    protected virtual bool OnMenuClose()
    {
        if (GetUIManager.GetUISetting.IsActive)
        {
            GetUIManager.GetUISetting.IsActive = false;
            return true;
        }
        else if (GetMemo.IsActive)
        {
            GetMemo.IsActive = false;
            return true;
        }
        else if (GetAlbum.IsActive)
        {
            GetAlbum.Close();
            return true;
        }
        else if (GetMessage.IsActive)
        {
            GetMessage.MessageClose();
            return true;
        }
        else if (GetHint.IsActive)
        {
            GetHint.Close();
            return true;
        }

        return false;
    }

    /// <summary>
    /// ステージクリア
    /// </summary>
    /// <param name="fadeevent">
    /// フェード時の切り替わり</param>
    /// <returns></returns>
    public virtual IEnumerator IStageClear(Action fadeevent)
    {
        // The loading text is hidden for the one-second fade, IFadeEvent runs as part of it, and
        // the rectangle ad is requested only after it completes.
        CameraFade.IsLoadingTextShow = false;

        yield return CameraFade.Trans(1f, string.Empty, IFadeEvent(fadeevent));

        //クリアー広告演出
        if (AdManager.Instance != null)
        {
            AdManager.Instance.RectangleShow("レクタングル");
        }
    }

    private IEnumerator IFadeEvent(Action fadeevent)
    {
        // The caller's action, skipped when null, runs before the upper screens and pooled objects
        // are torn down and the banner is hidden.
        if (fadeevent != null)
        {
            fadeevent();
        }
        yield return GetUpScreen.IDestroy();
        yield return ObjectPool.Instance.IAllRemove();

        // バナー削除
        // クリア後ゲームスタートを押したときにバナーを消したい場合は
        // TitleGameStartに登録してね
        if (AdManager.Instance != null)
        {
            AdManager.Instance.BannerHide();
        }
    }

    /// <summary>
    /// 部屋、ステージ名でオブジェクトのアクティブをオンオフする
    /// </summary>
    /// <param name="location">
    /// 部屋の名前
    /// </param>
    /// <param name="stagetag">
    /// ステージの名前
    /// </param>
    public void StageActiveChange(string location,string stagetag)
    {
        // The location name is read after ActiveStage has run, so the label and toolbar follow the
        // newly activated stage.
        GetBgObj.ActiveStage(location, stagetag);
        GetUIManager.ToolBar.MovedLocation(location);
        GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
    }

    /// <summary>
    /// 当たり判定のオンオフ
    /// </summary>
    /// <param name="islock"></param>
    public void ButtonLock(bool islock)
    {
        // Like EventLock, but only item taps, the bottom bar and top bar collision change;
        // background and upper-screen collision are left alone.
        GetItem.IsItemColl(!islock );
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
        GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
    }
}

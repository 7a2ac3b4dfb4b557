/*
 * Runs the music-room stage. IInit activates the room's background, points the toolbar at it,
 * initialises the three question components on the same GameObject, and wires close-up objects
 * such as the textbook pages and curtain tweens. IFadeEnd branches on the saved "開始イベント終了" flag:
 * it either plays the one-time opening dialogue or lets each question restore its stage state. It
 * then picks a small-target effect from the saved progress flags. Update drives q01 and q02 each
 * frame until q03 reports clear. The public On... methods are UI callbacks that open close-ups,
 * toggle curtains and flip textbook pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MusicRoom_Question;
using StageExtension;
using UI;
using EscapeSystem;

/// <summary>
/// 音楽室
/// </summary>
public class MusicRoom : BaseGameManager
{

    /// <summary>
    /// Curtain tweens, with index 0 for the left curtain and index 1 for the right. This matches
    /// the order IInit adds them and the indexes OnCurtainLeft and OnCurtainRight pass to
    /// CurtainMove.
    /// </summary>
    private List<TweenPosition> upwindowcurtains = new List<TweenPosition>();
    /// <summary>
    /// Open state per curtain, indexed like upwindowcurtains. The two entries keep CurtainMove(0)
    /// and CurtainMove(1) in range.
    /// </summary>
    private List<bool> iscurtainopens = new List<bool>() { false, false };
    /// <summary>
    /// Index 0 is the textbook cover and index 1 its first page. OnUpTextbook and OnTextbook always
    /// set the page to the opposite of the cover.
    /// </summary>
    private List<IObjEvent> uptextbooks = new List<IObjEvent>();
    
    /// <summary>
    /// 肖像画の並び替え
    /// </summary>
    public MusicRoom_Q01 q01 { get; private set; }
    /// <summary>
    /// 達成リスト表示後黒板消し出現
    /// </summary>
    public MusicRoom_Q02 q02 { get; private set; }
    public MusicRoom_Q03 q03 { get; private set; }
    
 
    protected override IEnumerator IInit()
    {
        // Base initialisation finishes first, so GetBgObj, GetUIManager and GetUpScreen can be
        // used below.
        yield return StartCoroutine(base.IInit());

        GetBgObj.ActiveStage("音楽室", "音楽室A");
        // ツールバーの位置移動
        GetUIManager.ToolBar.MovedLocation("音楽室");
        // ステージ名
        GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

        // 問題
        q01 = QuestionInit<MusicRoom_Q01>();
        q02 = QuestionInit<MusicRoom_Q02>();
        q03 = QuestionInit<MusicRoom_Q03>();
        

        // アップ模様の取得
        uptextbooks.Add(GetUpScreen.GetUpObjEvent("教科書", "表紙"));
        uptextbooks.Add(GetUpScreen.GetUpObjEvent("教科書", "1P"));

        // アップ模様の取得(窓のカーテン)
        TweenPosition curtainleft = GetUpScreen.GetUpObjComponent<TweenPosition>("窓", "カーテン左");
        curtainleft.SetOnFinished(CurtainLeftTweenFinish);
        // Adding left before right is what makes index 0 the left curtain.
        upwindowcurtains.Add(curtainleft);

        TweenPosition curtainright = GetUpScreen.GetUpObjComponent<TweenPosition>("窓", "カーテン右");
        curtainright.SetOnFinished(CurtainRightTweenFinish);
        upwindowcurtains.Add(curtainright);


        SetSerif();
    }

    /// <summary>
    /// Looks up T on this GameObject and calls Init with this manager. If the component is absent
    /// it returns null and skips Init. This class uses q01, q02 and q03 without null checks, so all
    /// three components must be attached.
    /// </summary>
    protected T QuestionInit<T>() where T : StageExtension.BaseQuestion<MusicRoom>
    {
        var question = gameObject.GetComponent<T>();
        if (question == null) { return null; }
        question.Init(this);
        return question;
    }


    /// <summary>
    /// Attaches a dialogue to each close-up's show event. The portrait and bag entries read their
    /// save flag when the close-up opens, not at registration. For example, once "バッグの鍵使用" is true,
    /// opening the bag shows "鞄アップ（開）".
    /// </summary>
    private void SetSerif()
    {
        GetUpScreen.GetUpObj("ドア").AddShowEvent(() => { TextWindowShow("音楽室", "ドアアップ"); });
        GetUpScreen.GetUpObj("賞状").AddShowEvent(() => { TextWindowShow("音楽室", "賞状アップ"); });
        GetUpScreen.GetUpObj("黒板").AddShowEvent(() => { TextWindowShow("音楽室", "黒板アップ"); });
        GetUpScreen.GetUpObj("肖像画").AddShowEvent(() =>
        {
            var message = SaveDataUtility.GetBool("肖像画並び替え", false) ? "肖像画並び替え（成功）" : "肖像画アップ";
            TextWindowShow("音楽室", message);
        });
        GetUpScreen.GetUpObj("机").AddShowEvent(() => { TextWindowShow("音楽室", "机アップ"); });
        GetUpScreen.GetUpObj("窓").AddShowEvent(() => { TextWindowShow("音楽室", "窓アップ"); });
        GetUpScreen.GetUpObj("ピアノ").AddShowEvent(() => { TextWindowShow("音楽室", "ピアノアップ"); });
        // The chair close-up shows the closed-bag text regardless of the bag key flag.
        GetUpScreen.GetUpObj("椅子").AddShowEvent(() => { TextWindowShow("音楽室", "鞄アップ（閉）"); });
        GetUpScreen.GetUpObj("バッグ").AddShowEvent(() =>
        {
            var message = SaveDataUtility.GetBool("バッグの鍵使用", false) ? "鞄アップ（開）" : "鞄アップ（閉）";
            TextWindowShow("音楽室", message);
        });
        GetUpScreen.GetUpObj("教科書").AddShowEvent(() => { TextWindowShow("音楽室", "教科書アップ"); });
        GetUpScreen.GetUpObj("人形").AddShowEvent(() => { TextWindowShow("音楽室", "人形"); });
    }




    protected override IEnumerator IFadeEnd()
    {
        // On the first visit the whole toolbar is locked through the fade, the flash, a 2-second
        // wait and the opening dialogue. The flag is saved afterwards, so this branch runs once
        // per save.
        if (!SaveDataUtility.GetBool("開始イベント終了", false))
        {
            EventLock(ToolBarType.All, true);
            yield return StartCoroutine(base.IFadeEnd());

            GetFlushLight.Play();

            // ステージ開始ダイアログ
            yield return CoroutineCommon.Wait(2f);
            yield return TextWindowShow("音楽室", "ステージ開始");
            SaveDataUtility.SetBool("開始イベント終了", true);
        }
        else
        {
            // On later visits each question restores its stage state before the fade completes;
            // q01 may switch back to room A here.
            q01.StageActiveChange();
            q02.StageActiveChange();
            q03.StageActiveChange();
            EventLock(true);
            yield return StartCoroutine(base.IFadeEnd());

            GetFlushLight.Play();
        }
        // Waits one frame, then releases every toolbar type.
        yield return null;

        EventLock(ToolBarType.All, false);
        
        // 小目標エフェクト
        if (!SaveDataUtility.GetBool("肖像画並び替え", false) &&
            !SaveDataUtility.GetBool("肖像画の怪異を見る_クリア", false))
        {
            // Target 0 runs while the portraits are unsorted, target 1 after the portrait event is
            // cleared but before the score target, and target 2 after that until the piano key is
            // held or its target is cleared. Portraits that are sorted but whose event is not
            // cleared match no branch, because q01.Continue replays that event.
            GetSmallTarget.EffectStart(0, null);
        }
        else if (SaveDataUtility.GetBool("肖像画の怪異を見る_クリア", false) &&
         !SaveDataUtility.GetBool("楽譜を手に入れる_クリア", false))
        {
            GetSmallTarget.EffectStart(1, null);
        }
        else if (
            SaveDataUtility.GetBool("楽譜を手に入れる_クリア", false) &&
            !SaveDataUtility.GetBool("ピアノの鍵ゲット", false)　&&
            !SaveDataUtility.GetBool("ピアノの鍵を手に入れる_クリア", false)
            )
        {
            GetSmallTarget.EffectStart(2, null);
        }



        // Runs after the toolbar unlock, so an interrupted portrait event can take its own locks.
        q01.Continue();
        q03.Continue();
    }


    #region Update





   

    /// <summary>update処理</summary>
    protected override void Update()
    {
        // Stops Update before IInit finishes, since the question fields are still null until then.
        if (!IsInit) return;
        base.Update();
        // Once q03 is clear, q01 and q02 stop updating, which also ends q01's tilt check.
        if (q03.IsClear) return;
        q01.UpDate();
        q02.UpDate();
    }

    #endregion

    #region UpImage

    /// <summary>
    /// Flips the curtain's flag and plays its tween in the new direction. The sound plays only when
    /// the flag was false, i.e. when opening. For example, the first tap from closed sets true with
    /// sound, and the second sets false silently.
    /// </summary>
    private void CurtainMove(int index)
    {
        if (AudioController.Instance != null && iscurtainopens[index] == false)
        {
            AudioController.Play("curtain");
        }

        iscurtainopens[index] = !iscurtainopens[index];
        // Forward opens, reverse closes; OnUpWindow resets both tweens.
        upwindowcurtains[index].Play(iscurtainopens[index]);
    }


    public void OnUpDoor() { GetUpScreen.Show("ドア"); }
    public void OnUpDiploma() { GetUpScreen.Show("賞状"); }
    public void OnUpBlackBoard() { GetUpScreen.Show("黒板"); }
    public void OnUpPortraiture()
    {
        GetUpScreen.Show("肖像画");
        // The portrait tweens are reset each time the close-up opens.
        q01.upportaiture.TweenReset();
    }
    public void OnUpDesk() { GetUpScreen.Show("机"); }
    public void OnUpShelf() { GetUpScreen.Show("棚"); }
    /// <summary>
    /// Resetting tweens and flags before showing makes the close-up always open with both curtains
    /// closed, so the next tap on either curtain opens it.
    /// </summary>
    public void OnUpWindow()
    {
        upwindowcurtains.ForEach((element) => { element.ResetToBeginning(); });
        for (int i = 0; i < iscurtainopens.Count; i++)
        {
            iscurtainopens[i] = false;
        }

        GetUpScreen.Show("窓");
    }
    public void OnCurtainLeft() { CurtainMove(0); }
    private void CurtainLeftTweenFinish() { }
    public void OnCurtainRight() { CurtainMove(1); }
    private void CurtainRightTweenFinish() { }
    
    public void OnUpPiano() { GetUpScreen.Show("ピアノ"); }
    public void OnUpChair() { GetUpScreen.Show("椅子"); }
    public void OnUpBag() { GetUpScreen.Show("バッグ"); }
    
    /// <summary>
    /// Always opens on the cover, with page 1 hidden.
    /// </summary>
    public void OnUpTextbook()
    {
        uptextbooks[0].IsActive = true;
        uptextbooks[1].IsActive = !uptextbooks[0].IsActive;
        GetUpScreen.Show("教科書");
    }

    /// <summary>
    /// Toggles the cover, then sets the page to the opposite, so the two never show together. The
    /// message follows the new state.
    /// </summary>
    public void OnTextbook()
    {
        if (AudioController.Instance != null)
        {
            AudioController.Play("paper");
        }

        uptextbooks[0].IsActive = !uptextbooks[0].IsActive;
        uptextbooks[1].IsActive = !uptextbooks[0].IsActive;
        string message = uptextbooks[0].IsActive ? "教科書アップ" : "教科書アップ中身";
        TextWindowShow("音楽室", message);

    }
    public void OnUpDoll() { GetUpScreen.Show("人形"); }

    #endregion



}

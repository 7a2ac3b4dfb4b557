/*
 * Runs the second part of the same room's puzzles: doll limbs, a first-aid kit in the shelf, a
 * memo that folds open, thread pulled sideways off a bandage, a locker with a number lock that
 * gives the needle and plays a cutscene, joining needle and thread, and finishing the doll. Init
 * looks up the close-up objects, sets the lock's solved state from a save flag, and registers
 * UpLockerLockCheck as the lock's callback. Progress is kept in a chain of save flags (thread
 * taken, needle taken, needle used, doll complete) that SetItem reads on load to rebuild
 * inventory. IsEvent is public and stays true while the needle, locker and doll coroutines run,
 * and an Animation in the scene calls AnimaEventFinsh three times to drive the cutscene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;
using UI;

public class Infirmary_Q02 : BaseQuestion<Infirmary>
{
    SaveDataToObj item_dollparts;
    /// <summary>
    /// Index 0 holds the legs and index 1 the hands; IsDollParts reads only index 0.
    /// </summary>
    List<SaveDataToObj> updoll_parts = new List<SaveDataToObj>();

    /// <summary>
    /// Index 0 is the folded memo and index 1 the open one; OnMemo keeps them opposite.
    /// </summary>
    List<IObjEvent> upmemos = new List<IObjEvent>();
    SaveDataToObj item_memo;

    /// <summary>
    /// Index 0 is the closed kit and index 1 the open kit, kept opposite by OnUpFirstaidKit.
    /// </summary>
    List<IObjEvent> firstaidkits = new List<IObjEvent>();
    SaveDataToObj item_bandage;

    UpObjEvent upbandage_yarn;
    /// <summary>
    /// The thread is taken once its dragged position enters this collider's bounds.
    /// </summary>
    Collider2D getyarn_coll;

    public Labellock uplocker_lock { get; private set; }
    /// <summary>ロッカーの答え</summary>
    List<int> uplocker_answer = new List<int>()
    {
        1, 6, 9
    };
    List<IObjEvent> uplocker_doors = new List<IObjEvent>();

    /// <summary>
    /// Set in the Unity inspector; its animation events call AnimaEventFinsh.
    /// </summary>
    [SerializeField]
    Animation animaevent;

    /// <summary>
    /// Rendered once needle and thread are joined; OnDoll needs it before the needle can be used.
    /// </summary>
    SaveDataToObj needle_yarn;

    /// <summary>
    /// Drag state for the thread: the offset keeps the point where it was grabbed under the finger,
    /// and prevpoint is the press position.
    /// </summary>
    Vector3 bandageyarn_offset;
    Vector3 bandageyarn_prevpoint;
    bool isbandageyarn_down;

    /// <summary>
    /// Background camera position saved before the locker cutscene and restored after it.
    /// </summary>
    Vector3 camerapos;

    public bool IsDollParts { get { return updoll_parts[0].IsRenderer; } }
    /// <summary>
    /// True from the start of a scripted event until its coroutine ends.
    /// </summary>
    public bool IsEvent { get; private set; }

    public override void Init(Infirmary _manager)
    {
        base.Init(_manager);

        //アイテム
        item_dollparts = GetUpScreen.GetUpObjEvent("洗面台", "人形パーツ(アイテム)").GetSaveData;
        updoll_parts.Add(GetUpScreen.GetUpObjEvent("人形(アイテム)", "人形の足").GetSaveData);
        updoll_parts.Add(GetUpScreen.GetUpObjEvent("人形(アイテム)", "人形の手").GetSaveData);

        item_memo = GetUpScreen.GetUpObjEvent("人形(アイテム)", "メモ").GetSaveData;
        firstaidkits.Add(GetUpScreen.GetUpObjEvent("棚", "救急箱(閉)"));
        firstaidkits.Add(GetUpScreen.GetUpObjEvent("棚", "救急箱(開)"));
        item_bandage = GetUpScreen.GetUpObjEvent("棚", "包帯").GetSaveData;

        upmemos.Add(GetUpScreen.GetUpObjEvent("メモ(アイテム)", "閉"));
        upmemos.Add(GetUpScreen.GetUpObjEvent("メモ(アイテム)", "開"));

        upbandage_yarn = GetUpScreen.GetUpObjEvent("包帯(アイテム)", "糸");
        getyarn_coll = GetUpScreen.GetUpObjComponent<Collider2D>("包帯(アイテム)", "ゲット判定");

        uplocker_lock = GetUpScreen.GetUpObjComponent<Labellock>("ロッカーの鍵");
        // Sets the solved state before Init, so a lock opened in an earlier session loads already
        // solved.
        uplocker_lock.IsAnswer = SaveDataUtility.GetBool("ロッカー開いた");
        uplocker_lock.Init(UpLockerLockCheck);
        uplocker_doors.Add(GetUpScreen.GetUpObjEvent("ロッカー", "閉"));
        uplocker_doors.Add(GetUpScreen.GetUpObjEvent("ロッカー", "開"));

        needle_yarn = GetUpScreen.GetUpObjEvent("針(アイテム)", "針の糸").GetSaveData;

        SetItem();
        SetSerif();
    }

    public override void StageActiveChange()
    {
    }

    public override void Continue()
    {
        // A solved lock without the finished-event flag means the cutscene was interrupted, so it
        // is replayed.
        if (uplocker_lock.IsAnswer && SaveDataUtility.GetBool("ロッカーイベント終了") != true)
        {
            GetUpScreen.NoEventShow("ロッカー");
            GetUpScreen.NoEventShow("ロッカーの鍵");
            StartCoroutine(IAnimaEvent());
        }
    }

    /// <summary>
    /// The limbs return to inventory only while neither the pickup nor the legs on the doll are
    /// shown, so they stop returning once attached.
    /// </summary>
    void SetItem()
    {
        //人形パーツ時の処理
        if (item_dollparts.IsRenderer != true && updoll_parts[0].IsRenderer != true)
        {
            GetItem.ItemGet("item(infirmary_limbs)", "人形パーツ(アイテム)");
        }

        //包帯と糸を持っている時
        if (item_bandage.IsRenderer != true && SaveDataUtility.GetBool("糸ゲット") != true)
        {
            GetItem.ItemGet("item(infirmary_bandage)", "包帯(アイテム)");
        }
        if (SaveDataUtility.GetBool("糸ゲット") == true && needle_yarn.IsRenderer != true)
        {
            GetItem.ItemGet("item(infirmary_yarn)", "糸(アイテム)");
        }

        //針を手に入れた時
        if (SaveDataUtility.GetBool("針ゲット") == true && SaveDataUtility.GetBool("針使用") != true)
        {
            GetItem.ItemGet("item(infirmary_needle)", "針(アイテム)");
        }

        //人形完成時の処理
        if (SaveDataUtility.GetBool("人形完成") == true && SaveDataUtility.GetBool("人形使用") != true)
        {
            // A completed doll that has not been used keeps its finished texture.
            GetItem.ItemTexChange("item(infirmary_doll)2", "人形(アイテム)");
        }

        //メモ処理
        if (item_memo.IsRenderer != true)
        {
            GetItem.ItemGet("item(infirmary_memo_close)", "メモ(アイテム)");
        }
    }

    void SetSerif()
    {
        UpObj up_bandage = GetUpScreen.GetUpObj("包帯(アイテム)");
        up_bandage.AddShowEvent(() =>
        {
            manager.TextWindowShow("保健室", "包帯アップ");
        });

        UpObj up_yarn = GetUpScreen.GetUpObj("糸(アイテム)");
        up_yarn.AddShowEvent(() =>
        {
            manager.TextWindowShow("保健室", "糸アップ");
        });

        UpObj up_dolllimb = GetUpScreen.GetUpObj("人形パーツ(アイテム)");
        up_dolllimb.AddShowEvent(() =>
        {
            manager.TextWindowShow("保健室", "手足アップ");
        });

        UpObj up_needle = GetUpScreen.GetUpObj("針(アイテム)");
        up_needle.AddShowEvent(() =>
        {
            manager.TextWindowShow("保健室", "針アップ");
        });

        UpObj up_locker = GetUpScreen.GetUpObj("ロッカーの鍵");
        up_locker.AddShowEvent(() =>
        {
            // Until the doll-clear flag is set, the unflagged line replaces both the locked and
            // the unlocked line.
            string serif_key = uplocker_lock.IsAnswer ? "ロック解除" : "ロック";
            if(SaveDataUtility.GetBool("人形を手に入れる_クリア") != true)
            {
                serif_key = "ロック解除_未フラグ";
            }
            manager.TextWindowShow("共通", serif_key);
        });

        UpObj up_memo = GetUpScreen.GetUpObj("メモ(アイテム)");
        up_memo.AddShowEvent(() =>
        {
            string serif_memo =upmemos[0].IsActive != true ? "メモアップ（開）" : "メモアップ（折）";
            manager.TextWindowShow("保健室", serif_memo);
        });
    }

    #region 外部参照用メソッド
    public void UpDate()
    {
        BandageYarnUpdate();
    }
    #region 人形パーツ
    public void OnGetDollParts()
    {
        item_dollparts.IsActive = false;
        item_dollparts.Save();

        GetItem.ItemGet("item(infirmary_limbs)", "人形パーツ(アイテム)", true);
        GetUpScreen.NoEventShow("人形パーツ(アイテム)");

        manager.TextWindowShow("保健室", "手足ゲット");
    }
    #endregion
    #region 救急箱
    public void OnUpFirstaidKit()
    {
        // The open kit is always set to the opposite of the closed kit, so exactly one is shown
        // after each tap.
        firstaidkits[0].IsActive = !firstaidkits[0].IsActive;
        firstaidkits[1].IsActive = !firstaidkits[0].IsActive;
    }

    public void FirstaidKitReset()
    {
        firstaidkits[0].IsActive = true;//閉じ
        firstaidkits[1].IsActive = false;//開き
    }
    #endregion
    #region メモ
    public void OnGetMemo()
    {
        item_memo.IsActive = false;
        item_memo.Save();

        GetItem.ItemGet("item(infirmary_memo_close)", "メモ(アイテム)", true);
        GetUpScreen.NoEventShow("メモ(アイテム)");

        manager.TextWindowShow("保健室", "メモゲット");
    }

    public void OnMemo()
    {
        //紙めくりSE
        if (AudioController.Instance != null)
        {
            AudioController.Play("paper");
        }

        // Toggles the folded state and sets the open state to its opposite; the inventory texture
        // and the line below both follow the new state.
        upmemos[0].IsActive = !upmemos[0].IsActive;//開く
        upmemos[1].IsActive = !upmemos[0].IsActive;//閉じる

        string itemname = !upmemos[1].IsActive ? "item(infirmary_memo_close)" : "item(infirmary_memo_open)";
        GetItem.ItemTexChange(itemname, "メモ(アイテム)");

        string serif_memo = !upmemos[0].IsActive ? "メモアップ（開）" : "メモアップ（折）";
        manager.TextWindowShow("保健室", serif_memo);
    }
    #endregion
    #region 包帯と糸
    public void OnGetBandage()
    {
        item_bandage.IsActive = false;
        item_bandage.Save();

        GetItem.ItemGet("item(infirmary_bandage)", "包帯(アイテム)", true);
        GetUpScreen.NoEventShow("包帯(アイテム)");

        manager.TextWindowShow("保健室", "包帯ゲット");
    }

    public void OnBandageYarnDown()
    {
        if(isbandageyarn_down)return;

        isbandageyarn_down = true;

        // Saves where the thread sits relative to the finger, so it does not jump to the tap
        // point.
        bandageyarn_offset = upbandage_yarn.Position - InputEventTrigger.UpTapPoint;
        bandageyarn_prevpoint = InputEventTrigger.UpTapPoint;
    }

    public void OnBandageYarnRelease()
    {
        if(!isbandageyarn_down)return;

        isbandageyarn_down = false;
    }

    void BandageYarnUpdate()
    {
        if (!upbandage_yarn.IsActive || !isbandageyarn_down) return;

        // prevpoint is set only on press, so this compares against the press point: the thread
        // moves while the finger is at or left of where it was pressed and stays still when the
        // finger is right of it.
        Vector3 dir = bandageyarn_prevpoint - InputEventTrigger.UpTapPoint;

        if (dir.x < 0f) return;
        Vector3 pos = InputEventTrigger.UpTapPoint + bandageyarn_offset;
        // Only x follows the finger; y and z stay where they were.
        pos.y = upbandage_yarn.Position.y;
        pos.z = upbandage_yarn.Position.z;
        upbandage_yarn.Position = pos;

        if (getyarn_coll.bounds.Point2DContains(pos))
        {
            // Deactivating the thread stops BandageYarnUpdate from running again, so the thread is
            // taken once.
            upbandage_yarn.IsActive = false;
            OnGetYarn();
        }
    }

    public void OnGetYarn()
    {
        // Uses up the bandage and replaces it with the thread, and removes the bandage close-up.
        SaveDataUtility.SetBool("糸ゲット", true);
        GetItem.ItemUsed("包帯(アイテム)");
        GetItem.ItemGet("item(infirmary_yarn)", "糸(アイテム)", true);
        GetUpScreen.NoEventShow("糸(アイテム)");
        GetUpScreen.RemoveUpObj("包帯(アイテム)");//ゲット時に非表示

        manager.TextWindowShow("保健室", "糸ゲット");
    }
    #endregion
    #region ロッカーの箇所
    public void OnUpLocker()
    {
        //心臓が動いている時はアップを見せない
        if (manager.heartanima.IsEnable)
        {
            // While the heart animation runs, a solved locker becomes hide point 0 instead of
            // opening its close-up; a locked one only shows a line.
            if (uplocker_lock.IsAnswer)
            {
                manager.HidePoint(0);
            }
            else
            {
                manager.TextWindowShow("保健室", "鍵がかかってる");
            }
            return;
        }

        // The close-up always opens with the door closed.
        uplocker_doors[0].IsActive = true;//閉じる
        uplocker_doors[1].IsActive = false;//開ける

        GetUpScreen.Show("ロッカー");
    }

    public void OnLocker()
    {
        if (uplocker_lock.IsAnswer)
        {
            // The flag is saved before the coroutine starts, so further taps toggle the door
            // instead of starting the needle event again.
            if (SaveDataUtility.GetBool("針ゲット") != true)
            {
                SaveDataUtility.SetBool("針ゲット", true);

                IsEvent = true;

                StartCoroutine(IGetNeedle());
            }
            else
            {
                //扉の開閉SEを再生
                if (AudioController.Instance != null)
                {
                    AudioController.Play("door");
                }

                // Toggles the door; the open sprite always takes the opposite state.
                uplocker_doors[0].IsActive = !uplocker_doors[0].IsActive;//開く
                uplocker_doors[1].IsActive = !uplocker_doors[0].IsActive;//閉じる
            }
        }
        else
        {
            GetUpScreen.Show("ロッカーの鍵");
        }
    }

    /// <summary>針を手に入れる</summary>
    IEnumerator IGetNeedle()
    {
        //振り返る
        manager.GetSetting.ShakeOn();

        // The event lock is set again before each dialogue step rather than only once.
        manager.EventLock(true, true);

        yield return manager.TextWindowEventShow("保健室", "振り返った後1");

        manager.EventLock(true, true);

        GetUpScreen.NoEventShow("針(アイテム)");
        yield return manager.TextWindowEventShow("保健室", "振り返った後2");

        manager.EventLock(true, true);

        GetItem.ItemGet("item(infirmary_needle)", "針(アイテム)", true);
        yield return manager.TextWindowEventShow("保健室", "針ゲット");

        //アップ表示を閉じる
        GetUpScreen.Close();
        //イベントロック解除
        manager.EventLock(false, true);
        // IsEvent clears only after the close-up is closed and the lock is released.
        IsEvent = false;
    }
    #region ロッカーの鍵解除/解除後の処理
    /// <summary>ロッカーの鍵のセットをして答えがあっているかを確認、答え合わし</summary>
    void UpLockerLockCheck(List<int> pushkeys)
    {
        // Input is ignored until the doll-clear flag is set, which matches the unflagged dialogue
        // in SetItem's neighbour SetSerif.
        if (SaveDataUtility.GetBool("人形を手に入れる_クリア") != true) return;

        if (pushkeys.ListEqual(uplocker_answer))
        {
            if (AudioController.Instance != null)
            {
                AudioController.Play("key");
            }

            uplocker_lock.IsAnswer = true;
            IsEvent = true;
            // Saved so that Init marks the lock solved on the next load, and Continue can resume
            // the cutscene.
            SaveDataUtility.SetBool("ロッカー開いた", true);

            StartCoroutine(IAnimaEvent());
        }
    }

    /// <summary>ロッカー解除後の処理</summary>
    IEnumerator IAnimaEvent()
    {
        //イベントロック
        manager.EventLock(true, true);

        yield return manager.TextWindowEventShow("共通", "ロック解除");

        GetUpScreen.AllClose(false);

        //ロッカーのアニメーション
        camerapos = manager.GetCameraCon.GetBgCamera.Position;
        manager.GetCameraCon.GetBgCamera.Position = Vector3.zero;
        manager.StageActiveChange("保健室イベント", "イベント背景");
        manager.GetSPLight.IsBgLightEnable = false;

        //必要な物以外イベントロック
        manager.EventLock(ToolBarType.All, true);

        yield return manager.TextWindowEventShow("保健室", "ロッカーロック解除");

        //再度イベント開始の演出
        manager.EventLock(ToolBarType.All, true);

        // Ends this coroutine; the rest of the cutscene is driven by AnimaEventFinsh calls from
        // the animation.
        animaevent.Play();
    }
    #region アニメーションイベント
    int animaeventcount;

    /// <summary>アニメーションイベントの終了タイミングで呼ばれる</summary>
    public void AnimaEventFinsh()
    {
        // Counts the animation's calls: the first shows the mirror line and closes it a second
        // later, the second shakes the screen and shows the surprise line, and the third plays a
        // sound and starts the closing coroutine.
        animaeventcount++;

        if (animaeventcount == 1)
        {
            manager.TextWindowShow(true, "保健室", "鏡に映る");//ロッカー開
            CoroutineCommon.Wait(1.0f, () =>
            {
                manager.GetTextWindow.OnClose();//テキストウィンドウを閉じる

                manager.EventLock(ToolBarType.All, true);
            });
        }
        else if (animaeventcount == 2)
        {
            manager.GetSetting.ShakeOn();
            manager.TextWindowShow(true, "共通", "驚く");
        }
        else if (animaeventcount == 3)
        {
            //ガンSEを再生
            if (AudioController.Instance != null)
            {
                AudioController.Play("gan");
            }

            StartCoroutine(IAnimaEventFinish());
        }
    }

    IEnumerator IAnimaEventFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);

        yield return manager.TextWindowEventShow("保健室", "ロッカーに向き直る");

        // Restores the camera and light and switches back to the normal stage, reversing
        // IAnimaEvent.
        manager.GetCameraCon.GetBgCamera.Position = camerapos;
        manager.GetSPLight.IsBgLightEnable = true;
        manager.StageActiveChange("保健室", "保健室A");

        manager.EventLock(ToolBarType.All, true);

        // Setting this flag stops Continue from replaying the cutscene after a reload.
        SaveDataUtility.SetBool("ロッカーイベント終了", true);

        yield return null;

        // The toolbar is unlocked one frame after the flag is saved.
        manager.EventLock(ToolBarType.All, false);
        IsEvent = false;
    }
    #endregion
    #endregion
    #endregion
    #region 針と糸
    /// <summary>
    /// Returns only when neither needle nor thread is held, so holding either one is enough to
    /// continue.
    /// </summary>
    public void OnNeedleOrYarn()
    {
        //何も持っていなければ処理を返す
        if (Session.GetBoolean("針(アイテム)") != true
            && Session.GetBoolean("糸(アイテム)") != true) return;

        GetItem.ItemUsed("糸(アイテム)");//使用済みアイテムにする
        GetUpScreen.NoEventShow("針(アイテム)");
        GetUpScreen.RemoveUpObj("糸(アイテム)");//ゲット時に非表示

        // Saved so that SetItem stops restoring the thread and OnDoll accepts the needle.
        needle_yarn.IsRenderer = true;
        needle_yarn.Save();

        manager.TextWindowShow("保健室", "針と糸組み合わせ");
    }
    #endregion
    #region 人形
    public void OnDoll()
    {
        // A finished doll takes no more parts.
        if (SaveDataUtility.GetBool("人形完成") == true)
        {
            return;
        }
        else if (Session.GetBoolean("人形パーツ(アイテム)") == true)
        {
            GetItem.ItemUsed("人形パーツ(アイテム)");//使用済みアイテムにする
            GetUpScreen.RemoveUpObj("人形パーツ(アイテム)");//ゲット時に非表示
            // Shows and saves both limbs, which makes IsDollParts true.
            for (int i = 0; i < updoll_parts.Count; i++)
            {
                //人形パーツの顕示
                updoll_parts[i].IsRenderer = true;
                updoll_parts[i].Save();
            }

            manager.TextWindowShow("保健室", "人形アップ（手足有り縫合なし）");
        }
        else if (Session.GetBoolean("針(アイテム)") == true && needle_yarn.IsRenderer)
        {
            SaveDataUtility.SetBool("針使用", true);

            GetItem.ItemUsed("針(アイテム)");//使用済みアイテムにする
            GetUpScreen.RemoveUpObj("針(アイテム)");//アップを消去
        }

        // Checked after either branch, so the doll is finished in whichever call supplies the last
        // part: with the needle already used, attaching the limbs completes it at once, and the
        // other way round.
        if (updoll_parts[0].IsRenderer && SaveDataUtility.GetBool("針使用") == true)
        {
            SaveDataUtility.SetBool("人形完成", true);

            GetItem.ItemTexChange("item(infirmary_doll)2", "人形(アイテム)");

            // IsEvent and the lock are set before the coroutine starts, so input is blocked from
            // this frame on.
            IsEvent = true;

            //イベントロック
            manager.EventLock(true, true);

            StartCoroutine(IDollEvent());
        }
    }

    IEnumerator IDollEvent()
    {
        yield return manager.TextWindowEventShow("保健室", "手足使用");

        //イベントロック
        manager.EventLock(true, true);

        //レクタン表示
        if (SaveDataUtility.GetBool("レクタン表示2") != true)
        {
            SaveDataUtility.SetBool("レクタン表示2", true);
            manager.GetRectan.Show(() =>
            {
                manager.GetMemo.SmallTargetClear(1);
                manager.GetSmallTarget.EffectStart(2, null);
            });
        }
        else
        {
            manager.GetMemo.SmallTargetClear(1);
            manager.GetSmallTarget.EffectStart(2, null);
        }

        yield return null;

        //イベントロック解除
        manager.EventLock(false, true);
        // The lock is released one frame after the small-target calls.
        IsEvent = false;
    }
    #endregion
    #endregion
}

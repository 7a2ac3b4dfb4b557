/*
 * Runs the first part of one room's puzzle chain: bed close-ups whose pillow and sheet slide on
 * tweens, a key that unlocks a shelf with two doors, and a doll whose hair is combed by dragging
 * until a haunting event starts. Init looks up the close-up objects by screen and object name,
 * sets the lock and inventory from save flags, and registers close-up dialogue and the
 * hide-success iterator on the manager. The manager has to call UpDate each frame for the comb
 * drag to move, and a finished comb stroke sets the comb-used flag and starts IDollHairEvent,
 * which chains into IGhostFirstApp. StageActiveChange and Continue both test for the save state
 * "comb used, doll not yet cleared" so that a reload resumes that event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TweenPositionData = TweenPosition;
using StageExtension;
using EscapeSystem;
using UnityEngine.Events;
using System.Linq;
using UI;

/// <summary>スタート地点</summary>
public class Infirmary_Q01 : BaseQuestion<Infirmary>
{
    /// <summary>
    /// Index 0 is the pillow and index 1 the sheet; OnBedOverPillow and OnBedOverSheet use these
    /// indices directly, so the order of the Add calls in Init matters.
    /// </summary>
    List<TweenPositionData> upbedsheets = new List<TweenPositionData>();

    SaveDataToObj item_comb;
    /// <summary>
    /// Index 0 is the left door and 1 the right, matching isupshelf_doors and the indices passed to
    /// ShelfDoorMove.
    /// </summary>
    List<TweenPositionData> upshelf_doors = new List<TweenPositionData>();
    /// <summary>[左開き・右開き]</summary>
    List<bool> isupshelf_doors = new List<bool>() { false, false };

    /// <summary>
    /// Its IsActive is the inverse of the saved key-used flag, so the lock shows until OnShelf
    /// consumes the key.
    /// </summary>
    public IObjEvent upshelf_lock { get; private set; }

    SaveDataToObj item_shelfkey;
    SaveDataToObj item_doll;

    DollBack dollback;
    /// <summary>
    /// Parts of the doll-back close-up used by the comb drag: the comb that follows the finger, the
    /// two hair renderers whose alpha is cross-faded, and the collider that limits where a stroke
    /// counts.
    /// </summary>
    struct DollBack
    {            
        public UpObjEvent comb;
        public SpriteRenderer bosahair;
        public SpriteRenderer sarahair;
        public Collider2D hair_coll;
    }

    public override void Init(Infirmary _manager)
    {
        base.Init(_manager);

        //ベッド俯瞰
        upbedsheets.Add(GetUpScreen.GetUpObjComponent<TweenPositionData>("ベッド俯瞰", "枕"));
        upbedsheets.Add(GetUpScreen.GetUpObjComponent<TweenPositionData>("ベッド俯瞰", "シーツ(人形無し)"));

        item_shelfkey = GetUpScreen.GetUpObjEvent("ベッド仰視", "棚の鍵").GetSaveData;
        item_comb = GetUpScreen.GetUpObjEvent("ベッド俯瞰", "櫛").GetSaveData;

        //棚
        upshelf_lock = GetUpScreen.GetUpObjEvent("棚", "棚の鍵");
        upshelf_lock.IsActive = !SaveDataUtility.GetBool("棚の鍵使用");
        upshelf_doors.Add(GetUpScreen.GetUpObjComponent<TweenPositionData>("棚", "左扉"));
        upshelf_doors.Add(GetUpScreen.GetUpObjComponent<TweenPositionData>("棚", "右扉"));
        item_doll = GetUpScreen.GetUpObjEvent("棚", "人形").GetSaveData;

        dollback.comb = GetUpScreen.GetUpObjEvent("人形後ろ", "櫛");
        dollback.bosahair = GetUpScreen.GetUpObjComponent<SpriteRenderer>("人形後ろ", "髪(ボサボサ)");
        dollback.sarahair = GetUpScreen.GetUpObjComponent<SpriteRenderer>("人形後ろ", "髪(サラサラ)");
        dollback.hair_coll = GetUpScreen.GetUpObjComponent<Collider2D>("人形後ろ", "髪判定");

        // Calling IHideSuccess here only creates the iterator; none of its body runs until the
        // manager steps through it.
        manager.OnHideSuccess = IHideSuccess();

        SetItem();
        SetSerif();
    }

    /// <summary>
    /// A save with the comb used but the doll not yet cleared means play stopped during the hair
    /// event, so the stage is switched back to the state that event expects.
    /// </summary>
    public override void StageActiveChange()
    {
        //人形を出す前
        if (SaveDataUtility.GetBool("櫛使用") == true && SaveDataUtility.GetBool("人形を手に入れる_クリア") != true)
        {
            manager.StageActiveChange("保健室", "保健室A");
        }
    }

    public override void Continue()
    {
        //棚とアイテム人形を隠す
        if (SaveDataUtility.GetBool("櫛使用") == true && SaveDataUtility.GetBool("人形を手に入れる_クリア") != true)
        {
            // Shows the shelf and doll-item close-ups without their events and restarts the hair
            // event, the same state the live comb completion produces.
            GetUpScreen.NoEventShow("棚");
            GetUpScreen.NoEventShow("人形(アイテム)");
            StartCoroutine(IDollHairEvent());
        }
    }

    /// <summary>
    /// Rebuilds inventory from saved state: each item comes back only while its scene pickup is not
    /// rendered and it has not been used, and the doll comes back once it has been cleared.
    /// </summary>
    void SetItem()
    {
        //櫛がない時に櫛を手に入れる＆櫛使用時は表示しない
        if (item_comb.IsRenderer != true && SaveDataUtility.GetBool("櫛使用") != true)
        {
            GetItem.ItemGet("item(infirmary_comb)", "櫛(アイテム)");
        }

        //棚の鍵がないときに鍵を手に入れる
        if (item_shelfkey.IsRenderer != true && SaveDataUtility.GetBool("棚の鍵使用") != true)
        {
            GetItem.ItemGet("item(infirmary_shelf_key)", "棚の鍵(アイテム)");
        }

        //人形クリア時の処理
        if (SaveDataUtility.GetBool("人形を手に入れる_クリア") == true)
        {
            GetItem.ItemGet("item(infirmary_doll)1", "人形(アイテム)");
        }
    }

    /// <summary>
    /// Registers a callback on each close-up so that opening it shows its line of dialogue.
    /// </summary>
    void SetSerif()
    {
        UpObj up_comb = GetUpScreen.GetUpObj("櫛(アイテム)");
        up_comb.AddShowEvent(() => 
        {
            manager.TextWindowShow("保健室", "櫛アップ");
        });

        UpObj up_shelfkey = GetUpScreen.GetUpObj("棚の鍵(アイテム)");
        up_shelfkey.AddShowEvent(() => 
        {
            manager.TextWindowShow("保健室", "鍵アップ");
        });

        UpObj up_doll = GetUpScreen.GetUpObj("人形");
        up_doll.AddShowEvent(() => 
        {
            manager.TextWindowShow("保健室", "人形アップ（重）");
        });

        UpObj up_dollBack = GetUpScreen.GetUpObj("人形後ろ");
        up_dollBack.AddShowEvent(() => 
        {
            manager.TextWindowShow("保健室", "頭部アップ");
        });

        UpObj up_getdoll = GetUpScreen.GetUpObj("人形(アイテム)");
        up_getdoll.AddShowEvent(() =>
        {
            // Three outcomes: limbs attached and doll complete gives the with-limbs line, limbs
            // attached but not complete gives the unstitched line, and no limbs keeps the default;
            // a complete flag without limbs also keeps the default.
            string doll_serif = "人形アップ（手足なし）";
            if (SaveDataUtility.GetBool("人形完成") == true
                && manager.q02.IsDollParts)
            {
                doll_serif = "人形アップ（手足あり）";
            }
            else if(manager.q02.IsDollParts)
            {
                doll_serif = "人形アップ（手足有り縫合なし）";
            }

            manager.TextWindowShow("保健室", doll_serif);
        });
    }
    #region 外部参照用メソッド
    /// <summary>
    /// Forwards the per-frame tick from the manager; without it the comb never follows the finger.
    /// </summary>
    public void UpDate()
    {
        DollHairUpdate();
    }

    /// <summary>
    /// Ends any comb drag that is still in progress.
    /// </summary>
    public void AppliBackGroundReturn()
    {
        OnDollHairRelease();
    }
    #region ベッド
    public void OnBedOverPillow()
    {
        upbedsheets[0].PlayForward();
    }

    public void OnBedOverSheet()
    {
        //人形があれば人形が完成している時にドアを開けるイベント
        if (Session.GetBoolean("人形(アイテム)", false)
            && SaveDataUtility.GetBool("人形完成") == true)
        {
            manager.q03.SetDoll();
            return;
        }

        upbedsheets[1].PlayForward();
    }

    public void BedOverReset()
    {
        for (int i = 0; i < upbedsheets.Count; i++)
        {
            upbedsheets[i].ResetToBeginning();
        }
    }

    public void OnGetComb()
    {
        // Hides the pickup and saves that before adding it to inventory, passing true where the
        // reload path in SetItem does not.
        item_comb.IsActive = false;
        item_comb.Save();

        GetItem.ItemGet("item(infirmary_comb)", "櫛(アイテム)", true);
        GetUpScreen.NoEventShow("櫛(アイテム)");

        manager.TextWindowShow("保健室", "櫛ゲット");
    }

    public void OnGetKey()
    {
        item_shelfkey.IsActive = false;
        item_shelfkey.Save();

        GetItem.ItemGet("item(infirmary_shelf_key)", "棚の鍵(アイテム)", true);
        GetUpScreen.NoEventShow("棚の鍵(アイテム)");

        manager.TextWindowShow("保健室", "鍵ゲット");
    }
    #endregion
    #region 棚
    public void OnShelf()
    {
        // Does nothing unless the shelf key is in inventory.
        if (Session.GetBoolean("棚の鍵(アイテム)") != true) return;

        //鍵を使用したSEを再生
        if (AudioController.Instance != null)
        {
            AudioController.Play("key");
        }

        // Saving this flag is what makes Init hide the lock on the next load.
        SaveDataUtility.SetBool("棚の鍵使用", true);//true=使用済み
        upshelf_lock.IsActive = false;
        GetItem.ItemUsed("棚の鍵(アイテム)");

        manager.TextWindowShow("保健室", "鍵使用");
        manager.GetMessage.NewMessageIncoming("レイ");
    }

    public void ShelfDoorReset()
    {
        // The first-aid kit belongs to the same shelf close-up, so its open or closed state is
        // reset together with the doors.
        manager.q02.FirstaidKitReset();

        for (int i = 0; i < upshelf_doors.Count; i++)
        {
            isupshelf_doors[i] = false;
            upshelf_doors[i].ResetToBeginning();
        }
    }

    public void OnShelfLeftDoor()
    {
        ShelfDoorMove(0);
    }

    public void OnShelfRightDoor()
    {
        ShelfDoorMove(1);
    }

    /// <summary>
    /// The sound plays only when the door's flag is still false, that is, only when the door is
    /// about to open.
    /// </summary>
    void ShelfDoorMove(int index)
    {
        //扉の開閉SEを再生
        if (AudioController.Instance != null && !isupshelf_doors[index])
        {
            AudioController.Play("slide");
        }

        isupshelf_doors[index] = !isupshelf_doors[index];

        // Forward opens the door, reverse closes it.
        upshelf_doors[index].Play(isupshelf_doors[index]);
    }
    #endregion
    #region 人形アップ
    public void OnUpDoll()
    {
        // The doll close-ups cannot be opened while the heart animation is enabled.
        if (manager.heartanima.IsEnable) return;

        GetUpScreen.Show("人形");
    }

    public void OnUpDollBack()
    {
        if (manager.heartanima.IsEnable) return;

        GetUpScreen.Show("人形後ろ");
    }
    #endregion
    #region 人形の文字
    public void OnDollHairDown()
    {
        // A drag starts only when the comb is in inventory and is not already being dragged; the
        // comb's IsActive serves as the drag-in-progress flag.
        if(Session.GetBoolean("櫛(アイテム)", false) != true
            || dollback.comb.IsActive) return;
        
        dollback.comb.IsActive = true;
        // Sets the reference point for the first direction check in DollHairUpdate.
        prevpoint = InputEventTrigger.UpTapPoint;
    }

    Vector3 prevpoint;

    /// <summary>
    /// Lets each pass over the hair collider count once: it is set on the first counted frame
    /// inside the collider and cleared once the point leaves it.
    /// </summary>
    bool combdragoneshot;

    void DollHairUpdate()
    {
        if (!dollback.comb.IsActive) return;

        //画面をタップしたら更新
        Vector3 pos = InputEventTrigger.UpTapPoint;
        // Keeps the comb at its own depth and gives prevpoint the same z, so the direction below
        // depends only on x and y.
        pos.z = dollback.comb.Position.z;
        prevpoint.z = pos.z;
        dollback.comb.Position = pos;

        // Direction runs from the current tap point back to the previous one, so a positive y
        // means the finger moved downward since the last frame; only downward strokes count as
        // combing, and a finger held still does not.
        Vector3 direction = (prevpoint - pos).normalized;
        prevpoint = pos;
        //マイナスは滑っているのでプラスで滑ると髪を引っ張る
        if(direction.y <= 0f) return;

        if (dollback.hair_coll.bounds.Point2DContains(pos))
        {
            if (!combdragoneshot)
            {
                combdragoneshot = true;

                // Starting from full alpha, four separate downward passes take the messy hair from
                // 1 to 0.75, 0.5, 0.25 and then 0, and the fourth pass completes. The tidy hair
                // gains the remaining messy alpha rather than 0.25, so it is set to exactly 1 at
                // the end.
                float color_a = dollback.bosahair.color.a;
                color_a -= 0.25f;

                dollback.bosahair.SetColor(color_a);
                dollback.sarahair.SetColor(dollback.sarahair.color.a + color_a);

                if (color_a <= 0f)
                {
                    dollback.bosahair.SetColor(0);
                    dollback.sarahair.SetColor(1);

                    dollback.comb.IsActive = false;
                    combdragoneshot = false;

                    // Together with the doll-clear flag, this is the state that StageActiveChange
                    // and Continue test to resume the event.
                    SaveDataUtility.SetBool("櫛使用", true);//true で使用済み
                    GetItem.ItemUsed("櫛(アイテム)");

                    StartCoroutine(IDollHairEvent());
                }
            }
        }
        else
        {
            // Leaving the collider rearms the counter for the next pass.
            combdragoneshot = false;
        }
    }

    /// <summary>
    /// Ends a drag early without changing alpha, so the next press starts a fresh stroke.
    /// </summary>
    public void OnDollHairRelease()
    {
        if (!dollback.comb.IsActive) return;

        dollback.comb.IsActive = false;
        combdragoneshot = false;
    }

    /// <summary>
    /// Locks input, waits half a second, removes the doll close-ups, runs the post-comb dialogue
    /// with a screen shake attached, then saves the doll pickup as taken, adds the doll to
    /// inventory, and moves on to the haunting.
    /// </summary>
    IEnumerator IDollHairEvent() 
    {
        //イベントロック
        manager.EventLock(true, true);

        //少し待つ
        yield return CoroutineCommon.Wait(0.5f);

        //NoEventなオブジェクトの削除
        GetUpScreen.NoEventShow("人形(アイテム)");
        // Removes both doll close-ups, so neither OnUpDoll nor OnUpDollBack can show them after
        // this point.
        GetUpScreen.RemoveUpObj("人形", "人形後ろ");

        //イベントロック
        manager.EventLock(true, true);

        //震え起動！
        var dataw = manager.GetTextWindow.GetData.GetTextData("保健室", "櫛使用後");
        // Attaches the shake to the start of the dialogue's second entry, so that dialogue needs
        // at least two entries.
        dataw.dataobjs[1].start.action = manager.GetSetting.ShakeOn;

        //イベント開始
        yield return manager.TextWindowEventShow("保健室", "櫛使用後");

        //アップを閉じる
        GetUpScreen.Close();

        //イベントロック解除
        manager.EventLock(false, true);

        //保存
        item_doll.IsActive = false;
        item_doll.Save();

        //人形ゲット
        GetItem.ItemGet("item(infirmary_doll)1", "人形(アイテム)" ,true);

        // Runs the haunting as part of this coroutine, so the haunting starts only after the doll
        // has been saved and given.
        yield return IGhostFirstApp();
    }

    IEnumerator IGhostFirstApp()
    {
        //図鑑やらを全部閉じる
        GetUpScreen.AllClose(false);
        //イベントロック
        manager.EventLock(true, true);
        //心臓アニメスタート！
        manager.heartanima.AnimaStart();

        yield return manager.TextWindowEventShow("保健室", "悪霊出現");

        //イベントロック解除
        manager.EventLock(false, true);
        //ごみさん行動スタート
        manager.heartanima.IsEnable = true;
    }
    #endregion
    #region 内容物が悪霊から逃げる
    /// <summary>
    /// Starts a separate run of IHideSuccess, apart from the single iterator stored on the manager
    /// in Init.
    /// </summary>
    void HideSuccess()
    {
        StartCoroutine(IHideSuccess());
    }

    /// <summary>悪霊から逃げる</summary>
    IEnumerator IHideSuccess()
    {
        // Waits one frame before releasing the toolbar lock.
        yield return null;
        manager.EventLock(ToolBarType.All, false);

        // Each flag is set before its effect runs, so each branch fires only once per save.
        if (!SaveDataUtility.GetBool("レクタン表示1") && manager.GetRectan.IsShowFlag)
        {
            SaveDataUtility.SetBool("レクタン表示1", true);//1回目の表示を終了したのでフラグを変更
            yield return manager.GetRectan.Show();
        }

        if (!SaveDataUtility.GetBool("初回悪霊から逃げ切る"))
        {
            SaveDataUtility.SetBool("初回悪霊から逃げ切る", true);
            manager.GetMemo.SmallTargetClear(0);
            // The message arrives in the effect's completion callback, after the effect has run.
            manager.GetSmallTarget.EffectStart(1, ()=>
            {
                manager.GetMessage.NewMessageIncoming("リコ");
            });
        }
    }
    #endregion
    #endregion
}

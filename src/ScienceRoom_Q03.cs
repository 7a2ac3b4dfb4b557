/*
 * Runs the room's final puzzle chain: the taped cardboard cut with the scissors, the red beaker
 * stirring sequence, the shelf B color lock, the eyeball and the model animation that clears the
 * stage. Init looks up saved objects, restores the beaker and lock from save flags, and hooks the
 * end event of the model animation to ModelAnimaFinish; SetItem and SetSerif then restore the
 * inventory and close-up messages. The beaker state lives in the redbeaker struct and is changed
 * by OnRedBeakerOverDown, UpDate, OnRedBeakerOverRelease and OnSpuit, which feed
 * RedBeakerOverCheck. Placing the eye through the Q02 object starts the animation, and its end
 * sets IsClear and runs the stage clear.
 */
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using MyEnum;
using StageExtension;
using UnityEngine;
using UI;

public class ScienceRoom_Q03 : BaseQuestion<ScienceRoom>
{
    List<SaveDataToObj> cardboardtapes = new List<SaveDataToObj>();

    /// <summary>
    /// Value-type state of the red beaker puzzle; every change goes through this field directly.
    /// </summary>
    RedBeaker redbeaker;

    public UpShelfColorLock upshelf_b_lock { get; private set; }
    /// <summary>
    /// Color index expected on each button of the shelf B lock, in button order; index 4 needs at
    /// least five entries in the lock's labelcolors.
    /// </summary>
    List<int> upshelf_b_lockanswers = new List<int>() { 2,4,3 };
    SaveDataToObj shelf_b_lockcoll;
    Animation modelanima;
    TweenPosition shelf_b_box;
    SaveDataToObj item_modeleye;

    /// <summary>
    /// True while a pipette drop animates; it blocks OnRedBeakerOverDown and a second OnSpuit until
    /// ISpuitTweenFinish clears it.
    /// </summary>
    bool isspuit;
    /// <summary>
    /// Set when the model animation ends; it stops the stirring update.
    /// </summary>
    public bool IsClear { get; private set; }

    public override void Init(ScienceRoom _manager)
    {
        base.Init(_manager);

        cardboardtapes.Add(GetUpScreen.GetUpObjEvent("テープ付きダンボール", "テープ付きダンボールの蓋(閉)").GetSaveData);
        cardboardtapes.Add(GetUpScreen.GetUpObjEvent("テープ付きダンボール", "テープ付きダンボールの蓋(開)").GetSaveData);


        redbeaker.stirbar = GetUpScreen.GetUpObjEvent("赤のビーカー俯瞰", "ビーカーの撹拌棒");
        redbeaker.startpos = GetUpScreen.GetUpObjEvent("赤のビーカー俯瞰", "ビーカーの撹拌棒(スタート)");
        redbeaker.spuit = GetUpScreen.GetUpObjEvent("赤のビーカー俯瞰", "ピペット");
        redbeaker.liquid = new TweenObj(GetUpScreen.GetUpObjEvent("赤のビーカー俯瞰", "黄色の液体"));
        // When the liquid's alpha tween ends, SpuitTweenFinish resets the drop and releases the
        // event lock.
        redbeaker.liquid.SetFinishEvent(TweenObjExtention.TweenerType.Alpha, SpuitTweenFinish);
        redbeaker.stirbarcount = 0;
        redbeaker.liquidcount = 0;
        redbeaker.isstirbar = false;
        redbeaker.rote_z = 0.0f;
        redbeaker.max_rote_z = 0;
        redbeaker.isfirst = false;
        redbeaker.issuccess = SaveDataUtility.GetBool("撹拌成功", false);
        // The stir bar starts shown only after a saved success; otherwise it appears when placed
        // from the inventory in OnRedBeakerOverDown.
        redbeaker.stirbar.IsActive = redbeaker.issuccess;
        redbeaker.stirbartrans = redbeaker.stirbar.GetTransform;

        upshelf_b_lock = GetUpScreen.GetUpObjComponent<UpShelfColorLock>("棚Bの鍵");
        upshelf_b_lock.IsAnswer = SaveDataUtility.GetBool("棚B開けた", false);
        upshelf_b_lock.Init(UpShelf_B_LockCheck);
        shelf_b_lockcoll = GetUpScreen.GetUpObjEvent("棚B", "棚Bの鍵").GetSaveData;
        // Collider stays on only while the lock is unsolved; it is recomputed here from 棚B開けた
        // rather than saved on the object.
        shelf_b_lockcoll.IsColl2D = !upshelf_b_lock.IsAnswer;

        shelf_b_box = GetUpScreen.GetUpObjComponent<TweenPosition>("棚B", "箱");
        shelf_b_box.duration = 0.2f;

        modelanima = GetUpScreen.GetUpObjComponent<Animation>("人体模型の棚");
        // Routes the animation's end event to ModelAnimaFinish, which ends the stage.
        modelanima.GetComponent<AddEventSystem>().AddEvent(() =>
        {
            ModelAnimaFinish();
        });

        item_modeleye = GetUpScreen.GetUpObjEvent("テープ付きダンボール", "テープ付きダンボールの目玉").GetSaveData;

        SetItem();
        SetSerif();
    }

    void SetSerif()
    {
        var science_UpShelf_B_Lock = GetUpScreen.GetUpObj("棚Bの鍵");
        science_UpShelf_B_Lock.AddShowEvent(() =>
        {
            var serif = upshelf_b_lock.IsAnswer ? "ロック解除" : "ロック";
            // Same gating flag as UpShelf_B_LockCheck: before the heart is returned, this message
            // replaces the normal one.
            if (!SaveDataUtility.GetBool("人体模型に心臓を返す_クリア",false))
            {
                serif = "ロック解除_未フラグ";
            }
            manager.TextWindowShow("共通", serif);
        });

        var redbeaker = GetUpScreen.GetUpObj("赤のビーカー");
        redbeaker.AddShowEvent(() =>
        {
            var serif = this.redbeaker.issuccess ? "攪拌した赤いビーカー" : "ビーカーアップ（赤）";
            manager.TextWindowShow("理科室", serif);
        });

        var redbeakeroverhead = GetUpScreen.GetUpObj("赤のビーカー俯瞰");
        redbeakeroverhead.AddShowEvent(() =>
        {
            var serif = this.redbeaker.issuccess ? "攪拌した赤いビーカー" : "ビーカーアップ（赤）";
            manager.TextWindowShow("理科室", serif);
        });

        var science_CardboardTape = GetUpScreen.GetUpObj("テープ付きダンボール");
        science_CardboardTape.AddShowEvent(() =>
        {
            // Index 0 no longer rendering means the box has been cut open.
            var serif = !cardboardtapes[0].IsRenderer ? "ダンボールアップ（開）" : "ダンボールアップ（閉）";
            manager.TextWindowShow("理科室", serif);
        });

        var science_testpaper_use = GetUpScreen.GetUpObj("試験紙_色付き(アイテム)");
        science_testpaper_use.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "試験紙_色付きアップ");
        });

        var science_eyeball = GetUpScreen.GetUpObj("目玉(アイテム)");
        science_eyeball.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "目玉アップ");
        });

        var science_salt = GetUpScreen.GetUpObj("塩化ナトリウム");
        science_salt.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "塩化ナトリウムアップ");
        });

    }


    void SetItem()
    {
        // An opened box means the scissors were spent on it, so they are marked used on load.
        if(!cardboardtapes[0].IsRenderer)
        {
            GetItem.ItemUsed("ハサミ(アイテム)");
        }

        // After a stirring success, the stir rod and pipette stay consumed.
        if(redbeaker.issuccess)
        {
            GetItem.ItemUsed("撹拌棒(アイテム)");
            GetItem.ItemUsed("ピペット(アイテム)");
        }

        // Replays the swap of the plain test paper for the colored one made in
        // OnRedBeakerOverDown.
        if(SaveDataUtility.GetBool("試験紙使用",false))
        {
            GetItem.ItemUsed("試験紙(アイテム)");

            GetItem.ItemGet("item(science_testpaper_use)", "試験紙_色付き(アイテム)",false);
        }

        if (!item_modeleye.IsRenderer) GetItem.ItemGet("item(science_eyeball)", "目玉(アイテム)", false);
    }

    /// <summary>
    /// Each call advances the stir bar 6 degrees while stirring is active.
    /// </summary>
    public void UpDate()
    {
        OnRedBeakerOverUpdate();
    }

    public void AppliBackGroundReturn()
    {
        // Cancels stirring without running RedBeakerOverCheck, so the counts reached so far are
        // kept.
        if(redbeaker.isstirbar)
        {
            redbeaker.isstirbar = false;
            redbeaker.startpos.IsActive = false;
        }
    }

    public void OnUpRedBeaker_Over()
    {
        // Opening the overhead view resets the counts and phase, so the whole sequence must be
        // done in one visit.
        redbeaker.stirbarcount = 0;
        redbeaker.liquidcount = 0;
        redbeaker.isfirst = false;
        GetUpScreen.Show("赤のビーカー俯瞰");
    }

    public void OnRedBeakerOverDown()
    {
        if (isspuit) return;
        if (!redbeaker.issuccess)
        {
            // Before success, a press either places the stir bar (with the stir rod selected) or,
            // with the bar placed and no pipette selected, starts stirring: buttons lock, the
            // start marker copies the bar's current rotation and isstirbar lets the update turn
            // the bar.
            if(!redbeaker.stirbar.IsActive)
            {
                if (Session.GetBoolean("撹拌棒(アイテム)"))
                {
                    redbeaker.stirbar.IsActive = true;
                    GetItem.ItemUsed("撹拌棒(アイテム)");
                    GetUpScreen.RemoveUpObj("撹拌棒(アイテム)");
                }
            }
            else if (!Session.GetBoolean("ピペット(アイテム)"))
            {
                ButtonLock(true);
                redbeaker.startpos.GetTransform.localRotation = redbeaker.stirbar.GetTransform.localRotation;
                redbeaker.startpos.IsActive = true;
                redbeaker.isstirbar = true;
                manager.TextWindowShow("理科室", "攪拌セットアップ");
            }

            // Independently of the stir branch, a selected pipette is placed once.
            if(Session.GetBoolean("ピペット(アイテム)")&& !redbeaker.spuit.IsActive)
            {
                GetItem.ItemUsed("ピペット(アイテム)");
                GetUpScreen.RemoveUpObj("ピペット(アイテム)");
                redbeaker.spuit.IsActive = true;
            }
        }
        else 
        {
            // After success only the test paper reacts: it becomes the colored paper, and the flag
            // lets SetItem restore that swap.
            if(Session.GetBoolean("試験紙(アイテム)"))
            {
                SaveDataUtility.SetBool("試験紙使用",true);
                GetItem.ItemUsed("試験紙(アイテム)");
                GetItem.ItemGet("item(science_testpaper_use)", "試験紙_色付き(アイテム)");
                GetUpScreen.NoEventShow("試験紙_色付き(アイテム)");
                GetUpScreen.RemoveUpObj("試験紙(アイテム)");
                manager.TextWindowShow("理科室", "試験紙_色付きゲット");
                manager.GetMessage.NewMessageIncoming("ミキ");
            }
        }
    }

    public void OnSpuit()
    {
        redbeaker.isstirbar = false;
        redbeaker.startpos.IsActive = false;
        // Any tap stops stirring first; a drop starts only with the pipette placed and no drop
        // running, and events stay locked until ISpuitTweenFinish.
        if (redbeaker.spuit.IsActive && !isspuit)
        {
            isspuit = true;
            manager.EventLock(true);
            manager.TextWindowShow("理科室", "攪拌セットアップ");
            StartCoroutine(ISpuitTweenStart());
        }
    }

    void ButtonLock(bool islock)
    {
        // Locks or unlocks the item colliders, the bottom toolbar and the top toolbar colliders
        // together; a stirring press locks them and release unlocks them.
        GetItem.IsItemColl(!islock);
        manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom,!islock);
        manager.GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top,!islock);
    }

    /// <summary>
    /// Every release runs the check with isstirbar true and discards any partial turn in
    /// max_rote_z, so only full turns made within one hold count.
    /// </summary>
    public void OnRedBeakerOverRelease()
    {
        if(AudioController.Instance!=null)
            AudioController.Stop("glass_rod");
        ButtonLock(false);
        redbeaker.startpos.IsActive = false;
        redbeaker.max_rote_z = 0;
        RedBeakerOverCheck(true);
        redbeaker.isstirbar = false;
    }

    public void OnRedBeakerOverUpdate()
    {
        if (IsClear) return;
        // Turns only while the bar is placed, stirring is on and the overhead view is the current
        // close-up.
        if (redbeaker.stirbar.IsActive && redbeaker.isstirbar && GetUpScreen.GetUpObjTag == "赤のビーカー俯瞰")
        {
            float speed = 6;
            // Each call adds 6 degrees, and max_rote_z gains the rounded difference of 6, so 60
            // calls make a full turn and bump stirbarcount; eulerAngles stays within 0 to 360
            // while rote_z can reach 366, but the difference is still 6.
            redbeaker.rote_z = redbeaker.stirbartrans.localRotation.eulerAngles.z + speed;
            redbeaker.max_rote_z += Mathf.RoundToInt(redbeaker.rote_z - redbeaker.stirbartrans.localRotation.eulerAngles.z);
            redbeaker.stirbartrans.localRotation = Quaternion.Euler(0, 0, redbeaker.rote_z);
            if (AudioController.Instance != null && !AudioController.IsPlaying("glass_rod")) AudioController.Play("glass_rod");
            if (redbeaker.max_rote_z >= 360) 
            {
                redbeaker.stirbarcount++;
                redbeaker.max_rote_z = 0;
            }
        }
    }

    IEnumerator ISpuitTweenStart()
    {
        redbeaker.liquid.GetSpriteRenderer.SetColor(0);
        redbeaker.liquid.InitAlpha(0.2f, 1, 0);
        redbeaker.liquid.Reset(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha);

        // The drop is counted as it starts, before the position and alpha tweens play.
        RedBeakerOverCheck(false);
        redbeaker.liquid.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
        yield return null;
    }

    void RedBeakerOverCheck(bool isstirbar)
    {
        // false means a pipette drop, true the end of a stir hold. Phase one (isfirst false) needs
        // exactly one drop, then a hold of exactly two turns, which sets isfirst. Phase two needs
        // exactly two drops, then a hold of exactly one turn, which saves 撹拌成功. Example: drop
        // (liquid 1), hold for 120 updates (stir 2), release, and phase one passes; a second drop
        // in phase one resets instead.
        if (!isstirbar)
        {
            if (!redbeaker.isfirst)
            {
                if (redbeaker.liquidcount == 0) redbeaker.liquidcount++;
                else RedBeakerReset();
            }
            else
            {
                if (redbeaker.liquidcount < 2) redbeaker.liquidcount++;
                else RedBeakerReset();
            }
        }
        else
        {
            if (!redbeaker.isfirst)
            {
                if (redbeaker.stirbarcount == 2 && redbeaker.liquidcount == 1)
                {
                    redbeaker.stirbarcount = 0;
                    redbeaker.liquidcount = 0;
                    redbeaker.isfirst = true;
                    manager.TextWindowShow("理科室", "攪拌1セット成功");
                }
                else RedBeakerReset();
            }
            else
            {
                if (redbeaker.stirbarcount == 1 && redbeaker.liquidcount == 2)
                {
                    SaveDataUtility.SetBool("撹拌成功", true);
                    redbeaker.issuccess = true;
                    redbeaker.isfirst = false;
                    redbeaker.spuit.IsActive = false;
                    manager.TextWindowShow("理科室", "攪拌セット成功");
                }
                else RedBeakerReset();
            }
        }
    }

    void RedBeakerReset()
    {
        // Shows the failure message only when the pipette is placed and either a drop is running
        // or stirring is active, then returns to phase one with zero counts.
        if(isspuit && redbeaker.spuit.IsActive || redbeaker.stirbar.IsActive&&redbeaker.isstirbar&&redbeaker.spuit.IsActive)
            manager.TextWindowShow("理科室", "攪拌セット失敗");

        redbeaker.stirbarcount = 0;
        redbeaker.liquidcount = 0;
        redbeaker.isfirst=false;
    }

    void SpuitTweenFinish()
    {
        // Called by the liquid's alpha tween finish; it resets the liquid and waits a frame before
        // clearing isspuit and unlocking events.
        StartCoroutine(ISpuitTweenFinish());
    }

    IEnumerator ISpuitTweenFinish()
    {
        redbeaker.liquid.GetSpriteRenderer.SetColor(0);
        redbeaker.liquid.InitAlpha(0.2f, 0, 0);
        redbeaker.liquid.Reset(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha);
        yield return null;
        isspuit = false;
        manager.EventLock(false);
    }



    public void OnUpShelf_B_Lock()
    {
        GetUpScreen.Show("棚Bの鍵");
    }

    /// <summary>
    /// The lock calls this with its color indices on every tap; input counts only after the heart
    /// has been returned to the model.
    /// </summary>
    public void UpShelf_B_LockCheck(List<int> pushkeys)
    {
        if (!SaveDataUtility.GetBool("人体模型に心臓を返す_クリア",false))
        {
            return;
        }
        if (pushkeys.ListEqual(upshelf_b_lockanswers))
        {
            if(AudioController.Instance!=null)
            AudioController.Play("key");
            upshelf_b_lock.IsAnswer = true;
            // The collider change isn't saved; Init recomputes it from the flag.
            shelf_b_lockcoll.IsColl2D = false;
            SaveDataUtility.SetBool("棚B開けた", true);
            manager.TextWindowShow("共通", "ロック解除");
        }
    }

    public void OnUpCardboardTape()
    {
        GetUpScreen.Show("テープ付きダンボール");
    }


    public void OnCardboardTape()
    {
        if (!Session.GetBoolean("ハサミ(アイテム)")) return;
        manager.GetSetting.ShakeOn();
        if(AudioController.Instance!=null)
        AudioController.Play("cutter");
        // Shows only the open lid at index 1 and saves both; SetItem treats index 0 no longer
        // rendering as the scissors being spent.
        for (int i = 0; i < cardboardtapes.Count; ++i)
        {
            cardboardtapes[i].IsActive = (i == 1);
            cardboardtapes[i].Save();
        }
        GetItem.ItemUsed("ハサミ(アイテム)");
        GetUpScreen.RemoveUpObj("ハサミ(アイテム)");
        manager.TextWindowShow("理科室", "ダンボールアップ（開）");
    }

    public void OnGetModelEye()
    {
        item_modeleye.IsActive = false;
        item_modeleye.Save();

        GetItem.ItemGet("item(science_eyeball)", "目玉(アイテム)");
        GetUpScreen.NoEventShow("目玉(アイテム)");
        manager.TextWindowShow("理科室", "目玉ゲット");
    }

    public void OnSetModelEye()
    {
        if (!Session.GetBoolean("目玉(アイテム)")) return;
        // Places the eye on the model through the Q02 object, consumes the item and starts the
        // ending sequence.
        manager.q02.SetModelEye();
        GetItem.ItemUsed("目玉(アイテム)");
        GetUpScreen.RemoveUpObj("目玉(アイテム)");
        StartCoroutine(ISetModelEye());
    }

    IEnumerator ISetModelEye()
    {
        // Locks every toolbar, waits, shows the text, locks again and hides any banner, then plays
        // the model animation, whose end event calls ModelAnimaFinish.
        manager.EventLock(ToolBarType.All, true);
        yield return CoroutineCommon.Wait(0.5f);
        yield return manager.TextWindowEventShow("理科室", "目玉使用");
        manager.EventLock(ToolBarType.All, true);
        if (AdManager.Instance != null) AdManager.Instance.BannerHide();
        yield return CoroutineCommon.Wait(1.25f);
        modelanima.Play();
    }

    void ModelAnimaFinish()
    {
        if(AudioController.Instance!=null)
        AudioController.Play("hahaha");
        StartCoroutine(IModelAnimaFinish());
    }

    IEnumerator IModelAnimaFinish()
    {
        // IsClear is set before the stage clear so that stirring updates stop.
        IsClear = true;
        yield return manager.IStageClear(delegate
        {
            GetUpScreen.AllClose(false);
            manager.EventLock(ToolBarType.All,true);
            manager.GetMemo.SmallTargetClear(2);
            manager.GetUIManager.GetStageClear.EventStart();
        });
    }

    public void OnBoxMove()
    {
        shelf_b_box.PlayForward();
    }

    public void OnSalt()
    {
        // Marks the salt as found before showing its close-up.
        SaveDataUtility.SetBool("塩化ナトリウム見つけた",true);
        GetUpScreen.Show("塩化ナトリウム");
    }

    [System.Serializable]
    struct RedBeaker
    {
        public IObjEvent stirbar;
        public IObjEvent spuit;
        public IObjEvent startpos;

        public Transform stirbartrans;

        public TweenObj liquid;
        /// <summary>
        /// liquidcount counts drops and stirbarcount counts full 360-degree turns in the current
        /// phase; isfirst marks phase one as passed.
        /// </summary>
        public int liquidcount;
        public int stirbarcount;
        public bool isstirbar;
        public float rote_z;
        public int max_rote_z;

        public bool isfirst;
        public bool issuccess;
    }
}

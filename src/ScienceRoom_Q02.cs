/*
 * Drives the science room puzzle chain around the scissors, the string-tied cardboard, the petri
 * dish and microscope, the test paper, the shelf C number lock and the heart of the anatomical
 * model. Init looks up each saved scene object through GetUpScreen and wires the number lock to
 * UpShelf_C_LockCheck. SetItem then rebuilds the inventory from saved object states, and SetSerif
 * attaches the message shown when each close-up opens. Tap handlers change a saved object, call
 * Save, and give or consume items through GetItem, checking the selected item with Session.
 * Placing the heart runs a coroutine that grants the pipette and advances the memo targets, and
 * SetModelEye is public so ScienceRoom_Q03 can place the eye through manager.q02.
 */
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using MyEnum;
using StageExtension;
using UnityEngine;
using UnityEngine.Events;
using UI;

public class ScienceRoom_Q02 : BaseQuestion<ScienceRoom>
{
    /// <summary>
    /// Value-type holder of the model's heart and eye slots and its right-lung tween; Init fills
    /// its fields in place through this field.
    /// </summary>
    Model model;

    SaveDataToObj item_scissor;
    /// <summary>
    /// Index 0 is the closed string and index 1 the open one; OnCardboardString checks whether
    /// index 0 renders to tell if the string is still uncut.
    /// </summary>
    List<SaveDataToObj> cardboardstrings = new List<SaveDataToObj>();
    SaveDataToObj cardboard_lid;
    /// <summary>
    /// Expected key sequence for the shelf C number lock, compared with the keys the lock reports
    /// in UpShelf_C_LockCheck.
    /// </summary>
    List<int> upshelf_c_lockanswers = new List<int>() { 1, 3, 8 };
    SaveDataToObj item_heart;
    SaveDataToObj shelf_c_lockcoll;
    SaveDataToObj desk_b_sciencedish;
    SaveDataToObj item_testpaper;
    public UpShelfNumberLock upshelf_c_lock { get; private set; }

    public override void Init(ScienceRoom _manager)
    {
        base.Init(_manager);

        item_scissor = GetUpScreen.GetUpObjEvent("人体模型の棚", "ハサミ").GetSaveData;

        cardboardstrings.Add(GetUpScreen.GetUpObjEvent("棚A", "ダンボール紐(閉)").GetSaveData);
        cardboardstrings.Add(GetUpScreen.GetUpObjEvent("棚A", "ダンボール紐(開)").GetSaveData);
        cardboard_lid = GetUpScreen.GetUpObjEvent("棚A", "紐付きダンボール蓋").GetSaveData;

        model.lungright = GetUpScreen.GetUpObjComponent<TweenPosition>("人体模型の棚", "右肺");
        model.heart = GetUpScreen.GetUpObjEvent("人体模型の棚", "心臓の位置").GetSaveData;
        model.eye = GetUpScreen.GetUpObjEvent("人体模型の棚", "目玉の位置").GetSaveData;

        upshelf_c_lock = GetUpScreen.GetUpObjComponent<UpShelfNumberLock>("棚Cの鍵");
        // Restored from the 棚C開けた flag that UpShelf_C_LockCheck saves on success.
        upshelf_c_lock.IsAnswer = SaveDataUtility.GetBool("棚C開けた", false);
        upshelf_c_lock.Init(UpShelf_C_LockCheck);
        shelf_c_lockcoll = GetUpScreen.GetUpObjEvent("棚C", "棚Cの鍵").GetSaveData;
        item_heart = GetUpScreen.GetUpObjEvent("棚C", "棚Cの心臓").GetSaveData;

        desk_b_sciencedish = GetUpScreen.GetUpObjEvent("机B", "机Bのシャーレ").GetSaveData;
        item_testpaper = GetUpScreen.GetUpObjEvent("机B", "試験紙").GetSaveData;

        // SetItem must follow the lookups above because it reads the saved objects they fill.
        SetItem();
        SetSerif();
    }

    void SetSerif()
    {
        var scissor = GetUpScreen.GetUpObj("ハサミ(アイテム)");
        scissor.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "はさみアップ");
        });

        var science_dish = GetUpScreen.GetUpObj("シャーレ(アイテム)");
        science_dish.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "シャーレアップ");
        });

        var science_testpaper = GetUpScreen.GetUpObj("試験紙(アイテム)");
        science_testpaper.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "試験紙アップ");
        });

        var science_heart = GetUpScreen.GetUpObj("心臓(アイテム)");
        science_heart.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "心臓アップ");
        });


        var science_mix_spuit = GetUpScreen.GetUpObj("ピペット(アイテム)");
        science_mix_spuit.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "ピペットアップ");
        });
        var science_UpShelf_C_Lock = GetUpScreen.GetUpObj("棚Cの鍵");
        science_UpShelf_C_Lock.AddShowEvent(() =>
        {
            var serif = upshelf_c_lock.IsAnswer ? "ロック解除" : "ロック";
            // Until the model inspection flag is set, this message replaces the normal one
            // whatever IsAnswer is; UpShelf_C_LockCheck ignores input under the same condition.
            if (!SaveDataUtility.GetBool("人体模型を調べる_クリア",false))
            {
                serif = "ロック解除_未フラグ";
            }
            manager.TextWindowShow("共通", serif);
        });

        var science_microscope = GetUpScreen.GetUpObj("顕微鏡");
        science_microscope.AddShowEvent(() =>
        {
            manager.TextWindowShow("理科室", "顕微鏡でアップ");
        });
    }

    void SetItem()
    {
        // Rebuilds the inventory on load: a pickup whose saved object no longer renders counts as
        // already taken.
        if(!item_scissor.IsRenderer)
        GetItem.ItemGet("item(science_scissors)", "ハサミ(アイテム)", false);

        // The dish counts as held only after the flag set by OnGetScienceDish, and only while it
        // has not been placed on desk B, where OnUpMicroscope makes it render.
        if(SaveDataUtility.GetBool("シャーレゲット",false) && !desk_b_sciencedish.IsRenderer)
            GetItem.ItemGet("item(science_dish)", "シャーレ(アイテム)",false);

        if(!item_testpaper.IsRenderer)
            GetItem.ItemGet("item(science_testpaper)", "試験紙(アイテム)", false);

        // The heart is held only between pickup and placement; once OnSetModelHeart makes the
        // model's heart render, it is no longer restored.
        if(!item_heart.IsRenderer && !model.heart.IsRenderer)
            GetItem.ItemGet("item(scienc_heart)", "心臓(アイテム)", false);

        // The pipette comes from placing the heart and is restored until the ピペット使用 flag is set.
        if(SaveDataUtility.GetBool("人体模型に心臓を返す_クリア",false)&& !SaveDataUtility.GetBool("ピペット使用",false))
            GetItem.ItemGet("item(science_mix_spuit)", "ピペット(アイテム)", false);
    }

    public void OnModelLungRight()
    {
        model.lungright.PlayForward();
    }

    public void ModelLungRightReset()
    {
        model.lungright.ResetToBeginning();
    }

    void ModelLungRightTweenFinish()
    {
    }

    public void OnGetScissor()
    {
        item_scissor.IsActive = false;
        item_scissor.Save();
        GetItem.ItemGet("item(science_scissors)", "ハサミ(アイテム)");
        GetUpScreen.NoEventShow("ハサミ(アイテム)");
        manager.TextWindowShow("理科室", "はさみゲット");
    }

    public void OnCardboardString()
    {
        // Index 0 still rendering means the string is uncut, and cutting needs the scissors
        // selected.
        if (cardboardstrings[0].IsRenderer)
        {
            if (!Session.GetBoolean("ハサミ(アイテム)")) return;
            if(AudioController.Instance!=null)
            AudioController.Play("cutter");

            GetItem.ItemUsedToFrame("ハサミ(アイテム)");
            cardboard_lid.IsRenderer = false;
            cardboard_lid.Save();


            // Leaves only index 1, the open string, rendered and saves both, so later taps take
            // the else branch.
            for (int i = 0; i < cardboardstrings.Count; ++i)
            {
                cardboardstrings[i].IsRenderer = (i == 1);
                cardboardstrings[i].Save();
            }
        }
        else
        {
            // Once the string is cut, a tap gives the dish; the flag keeps it from being granted
            // more than once.
            if(!SaveDataUtility.GetBool("シャーレゲット",false)) 
                OnGetScienceDish();
        }
    }

    void OnGetScienceDish()
    {
        SaveDataUtility.SetBool("シャーレゲット",true);
        GetItem.ItemGet("item(science_dish)", "シャーレ(アイテム)");
        GetUpScreen.NoEventShow("シャーレ(アイテム)");
        manager.TextWindowShow("理科室", "シャーレゲット");
    }

    public void OnUpMicroscope()
    {
        // With the dish not yet on desk B, a tap with the dish selected places it, turns off its
        // collider, saves and consumes the item; once it is placed, the same tap opens the
        // microscope close-up.
        if(!desk_b_sciencedish.IsRenderer)
        {
            if (!Session.GetBoolean("シャーレ(アイテム)")) return;
            desk_b_sciencedish.IsRenderer = true;
            desk_b_sciencedish.IsColl2D = false;
            desk_b_sciencedish.Save();
            GetItem.ItemUsed("シャーレ(アイテム)");

            GetUpScreen.RemoveUpObj("シャーレ(アイテム)");
            manager.TextWindowShow("理科室", "シャーレ使用");
        }
        else
        {
            GetUpScreen.Show("顕微鏡");
        }
    }

    public void OnGetTestPaper()
    {
        item_testpaper.IsActive = false;
        item_testpaper.Save();
        GetItem.ItemGet("item(science_testpaper)", "試験紙(アイテム)");
        GetUpScreen.NoEventShow("試験紙(アイテム)");
        manager.TextWindowShow("理科室", "試験紙ゲット");
    }

    public void OnUpShelf_C_Lock()
    {
        GetUpScreen.Show("棚Cの鍵");
    }

    void UpShelf_C_LockCheck(List<int> pushkeys)
    {
        // Keys are ignored until the model inspection flag is set, so a correct sequence entered
        // earlier does nothing.
        if (!SaveDataUtility.GetBool("人体模型を調べる_クリア",false))
        {
            return;
        }
        // On a match the lock collider is deactivated and saved, and 棚C開けた lets the next Init
        // restore IsAnswer.
        if (pushkeys.ListEqual(upshelf_c_lockanswers))
        {
            if(AudioController.Instance!=null)
            AudioController.Play("key");
            shelf_c_lockcoll.IsActive = false;
            shelf_c_lockcoll.Save();
            upshelf_c_lock.IsAnswer = true;
            SaveDataUtility.SetBool("棚C開けた", true);
            manager.TextWindowShow("共通", "ロック解除");
        }
    }



    public void OnGetModelHeart()
    {
        item_heart.IsActive = false;
        item_heart.Save();
        GetItem.ItemGet("item(scienc_heart)", "心臓(アイテム)");
        GetUpScreen.NoEventShow("心臓(アイテム)");
        manager.TextWindowShow("理科室", "心臓ゲット");
    }

    public void OnSetModelHeart()
    {
        // Requires the heart item selected; the model heart is shown with its collider off here
        // but saved only at the end of ISetModelHeart.
        if (!Session.GetBoolean("心臓(アイテム)")) return;
        manager.EventLock(true);

        GetItem.ItemUsed("心臓(アイテム)");
        GetUpScreen.RemoveUpObj("心臓(アイテム)");

        model.heart.IsRenderer = true;
        model.heart.IsColl2D = false;

        StartCoroutine(ISetModelHeart());

    }

    /// <summary>
    /// The event lock is set again after each awaited text window; the model shelf close-up is
    /// removed before the view closes, and the heart is saved one frame after Close.
    /// </summary>
    IEnumerator ISetModelHeart()
    {
        manager.EventLock(true);
        yield return manager.TextWindowEventShow("理科室", "心臓使用");

        manager.EventLock(true);
        GetItem.ItemGet("item(science_mix_spuit)", "ピペット(アイテム)");
        GetUpScreen.NoEventShow("ピペット(アイテム)");
        GetUpScreen.RemoveUpObj("人体模型の棚");
        yield return manager.TextWindowEventShow("理科室", "ピペットゲット");

        GetUpScreen.Close();
        yield return null;
        model.heart.Save();

        manager.EventLock(false);

        // The flag limits this extra Show to the first time the heart is placed.
        if (!SaveDataUtility.GetBool("レクタン表示2", false))
        {
            SaveDataUtility.SetBool("レクタン表示2", true);
            yield return manager.GetRectan.Show();
        }

        // Clears small target 1 and starts the effect for target 2, whose callback raises a new
        // incoming message.
        manager.GetMemo.SmallTargetClear(1);
        manager.GetSmallTarget.EffectStart(2, delegate
        {
            manager.GetMessage.NewMessageIncoming("リコ");
        });
    }

    /// <summary>
    /// Shows the eye on the model with its collider off, without calling Save.
    /// </summary>
    public void SetModelEye()
    {
        model.eye.IsRenderer = true;
        model.eye.IsColl2D = false;
    }

    struct Model
    {
        public SaveDataToObj heart;
        public SaveDataToObj eye;
        public TweenPosition lungright;
    }
}

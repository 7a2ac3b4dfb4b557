/*
 * Drives the first question: the recorder item chain and the portrait puzzle. Init collects
 * close-up objects, restores items from saved flags in ItemSet and hooks UpPortaiture to
 * PortraitureCheck. The chain runs OnGetWhistle, then OnTopWhistle, then a device tilt caught by
 * WhistleUpdate each frame through UpDate. That tilt plays the key tween, whose finish swaps the
 * topless recorder for the bag key, and OnBagLock then spends the key. A correct portrait order
 * starts IPortraitureSuccess. The eye animation's end event then runs IBeethovenAnimaFinish, which
 * clears small target 0 and calls the manager's q02.EraserAppear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using StageExtension;
using EscapeSystem;

namespace MusicRoom_Question {


    /// <summary>
    /// Ｑ１ 肖像画の並び変え攻略を教える
    /// </summary>
    public class MusicRoom_Q01 : BaseQuestion<MusicRoom>
    {
        /// <summary>肖像画</summary>
        public UpPortaiture upportaiture { get; private set; }


        #region 笛関連
        /// <summary>笛</summary>
        private SaveDataToObj item_whistle;

        /// <summary>
        /// The room-A background object revealed after sorting. PortraitureCheck sets its renderer
        /// and saves it, so the change persists.
        /// </summary>
        private SaveDataToObj bgportaiture;

        /// <summary>笛のカバー</summary>
        private TweenPosition item_key;

        /// <summary>笛アップ</summary>
        private UpObj upwhistle;

        /// <summary>上無し笛アップ</summary>
        private UpObj upwhistletop;

        /// <summary>笛が回転したか</summary>
        private bool isrotewhistle;
        #endregion

        #region バックアップ

        /// <summary>鞄を閉じる</summary>
        private IObjEvent upclosebag;
        /// <summary>バッグ南京錠</summary>
        private IObjEvent upbaglock;
        #endregion


        #region 肖像画並び替え


        // The correct portrait order, compared with the order UpPortaiture reports to
        // PortraitureCheck.
        /// <summary>正しき肖像画の並び順</summary>
        private List<int> answers = new List<int> { 1, 3, 2, 0 };
        
        /// <summary>ベートーヴェン目アニメ</summary>
        private Animation beethoven_eye;
        #endregion



        public override void Init(MusicRoom _manager)
        {
            base.Init(_manager);

            #region 笛関連の取得
            // ItemSet treats a false IsRenderer on this saved object as the recorder already taken
            // from the window.
            item_whistle = GetUpScreen.GetUpObjEvent("窓", "笛").GetSaveData;
            var up = GetUpScreen.GetUpObjEvent("リコーダー上無し(アイテム)", "鍵");
            // The tween sits on the parent of the key object in the topless-recorder close-up. Its
            // finish callback performs the key hand-over.
            item_key = up.Parent.GetComponent<TweenPosition>();
            item_key.SetOnFinished(ItemKeyTweenFinish);
            upwhistle = GetUpScreen.GetUpObj("リコーダー(アイテム)");
            upwhistletop = GetUpScreen.GetUpObj("リコーダー上無し(アイテム)");
            // Restores whether the tilt already succeeded. When true, WhistleUpdate stops checking
            // and ItemSet gives the bag key instead of a recorder.
            isrotewhistle = SaveDataUtility.GetBool("バッグの鍵ゲット", false);
            #endregion


            #region バックアップ
            upclosebag = GetUpScreen.GetUpObjEvent("椅子", "バッグ");
            upbaglock = GetUpScreen.GetUpObjEvent("椅子", "南京錠");
            #endregion


            #region　肖像画並び替え
            upportaiture = GetUpScreen.GetUpObjComponent<UpPortaiture>("肖像画");
            // Restores the solved state so StageActiveChange and Continue can replay an unfinished
            // event.
            upportaiture.IsAnswer = SaveDataUtility.GetBool("肖像画並び替え", false);
            upportaiture.Init(PortraitureCheck);


            beethoven_eye = GetUpScreen.GetUpObjComponent<Animation>("ベートーヴェン", "目");
            // The eye's AddEventSystem calls BeethovenAnimaFinish, which continues the sequence
            // IPortraitureSuccess began.
            beethoven_eye.GetComponent<AddEventSystem>().AddEvent(BeethovenAnimaFinish);

            bgportaiture = GetBgObj.GetBgObjEvent("音楽室A", "肖像画並び替え後").GetSaveData;
            #endregion

            // Runs after every field is fetched, since ItemSet reads item_whistle, isrotewhistle,
            // upclosebag and upbaglock.
            ItemSet();
            SetSerif();
        }

        private void SetSerif()
        {
            // 笛本体
            upwhistle.AddShowEvent(() => { manager.TextWindowShow("音楽室", "リコーダーアップ"); });
            // 笛上部
            upwhistletop.AddShowEvent(() => { manager.TextWindowShow("音楽室", "リコーダーアップ"); });
            // バッグの鍵
            var upbagkey = GetUpScreen.GetUpObj("バッグの鍵(アイテム)");
            upbagkey.AddShowEvent(() => { manager.TextWindowShow("音楽室", "鞄の鍵アップ"); });
        }

        /// <summary>
        /// アイテム初期化
        /// </summary>
        private void ItemSet()
        {
            // アイテムゲット
            if (!item_whistle.IsRenderer)
            {
                // Rebuilds the held item from flags. Before the tilt it gives the recorder with or
                // without its top, depending on "リコーダー上外した"; after the tilt it gives the bag key.
                // For example, top removed and no tilt gives "item(music_recorder)" under
                // "リコーダー上無し(アイテム)".
                if (!isrotewhistle)
                {
                    var isoff = SaveDataUtility.GetBool("リコーダー上外した", false);
                    var item = isoff ? "item(music_recorder)" : "item(music_up_recorder)";
                    var key = isoff ? "リコーダー上無し(アイテム)" : "リコーダー(アイテム)";
                    GetItem.ItemGet(item, key);
                }
                else
                {
                    GetItem.ItemGet("item(music_chair_bag_key)", "バッグの鍵(アイテム)");
                }
            }
            // バッグ鍵を使ったか
            if (SaveDataUtility.GetBool("バッグの鍵使用", false))
            {
                // Re-marks the key as used and leaves the bag openable, matching OnBagLock.
                GetItem.ItemUsed("バッグの鍵(アイテム)");

                upclosebag.IsColl = true;
                upbaglock.IsActive = false;
            }
        }

        /// <summary>
        /// When the portraits are sorted but the ghost event isn't cleared, this switches to room A
        /// and resets the toolbar so Continue can replay the event there.
        /// </summary>
        public override void StageActiveChange()
        {
            // 肖像画並び替え
            if (upportaiture.IsAnswer &&
                !SaveDataUtility.GetBool("肖像画の怪異を見る_クリア", false))
            {
                manager.GetBgObj.ActiveStage("音楽室", "音楽室A");
                manager.GetUIManager.ToolBar.MovedLocation("音楽室");
                manager.GetUIManager.ToolBar.Topbar.BgNameLabel = manager.GetBgObj.GetLocationName;
            }
        }


        /// <summary>処理継続用</summary>
        public override void Continue()
        {
            // 肖像画並び替え
            if (upportaiture.IsAnswer &&
                !SaveDataUtility.GetBool("肖像画の怪異を見る_クリア", false))
            {
                //　ベートーヴェン目アニメ出現
                GetUpScreen.NoEventShow("肖像画");
                // Replays the success sequence that a reload interrupted.
                StartCoroutine(IPortraitureSuccess());
            }
        }

        #region update

        /// <summary>UpDate</summary>
        public void UpDate()
        {
            WhistleUpdate();
        }
        #endregion

        #region 笛の鍵ゲット

        /// <summary>笛を回して取得</summary> 
        public void OnGetWhistle()
        {
            GetItem.ItemGet("item(music_up_recorder)", "リコーダー(アイテム)", true);
            GetUpScreen.NoEventShow("リコーダー(アイテム)");
            manager.TextWindowShow("音楽室", "リコーダーゲット");

            // 取得したUpObjは消す
            item_whistle.IsActive = false;
            // Saving keeps the window recorder hidden across loads.
            item_whistle.Save();

            // メッセージ
            manager.GetMessage.NewMessageIncoming("リコ");
        }

        /// <summary>上部外すボタン</summary>
        public void OnTopWhistle()
        {
            // Saved first, so ItemSet restores the topless recorder after a reload.
            SaveDataUtility.SetBool("リコーダー上外した", true);

            GetItem.ItemUsed("リコーダー(アイテム)");
            GetItem.ItemGet("item(music_recorder)", "リコーダー上無し(アイテム)", true);
            GetUpScreen.NoEventShow("リコーダー上無し(アイテム)");

            // The full-recorder close-up is removed because its item was consumed above.
            GetUpScreen.RemoveUpObj("リコーダー(アイテム)");
            manager.TextWindowShow("音楽室", "リコーダー上部外す");
        }


        public void WhistleUpdate()
        {
            // Only while the topless recorder's close-up is shown.
            if (!isrotewhistle && upwhistletop.IsActive)
            {
                // The y component of device acceleration is treated as the angle. Once
                // RotationRange accepts it, the recorder counts as rotated.
                var acc = PublicMethod.Acceleration();
                float angle_z = acc.y;

                if (angle_z.RotationRange(180, 30))
                {
                    WhistleRoteSuccessFull();
                }
            }
        }



        private void WhistleRoteSuccessFull()
        {
            // Setting the flag and isrotewhistle at once makes the check fire a single time. Input
            // stays locked until IItemKeyTweenFinish releases it after the hand-over.
            SaveDataUtility.SetBool("バッグの鍵ゲット", true);
            manager.EventLock(true);
            isrotewhistle = true;
            item_key.PlayForward();
        }

        private void ItemKeyTweenFinish()
        {
            StartCoroutine(IItemKeyTweenFinish());
        }

        /// <summary>
        /// 鍵取得後処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator IItemKeyTweenFinish()
        {
            // Half-second pause after the tween before the items are swapped.
            yield return CoroutineCommon.Wait(0.5f);
            // 鍵取得
            GetItem.ItemUsed("リコーダー上無し(アイテム)");
            GetItem.ItemGet("item(music_chair_bag_key)", "バッグの鍵(アイテム)", true);
            GetUpScreen.NoEventShow("バッグの鍵(アイテム)");

            GetUpScreen.RemoveUpObj("リコーダー上無し(アイテム)");
            manager.TextWindowShow("音楽室", "鞄の鍵ゲット");

            yield return null;
            manager.EventLock(false);
        }

        #endregion

        #region　バックアップ

        /// <summary>鞄の鍵ボタン</summary>
        public void OnBagLock()
        {
            // Does nothing unless the session holds the bag key.
            if (!Session.GetBoolean("バッグの鍵(アイテム)", false)) return;

            if (AudioController.Instance != null)
            {
                AudioController.Play("key");
            }

            // Persisted so ItemSet reapplies the open-bag state on reload.
            SaveDataUtility.SetBool("バッグの鍵使用", true);

            // 鍵を消す
            GetItem.ItemUsed("バッグの鍵(アイテム)");
            GetUpScreen.RemoveUpObj("バッグの鍵(アイテム)");
            manager.TextWindowShow("音楽室", "鞄鍵使用");
            // 鞄のアップを開けるようにする
            upclosebag.IsColl = true;
            upbaglock.IsActive = false;
        }
        #endregion



        #region 肖像画並び替え

        /// <summary>
        /// 肖像画の結果
        /// 正解なら
        /// </summary>
        /// <param name="indexs"></param>
        private void PortraitureCheck(List<int> indexs)
        {
            // Compares the reported order with answers using ListEqual. A wrong order does nothing
            // and leaves the puzzle open.
            if (indexs.ListEqual(answers))
            {
                upportaiture.TweenReset();
                upportaiture.IsAnswer = true;
                SaveDataUtility.SetBool("肖像画並び替え", true);
                bgportaiture.IsRenderer = true;
                bgportaiture.Save();
                StartCoroutine(IPortraitureSuccess());
            }
        }

        /// <summary>
        /// 肖像画並び替え成功
        /// </summary>
        /// <returns></returns>
        private IEnumerator IPortraitureSuccess()
        {
            // Input stays locked when this coroutine ends. IBeethovenAnimaFinish releases it after
            // the eye animation.
            manager.EventLock(true);

            yield return manager.TextWindowEventShow("音楽室", "肖像画並び替え（成功）");
            manager.EventLock(true, true);
            yield return CoroutineCommon.Wait(1f);
            GetUpScreen.Show("ベートーヴェン");
            yield return CoroutineCommon.Wait(1f);
            if (AudioController.Instance != null)
            {
                AudioController.Play("ghost_app");
            }
            beethoven_eye.Play();
            manager.GetUIManager.GetTextWindow.IsLock = true;
            manager.TextWindowShow("共通", "驚く");
            manager.EventLock(true, true);
        }

        /// <summary>
        /// ベートーヴェン目
        /// アニメイベント終了
        /// </summary>
        private void BeethovenAnimaFinish()
        {
            StartCoroutine(IBeethovenAnimaFinish());
        }

        /// <summary>
        /// ベートーヴェン目終了後処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator IBeethovenAnimaFinish()
        {
            yield return CoroutineCommon.Wait(1f);

            // Shows the GetRectan panel at most once per save, and only when its IsShowFlag is
            // set.
            if (!SaveDataUtility.GetBool("レクタン表示1", false) &&
                    manager.GetRectan.IsShowFlag)
            {
                SaveDataUtility.SetBool("レクタン表示1", true);
                yield return manager.GetRectan.Show();
            }

            // Marks target 0 done and starts target 1, the same effect IFadeEnd selects on a later
            // load.
            manager.GetMemo.SmallTargetClear(0);
            manager.GetSmallTarget.EffectStart(1);

            if (AudioController.Instance != null)
            {
                AudioController.Play("goto");
            }

            manager.q02.EraserAppear();
            yield return manager.TextWindowEventShow("音楽室", "黒板消し出現");

            // Closes the close-up, holds the lock for one frame, then releases it.
            GetUpScreen.Close();

            manager.EventLock(true, true);
            yield return null;
            manager.EventLock(false, true);
        }



        #endregion
    }
}

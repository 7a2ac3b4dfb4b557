/*
 * Coordinates the top and bottom bars with the manager's background object. Init records the
 * minimum, maximum and current location IDs, sets up both bars and shows the arrows. OnArrow fires
 * the pressed arrow's event, moves the current ID through ArrowAction, then notifies OnBgMove and
 * the bg-move delegate. MovedLocation reloads the bounds after a jump to another location. Other
 * members toggle bar visibility and colliders, and route presses to ButtonObj callbacks held by
 * the bars.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using EscapeSystem;
using GameExtention;

namespace UI
{
    /// <summary>
    /// ツールバー(ステータスバー＋BGメニュー)のクラス
    /// </summary>
    public class UIToolBar : BaseObject, IUIObject
    {
        // BGが切り替わった時のイベント
        public delegate void BgMove(int nowbgid);
        /// <summary>
        /// Receives the current ID after an arrow press, once ArrowAction has updated it.
        /// </summary>
        public BgMove OnBgMove { get; set; }

        // BGが移動した時のイベント
        public delegate void BgMoveDelegate(string bgtag);
        // BGが移動した時のイベント
        private BgMoveDelegate bgmove_delegate = null;

        [SerializeField]
        private UITopbar topbar = null;

        /// <summary>
        /// トップバー
        /// </summary>
        public UITopbar Topbar
        {
            get { return topbar; }
        }

        [SerializeField]
        private UIBottombar bottombar = null;

        /// <summary>
        /// ボトムバー
        /// </summary>
        public UIBottombar Bottombar
        {
            get { return bottombar; }
        }

        /// <summary>
        /// 矢印ボタンの表示切り替え方法
        /// </summary>
        [SerializeField]
        private ArrowActionType arrowactiontype = ArrowActionType.Loop;

        /// <summary>
        /// 矢印ボタンの表示切り替え方法のGetter
        /// </summary>
        public ArrowActionType GetArrowActionType
        {
            get { return arrowactiontype; }
        }

        private BaseGameManager manager = null;

        // BGの左右の行列
        private Dictionary<string, int> bgcounts = new Dictionary<string, int>();

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            // Dictionary.Add throws on an existing key, so this overload may run only once per
            // instance.
            bgcounts.Add("Min", manager.GetBgObj.GetLocationMinID()); // 最小
            bgcounts.Add("Max", manager.GetBgObj.GetLocationMaxID()); // 最大

            // 今表記は最初に設置されているオブジェクトを表示。
            var bgobjects = manager.GetBgObj.GroupList;
            // If no background group is active, the first one is activated before NowStageID is
            // read.
            if (bgobjects.Count(bgobj => bgobj.CacheGameObject.activeSelf) == 0)
            {
                bgobjects[0].CacheGameObject.SetActive(true);
            }

            bgcounts.Add("Now", manager.GetBgObj.NowStageID()); // 現在表記

            // 画面の高さが960px以下なら位置調整を行わない。=画面内に収まっている。
            if (Screen.height > 960)
            {
                bottombar.AnchorHeight += PlayerPrefs.GetFloat("toolpos", 10f);
            }
            Debug.Log("bottombar.AnchorHeight------------>" + bottombar.AnchorHeight);

            string bgname = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
            topbar.Init(bgname);
            bottombar.Init();

            BottombarActiveSwitch();
        }

        public void Init()
        {
            if (Screen.height > 960)
            {
                bottombar.AnchorHeight += PlayerPrefs.GetFloat("toolpos", 10f);
            }
        }

        /// <summary>
        /// ボトムバー矢印表示切り替え
        /// </summary>
        public void BottombarActiveSwitch()
        {
            // In NoLockWall mode an arrow is shown only when the current ID can move that way.
            // With Min 0, Max 3 and Now 0, only the right arrow shows.
            if (arrowactiontype == ArrowActionType.NoLockWall)
            {
                bool left  = bgcounts["Now"] > bgcounts["Min"];
                bool right = bgcounts["Now"] < bgcounts["Max"];

                bottombar.IsArrowActive(UIBottombar.ArrowType.Left, left);
                bottombar.IsArrowActive(UIBottombar.ArrowType.Right, right);
            }
            else
            {
                bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
            }
        }

        /// <summary>
        /// ロケーション移動発生時の処理
        /// </summary>
        public void MovedLocation(string locationtag)
        {
            // Min, Max and Now are all re-read after SetLocation, so bounds from the previous
            // location do not carry over into arrow handling.
            manager.GetBgObj.SetLocation(locationtag);
            bgcounts["Min"] = manager.GetBgObj.GetLocationMinID(); // 最小
            bgcounts["Max"] = manager.GetBgObj.GetLocationMaxID(); // 最大
            bgcounts["Now"] = manager.GetBgObj.NowStageID(); // 現在表記
            BottombarActiveSwitch();
            SetLocation(manager.GetBgObj.GetStageTag(bgcounts["Now"]));
        }

        /// <summary>
        /// 表示切り替えができる
        /// </summary>
        public void IsToolBarActive(ToolBarType type, bool isactive)
        {
            // Whenever the Top flag is set and an AdManager exists, IconShow is called, whichever
            // isactive is passed.
            if (type.HasFlag(ToolBarType.Top))
            {
                topbar.IsActive = isactive;
                if (AdManager.Instance != null)
                {
                    AdManager.Instance.IconShow();
                }
            }

            if (type.HasFlag(ToolBarType.Bottom))
            {
                bottombar.IsActive = isactive;
            }
        }

        /// <summary>
        /// ツールバーを電源off状態にします。
        /// </summary>
        public void IsToolBarCollActive(ToolBarType type, bool isactive)
        {
            if (type.HasFlag(ToolBarType.Top))
            {
                topbar.IsCollActive(isactive);
            }

            if (type.HasFlag(ToolBarType.Bottom))
            {
                bottombar.IsCollActive(isactive);
            }
        }

        /// <summary>
        /// ホームボタンイベント
        /// </summary>
        public void OnHome()
        {
            topbar.Home.EventExecute();
        }

        /// <summary>
        /// 選択ボタンイベント
        /// </summary>
        public void OnSelect()
        {
            topbar.Select.EventExecute();
        }

        /// <summary>
        /// 矢印ボタンイベント
        /// </summary>
        public void OnArrow(Transform arrowobj)
        {
            if (AudioController.IsPlaying("移動"))
            {
                AudioController.Stop("移動");
            }

            AudioController.Play("移動");

            // The arrow's event gets the tag of the location before the move, because ArrowAction
            // changes Now afterwards.
            if ( arrowobj == bottombar.LeftArrow.CachedTransform )
            {
                string bgtag = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
                bottombar.LeftArrow.EventExecute(bgtag);
                ArrowAction(false);
            }
            else if( arrowobj == bottombar.RightArrow.CachedTransform )
            {
                string bgtag = manager.GetBgObj.GetStageTag(bgcounts["Now"]);
                bottombar.RightArrow.EventExecute(bgtag);
                ArrowAction(true);
            }

            // A transform matching neither arrow still plays the move sound and fires both
            // notifications with the unchanged ID.
            if (OnBgMove != null)
            {
                OnBgMove(bgcounts["Now"]);
            }

            if (bgmove_delegate != null)
            {
                bgmove_delegate(manager.GetBgObj.GetBgName);
            }
        }

        /// <summary>
        /// BGの移動時イベントをセットします。
        /// </summary>
        public void SetBgMoveDelegate(BgMoveDelegate callback)
        {
            bgmove_delegate = callback;
        }

        public void OnUpClose()
        {
            if (AudioController.Instance != null)
            {
                AudioController.Play("back");
            }
            bottombar.UpClose.EventExecute();
        }

        /// <summary>
        /// 矢印押下時のBGの切り替え動作
        /// </summary>
        private void ArrowAction(bool normal)
        {
            UIBottombar.ArrowType lt;
            UIBottombar.ArrowType rt;

            if (normal)
            {
                bgcounts["Now"]++;
            }
            else
            {
                bgcounts["Now"]--;
            }

            if (arrowactiontype == ArrowActionType.NoLockWall)
            {
                // lt is the arrow opposite the move, shown because a step back is now possible. rt
                // is the arrow in the move's direction, hidden once Now reaches the bound: Right
                // from 2 with Max 3 lands on 3 and hides Right.
                lt = normal == true ? UIBottombar.ArrowType.Left  : UIBottombar.ArrowType.Right;
                rt = normal == true ? UIBottombar.ArrowType.Right : UIBottombar.ArrowType.Left;
                bottombar.IsArrowActive(lt, true);

                if (normal)
                {
                    // 右矢印
                    if (bgcounts["Now"] >= bgcounts["Max"])
                    {
                        bgcounts["Now"] = bgcounts["Max"];
                        bottombar.IsArrowActive(rt, false);
                    }
                }
                else
                {
                    // 左矢印
                    if (bgcounts["Now"] <= bgcounts["Min"])
                    {
                        bgcounts["Now"] = bgcounts["Min"];
                        bottombar.IsArrowActive(rt, false);
                    }
                }
            }
            else
            {
                // 右矢印
                if (normal)
                {
                    if (bgcounts["Now"] > bgcounts["Max"])
                    {
                        bgcounts["Now"] = bgcounts["Min"];
                    }
                }
                else
                {
                    if (bgcounts["Now"] < bgcounts["Min"])
                    {
                        bgcounts["Now"] = bgcounts["Max"];
                    }
                }
            }
        }

        /// <summary>
        /// ジョイスティックの表示・非表示切り替え
        /// </summary>
        public void JoyStickActive(bool isactive)
        {
            Bottombar.JoyStick.IsActive = isactive;
        }

        /// <summary>
        /// BG詳細の表示・非表示切り替え
        /// </summary>
        public void SetBgUpActive(bool isactive)
        {
            // Passes false as iscolor to ButtonObj.SetActive, which also switches the button's
            // collider.
            Bottombar.BgUpClose.SetActive(false, isactive);
        }

        public void OnBgUpClose()
        {
            if (AudioController.Instance != null)
            {
                AudioController.Play("back");
            }

            Bottombar.BgUpClose.EventExecute();
        }

        /// <summary>
        /// Replaces, rather than adds to, the handler fired by OnBgUpClose.
        /// </summary>
        public void SetBgUpCloseEvent(EventDelegate.Callback callback)
        {
            Bottombar.BgUpClose.SetEvent(callback);
        }

        public void SetLocation(string bgname)
        {
            topbar.BgNameLabel = bgname;
        }
    }
}

/*
 * Builds the memo notebook. Init gathers the pages, tab colliders, tab sprites and tab anchors,
 * loads the free-text page, and fills each page from MemoData, ticking targets whose clear flags
 * are saved. A tab switch shows one page and keeps that tab's collider disabled and its sprite on;
 * the last tab belongs to the free-text page. Opening and closing slide the frame with a tween,
 * and the body is hidden only when the reverse tween finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Seven.EscapeSystem;
using UnityEngine;

namespace UI
{
    public class UIMemo : MonoBehaviour, IUIObject
    {
        [SerializeField]
        private GameObject body;
        [SerializeField]
        private TweenPosition frametweener;
        [SerializeField]
        private Transform tabsparent;
        [SerializeField]
        private MemoData memodata;
        private List<UIMemoContent> memos;
        private UIMemoContentNew newmemo;
        private List<Collider2D> tabcolls;
        private List<UISprite> tabsprites;
        private List<UIAnchor> tabanchors;
        private int stageindex;
        /// <summary>
        /// The requested state. It can differ from body.activeSelf while the closing tween is still
        /// running.
        /// </summary>
        private bool isactive;
        public bool IsActive
        {
            get { return body.activeSelf; }
            set
            {
                isactive = value;
                if (isactive)
                {
                    body.SetActive(true);
                    // The anchors are updated after the body is activated and before the tween
                    // starts, so the tabs are placed against the visible frame.
                    tabanchors.ForEach(tabanchor => { tabanchor.AnchorUpdate(); });
                    frametweener.PlayForward();
                }
                else
                {
                    frametweener.PlayReverse();
                }
            }
        }

        public void Init(BaseGameManager _manager)
        {
            // Scene IDs are treated as 1-based, so scene ID 1 selects page 0 for SmallTargetClear.
            stageindex = SceneMerge.GetActiveSceneID() - 1;
            memos = transform.GetAllChildren<UIMemoContent>(true);
            tabcolls = tabsparent.GetAllChildren<Collider2D>(true);
            tabsprites = tabsparent.GetAllChildren<UISprite>(true);
            tabanchors = tabsparent.GetAllChildren<UIAnchor>(true);
            newmemo = GetComponentInChildren<UIMemoContentNew>(true);
            newmemo.Init();
            frametweener.AddOnFinished(FrameTweenFinished);
            ContentInit();
            // The close only starts the reverse tween. The body itself is hidden when the tween
            // finishes.
            if (IsActive)
            {
                IsActive = false;
            }
        }

        private void FrameTweenFinished()
        {
            // Runs after both opening and closing. The body is deactivated only if the latest
            // request was a close, so reopening during a close tween leaves it visible.
            tabanchors.ForEach(tabanchor => { tabanchor.AnchorUpdate(); });
            if (!isactive)
            {
                body.SetActive(false);
            }
        }

        private void ContentInit()
        {
            // Stops at the shorter of the page list and the data list. Only page 0 starts visible.
            for (int i = 0; i < memos.Count && i < memodata.GetDatas.Length; i++)
            {
                var content = memodata.GetDatas[i];
                memos[i].IsActive = i == 0;
                // Page index 6 gets replacement text when the active scene ID is 7. For that page,
                // the target texts ignore the data: target 0 gets fixed text in scene 7, and every
                // other case gets an empty string.
                if (i == 6 && SceneMerge.GetActiveSceneID() == 7)
                {
                    memos[i].TitleText = "呪縛からの解放";
                    memos[i].ContentText = "[000000]" +
                        "【悪霊を紙から呪文で出し、外に放て】" + "\n" + "\n" +
                        "※霊を出す方法" + "\n" + "\n" +
                        "呪いを解く呪詛" +
                        "[FF0000]●[-][0000FF]●[-][00FF00]●[-][9400D3]●[-]" +
                        "を南北東西に記す" +
                        "[-]";
                }
                else
                {
                    memos[i].TitleText = content.title;
                    memos[i].ContentText = content.content;
                }
                for (int j = 0; j < memos[i].GetTargets.Length && j < content.text.Count; j++)
                {
                    var targetdata = memos[i].GetTargets[j];
                    if(i == 6)
                    {
                        if( j == 0 && SceneMerge.GetActiveSceneID() == 7 ){
                            targetdata.Text = "こっくりさんを封印する";
                        }
                        else{
                            targetdata.Text = string.Empty;
                        }
                    }
                    else
                    {
                        targetdata.Text = content.text[j];
                    }
                    // Clear flags are read from a save file named Stage plus the two-digit page
                    // number, under a key made of the target text plus a fixed suffix. Example:
                    // page index 2 reads file "Stage03". SmallTargetClear writes under the active
                    // scene's name, so a saved tick appears here only when that name equals this
                    // file name.
                    var savefilepath = PublicMethod.StringBuild("Stage", (i + 1).ToString("d2"));
                    var setdataname = PublicMethod.StringBuild(targetdata.Text, "_クリア");
                    targetdata.IsCheck = SaveDataUtility.GetBool(savefilepath, setdataname, false);
                }
            }
            for (int i = 0; i < tabcolls.Count; i++)
            {
                // Tab 0's collider starts disabled because page 0 is the one shown.
                tabcolls[i].enabled = !(i == 0);
            }
            for (int i = 0; i < tabsprites.Count; i++)
            {
                tabsprites[i].spriteName = i != 0 ? "memo_tag_off" : "memo_tag_on";
            }
        }

        /// <summary>
        /// Overwrites page index 6 with alternate text and first-target text whatever the scene is.
        /// It must run after Init, which fills memos.
        /// </summary>
        public void BadInit()
        {
            memos[6].TitleText = "呪縛からの解放";
            memos[6].ContentText = "[000000]" +
                "【悪霊を紙から呪文で放て】" + "\n" + "\n" +
                "※還る方法" + "\n" + "\n" +
                "呪詛「？？？？」を" + "\n" +
                "「南北東西」に" +
                "一字ずつ記す" +
                "[-]";
            memos[6].GetTargets[0].Text = "こっくりさんを封印する";
        }

        /// <summary>
        /// タブ操作
        /// </summary>
        public void OnTab(int tabtype)
        {
            // The returned page is not used further; a null only means the index was out of range.
            var memo = TabChange(tabtype);
            if (memo == null)
            {
                return;
            }
        }

        /// <summary>
        /// An index past the page count returns null and changes nothing. The same index is used
        /// for tabcolls and tabsprites, so tabs and pages need matching order. Example: index 2
        /// enables every collider except tab 2 and turns on only sprite 2.
        /// </summary>
        private UIMemoContent TabChange(int index)
        {
            if (memos.Count <= index)
            {
                return null;
            }

            memos.ForEach(memo => { memo.IsActive = false; });
            memos[index].IsActive = true;
            tabcolls.ForEach(tabcoll => { tabcoll.enabled = true; });
            tabcolls[index].enabled = false;
            for (int i = 0; i < tabsprites.Count; i++)
            {
                tabsprites[i].spriteName = i != index ? "memo_tag_off" : "memo_tag_on";
            }
            if (newmemo.IsActive)
            {
                newmemo.IsActive = false;
            }
            return memos[index];
        }

        /// <summary>
        /// 小目標をクリアする
        /// </summary>
        public void SmallTargetClear(int index)
        {
            // Only the target index is checked. stageindex, taken from the scene ID at Init,
            // selects the page directly.
            if (memos[stageindex].GetTargets.Length <= index)
            {
                Debug.LogWarning("メモ 小目標エラー");
                return;
            }
            var target = memos[stageindex].GetTargets[index];
            target.IsCheck = true;
            var setdataname = PublicMethod.StringBuild(target.Text, "_クリア");
            // The flag is saved under the active scene's name and the target's current text, so
            // changing a target's text changes the key.
            SaveDataUtility.SetBool(SceneMerge.GetActiveSceneName(), setdataname, true);
        }

        public void OnTabNewMemo()
        {
            memos.ForEach(memo => { memo.IsActive = false; });
            tabcolls.ForEach(tabcoll => { tabcoll.enabled = true; });
            // The index is taken from tabsprites.Count - 1 for both lists, so the free-text tab
            // must be the last entry of each.
            tabcolls[tabsprites.Count - 1].enabled = false;
            tabsprites.ForEach(tabsprite => { tabsprite.spriteName = "memo_tag_off"; });
            tabsprites[tabsprites.Count - 1].spriteName = "memo_tag_on";
            newmemo.IsActive = true;
        }
    }
}

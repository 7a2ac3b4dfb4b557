/*
 * Top part of the toolbar, holding the home and select buttons, the stage number and location-name
 * labels, and the item box object. Init fills the location name from the singleton
 * BaseGameManager's background object and refreshes the stage label's anchors. It also collects
 * every child Collider2D so that IsCollActive can enable or disable them together, as UIToolBar
 * does for the Top flag.
 */
using UnityEngine;
using System.Collections.Generic;
using GameExtention;

namespace UI
{
    /// <summary>
    /// ツールバーのステータス欄のクラス
    /// </summary>
    public class UITopbar : BaseObject
    {
        [SerializeField]
        private UILabel stagenumber_label = null;

        [SerializeField]
        private ButtonObj home_button = null;

        [SerializeField]
        private ButtonObj select_button = null;

        [SerializeField]
        private UI2DSprite stagelabel_base = null;

        [SerializeField]
        private UILabel bgname_label = null;

        [SerializeField]
        private GameObject itembox_obj = null;

        [SerializeField]
        private bool is1digit;

        /// <summary>
        /// Filled only by Init, so IsCollActive does nothing before Init has run. Each Init call
        /// appends the children again.
        /// </summary>
        private List<Collider2D> colls = new List<Collider2D>();

        /// <summary>
        /// ホームボタン処理
        /// </summary>
        public ButtonObj Home
        {
            get { return home_button; }
        }

        /// <summary>
        /// セレクトボタン処理
        /// </summary>
        public ButtonObj Select
        {
            get { return select_button; }
        }

        /// <summary>
        /// 表記ラベルのGetter/Setter
        /// </summary>
        public string StageNumberLabel
        {
            // Both label properties return an empty string and ignore writes when their label is
            // not assigned.
            get
            {
                string labeltext = string.Empty;
                if (stagenumber_label != null)
                {
                    labeltext = stagenumber_label.text;
                }
                return labeltext;
            }
            private set
            {
                if (stagenumber_label != null)
                {
                    stagenumber_label.text = value;
                }
            }
        }

        public string BgNameLabel
        {
            get
            {
                string labeltext = string.Empty;
                if (bgname_label != null)
                {
                    labeltext = bgname_label.text;
                }
                return labeltext;
            }
            set
            {
                if (bgname_label != null)
                {
                    bgname_label.text = value;
                }
            }
        }

        public GameObject GetItemBoxObj
        {
            get
            {
                return itembox_obj;
            }
        }

        public void Init(string bgname)
        {
            int stageid = SceneMerge.GetActiveSceneID();

            // The label text comes from the manager's GetLocationName, not from the bgname
            // argument. It is left unchanged when the manager has no background object.
            var bg = Singleton<BaseGameManager>.Instance.GetBgObj;
            if(bg != null)
            {
                BgNameLabel = bg.GetLocationName;
            }

            if (stagelabel_base != null)
            {
                stagelabel_base.UpdateAnchors();
            }

            var colllist = CacheTransform.GetAllChildren<Collider2D>();

            colllist.ForEach(child =>
            {
                colls.Add(child);
            });
        }

        /// <summary>
        /// 当たり判定の有効・無効切り替え
        /// </summary>
        public void IsCollActive(bool IsActive)
        {
            // Switches every collider gathered in Init to the same state, so the whole top bar
            // stops or resumes taking touches at once.
            for (int i = 0; i < colls.Count; i++)
            {
                colls[i].enabled = IsActive;
            }
        }
    }
}

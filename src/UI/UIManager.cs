/*
 * Gathers the scene's UI panels from this object's children and connects their buttons to the game
 * manager and to each other. Awake runs first and looks up the camera, toolbar, menu, stage-clear
 * panel, text window, hint button, status, background slider and settings components. Init then
 * calls Init on every IUIObject below this transform and wires the callbacks. Init therefore
 * depends on Awake having filled these properties, and UIMenu.Init reads the toolbar's stage
 * label.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// UIの管理
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        [SerializeField]
        private Transform upobj_parent;
        public Transform GetUpobjParent { get { return (upobj_parent); } }
        public UICamera GetUICamera { get; private set; }
        public UIToolBar ToolBar { get; private set; }
        public UIMenu GetMenu { get; private set; }
        public UIStageClear GetStageClear { get; private set; }
        public UITextWindow GetTextWindow { get; private set; }
        public UIOpening GetOpening { get; private set; }
        public UIEnding GetEnding { get; private set; }
        [SerializeField]
        private bool isfps;
        public UIHintButton GetUIHintButton { get; private set; }
        public UIStatus GetStatus { get; private set; }
        public UIBgSlider GetBgSlider { get; private set; }
        public UISetting GetUISetting { get; private set; }

        private void Awake()
        {
            if (GetUICamera == null) {
                GetUICamera = transform.GetComponentInChildren<UICamera>();
            }

            if (ToolBar == null) {
                ToolBar = transform.GetComponentInChildren<UIToolBar>();
            }

            if (GetMenu == null)
            {
                GetMenu = transform.GetComponentInChildren<UIMenu>();
            }

            if (GetStageClear == null)
            {
                GetStageClear = transform.GetComponentInChildren<UIStageClear>();
            }

            if (GetTextWindow == null)
            {
                GetTextWindow = transform.GetComponentInChildren<UITextWindow>();
            }

            if (GetUIHintButton == null)
            {
                GetUIHintButton = transform.GetComponentInChildren<UIHintButton>();
            }

            // These three lookups pass true, so they find components on inactive objects. The
            // lookups above find only active ones and stay null if their object is disabled.
            GetStatus = transform.GetComponentInChildren<UIStatus>(true);

            GetBgSlider = transform.GetComponentInChildren<UIBgSlider>(true);

            GetUISetting = transform.GetComponentInChildren<UISetting>(true);
        }

        public void Init(BaseGameManager manager)
        {
            // Includes inactive children, so every panel is initialised even if it is currently
            // hidden.
            List<IUIObject> ilist = transform.GetComponentsInChildren<IUIObject>(true).ToList();
            ilist.ForEach(item => item.Init(manager));
            SetEvent(manager);
        }

        private void SetEvent(BaseGameManager manager)
        {
            if (ToolBar != null)
            {
                ToolBar.Bottombar.LeftArrow.SetEvent(manager.StageLeftMove);
                ToolBar.Bottombar.RightArrow.SetEvent(manager.StageRightMove);
                ToolBar.Bottombar.UpClose.SetEvent(manager.UpScreenClose);
                // Home opens the menu and hides the bottom bar. The menu's back event below shows
                // the bar again when the menu closes.
                ToolBar.Topbar.Home.SetEvent(delegate {
                    GetMenu.OnMenu();
                    ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
                });
                ToolBar.Topbar.Select.SetEvent(GetStageClear.OnSelect);
            }

            if (GetMenu != null)
            {
                GetMenu.SetHomeEvent(GetStageClear.OnHome);
                GetMenu.SetSelectEvent(GetStageClear.OnSelect);
                GetMenu.SetBackEvent(() => { ToolBar.IsToolBarActive(ToolBarType.Bottom, true); });
                // Hint and answer buttons are given null callbacks here, so pressing them runs no
                // callback from this manager.
                GetMenu.SetHintEvent(null);
                GetMenu.SetAnswerEvent(null);
                GetMenu.SetMailEvent(GetStageClear.OnMail);
            }

            if (GetUIHintButton != null)
            {
                // Shows the bottom bar when the hint button is inactive and hides it when the
                // button is active.
                GetUIHintButton.SetButtonEvent(() => { ToolBar.IsToolBarActive(ToolBarType.Bottom, !GetUIHintButton.IsActive); });
            }
        }
    }
}

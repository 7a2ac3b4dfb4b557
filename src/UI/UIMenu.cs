/*
 * Runs the in-game menu panel. It opens and closes the panel, shows the hint and answer web views,
 * and forwards each menu button to a callback registered on its ButtonObj. When the upper screen
 * is down, OnMenu first plays a hand animation, and MenuAnimaFinish opens the menu when that
 * animation ends. While the menu is open it marks the background and upper screen with IsColl and
 * swaps the banner ads for the menu ad. OnBack unwinds one level at a time: an external close
 * handler first, then the answer view back to the hint view, then the hint view, then the menu
 * itself.
 */
using GameExtention;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UIMenu : MonoBehaviour , IUIObject
    {
        [Serializable]
        public class Button
        {
            public ButtonObj home;
            public ButtonObj stageselect;
            public ButtonObj back;
            public ButtonObj hint;
            public ButtonObj answer;
            public ButtonObj mail;
            public ButtonObj escape;
            public ButtonObj sns;
            public ButtonObj camera;
            public ButtonObj light;
            public ButtonObj album;
            public ButtonObj memo;
            public ButtonObj setting;
        }
        [SerializeField]
        private GameObject body;
        /// <summary>
        /// Open state is the body object's activeSelf, and the property reads false when no body is
        /// assigned.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return (body != null && body.activeSelf);
            }
            set
            {
                if (body != null) { body.SetActive(value); }
            }
        }
        [SerializeField]
        private Button button;
        [SerializeField]
        private UILabel hintlabel;
        [SerializeField]
        private UILabel infolabel;
        [SerializeField]
        private UILabel stagenumber_label;
        /// <summary>
        /// Replaced in Init by the active scene's ID.
        /// </summary>
        private int stageid = 1;

        [SerializeField]
        private UIHintView hintview;
        [SerializeField]
        private NGUIWebview hintwebview;
        [SerializeField]
        private List<string> dltextpaths;
        [SerializeField]
        private GameObject hintclose;
        private BaseGameManager manager;
        public Button GetButton { get { return (button); } }
        public bool IsAnswer { get; private set; }
        /// <summary>
        /// One-shot latch for home and stage select. Nothing in this class clears it, so once
        /// either has fired, both ignore later taps.
        /// </summary>
        private bool istap;
        private string hinttag;
        private string answertag;
        private bool istextwindow;
        /// <summary>
        /// Raised at the end of MenuShow, after the menu and ads are shown.
        /// </summary>
        public Action showfinish;
        [SerializeField]
        private Animator hand;
        private GameAd gamead;
        /// <summary>
        /// True while the opening hand animation is playing, so MenuAnimaFinish knows whether to
        /// open the menu or only hide the hand.
        /// </summary>
        private bool ishandanima;

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            if (IsActive) { IsActive = false; }
            stagenumber_label.text = manager.GetUIManager.ToolBar.Topbar.StageNumberLabel;
            IsAnswer = false;
            stageid = SceneMerge.GetActiveSceneID();
            hinttag = PublicMethod.StringBuild("hint");
            answertag = PublicMethod.StringBuild("answer");
        }
        
        public void TextUpDate()
        {
        }

        public void OnMenu()
        {
            // Ignored while a camera fade is running; most handlers below check the same
            // condition.
            if (CameraFade.IsActive) { return; }
            if (!manager.GetUpScreen.IsUp) {
                ishandanima = true;
                hand.gameObject.SetActive(true);
                hand.Play("開始");
            }
            else {
                MenuShow();
            }
        }
        public void MenuShow()
        {
            // Hides the hand in case this is called directly rather than from the animation.
            hand.gameObject.SetActive(false);
            IsActive = true;
            manager.GetBgObj.IsColl = true;
            if (manager.GetUpScreen.IsUp) { manager.GetUpScreen.IsColl = true; }
            if (Singleton<AdManager >.Instance != null) {
                // The GameAd component is looked up once and cached for later calls.
                if (gamead == null)
                {
                    gamead = AdManager.Instance.GetComponent<GameAd>();
                }
                if (gamead != null) { gamead.MenuAd(); }
                AdManager.Instance.BannerHide();
            }
            if (showfinish != null) { showfinish(); }
        }

        /// <summary>
        /// Called when a hand animation ends. After the opening animation it shows the menu; after
        /// the closing one it only hides the hand.
        /// </summary>
        public void MenuAnimaFinish()
        {
            if (ishandanima)
            {
                MenuShow();
                ishandanima = false;
            }
            else {
                hand.gameObject.SetActive(false);
            }
            
        }

        public void OnBack()
        {
            if (CameraFade.IsActive) { return; }
            MenuBackSound();
            // A registered close handler that returns true consumes the back press, and nothing
            // else happens.
            if (GameClose()) { return; }
            // With no web view showing, back closes the menu and plays the closing hand animation
            // if the upper screen is down.
            if (!hintwebview.ViewStat) {
                MenuClose();
                if (!manager.GetUpScreen.IsUp) {
                    hand.gameObject.SetActive(true);
                    hand.Play("終了");
                }
                
            }
            else {
                hintwebview.Hide();
                // In the hint view, back hides the hint panel and calls SetActive(false, true) on
                // the home, stage select and hint buttons.
                if (!IsAnswer) {
                    hintview.IsActive = false;
                    button.home.SetActive(false, true);
                    button.stageselect.SetActive(false, true);
                    button.hint.SetActive(false, true);
                }
                else
                {
                    // In the answer view, back returns to the hint text by clearing IsAnswer and
                    // reloading the text under the hint tag.
                    IsAnswer = false;
                    hintview.InfoLabel = "ヒント";
                    hintview.TextUpdate(hinttag);
                    button.answer.SetActive(false, true);
                }
            }
        }

        public void MenuClose()
        {
            IsActive = false;
            // The background keeps IsColl while camera mode is active, even after the menu closes.
            if (!manager.GetUpScreen.IsUp && !manager.GetCameraMode.IsActive) { manager.GetBgObj.IsColl = false; }
            if (manager.GetUpScreen.IsUp) { manager.GetUpScreen.IsColl = false; }
            // Runs the back callback; UIManager sets this to show the bottom toolbar again.
            if (button.back != null) { button.back.EventExecute(); }
            if(istextwindow) { istextwindow = false; }
            if (AdManager.Instance != null)
            {
                AdManager.Instance.BannerShow("上段バナー");
                AdManager.Instance.BannerShow("下段バナー");
            }
        }

        public delegate bool onGameClose();
        public onGameClose OnGameClose { get; set; }
        /// <summary>
        /// Returns true only when a handler is registered and returns true.
        /// </summary>
        private bool GameClose() { return (OnGameClose != null && OnGameClose.Invoke()); }

        public void OnHome()
        {
            if (CameraFade.IsActive || istap) { return; }
            MenuOKSound();
            istap = true;
            if (button.home != null) { button.home.EventExecute(); }
        }

        public void OnSelect()
        {
            if (CameraFade.IsActive || istap) { return; }
            MenuOKSound();
            istap = true;
            if (button.stageselect != null) { button.stageselect.EventExecute(); }
        }
        public void OnMail()
        {
            if (CameraFade.IsActive) { return; }
            MenuOKSound();
            if (button.mail != null) { button.mail.EventExecute(); }
        }
        public void OnHint()
        {
            if (CameraFade.IsActive) { return; }
            MenuOKSound();
            button.hint.EventExecute();
        }

        public void OnHintClose()
        {
            hintwebview.Hide();
            hintclose.SetActive(false);
        }

        public void OnAnswer()
        {
            if (CameraFade.IsActive) { return; }
            // Set before the answer callback runs, so a later OnBack treats the open view as the
            // answer and returns to the hint.
            IsAnswer = true;
            if (button.answer != null) { button.answer.EventExecute(); }
        }

        /// <summary>
        /// Each setter below registers the callback only when its button is assigned; otherwise the
        /// call does nothing.
        /// </summary>
        public void SetBackEvent(EventDelegate.Callback callback)
        {
            if (button.back != null) { button.back.SetEvent(callback); }
        }
        public void SetHomeEvent(EventDelegate.Callback callback)
        {
            if (button.home != null) { button.home.SetEvent(callback); }
        }
        public void SetSelectEvent(EventDelegate.Callback callback)
        {
            if (button.stageselect != null) { button.stageselect.SetEvent(callback); }
        }
        public void SetHintEvent(EventDelegate.Callback callback) {
            if (button.hint != null) { button.hint.SetEvent(callback); }
        }
        public void SetAnswerEvent(EventDelegate.Callback callback) {
            if (button.answer != null) { button.answer.SetEvent(callback); }
        }
        public void SetMailEvent(EventDelegate.Callback callback) {
            if (button.mail != null) { button.mail.SetEvent(callback); }
        }

        public void OnOtherEscape()
        {
            // Runs the escape callback first, then opens a fixed external page.
            if (button.escape != null) { button.escape.EventExecute(); }
            string url = string.Empty;
            url = "https://links.example/other-apps";
            Application.OpenURL(url);
        }

        public void SetOtherEscapeEvent(EventDelegate.Callback callback)
        {
            if (button.escape != null) { button.escape.SetEvent(callback); }
        }

        public void MenuOKSound() { MenuSound("menu_ok"); }
        public void MenuBackSound() { MenuSound("menu_back"); }
        private void MenuSound(string soundname)
        {
            if (AudioController.Instance != null)
            {
                // Plays nothing when there is no AudioController or when silent mode is on.
                if (!manager.GetSilentMode.IsEnable) { AudioController.Play(soundname); }
            }
        }

        public void OnAppliSNS()
        {
            MenuOKSound();
            if (button.sns != null) { button.sns.EventExecute(); }
        }
        public void OnAppliCamera()
        {
            MenuOKSound();
            if (button.camera != null) { button.camera.EventExecute(); }
        }
        public void OnAppliLight()
        {
            MenuOKSound();
            if (button.light != null) { button.light.EventExecute(); }
        }
        public void OnAppliAlbum()
        {
            MenuOKSound();
            if (button.album != null) { button.album.EventExecute(); }
        }
        public void OnAppliMemo()
        {
            MenuOKSound();
            if (button.memo != null) { button.memo.EventExecute(); }
        }
        public void OnAppliSetting()
        {
            MenuOKSound();
            if (button.setting != null) { button.setting.EventExecute(); }
        }
    }
}

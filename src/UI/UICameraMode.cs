/*
 * Runs the in-game camera screen. The shutter calls othershutter_event when one is assigned;
 * otherwise it takes a screenshot with the toolbars hidden, a ghost generated and the spotlight
 * widened, then flashes white and restores the view. The album button sets a session flag that
 * tells the album's Close to also close the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seven.EscapeSystem;
using UnityEngine;

namespace UI
{
    public class UICameraMode : MonoBehaviour, IUIObject
    {
        [SerializeField]
        private GameObject body;

        [SerializeField]
        private List<GameObject> toolbars;
        public ButtonObj albumbutton;
        public System.Action OnBackEvent { get; set; }
        private BaseGameManager manager;
        /// <summary>
        /// When this is set, OnShutter calls only this action, skipping the screenshot, the album
        /// folder update and every effect.
        /// </summary>
        public System.Action othershutter_event;
        public bool IsActive
        {
            get { return body.activeSelf; }
            set
            {
                body.SetActive(value);
            }
        }

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            // Hides the body when the scene left it shown.
            if (IsActive)
            {
                IsActive = false;
            }
        }

        public void OnShutter()
        {
            if (othershutter_event == null)
            {
                // The album's screenshot folder icon is switched to filled before the capture
                // coroutine starts.
                manager.GetAlbum.ScreenShotPhoto();
                StartCoroutine(IShutter());
            }
            else
            {
                othershutter_event();
            }
        }

        private IEnumerator IShutter()
        {
            // The toolbars are hidden so they stay out of the capture. They come back in the fade
            // callback, after the ghost is hidden.
            toolbars.ForEach(toolbar => { toolbar.SetActive(false); });
            manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
            // Range with int arguments excludes the upper bound, so Generate receives a value from
            // 0 to 5.
            manager.GetGhostGene.Generate(UnityEngine.Random.Range(0, 6));
            // A timestamp down to milliseconds makes file names sort in time order as strings,
            // which the album's descending name sort turns into newest-first.
            var date = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var newfilename = PublicMethod.StringBuild("ss_", date, ".png");
            // The spotlight is widened only for the capture, and the same amounts are subtracted
            // afterwards. The light returns to its earlier values only if nothing else changes
            // them in between.
            manager.GetSPLight.SPLightRange += 2;
            manager.GetSPLight.SPLightSpot += 50;
            yield return StartCoroutine(ScreenShot.ITakeScreenShot(newfilename, 480));
            manager.GetSPLight.SPLightRange -= 2;
            manager.GetSPLight.SPLightSpot -= 50;
            if (AudioController.Instance != null && !manager.GetSilentMode.IsEnable)
            {
                AudioController.Play("camera");
            }
            CameraFade.IsLoadingTextShow = false;
            CameraFade.SetFadeTextureColor(Color.white);
            yield return CameraFade.Trans(0.05f, 0, Color.white, () =>
            {
                manager.GetGhostGene.Hide();
                toolbars.ForEach(toolbar => { toolbar.SetActive(true); });
                manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
            });
        }

        public void OnBack()
        {
            manager.GetUIManager.GetMenu.MenuBackSound();
            if (OnBackEvent != null)
            {
                OnBackEvent();
            }
        }

        public void OnAlbum()
        {
            if (AudioController.Instance != null && !manager.GetSilentMode.IsEnable)
            {
                AudioController.Play("menu_back");
            }
            // UIAlbum.Close reads and clears this flag.
            Session.SetBoolean("カメラ遷移", true);
            manager.GetUIManager.GetMenu.MenuShow();
            manager.GetAlbum.IsActive = true;
        }

        public void AllDelete()
        {
            ScreenShot.DeleteScreenShot();
        }
    }
}

/*
 * Drives the stage-clear screen. Init reads the stage number from the scene name and attaches two
 * alpha tweens; FadeInit configures them, and FadeStart plays the first one, which dims the screen
 * and then unlocks the clear button. Pressing that button plays the second tween up to full
 * opacity, and its finish hides the fade and runs the caller's action. EventStart plays the clear
 * sound, logs the clear, writes clear and unlock flags through EscapeSystem.SaveDataUtility and
 * shows the clear screen; those flags are flushed on destroy or pause. The navigation handlers
 * share one istap guard and load scenes through OnButton.
 */
#pragma warning disable 0109
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using GameExtention;

namespace UI
{
    /// <summary>
    /// クリア画面のクラス
    /// </summary>
    public class UIStageClear : MonoBehaviour, IUIObject
    {

        /// <summary>
        /// End alpha of the first tween and start alpha of the second, so the screen holds at this
        /// dim level until the clear button is pressed.
        /// </summary>
        [SerializeField, MyRange(0, 1)]
        private float fadealpha = 0.3f; // ステージクリアフェードのアルファ値

        [SerializeField]
        private GameObject panel = null;

        [SerializeField]
        private GameObject clearfade = null;

        [SerializeField]
        private GameObject fadesprite = null;

        [SerializeField]
        private TweenAlpha clearbutton = null;

        [SerializeField]
        private GameObject clearobj = null;

        [SerializeField]
        private UILabel stagelabel = null;

        private BaseGameManager manager = null;

        private List<TweenAlpha> clearfades = new List<TweenAlpha>();

        private Collider2D coll_clearbutton = null;

        private int stageid = 0;

        /// <summary>
        /// Set by the first navigation handler that gets through and never cleared in this class,
        /// so each instance starts at most one scene transition.
        /// </summary>
        private bool istap = false;

        /// <summary>
        /// Lets OnClearButton run only once, so the final tween and its callback cannot be
        /// restarted.
        /// </summary>
        private bool isclearbutton = false;

        /// <summary>
        /// Tags of the stages unlocked on the first Stage01 clear and checked for the last-stage
        /// unlock; the first stage's own tag is not among them.
        /// </summary>
        private List<string> sttags = new List<string>()
        {
            "トイレ", "音楽室", "理科室", "体育館前", "保健室",
        };
        /// <summary>
        /// 稼働フラグ
        /// </summary>
        public bool IsActive
        {
            get { return panel.activeSelf; }
            set { panel.SetActive(value); }
        }

        public bool IsFadeScreen
        {
            get { return clearfade.activeSelf; }
            set
            {
                // Turning the fade on also turns the panel on if it is off; turning the fade off
                // never hides the panel.
                if (!IsActive)
                {
                    IsActive = value;
                }
                clearfade.SetActive(value);
            }
        }

        public bool IsClearScreen
        {
            get { return clearobj.activeSelf; }
            set
            {
                if (!IsActive)
                {
                    IsActive = value;
                }
                clearobj.SetActive(value);
            }
        }

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            string stagename = SceneMerge.GetActiveSceneName();
            // For example, "Stage03" becomes "03" and parses to 3. A name that does not parse
            // leaves stageid at 0, which is then sent in the clear log.
            stagename = stagename.Replace("Stage", string.Empty);
            int.TryParse(stagename, out stageid);

            // Both tweens sit on the same fadesprite object and start disabled, so neither runs
            // until FadeStart or OnClearButton plays it. FadeInit refers to them by index 0 and 1.
            for (int i = 0; i < 2; i++)
            {
                clearfades.Add(fadesprite.AddComponent<TweenAlpha>());
                clearfades[i].enabled = false;
            }

            coll_clearbutton = clearbutton.GetComponent<Collider2D>();
            coll_clearbutton.enabled = false;

            LabelChange();
        }

        private void LabelChange()
        {
            string scenename = SceneMerge.GetActiveSceneName();

            if (scenename.Contains("01"))
            {
                stagelabel.text = "教室";
            }
            else if (scenename.Contains("02"))
            {
                stagelabel.text = "トイレ";
            }
            else if (scenename.Contains("03"))
            {
                stagelabel.text = "音楽室";
            }
            else if (scenename.Contains("04"))
            {
                stagelabel.text = "理科室";
            }
            else if (scenename.Contains("05"))
            {
                stagelabel.text = "体育館";
            }
            else if (scenename.Contains("06"))
            {
                stagelabel.text = "保健室";
            }
        }

        /// <summary>
        /// Needs Init to have created both tweens, and must run before FadeStart. Tween 0 always
        /// takes 0.5 seconds, while fadetime only sets the second tween's length: with the default
        /// alpha, fadetime 1 takes the screen from 0.3 to 1 in one second.
        /// </summary>
        public void FadeInit(float fadetime, Action action)
        {
            clearfades[0].duration = 0.5f;
            clearfades[0].from = 0;
            clearfades[0].to = fadealpha;

            clearfades[0].SetOnFinished(() =>
            {
                CoroutineCommon.Wait(() =>
                {
                    coll_clearbutton.enabled = true;
                });
            });


            clearfades[1].duration = fadetime;
            clearfades[1].from = clearfades[0].to;
            clearfades[1].to = 1;

            // action is invoked without a null check.
            clearfades[1].SetOnFinished(() =>
            {
                IsFadeScreen = false;
                action();
            });
        }

        public void FadeStart()
        {
            IsFadeScreen = true;
            clearfades[0].PlayForward();
            clearbutton.PlayForward();
        }

        public void OnClearButton()
        {
            if (isclearbutton)
            {
                return;
            }
            AudioController.Play("ok");
            isclearbutton = true;
            clearfades[1].PlayForward();
        }

        public void EventStart()
        {

            if (AudioController.Instance != null)
            {
                if (!AudioController.IsPlaying("el"))
                {
                    AudioController.Play("clear");
                }
            }

            // The log carries the stageid parsed in Init. It is sent by a coroutine on this
            // component, so it stops if the object is destroyed first.
            ActTransmission.PostData clearlog = new ActTransmission.PostData("clearstage", stageid);

            StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, clearlog));

            // Runs on the first Stage01 clear only. The first stage's clear flag is read here
            // before it is written further down, so the five stages are unlocked once.
            if (SceneMerge.GetActiveSceneName() == "Stage01" && !EscapeSystem.SaveDataUtility.GetBool("Stage", "教室_クリア", false))
            {
                for (int i = 0; i < sttags.Count; i++)
                {
                    string tag = PublicMethod.StringBuild(sttags[i], "_解放");
                    EscapeSystem.SaveDataUtility.SetBool("Stage", tag, true);
                }
            }

            string stagetag = string.Empty;
            //ステージ解放
            switch (SceneMerge.GetActiveSceneID())
            {
                case 1:
                    stagetag = "教室";
                    break;
                case 2:
                    stagetag = "トイレ";
                    break;
                case 3:
                    stagetag = "音楽室";
                    break;
                case 4:
                    stagetag = "理科室";
                    break;
                case 5:
                    stagetag = "体育館前";
                    break;
                case 6:
                    stagetag = "保健室";
                    break;
                case 7:
                    stagetag = "最後の教室";
                    break;
            }

            string cleartag = PublicMethod.StringBuild(stagetag, "_クリア");

            EscapeSystem.SaveDataUtility.SetBool("Stage", cleartag, true);

            // The last-stage unlock flag is recomputed on every other stage's clear. It is true
            // only when every sttags entry has its clear flag, and the loop stops at the first
            // missing one.
            if (stagetag != "最後の教室")
            {
                bool isClear = true;
                for (int i = 0; i < sttags.Count; i++)
                {
                    string tag = PublicMethod.StringBuild(sttags[i], "_クリア");
                    isClear &= EscapeSystem.SaveDataUtility.GetBool("Stage", tag, false);
                    if (!isClear)
                    {
                        break;
                    }
                }

                EscapeSystem.SaveDataUtility.SetBool("Stage", "最後の教室_解放", isClear);
            }

            IsClearScreen = true;
        }

        /// <summary>
        /// Save data is flushed when this object is destroyed and when the app is paused.
        /// </summary>
        void OnDestroy()
        {
            EscapeSystem.SaveDataUtility.Flush();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                EscapeSystem.SaveDataUtility.Flush();
            }
        }

        public void OnHome()
        {
            // Ignored while a camera fade is running or after any navigation has started;
            // OnSelect, OnRetry and OnNext use the same guard.
            if ( CameraFade.IsActive || istap)
                return;

            istap = true;
            StartCoroutine(OnButton("Home"));
        }

        public void OnSelect()
        {
            if ( CameraFade.IsActive || istap)
                return;

            istap = true;
            StartCoroutine(OnButton("Select"));
        }

        public void OnRetry()
        {
            if ( CameraFade.IsActive || istap)
                return;

            istap = true;
            StartCoroutine(OnButton(SceneMerge.GetActiveSceneName()));
        }

        public void OnNext()
        {
            if ( CameraFade.IsActive || istap)
                return;

            istap = true;
            StartCoroutine(OnButton(SceneMerge.NextStageSceneName()));
        }

        // お問合せ
        public void OnMail()
        {
            // Sets AdInterstitial.IsExclusion before handing a mailto link to the OS. The subject
            // is URL-escaped first.
            AdInterstitial.IsExclusion = true;
            string mail_address = "support@game-studio.example";
            string subject = PublicMethod.StringBuild(
                "android"
                ," "
                ,"1.0.3"
                ," "
                ,"七不思議"
                ,"：不具合報告"
                );
            subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
            string mail_url = PublicMethod.StringBuild(
                "mailto:"
                ,mail_address
                ,"?subject="
                ,subject
                );
            Application.OpenURL(mail_url);
        }

        // SNS
        public void OnSNS()
        {
        }


        /// <summary>
        /// Hides the banner and rectangle ads and waits for the confirm sound to finish, or 0.1
        /// seconds when no AudioObject comes back. It then shows the loading text, locks the fade
        /// and waits on CameraFade.Trans for scenename.
        /// </summary>
        private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
        {
            // ad icon hide.

            if (AdManager.Instance != null)
            {
                AdManager.Instance.BannerHide();
                AdManager.Instance.RectangleHide();
            }

            AudioObject audio = AudioController.Play("ok");
            yield return new WaitForSeconds(audio != null ? audio.clipLength : 0.1f);

            CameraFade.IsLoadingTextShow = true;
            CameraFade.IsFadeLock = true;
            yield return CameraFade.Trans(0.25f, scenename);
        }
    }
}

/*
 * Runs the stage select screen. Start makes sure the camera fade is active, loads save data and
 * initialises the keys. It then fades in unless a lock is left from the previous transition, and
 * may show an interstitial ad. Tapping a key opens a dialog and stores the chosen scene name and
 * save key. OnGoHere moves on directly for an uncleared stage and asks first for a cleared one.
 * OnYes resets that stage's saved data before the move. Save data is flushed on destroy and on
 * pause.
 */
using EscapeSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI.StageSelect {
    public class UIStageSelect : MonoBehaviour {

        #region property

        [SerializeField]    private GameObject parent;
        [SerializeField]    private UISceneLevel stage01;
        private List<UISceneLevel> levels = new List<UISceneLevel>();

        private UIGrid button_grid;
        private bool istap;

        [SerializeField]    private ButtonObj homebutton;
        [SerializeField]    private GameObject dialog;
        [SerializeField]    private List<UIStageSelectKey> keys;
        [SerializeField]    private List<UILabel> location_labels;
        [SerializeField]    private UI2DSprite keyobj;
        [SerializeField]    private List<Sprite> keysprites;

        [SerializeField]    private GameObject datadialog;


        private string scenename;
        private string savekey;

        #endregion

        #region MonoBehaviour functions

        private void Awake() {
            button_grid = parent.GetComponent<UIGrid>();
        }

        IEnumerator Start() {

            if (!CameraFade.IsActive) {
                CameraFade.SetCameraActive(true);
            }

            SaveDataUtility.Load();
            yield return StartCoroutine(Init());

            //フェードイン完了まで待機
            if (!CameraFade.IsFadeLock) {
                yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f); //フェードイン(半透明から透明)
            } else {
                // IOnButton sets this lock before a scene change, so here the fade-in is skipped
                // and the flag is cleared so it is used only once.
                CameraFade.IsFadeLock = false;
            }

            //ステージセレクトに戻ってきたら広告
            if (Singleton<AdInterstitial>.Instance != null 
                && UnityEngine.Random.Range(0, 100) < PlayerPrefs.GetInt("stselect_showrate", 20)
            ) {
                // Range(0, 100) yields 0 to 99. With the default rate of 20, rolls 0 to 19 show
                // the ad, about one visit in five.
                Singleton<AdInterstitial>.Instance.StageSelectAdShow();
            }

        }

        IEnumerator Init() {

            // The flag is written only when it is absent, so a saved value is never overwritten.
            if (!SaveDataUtility.HasKey("Stage", "教室_解放")) {
                SaveDataUtility.SetBool("Stage", "教室_解放", true);
            }

            for (int i = 0; i < keys.Count; i++) {
                keys[i].Init();
                // Each key is initialised on its own frame.
                yield return null;
            }

        }

        public void OnKey(UIStageSelectKey key) {
            int num = -1;
            // The key's object name gives its zero-based index, which selects its sprite and
            // builds its scene name.
            int.TryParse(key.name, out num);
            if (num == -1) {
                return;
            }

            if (AudioController.Instance != null) {
                AudioController.Play("select_key");
            }

            //鍵タップで反応しないように
            keys.ForEach(element => element.IsColl = false);

            keyobj.sprite2D = keysprites[num];
            keyobj.MakePixelPerfect();

            // The tag stays in savekey for the clear flag even when the label shows "？？？".
            var location = (key.GetStTag != "最後の教室") ? key.GetStTag : "？？？";
            location_labels.ForEach(element => element.text = location);
            savekey = key.GetStTag;

            dialog.SetActive(true);
            // Index 0 gives "Stage01" and index 9 gives "Stage10", because "d2" pads to two
            // digits.
            scenename = "Stage" + (num + 1).ToString("d2");
            if (scenename == "Stage01") {
                // location_labels needs at least two entries for this override.
                location_labels[1].text = "全て";
            }
        }


        public void OnGoHere() {
            var gettag = savekey + "_クリア";
            if (!SaveDataUtility.GetBool("Stage", gettag, false)) {
                dialog.SetActive(false);
                homebutton.SetActive(true, false);

                StartCoroutine(IOnButton(scenename));
            } else {
                if (AudioController.Instance != null) {
                    AudioController.Play("ok");
                }
                if (datadialog != null) {
                    datadialog.SetActive(true);
                }
            }

        }

        public void OnDialogClose() {

            if (AudioController.Instance != null) {
                AudioController.Play("back");
            }

            keys.ForEach(element => element.IsColl = true);

            dialog.SetActive(false);
        }


        public void OnYes() {
            // Sets istap so OnHome ignores taps while this transition runs.
            istap = true;

            var gettag = savekey + "_クリア";
            SaveDataUtility.SetBool("Stage", gettag, false);

            if (scenename != "Stage01") {
                SaveDataUtility.InitData(new string[] { scenename });
            } else {
                // Choosing Stage01 resets the "Stage" group and every listed stage, not just the
                // one scene.
                SaveDataUtility.InitData(new string[] { "Stage", "Stage01", "Stage02", "Stage03", "Stage04", "Stage05", "Stage06", "Stage07" });
            }

            StartCoroutine(IOnButton(scenename));
        }

        public void OnNo() {
            if (AudioController.Instance != null) {
                AudioController.Play("back");
            }

            if (datadialog != null) {
                datadialog.SetActive(false);
            }
        }

        public void OnHome() {

            // This check stops a second scene load while a fade is running or after a destination
            // is chosen.
            if (CameraFade.IsActive || istap) {
                return;
            }

            OnLevelButton();

            StartCoroutine(IOnButton("Home"));
        }

        public void OnLevelButton() {

            istap = true;

            levels.ForEach(level => level.IsColl2D = false);
        }

        IEnumerator IOnButton(string scenename) {
            if (AudioController.Instance != null) {
                AudioController.Play("移動");
            }

            // A receiving scene that checks IsFadeLock, as Start does here, skips its own fade-in.
            CameraFade.IsFadeLock = true;
            CameraFade.SetFadeTexture(1);
            yield return CameraFade.Trans(1f, scenename);
        }


        private void OnDestroy() {
            SaveDataUtility.Flush();
        }



        void OnApplicationPause(bool pauseStatus) {
            if (pauseStatus) {
                // アプリケーションを閉じた時にデータをセーブします
                SaveDataUtility.Flush();
            }
        }
        #endregion
    }
}

/*
 * Runs the album screen: a folder view leads either to fixed photo thumbnails, whose pages open in
 * swipeable scroll views with page dots, or to screenshots loaded from disk into a name-sorted
 * thumbnail grid. Init must run before the other members, because it caches the folder sprites,
 * thumbnails and photo scroll views that they index. Close steps back one level, chosen by which
 * panel is currently active. Tapping a screenshot stores it in ssthumbna, and share and delete
 * then act on that stored thumbnail. Loading runs as a coroutine that yields once per file and
 * once per thumbnail, so the work is spread over frames.
 */
using System.Collections;
using System.Collections.Generic;
using Seven.EscapeSystem;
using UnityEngine;

namespace UI
{
    public class UIAlbum : MonoBehaviour, IUIObject
    {
        [SerializeField]
        private GameObject body;
        [SerializeField]
        private Transform thumbnail_parent;
        [SerializeField]
        private Transform photo_parent;
        [SerializeField]
        private GameObject photoupcoll; // 写真画面タップ用
        [SerializeField]
        private GameObject folderobj;
        [SerializeField]
        private GameObject newphotoobj;
        [SerializeField]
        private UIScrollView ssscroll;
        [SerializeField]
        private GameObject ss_scrolldrag;
        [SerializeField]
        private UIGrid ssscroll_grid;
        [SerializeField]
        private GameObject ssthumbna_prefab;
        [SerializeField]
        private GameObject waittime;
        [SerializeField]
        private GameObject ssshowobj;
        [SerializeField]
        private UI2DSprite ssshowsprite;
        [SerializeField]
        private ButtonObj ss_sharebutton;
        [SerializeField]
        private ButtonObj ss_deletebutton;
        /// <summary>
        /// Sprites loaded from the screenshot folder. Its count is compared with the file count to
        /// decide whether a reload is needed.
        /// </summary>
        private List<Sprite> screenshots = new List<Sprite>();
        /// <summary>
        /// Thumbnails created for the current screenshots. They are index-aligned with screenshots,
        /// and the next reload destroys them.
        /// </summary>
        private List<UISSThumbnaill> ssthumbnas = new List<UISSThumbnaill>();
        private List<Transform> thumbnails;
        private List<UIScrollView> photos;
        /// <summary>
        /// Filled by Init. Index 0 is the fixed-photo folder and index 1 the screenshot folder,
        /// matching the indices OnFolder receives; the IsActive setter and the delete path switch
        /// index 1 between its filled and empty sprites.
        /// </summary>
        private List<UISprite> folders;
        [SerializeField]
        private List<UI2DSprite> priphotos;
        [SerializeField]
        private GameObject priphotoshowobj;
        [SerializeField]
        private UI2DSprite priphotoshow;
        [SerializeField]
        private GameObject smalcircleobj;
        [SerializeField]
        private List<UI2DSprite> smallcircles;

        /// <summary>
        /// Index into photos of the page opened by OnPhoto. PhotoActive(false) closes whichever
        /// view this points to, so it has to stay unchanged while a photo is shown.
        /// </summary>
        private int showindex;
        /// <summary>
        /// File count from the last load. It is decremented on delete, so the folder icon can
        /// switch to empty at zero without rereading the disk.
        /// </summary>
        private int sscount;
        private bool isinit;
        private BaseGameManager manager;
        private int photoscroll_count;
        /// <summary>
        /// Last tapped screenshot thumbnail. Share and delete do nothing while it is null.
        /// </summary>
        private UISSThumbnaill ssthumbna;

        public bool IsActive
        {
            get { return body.activeSelf; }
            set
            {
                body.SetActive(value);
                // Opening the album hides the share and delete buttons and refreshes the
                // screenshot folder icon from whether any screenshot file exists. The icon has to
                // be refreshed here because files may have been added or removed while the album
                // was closed. Because the setter indexes folders, it relies on Init having run.
                if (value)
                {
                    SS_ButtonActive(false);
                }
                if (value)
                {
                    folders[1].spriteName = ScreenShot.IsFile ? "picture_folder" : "picture_folder_empty";
                }
            }
        }

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            // OnFolder, OnPhoto and the IsActive setter address entries by position in these
            // lists, so the child order in the scene determines what each index opens.
            folders = folderobj.GetAllChildren<UISprite>(true);
            thumbnails = thumbnail_parent.GetAllChildren<Transform>(true);
            photos = photo_parent.GetAllChildren<UIScrollView>(true);
            // Every photo scroll view moves the page dots.
            if (photos != null)
            {
                // Each photo's centering component reports the page that becomes centered, and
                // that report recolors the page dots.
                photos.ForEach(photo => photo.GetComponent<UICenterOnChild>().onCenter = SmallCircleChange);
            }
            ssscroll_grid.onCustomSort = CustomSort;
            // When this stage save flag is set, every fixed photo thumbnail is activated.
            // Otherwise the thumbnails keep the state the scene gave them.
            if (SaveDataUtility.GetBool("Stage01", "窓カメラ撮影後", false))
            {
                ClassRoomPhoto();
            }
            folders[0].spriteName = "picture_folder";
            // Hides an album that was left open in the scene. The setter only hides the body here,
            // and it is skipped when the album is already hidden.
            if (IsActive)
            {
                IsActive = false;
            }
        }

        /// <summary>
        /// The centered page object's name must parse as an integer, and that integer is used as a
        /// dot index. Example: centering page "2" colors dot 2 white and every other dot gray. A
        /// null object or a non-numeric name leaves the dots unchanged, and a number past the dot
        /// count turns every dot gray.
        /// </summary>
        private void SmallCircleChange(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            var index = -1;
            if (!int.TryParse(obj.name, out index))
            {
                index = -1;
            }
            if (index == -1)
            {
                return;
            }
            for (int i = 0; i < smallcircles.Count; i++)
            {
                smallcircles[i].SetColor(i == index ? Color.white : Color.gray);
            }
        }

        /// <summary>
        /// 教室での撮影を解放する
        /// </summary>
        public void ClassRoomPhoto()
        {
            thumbnails.ForEach(element => { element.SetActive(true); });
        }

        /// <summary>
        /// スクリーンショットを解禁する
        /// </summary>
        public void ScreenShotPhoto()
        {
            if (folders[1].spriteName != "picture_folder")
            {
                folders[1].spriteName = "picture_folder";
            }
        }

        /// <summary>
        /// Returns the started coroutine, so callers can yield on the load if they need it
        /// finished.
        /// </summary>
        public Coroutine LoadScreenShot()
        {
            return StartCoroutine(_LoadScreenShot());
        }

        private IEnumerator _LoadScreenShot()
        {
            // The screenshot panel is shown before the file check, so an empty folder still opens
            // the (empty) screenshot view.
            ss_scrolldrag.SetActive(true);
            var filenames = ScreenShot.GetFileNames();
            sscount = filenames.Count;
            if (sscount == 0)
            {
                // The list is emptied with the folder, so the next screenshot loads again.
                screenshots.Clear();
                newphotoobj.SetActive(true);
                yield break;
            }

            // 既存のスクリーンショットを取得する
            var maxindex = filenames.Count;
            // Only counts are compared, so the cached sprites and thumbnails are kept whenever the
            // number of files matches the number of loaded sprites. If a file failed to load, the
            // counts differ and every later call reloads.
            if (screenshots.Count == maxindex)
            {
                newphotoobj.SetActive(true);
                ssscroll.ResetPosition();
                yield break;
            }

            // 新しいスクリーンショットを取得する前に初期化
            ssthumbnas.ForEach(ssthumbna => { if (ssthumbna != null) { Destroy(ssthumbna.gameObject); } });

            // 読み込み表示
            newphotoobj.SetActive(true);
            waittime.SetActive(true);
            // Waits one frame, so the loading indicator is drawn before the per-file loads start.
            yield return null;

            // スクリーンショットの読み込み
            yield return ILoadScreenShot(filenames);

            // スクリーンショットのサムネイル作成
            yield return IThumbnaillCreate();
            yield return null;

            // 読み込み表示終了
            waittime.SetActive(false);
            if (screenshots.Count > 0)
            {
                isinit = true;
            }
        }

        /// <summary>
        /// Rebuilds screenshots from scratch, one file per frame. Null results are skipped, so the
        /// list can end up shorter than filenames.
        /// </summary>
        private IEnumerator ILoadScreenShot(List<string> filenames)
        {
            screenshots.Clear();
            for (int i = 0; i < filenames.Count; i++)
            {
                Sprite ss = ScreenShot.LoadScreenShotToSprite(filenames[i], 480);
                if (ss != null)
                {
                    screenshots.Add(ss);
                }
                yield return null;
            }
        }

        /// <summary>
        /// All thumbnails are created and named first, and the grid is repositioned once. Only then
        /// is each thumbnail initialized with its sprite and the tap callback. Because ssthumbnas
        /// and screenshots are filled in the same order, entry i of one pairs with entry i of the
        /// other, even though the grid sorts the transforms.
        /// </summary>
        private IEnumerator IThumbnaillCreate()
        {
            ssthumbnas.Clear();
            for (int i = 0; i < screenshots.Count; i++)
            {
                var newssthumbna = NGUITools.AddChild(ssscroll_grid.gameObject, ssthumbna_prefab).GetComponent<UISSThumbnaill>();
                ssscroll_grid.AddChild(newssthumbna.transform);
                newssthumbna.name = screenshots[i].name;
                ssthumbnas.Add(newssthumbna);
                yield return null;
            }
            ssscroll_grid.Reposition();
            for (int i = 0; i < ssthumbnas.Count; i++)
            {
                ssthumbnas[i].Init(ssscroll_grid, screenshots[i], ThumbnaillTapReceiver);
                yield return null;
            }
        }

        /// <summary>
        /// Sorts grid children by name in descending order. Example: for a = "ss_2" and b = "ss_1",
        /// Compare("ss_1", "ss_2") is negative, so "ss_2" is placed first. With the camera's
        /// timestamped file names, the newest screenshot comes first.
        /// </summary>
        private int CustomSort(Transform a, Transform b)
        {
            return string.Compare(b.name, a.name);
        }

        public void OnPhoto(int index)
        {
            manager.GetUIManager.GetMenu.MenuOKSound();
            showindex = index;
            PhotoActive(true);
        }

        public void PhotoActive(bool isactive)
        {
            // The shown page is reset before it is hidden, so it reopens at its starting position.
            if (!isactive)
            {
                photos[showindex].ResetPosition();
            }
            photo_parent.SetActive(isactive);
            photoupcoll.SetActive(isactive);
            photos[showindex].gameObject.SetActive(isactive);
            smalcircleobj.SetActive(isactive);
        }

        public void Close()
        {
            manager.GetUIManager.GetMenu.MenuBackSound();

            // Branches are tested from the folder view inward. Within each panel, an open enlarged
            // image is closed before the panel itself.
            if (folderobj.gameObject.activeSelf)
            {
                // This session flag is set by the camera screen's album button. When the album was
                // opened that way, backing out of the folder view also closes the menu, and the
                // flag is cleared.
                if (Session.GetBoolean("カメラ遷移", false))
                {
                    Session.SetBoolean("カメラ遷移", false);
                    manager.GetUIManager.GetMenu.MenuClose();
                }
                IsActive = false;
            }
            else if (thumbnail_parent.gameObject.activeSelf)
            {
                if (!photo_parent.gameObject.activeSelf)
                {
                    if (priphotoshowobj.activeSelf)
                    {
                        priphotoshowobj.SetActive(false);
                    }
                    else
                    {
                        thumbnail_parent.SetActive(false);
                        folderobj.SetActive(true);
                    }
                }
                else
                {
                    // 写真拡大表示中
                    if (priphotoshowobj.activeSelf)
                    {
                        priphotoshowobj.SetActive(false);
                    }
                    else
                    {
                        PhotoActive(false);
                    }
                }
            }
            else if (newphotoobj.activeSelf)
            {
                // In the screenshot view, the first Close hides an enlarged screenshot together
                // with its buttons. A second Close returns to the folder view.
                if (!ssshowobj.activeSelf)
                {
                    newphotoobj.SetActive(false);
                    ss_scrolldrag.SetActive(false);
                    folderobj.SetActive(true);
                }
                else
                {
                    SS_ButtonActive(false);
                    ssshowobj.SetActive(false);
                }
            }
        }

        public void OnFolder(int index)
        {
            manager.GetUIManager.GetMenu.MenuOKSound();
            folderobj.SetActive(false);
            // Any index other than 0 or 1 only hides the folder view and opens nothing.
            if (index == 0)
            {
                thumbnail_parent.SetActive(true);
            }
            else if (index == 1)
            {
                LoadScreenShot();
            }
        }

        /// <summary>
        /// Passed to every thumbnail in IThumbnaillCreate. It records the tapped thumbnail and
        /// shows its sprite enlarged together with the share and delete buttons.
        /// </summary>
        private void ThumbnaillTapReceiver(UISSThumbnaill thumbna)
        {
            manager.GetUIManager.GetMenu.MenuOKSound();
            ssthumbna = thumbna;
            SS_ButtonActive(true);
            ssshowobj.SetActive(true);
            ssshowsprite.sprite2D = ssthumbna.GetScreenShot;
        }

        /// <summary>
        /// スクリーンショットのシェア
        /// </summary>
        public void OnScreenShotShare()
        {
            if (ssthumbna != null)
            {
                StartCoroutine(IScreenShotShare());
            }
        }

        private IEnumerator IScreenShotShare()
        {
            // Sets the interstitial exclusion flag before sharing whenever that singleton exists.
            if (Singleton<AdInterstitial>.Instance != null)
            {
                AdInterstitial.IsExclusion = true;
            }
            // When sound is on, waits for the OK sound's clip length (0.05 seconds if no clip
            // plays), so the sound finishes before the share step.
            if (AudioController.Instance != null && !manager.GetSilentMode.IsEnable)
            {
                var audio = AudioController.Play("menu_ok");
                yield return CoroutineCommon.Wait(audio == null ? 0.05f : audio.clipLength);
            }
            // The file path is rebuilt from the sprite name plus ".png", which relies on sprite
            // names matching the stored file names.
            var path = PublicMethod.StringBuild(ScreenShot.SSFolderPath, "/", ssthumbna.GetScreenShot.name, ".png");
            yield return IShareText(path);
        }

        /// <summary>
        /// スクリーンショットの削除
        /// </summary>
        public void OnScreenShotDelet()
        {
            // Removes the thumbnail and its file, then reloads. screenshots still holds the old
            // count at that point, so LoadScreenShot sees a mismatch and rebuilds the grid.
            // Example: with 3 files, a delete leaves sscount at 2 and the reload shows 2
            // thumbnails. Deleting the last file makes sscount 0, which switches the folder icon
            // to empty, and the reload then clears the sprite list.
            if (ssthumbna != null)
            {
                manager.GetUIManager.GetMenu.MenuOKSound();
                ssshowobj.SetActive(false);
                SS_ButtonActive(false);
                var filename = PublicMethod.StringBuild(ssthumbna.GetScreenShot.name, ".png");
                ssthumbna.Delete();
                ScreenShot.DeleteScreenShot(filename);
                ssscroll_grid.Reposition();
                ssscroll.ResetPosition();
                sscount--;
                if (sscount == 0)
                {
                    folders[1].spriteName = "picture_folder_empty";
                }
                LoadScreenShot();
            }
        }

        private void SS_ButtonActive(bool isactive)
        {
            ss_sharebutton.SetActive(true, isactive);
            ss_deletebutton.SetActive(true, isactive);
        }

        private IEnumerator IShareText(string path)
        {
            // Posts a form with com set to 0 to the share endpoint under the server base URL. The
            // reply text becomes the share message, and an empty reply falls back to the built-in
            // text. On a request error nothing is shared and the error is logged; exceptions from
            // the share call are logged as well.
            var form = new WWWForm();
            form.AddField("com", 0);
            var texturl = PublicMethod.StringBuild(ServerExamination.BaseURL, "share/str.php");
            using (var www = new WWW(texturl, form))
            {
                yield return www;
                try
                {
                    if (www.isDone && string.IsNullOrEmpty(www.error))
                    {
                        Debug.Log("www.text----------->" + www.text);
                        SocialConnector.Share(!string.IsNullOrEmpty(www.text) ? www.text : "拡散！", string.Empty, path);
                    }
                    else
                    {
                        Debug.Log(www.error);
                        yield break;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    yield break;
                }
            }
        }

        /// <summary>
        /// プリフォトのタップ
        /// </summary>
        /// <param name="index"></param>
        public void OnPriPhotoTap(int index)
        {
            manager.GetUIManager.GetMenu.MenuOKSound();
            priphotoshow.sprite2D = priphotos[index].sprite2D;
            priphotoshowobj.SetActive(true);
        }
    }
}

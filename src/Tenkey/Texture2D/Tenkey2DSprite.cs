/*
 * Ten-key input that shows typed digits as sprites on renderers found under displayobj. Each digit
 * shifts the shown sprites one slot along and puts the newest in slot 0, while clear drops the
 * last key and shifts them back; tapcount tracks how many slots are filled. Every key is ignored
 * once IsAnswer holds, and Reset blanks the display and the stored keys.
 */
using System.Collections.Generic;
using Tenkey;
using UnityEngine;
using UnityEngine.UI;

namespace Tenkey.Texture2D
{
    public class Tenkey2DSprite : Tenkey2DBase
    {
        /// <summary>
        /// テンキー入力モードの、表示用に使うスプライトの配列
        /// </summary>
        [SerializeField] private List<Sprite> sprites;
        /// <summary>
        /// テンキー入力モードの、表示用に使うスプライトの初期値
        /// </summary>
        [SerializeField] private Sprite initsprite;

        /// <summary>
        /// テンキー入力モードの、表示を何番目まで表示しているかの数
        /// </summary>
        private int tapcount = 0;
        private List<SpriteRenderer> displays = new List<SpriteRenderer>();

        public override void Init(Tenkey.Extention.PushedKeyCheck pushedevent = null)
        {
            base.Init(pushedevent);
            // Slot order follows the order in which the children are returned, with slot 0 showing
            // the newest digit.
            var renderers = displayobj.GetAllChildren<SpriteRenderer>(true);
            renderers.ForEach(renderer =>
            {
                displays.Add(renderer);
            });
            tapcount = 0;
        }

        /// <summary>
        /// テンキーボタンを押した時
        /// </summary>
        /// <param name="key"></param>
        public override void OnTenKey(Tenkey2DButton key)
        {
            // No more digits are taken once displaycount keys are stored.
            if (pushedkeys.Count >= displaycount || IsAnswer)
            {
                return;
            }

            AudioController.Play("入力");
            key.IsColl = false;

            base.OnTenKey(key);
            // base.OnTenKey runs first; the display change is passed as the first callback to
            // IOnTenKey.
            StartCoroutine(IOnTenKey(key, () =>
            {
                AddNumberinDisplay(key.Number);
            }, null));
        }
        private void AddNumberinDisplay(int index)
        {
            // Example: slots 5,3 with tapcount 2 and key 7 give 7,5,3; each sprite moves up one,
            // so the list needs more slots than tapcount.
            for (int i = tapcount; i > 0; i--)
            {
                if (i - 1 >= 0)
                {
                    displays[i].sprite = displays[i - 1].sprite;
                }
                else break;
            }
            displays[0].sprite = sprites[index];
            tapcount += 1;
        }

        /// <summary>
        /// 決定ボタンを押した時
        /// </summary>
        /// <param name="key"></param>
        public override void OnEnterKey(Tenkey2DButton key)
        {
            if(IsAnswer)
            {
                return;
            }

            AudioController.Play("入力");
            key.IsColl = false;

            // Enter reaches the base only through the second callback of IOnTenKey, not by a
            // direct call.
            StartCoroutine(IOnTenKey(key, null, () =>
            {
                base.OnEnterKey(key);
            }));
        }

        /// <summary>
        /// Clearボタンを押した時
        /// </summary>
        /// <param name="key"></param>
        public override void OnClearKey(Tenkey2DButton key)
        {
            if (IsAnswer)
            {
                return;
            }

            AudioController.Play("入力");
            key.IsColl = false;

            StartCoroutine(IOnTenKey(key, RemoveNumberinDisplay, null));
        }
        private void RemoveNumberinDisplay()
        {
            if (pushedkeys.Count >= 1)
            {
                pushedkeys.RemoveAt(pushedkeys.Count - 1);
                // Example: slots 7,5,3 with tapcount 3 become 5,3 and a blank last slot, removing
                // the newest digit just as the last stored key is dropped.
                for (int i = 0; i < tapcount; i++)
                {
                    if (i + 1 <= displays.Count - 1)
                    {
                        displays[i].sprite = displays[i + 1].sprite;
                    }
                    else break;
                }
                displays[tapcount - 1].sprite = initsprite;
                tapcount -= 1;
            }
            else
            {
                // With no keys stored, only the count is reset and the sprites are left as they
                // are.
                tapcount = 0;
            }
        }

        /// <summary>
        /// 入力をキャンセルして、テンキー入力にする関数
        /// </summary>
        public void Reset()
        {
            //決定キーを隠す
            if (tenkeysysteminfo != null && tenkeysysteminfo.Count > 0)
            {
                for (int i = 0; i < tenkeysysteminfo.Count; i++)
                {
                    tenkeysysteminfo[i].SetActive(false);
                }
            }
            // Every slot goes back to initsprite and the stored keys are cleared, so input starts
            // over.
            tapcount = 0;
            for (int i = 0; i < displays.Count; i++)
            {
                displays[i].sprite = initsprite;
            }
            pushedkeys.Clear();
        }

        public void DisplayShow()
        {
            displayobj.SetActive(true);
        }
        public void DisplayHide()
        {
            displayobj.SetActive(false);
        }
    }
}

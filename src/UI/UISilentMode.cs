/*
 * Stores the silent mode flag in save data under a fixed stage key and updates every icon's sprite
 * when it changes. Init caches the Collider2D on this object and loads the saved state.
 * ButtonActive always sets the collider. When isgray is true it tints the first icon and the label
 * gray while inactive; otherwise it hides or shows them.
 */
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// サイレントモード処理
	/// </summary>
	public class UISilentMode : MonoBehaviour, IUIObject
	{
		//サイレントモードアイコン
		[SerializeField]
		List<UISprite> icons;

		//ラベルその1
		[SerializeField]
		UI2DSprite label;

		//上のアイコンボタン
		Collider2D coll2d;

		//有効状態
		private bool isenable;

		//ライトな
		Light light;

		/// <summary>
		/// サイレントモードの有効状態
		/// </summary>
		public bool IsEnable
		{
			get { return isenable; }
			set
			{
				isenable = value;
				SaveDataUtility.SetBool("Stage01", "スマホサイレントモード", isenable);

				for(int i = 0; i < icons.Count; i++)
				{ icons[i].spriteName = (isenable) ? "menu_btn_silent_off" : "menu_btn_silent_on"; }
			}
		}

		public void Init(BaseGameManager _manager)
		{
			coll2d = GetComponent<Collider2D>();
			// Goes through the setter, so loading also writes the same value back and sets the
			// icons.
			IsEnable = SaveDataUtility.GetBool("Stage01", "スマホサイレントモード");
		}

		/// <summary>
		/// サイレントモード切り替えボタン
		/// </summary>
		public void OnTap()
		{
			IsEnable = !IsEnable;
		}

		public void ButtonActive(bool isgray, bool isactive)
		{
			coll2d.enabled = isactive;

			if(isgray)
			{
				// Only the first icon is tinted; the label copies its colour, white when active
				// and gray when not.
				icons[0].color = (!isactive) ? Color.gray : Color.white;
				label.color = icons[0].color;
			}
			else
			{
				icons[0].SetActive(isactive);
				label.SetActive(isactive);
			}
		}
	}
}

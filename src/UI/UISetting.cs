/*
 * Holds the vibration setting. Init hides the panel and reads the PlayerPrefs int, where the
 * default 1 means on. The IsShake setter updates the sprite and label when they are assigned, and
 * the switch toggles the setting, vibrates once if it is now on, and saves 1 or 0.
 */
using UnityEngine;
using EscapeSystem;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// 実験的な余り物の設定画面UI表示・ボタン処理
	/// </summary>
	public class UISetting : MonoBehaviour, IUIObject
	{

		//オブジェクトが有効かどうか
		[SerializeField]
		GameObject body;

		//振動ON/OFFアイコン
		[SerializeField]
		UISprite shake;
		[SerializeField]
		UILabel shakelabel;

		//振動の有効状態
		bool isshake;


		/// <summary>
		/// オブジェクトの有効状態
		/// </summary>
		public bool IsActive
		{
			// A missing body reads as inactive instead of throwing.
			get { return body != null && body.activeSelf; }
			set
			{
				if(body != null)
				{ body.SetActive(value); }
			}
		}

		/// <summary>
		/// 振動の有効状態
		/// </summary>
		public bool IsShake
		{
			get { return isshake; }
			set
			{
				isshake = value;
				if(shake != null)
				{ shake.spriteName = (!isshake) ? "menu_config_btn_shake_off" : "menu_config_btn_shake_on"; }

				if(shakelabel != null)
				{ shakelabel.text = (!isshake) ? "ゲームに連動して\n振動しません。" : "ゲームに連動して\n振動します。"; }
			}
		}

		/// <summary>
		/// ゲーム開始時の初期化
		/// </summary>
		/// <param name="_manager">ゲームマネージャ</param>
		public void Init(BaseGameManager _manager)
		{
			if(IsActive)
			{ IsActive = false; }

			IsShake = PlayerPrefs.GetInt("バイブ", 1) == 1;	
		}

		/// <summary>
		/// 振動ON/OFF切り替えボタン 振動有効状態になってたらバイブさせる
		/// </summary>
		public void OnShakeSwitch()
		{
			IsShake = !IsShake;
			// Runs after the toggle, so switching on gives immediate feedback and switching off
			// does not vibrate.
			ShakeOn();
			PlayerPrefs.SetInt("バイブ", (!IsShake) ? 0 : 1);
		}

		/// <summary>
		/// 振動有効になっていたらバイブさせる
		/// </summary>
		public void ShakeOn()
		{
			// Vibrates only on devices that report vibration support.
			if(SystemInfo.supportsVibration && IsShake)
			{ Handheld.Vibrate(); }
		}
	}
}

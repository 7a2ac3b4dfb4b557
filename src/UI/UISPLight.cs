/*
 * Keeps the phone light's on/off state in step with its icon, the background camera's light, and
 * the SPLight objects gathered from the upper screen and its parent object. The state is saved
 * under a fixed stage key. Init must run first to find the background light and restore the saved
 * state; GetUpLight later collects the upper lights and applies the state again. Setting IsEnable
 * writes the save, swaps the icon and pushes the value to both light groups.
 */
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// スマホのライト
	/// </summary>
	public class UISPLight : MonoBehaviour, IUIObject
	{
		//スマホのライトアイコン
		[SerializeField]
		UISprite icon;

		//ライトの有効状態
		private bool isenable;

		//背景のライト
		private Light bglight;

		//上画面の有効状態保持
		List<SPLight> uplights = new List<SPLight>();

		//マネージャー
		private BaseGameManager manager;

		/// <summary>
		/// スマホのライトの有効状態
		/// </summary>
		public bool IsEnable
		{
			get
			{
				return isenable;
			}
			set
			{
				isenable = value;
				SaveDataUtility.SetBool("Stage01", "スマホライト", value);
				// Goes through the guard below, so while the upper screen is up, the background
				// light is not switched on.
				IsBgLightEnable = isenable;

				icon.spriteName = (isenable) ? "menu_btn_light_on" : "menu_btn_light_off";
				UpLightSwitch(isenable);
			}
		}

		/// <summary>
		/// 背景のライトの有効状態
		/// </summary>
		public bool IsBgLightEnable
		{
			//ライトがいるとき 有効状態を返す
			get { return (bglight != null) ? bglight.enabled : false; }

			//ライトがいるとき
			set
			{
				if(bglight != null)
				{
					//上画面がONのとき 
					if(isenable && manager.GetUpScreen.IsUp)
					{
						//背景ONは封印 
						if(value)
						{ return; }
					}

					//そのまま有効状態登録
					bglight.enabled = value;
				}
			}
		}

		/// <summary>
		/// セーブされていた有効かどうか
		/// </summary>
		public bool IsSaveLight
		{
			get
			{
				return SaveDataUtility.GetBool("Stage01", "スマホライト");
			}
		}

		/// <summary>
		/// スマホライトの光量
		/// </summary>
		public float SPLightVolume
		{
			// These three have no null check, so a Light must have been found in Init before they
			// are used.
			get { return bglight.intensity; }
			set { bglight.intensity = value; }
		}

		/// <summary>
		/// スマホライトの明るさ
		/// </summary>
		public float SPLightRange
		{
			get { return bglight.range; }
			set { bglight.range = value; }
		}

		/// <summary>
		/// スマホライトの投射角度
		/// </summary>
		public float SPLightSpot
		{
			get { return bglight.spotAngle; }
			set { bglight.spotAngle = value; }
		}

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			// Passing true also finds a Light whose object is inactive.
			bglight = manager.GetCameraCon.GetBgCamera.GetComponentInChildren<Light>(true);

			// uplights is still empty here, so only the icon and the background light change until
			// GetUpLight runs.
			IsEnable = IsSaveLight;
		}

		/// <summary>
		/// 上画面のライトオブジェクトを取得
		/// </summary>
		public void GetUpLight()
		{
			//上画面のオブジェクトからライトを持ってくる
			uplights = manager.GetUpScreen.Frame.GetAllChildren<SPLight>(true);

			//つまみからライトを持ってくる
			//(上画面非表示のタイルや、上画面のスマホライトなどつまみにしかないのがあるので)
			List<SPLight> lasts = manager.GetUIManager.GetUpobjParent.GetAllChildren<SPLight>(true);

			//つまみのも登録しておく
			for(int i = 0; i < lasts.Count; i++)
			{
				// Lights from both sources are merged, so an SPLight found under both would be
				// switched twice.
				uplights.Add(lasts[i]);
			}

			//シーンリスト
			switch(SceneMerge.GetActiveSceneID())
			{
				//1回目(1)だけ
				case 1:

					//もしスマホのゲットがまだだったら強制的にさせる
					if(!SaveDataUtility.GetBool("Stage01", "スマホゲット"))
					{ IsEnable = false; }
					else
					{ IsEnable = IsSaveLight; }

					break;

				//1回目の最後(2以降)
				default:

					// Scenes other than 1 restore the saved state. In scene 1, the light is forced
					// off until the phone-get flag is saved, and that off state is written to the
					// save too.
					IsEnable = IsSaveLight;
					break;
			}
		}

		/// <summary>
		/// スマホのライトスイッチON/OFF
		/// </summary>
		public void OnTap()
		{
			IsEnable = !IsEnable;
		}

		/// <summary>
		/// 上画面の見えてるスマホライトを切り替え
		/// </summary>
		/// <param name="isenable"></param>
		public void UpLightSwitch(bool isenable)
		{
			for(int i = 0; i < uplights.Count; i++)
			{ uplights[i].IsEnable = isenable; }
		}

		/// <summary>
		/// 上から下の状態を見て背景ライトを元に戻すやつ
		/// </summary>
		public void ResetBgLight()
		{
			// Applies the stored state again, for example after the upper screen closes.
			IsBgLightEnable = isenable;
		}
	}
}

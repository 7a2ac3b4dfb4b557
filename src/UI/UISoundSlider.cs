/*
 * Binds one slider to one or more audio categories. Init loads each category's saved volume into
 * the slider. OnValueChange pushes the slider value to every listed category. Save writes the
 * value back under each category's key on pause, disable and destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
	public class UISoundSlider : MonoBehaviour, IUIObject
	{
		[SerializeField]
		private List<string>	categorys;
		[SerializeField]
		private UISlider		slider;

		/// <summary>
		/// 値
		/// </summary>
		public float Value
		{
			get
			{
				return (slider != null) ? slider.value : 0;
			}
			set
			{
				if (slider != null)
				{
					slider.value = Mathf.Clamp(value, 0, 1);
				}
			}
		}

		public void Init(BaseGameManager _manager)
		{
			for (int i = 0; i < categorys.Count; i++)
			{
				var	category	= categorys[i];

				// Each pass overwrites Value, so with several categories the slider ends on the
				// last category's saved volume. A missing key yields 1.
				Value = PlayerPrefs.GetFloat(string.Format("{0}音量",category), 1);
			}
		}

		/// <summary>
		/// 値更新
		/// </summary>
		public void OnValueChange ()
		{
			for (int i = 0; i < categorys.Count; i++)
			{
				var	category	= categorys[i];

				if (AudioController.Instance != null && !string.IsNullOrEmpty(category))
				{
					AudioController.SetCategoryVolume(category, Value);
				}
			}
		}

		private void VolumeChange(bool isset)
		{
		}

		private bool	ispause	= false;
		/// <summary>
		/// ispause lets only the first of several pause calls in a row save; resuming clears it.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				if (!ispause)
				{
					ispause	= true;

					Save();
				}
			}
			else
			{
				if (ispause)
				{
					ispause	= false;
				}
			}
		}
		private void OnDisable()
		{
			Save();
		}
		private void OnDestroy()
		{
			Save();
		}

		/// <summary>
		/// 保存
		/// </summary>
		private void Save()
		{
			for (int i = 0; i < categorys.Count; i++)
			{
				var	category	= categorys[i];
								
				PlayerPrefs.SetFloat(string.Format("{0}音量",category),Value);
			}
		}
	}
}

/*
 * Runs a tap-driven tutorial overlay in two stages. OnTutorialTap advances tapcount. Taps 1 to 3
 * step through the item, eye-move and background-move panels and then fire firstend. Taps 4 to 7
 * step through the menu content panels and then fire second. Init jumps to 3 when the first-stage
 * save flag is set. Each panel enables the collider only after a 0.25 second wait, and each tap
 * disables it, so a quick double tap cannot skip a panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	public class UITutorial : MonoBehaviour , IUIObject
	{
		/// <summary>
		/// 本体
		/// </summary>
		[SerializeField]
		private GameObject	body;
		/// <summary>
		/// coll2d
		/// </summary>
		[SerializeField]
		private Collider2D	coll2d;
		/// <summary>
		/// item column
		/// </summary>
		[SerializeField]
		private GameObject	itemcolumn;
		/// <summary>
		/// 視線移動
		/// </summary>
		[SerializeField]
		private GameObject	eyemove;
		/// <summary>
		/// 背景移動
		/// </summary>
		[SerializeField]
		private GameObject	bgmove;
		/// <summary>
		/// メニューアイコン
		/// </summary>
		[SerializeField]
		private GameObject	menuicon;
		/// <summary>
		/// メニュー内容
		/// </summary>
		[SerializeField]
		private List<GameObject>	menucontants;

		public ButtonObj	menu;

		public System.Action	firstend;
		public System.Action	second;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(BaseGameManager _manager)
		{
			coll2d.enabled	= false;

			// Starting at 3 makes the next tap count as 4, the first menu content step.
			tapcount	= EscapeSystem.SaveDataUtility.GetBool("1番目のチュートリアル終了", false) ? 3 : 0;
		}

		public void OnMenu()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

				body.SetActive(false);
				menuicon.SetActive(false);

				// Hides the overlay and icon before running the menu button's event.
				menu.EventExecute();
		}

		private int	tapcount	= 0;
		public void OnTutorialTap()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

			coll2d.enabled	= false;

			// Capped at 7, so any tap after the second stage ends re-runs the tap-7 branch.
			if (tapcount < 7)
			{
				++tapcount;
			}

			if (tapcount == 1)
			{
				EyeMoveTutorialStart();
			}
			else if (tapcount == 2)
			{
				BgMoveTutorialStart();
			}
			else if (tapcount == 3)
			{
				body.SetActive(false);

				bgmove.SetActive(false);

				if(firstend != null)
				{
					firstend();
				}
			}
			else if (tapcount == 4)
			{
				// Taps 4, 5 and 6 move from menu content index 0 to 1, 1 to 2 and 2 to 3.
				MenuContentTap(0);
			}
			else if (tapcount == 5)
			{
				MenuContentTap(1);
			}
			else if (tapcount == 6)
			{
				MenuContentTap(2);
			}
			else if (tapcount == 7)
			{
				// Index 3 is the panel shown by tap 6, so the list needs at least four entries.
				menucontants[3].SetActive(false);

				body.SetActive(false);

				if (second != null)
				{
					second();
				}
			}
		}

		/// <summary>
		/// アイテムタップチュートリアル
		/// </summary>
		public void ItemTutorialStart()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

			body.SetActive(true);
			itemcolumn.SetActive(true);

			CoroutineCommon.Wait(0.25f, () =>
			{
				coll2d.enabled	= true;
			});
		}
		private void EyeMoveTutorialStart()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

			itemcolumn.SetActive(false);
			eyemove.SetActive(true);

			CoroutineCommon.Wait(0.25f, () =>
			{
				coll2d.enabled	= true;
			});
		}
		private void BgMoveTutorialStart()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

			eyemove.SetActive(false);
			bgmove.SetActive(true);

			CoroutineCommon.Wait(0.25f, () =>
			{
				coll2d.enabled	= true;
			});
		}

		/// <summary>
		/// メニューアイコンチュートリアル
		/// </summary>
		public void MenuTutorialStart()
		{
			body.SetActive(true);
			menuicon.SetActive(true);
		}

		public void MenuContentTutorialStart()
		{
			body.SetActive(true);
			menucontants[0].SetActive(true);

			CoroutineCommon.Wait(0.25f, () =>
			{
				coll2d.enabled	= true;
			});
		}

		private void MenuContentTap(int index)
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("ok");
			}

			menucontants[index].SetActive(false);
			// Shows the next panel, so index plus one must be a valid index in menucontants.
			menucontants[index+1].SetActive(true);

			CoroutineCommon.Wait(0.25f, () =>
			{
				coll2d.enabled	= true;
			});
		}
	}
}

/*
 * Creates index thumbnail objects under the grid, one per frame, so it must be run as a coroutine.
 * Each object is named with a two-digit number and initialized only when thumbnas has a sprite at
 * that position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// 保存したスクリーンショットの一覧を表示するクラス
	/// </summary>
	public class UISSPage : MonoBehaviour
	{
		//スクリーンショットサムネイルのオブジェクト
		[SerializeField]
		GameObject ssthumbnaill;

		//サムネイル配置するグリッド
		[SerializeField]
		UIGrid grid;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="index"></param>
		/// <param name="thumbnas"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		public IEnumerator Init(int index, List<Sprite> thumbnas, UISSThumbnaill.ThumbnaillTap callback)
		{
			//とりあえず数は生成
			for(int i = 0; i < index; i++)
			{
				var newssthumbnaill = NGUITools.AddChild(grid.gameObject, ssthumbnaill).GetComponent<UISSThumbnaill>();

				//グリッドに子供追加
				grid.AddChild(newssthumbnaill.transform);

				// "d2" pads to two digits: 3 becomes 03, and 12 stays 12.
				newssthumbnaill.name = PublicMethod.StringBuild("SS_Thumbnaill", i.ToString("d2"));

				// Waits a frame before initializing the new object.
				yield return null;

				//List渡してから初期化
				if(thumbnas != null)
				{
					// Objects beyond the list's length are created but left without a sprite, grid
					// or callback.
					if(i < thumbnas.Count)
					{
						newssthumbnaill.Init(grid, thumbnas[i], callback);
					}
				}
			}
		}
	}
}

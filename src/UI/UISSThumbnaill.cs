using UnityEngine;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// スクリーンショットのサムネイルを持つクラス
	/// </summary>
	public class UISSThumbnaill : MonoBehaviour
	{
		//表示用スクリーンショットUIスプライト
		[SerializeField]
		UI2DSprite thmubnaill;

		//タップ処理
		public delegate void ThumbnaillTap(UISSThumbnaill ssthumbna);
		ThumbnaillTap thumbnailltap;

		//このサムネイルが入っているページのグリッドオブジェクト
		UIGrid parent;

		/// <summary>
		/// スクリーンショットを保持しているか
		/// </summary>
		public Sprite GetScreenShot
		{
			get { return thmubnaill.sprite2D; }
		}

		/// <summary>
		/// あとは初期化するだけ
		/// </summary>
		/// <param name="_parent"></param>
		/// <param name="sprite"></param>
		/// <param name="callback"></param>
		public void Init(UIGrid _parent, Sprite sprite, ThumbnaillTap callback)
		{
			parent = _parent;
			// Replaces any earlier callback; a null sprite keeps whatever sprite the prefab had.
			thumbnailltap = callback;

			if(sprite != null)
			{
				thmubnaill.sprite2D = sprite;
			}
		}

		/// <summary>
		/// 拡大してからのボタンタップ処理
		/// </summary>
		public void OnThumbnaill()
		{
			if(thumbnailltap != null)
			{ thumbnailltap(this); }
		}

		//消す時に呼んでね
		public void Delete()
		{
			//gridの子供登録してるリストのから削除
			parent.RemoveChild(transform);
			// Removed from the grid first so the grid does not keep a reference to a destroyed
			// transform.
			Destroy(gameObject);
		}
	}
}

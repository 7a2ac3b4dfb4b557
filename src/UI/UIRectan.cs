/*
 * Shows a rectangle ad panel with a random tip line and hides it again. Show(Action) only invokes
 * the callback when AdManager.IsAd is false. Otherwise it hides the banner, stores the callback,
 * and picks a line: red when the battery level is 1–49, yellow with a 51-in-100 chance at 50–75,
 * normal otherwise. It then shows loading for 1–1.5 s, requests the rectangle ad, and enables the
 * close collider 0.2 s later. Hide undoes this, restores the banner, invokes the stored callback
 * and sets isclose, which the coroutine returned by the parameterless Show waits on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyExtentionMethod;

namespace UI
{
	/// <summary>
	/// 現在の画面の表示・非表示を管理するクラス
	/// </summary>
	public class UIRectan : MonoBehaviour, IUIObject
	{
		//このオブジェクトの有効状態
		[SerializeField]
		GameObject body;

		//広告がくるまで出てる枠
		[SerializeField]
		GameObject frame;

		//表示ちょっと遅くするためにあるローディング表示
		[SerializeField]
		GameObject loading;

		//いろんな吹き出し
		[SerializeField]
		UILabel infolabel;

		//通常時の吹き出し
		[SerializeField]
		[TextArea]
		List<string> normalinfos;

		//バッテリー残量50%からの黄色状態吹き出し
		[SerializeField]
		[TextArea]
		List<string> battery_yellowinfos;

		//バッテリー残量49%からの赤状態吹き出し
		[SerializeField]
		[TextArea]
		List<string> battery_redinfos;

		//矩形広告を閉じるために使うやつ
		[SerializeField]
		Collider2D close;

		/// <summary>
		/// そのオブジェクトがアクティブか
		/// </summary>
		public bool IsActive
		{
			get { return body.activeSelf; }
			set
			{
				body.SetActive(value);
			}
		}
		/// <summary>
		/// このオブジェクトが一回でも表示されたか
		/// </summary>
		public bool IsShowFlag { get; private set; }

		System.Action OnClose;	//矩形広告の閉じる時のイベント
		
		UIStatus battery;

		bool isclose = false;


		public void Init(BaseGameManager _manager)
		{
			close.enabled = false;
			// The stored string must be exactly "on" to set the flag; a missing key reads as
			// "off".
			IsShowFlag = PlayerPrefs.GetString("smallclear_rectan", "off") == "on";

			// Init must run before Show, since the battery lines depend on this status object.
			battery = _manager.GetUIManager.GetStatus;
		}

		/// <summary>
		/// 矩形広告
		/// </summary>
		public Coroutine Show()
		{
			// No close callback is passed; callers wait on the returned coroutine instead.
			Show(null);

			//広告があったら待つ
			if(AdManager.IsAd)
			{ return CoroutineCommon.Start(IHideWait()); }
			else
			{ return CoroutineCommon.Start(IEmpty()); }
		}

		/// <summary>
		/// Gives callers a coroutine to yield on that ends after one frame when there is no ad.
		/// </summary>
		IEnumerator IEmpty()
		{
			yield return null;
		}

		/// <summary>
		/// 矩形広告
		/// </summary>
		/// <param name="closeevent"></param>
		public void Show(Action closeevent)
		{
			if(!AdManager.IsAd)
			{
				if(closeevent != null)
				{ closeevent(); }
				return;
			}

			//すでに下部バナーが表示されていたら消す
			if(AdManager.Instance != null)
			{ AdManager.Instance.BannerHide(); }

			if(OnClose != null)
			{ OnClose = null; }

			OnClose = closeevent;	//イベントセット
			// Reset so the wait in IHideWait ends only on a Hide that follows this Show.
			isclose = false;

			//バッテリー残量に応じた吹き出しをランダムで出す
			if(battery.GetBatteryLevel(1, 49))
			{ infolabel.text = battery_redinfos[UnityEngine.Random.Range(0, battery_redinfos.Count)]; }

			//残量が少ないほうが優先なので注意
			else if(battery.GetBatteryLevel(50, 75) && UnityEngine.Random.Range(0, 100) <= 50)
			{ infolabel.text = battery_yellowinfos[UnityEngine.Random.Range(0, battery_yellowinfos.Count)]; }

			//いっぱいだったら普通の表示をランダムで出す
			else
			{ infolabel.text = normalinfos[UnityEngine.Random.Range(0, normalinfos.Count)]; }

			loading.SetActive(true);
			frame.SetActive(true);
			IsActive = true;

			//1~1.5ぐらいローディングしてから
			CoroutineCommon.Wait(UnityEngine.Random.Range(1.0f, 1.5f), () =>
			{
				// The loading display is removed just before the ad is requested, so the frame
				// shows in between.
				loading.SetActive(false);

				if(AdManager.Instance != null)
				{ AdManager.Instance.RectangleShow(string.Empty); }

				//反射して0.2秒待ってからクローズボタン有効にする
				CoroutineCommon.Wait(0.2f, () => { close.enabled = true; });
			});
		}

		/// <summary>
		/// 矩形広告隠す
		/// </summary>
		public void Hide()
		{
			frame.SetActive(false);
			IsActive = false;
			// The close collider stays off until the next Show's delayed enable, which stops a
			// second close during loading.
			close.enabled = false;

			if(AdManager.Instance != null)
			{
				AdManager.Instance.BannerShow(string.Empty);
				AdManager.Instance.RectangleHide();
			}

			if(OnClose != null)
			{ OnClose(); }

			isclose = true;
		}

		IEnumerator IHideWait()
		{
			//自分で閉じるフラグが経つまでストップ
			yield return new WaitWhile(()=> { return !isclose; });
			// Cleared after the wait ends, so a later wait does not pass at once.
			isclose = false;
		}
	}
}

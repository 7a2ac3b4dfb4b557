/*
 * Plays the game-over sequence and leads to a scene change. EffectStart shows the body and runs a
 * coroutine that fills the circular sprite over a quarter second, then starts the logo's alpha and
 * position tweens. Init has to run first, because it hooks the end of the logo alpha tween so the
 * button tweens play after it. Both button handlers share istap, so only the first tap made while
 * no camera fade is active plays the sound and starts a transition.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// ゲームオーバーの表示関係。
	/// このクラスに書いてあることが、ゲームオーバー画面のすべて。
	/// </summary>
	public class UIGameOver : MonoBehaviour, IUIObject
	{
		//円形エフェクトのオブジェクト
		[SerializeField]
		private GameObject body;
		//調整用
		[SerializeField]
		private UI2DSprite effect;

		//ジェイル・・
		[SerializeField]
		private TweenObj logo;

		//入室！？しますか？
		[SerializeField]
		private TweenObj button;

		/// <summary>
		/// Nothing in this class clears it, so once a tap is accepted, both buttons ignore every
		/// later tap for the life of this object.
		/// </summary>
		bool istap;	//ボタン連続タップ防止



		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(BaseGameManager _manager)
		{
			logo.alpha.AddOnFinished(LogoTweenFinish);
		}

		/// <summary>
		/// ゲームオーバーのエフェクトをスタートさせる。
		/// </summary>
		public void EffectStart()
		{
			body.SetActive(true);
			StartCoroutine(IEffectStart());
		}

		//円形エフェクトを拡大させて画面いっぱいにする
		IEnumerator IEffectStart()
		{
			// Real time is used, so the fill still advances when Time.timeScale is zero; at 0.125
			// s elapsed, fillAmount is 0.5.
			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;

			const float Interval = 0.25f;
			while (diff <= Interval)
			{
				effect.fillAmount = Mathf.Lerp(0f, 1f, diff / Interval);
				yield return null;
				diff = Time.realtimeSinceStartup - starttime;
			}
			// The loop exits as soon as diff passes 0.25, so its last Lerp can be below 1; this
			// forces the circle fully filled before the logo appears.
			effect.fillAmount = 1f;
			logo.alpha.PlayForward();
			logo.pos.PlayForward();
		}

		/// <summary>
		/// ジェイルのTweenが終わったらボタンを表示させる
		/// </summary>
		void LogoTweenFinish()
		{
			button.alpha.PlayForward();
			button.pos.PlayForward();
		}

		/// <summary>
		/// コンティニュー押された
		/// </summary>
		public void OnContinue()
		{
			if (CameraFade.IsActive || istap)
			{ return; }

			istap = true;
			StartCoroutine(IOnButton("Stage06"));
		}

		/// <summary>
		/// おうち戻る押された
		/// </summary>
		public void OnHome()
		{
			if (CameraFade.IsActive || istap)
			{ return; }

			istap = true;
			StartCoroutine(IOnButton("Home"));
		}

		/// <summary>
		/// ボタン押されたときのトランジション開始処理
		/// </summary>
		/// <param name="scenename"></param>
		/// <returns></returns>
		IEnumerator IOnButton(string scenename, IEnumerator ienumerator = null)
		{
			AudioObject audio = AudioController.Play("waterphone");
			// Waits for the clip's length when Play returns an object, otherwise a fixed 0.2 s, so
			// the sound is heard before the fade begins.
			yield return new WaitForSeconds(((audio != null) ? audio.clipLength : 0.2f));

			CameraFade.IsFadeLock = true;	//トランジション強制終了の封印
			yield return CameraFade.Trans(0.25f, scenename);
		}

		//また始めから再生とホームに行くボタン表示用に使う構造体
		[System.Serializable]
		struct TweenObj
		{
			public TweenAlpha alpha;
			public TweenPosition pos;
		}
	}
}

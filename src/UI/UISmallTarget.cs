/*
 * Shows a banner when a stage goal is cleared. Init clears the frame's alpha and fill and the
 * label's alpha, and derives stageindex from the scene ID minus one. EffectStart picks the text
 * from memodata for that stage and index and replaces any effect already running. The effect fills
 * the frame, fades the label in, holds for 2 s, fades the frame out, resets both and then calls
 * the finish callback. All timing uses real time, so it is not slowed by Time.timeScale.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// 特定のステージクリア時の表示をさせるクラス
	/// </summary>
	public class UISmallTarget : MonoBehaviour, IUIObject
	{
		//ごうりゅう中～ってやつのUISprite
		[SerializeField]
		UI2DSprite frame;
		
		//テキスト表示 特に変えてないからUILabelでいいやって感じ
		[SerializeField]
		UILabel label;
		
		[SerializeField]
		MemoData memodata;
		
		//表示種類ある間
		[MyRange(0, 1)]
		[SerializeField]
		float show_interval;

		//表示種類消えるまで
		[MyRange(0, 1)]
		[SerializeField]
		float hide_interval;
			
		//ステージ番号
		int stageindex = 0;
		
		//マネージャー
		private BaseGameManager manager;

		//スマクリエフェクトのコルーチン
		private IEnumerator ieffect;

		public delegate void FinishEvent();
		//完了時のイベント
		FinishEvent OnFinishEvent;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="_manager"></param>
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			frame.SetColor(0);
			frame.fillAmount = 0;

			label.SetColor(0);

			//シーンID更新
			stageindex = SceneMerge.GetActiveSceneID() - 1;
		}

		/// <summary>
		/// スマクリ開始
		/// </summary>
		/// <param name="index"></param>
		public void EffectStart(int index, FinishEvent finishevent = null)
		{
			// A scene ID of 0 or below gives a negative index; nothing is shown and the finish
			// callback is not called.
			if(stageindex < 0)
			{
				Debug.LogWarning("ステージが無いよ！！");
				return;
			}

			if(AudioController.Instance != null)
			{
				AudioController.Play("waterphone");
			}
			
			//終了時のイベント受け取り
			OnFinishEvent = finishevent;
			
			//指定したテキスト表示
			if(memodata.GetDatas[stageindex].text.Count <= index)
			{
				// An index past this stage's text list shows fallback text instead of throwing.
				label.text = "エラー";
			}
			else
			{
				label.text = memodata.GetDatas[stageindex].text[index];
			}
			
			// stageindex 6, which is scene ID 7, always overrides the chosen text.
			if(stageindex == 6)
			{
				label.text = "こっくりさんを封印する";
			}
			
			//コルーチンは念のため止めるようにした
			if(ieffect != null)
			{ StopCoroutine(ieffect); }
			
			// The previous coroutine is stopped first so two runs never drive the frame at once; a
			// replaced run's callback is not called.
			ieffect = IEffectStart();
			StartCoroutine(ieffect);
		}

		/// <summary>
		/// エフェクト開始
		/// </summary>
		/// <returns></returns>
		IEnumerator IEffectStart()
		{
			//始め透明にする
			frame.fillAmount = 0;
			frame.SetColor(1);

			label.SetColor(0);
			
			yield return IEffectShow();
			
			yield return ILabelEffectFinish();
		}

		/// <summary>
		/// 表示時のエフェクト
		/// </summary>
		/// <returns></returns>
		IEnumerator IEffectShow()
		{
			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;
			
			while(diff <= show_interval)
			{
				// With show_interval 0.5, the frame is half filled at 0.25 s; the set after the
				// loop fixes the overshoot on the last frame.
				frame.fillAmount = Mathf.Lerp(0, 1, diff / show_interval);
				yield return null;
				diff = Time.realtimeSinceStartup - starttime;
			}
			frame.fillAmount = 1;
			
			// One frame passes between the fill finishing and the label fade starting.
			yield return null;
			
			starttime = Time.realtimeSinceStartup;
			diff = Time.realtimeSinceStartup - starttime;

			while(diff <= show_interval)
			{
				label.SetColor(Mathf.Lerp(0, 1, diff / show_interval));
				yield return null;
				diff = Time.realtimeSinceStartup - starttime;
			}
			label.SetColor(1);
		}

		/// <summary>
		/// 消える時のエフェクト
		/// </summary>
		/// <returns></returns>
		IEnumerator ILabelEffectFinish()
		{
			yield return CoroutineCommon.Wait(2.0f);

			float starttime = Time.realtimeSinceStartup;
			float diff = Time.realtimeSinceStartup - starttime;
			
			while(diff <= hide_interval)
			{
				// Only the frame fades out here; the label stays fully visible until it is reset
				// to 0 below.
				frame.SetColor(Mathf.Lerp(1, 0, diff / hide_interval));
				yield return null;
				diff = Time.realtimeSinceStartup - starttime;
			}
			
			//初期状態に戻すー
			frame.SetColor(0);
			frame.fillAmount = 0;
			label.SetColor(0);

			yield return null;

			// The callback runs one frame after the reset, once both the frame and the label are
			// cleared.
			if(OnFinishEvent != null)
			{ OnFinishEvent(); }
		}
	}
}

/*
 * Runs the music room's closing puzzles: the shelf driver unscrews the eraser to give a memo, the
 * right word typed into the note plays an effect that yields a cutter blade, and using the blade
 * on the doll gives the piano key and plays the piano animation that clears the stage. Init looks
 * up objects and hooks AddEventSystem callbacks for the note effect end, the note input and the
 * piano animation end. Saved flags carry progress, and StageActiveChange and Continue test the
 * same two mid-event states, the first restoring the stage and close-ups and the second restarting
 * the interrupted sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;

namespace MusicRoom_Question
{
	/// <summary>
	/// 音楽室の問題3
	/// </summary>
	public class MusicRoom_Q03 : BaseQuestion<MusicRoom>
	{
		#region フィールド

		/// <summary>
		/// Set to true only in PianoAnimaFinish.
		/// </summary>
		public bool IsClear { get; private set; }

		/// <summary>
		/// アイテムドライバー
		/// </summary>
		SaveDataToObj item_driver;
		
		/// <summary>
		/// 黒板消しのネジ
		/// </summary>
		SaveDataToObj eraserscrew;
		
		/// <summary>
		/// アップのノート
		/// </summary>
		List<IObjEvent> upnotes = new List<IObjEvent>();

		/// <summary>
		/// ノートのアニメーション
		/// </summary>
		Animation noteanima;
		
		/// <summary>
		/// 音楽室のアイテムカッターの刃
		/// </summary>
		IObjEvent item_cutter;
		
		/// <summary>
		/// ノートの入力
		/// </summary>
		UIInput noteinput;
		
		/// <summary>
		/// アップノートインプット
		/// </summary>
		UpObj upnoteinput;
		
		/// <summary>
		/// アップノートインプットのGUI
		/// </summary>
		IObjEvent upnoteinput_gui;
		
		/// <summary>
		/// ピアノのアニメ
		/// </summary>
		Animator pianoanima;

		#endregion
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="_manager">Manager.</param>
		public override void Init(MusicRoom _manager)
		{
			base.Init(_manager);
			
			item_driver = GetUpScreen.GetUpObjEvent("棚", "ドライバー").GetSaveData;
			eraserscrew = GetUpScreen.GetUpObjEvent("黒板消し(アイテム)", "ネジ").GetSaveData;
			
			upnotes.Add(GetUpScreen.GetUpObjEvent("ノート", "本体"));
			upnotes.Add(GetUpScreen.GetUpObjEvent("ノート", "1P"));
			upnotes.Add(GetUpScreen.GetUpObjEvent("ノート", "学校"));
			noteanima = GetUpScreen.GetUpObjComponent<Animation>("ノート", "ノートエフェクト");
			// Note1PAnimaFinish is reached only through this event, so the cutter reward depends
			// on the effect raising it.
			noteanima.GetComponent<AddEventSystem>().AddEvent(Note1PAnimaFinish);
			item_cutter = GetUpScreen.GetUpObjEvent("ノート", "カッター");
			upnoteinput = GetUpScreen.GetUpObj("ノート(入力)");
			noteinput = GetUpScreen.GetUpObjComponent<UIInput>("ノート(入力)", "入力");
			// Note1PCheck runs through the input's AddEventSystem event.
			noteinput.GetComponent<AddEventSystem>().AddEvent(Note1PCheck);
			upnoteinput_gui = GetUpScreen.GetUpObjEvent("ノート(入力)", "GUI");

			pianoanima = GetUpScreen.GetUpObjComponent<Animator>("ピアノ(アニメ)");
			pianoanima.GetComponent<AddEventSystem>().AddEvent(PianoAnimaFinish);
			
			ItemSet();
			SetSerif();
		}

		/// <summary>
		/// セリフ登録
		/// </summary>
		void SetSerif()
		{
			var upnoteupobj = GetUpScreen.GetUpObj("ノート");
			upnoteupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "ノートアップ");
			});
			upnoteupobj.AddCloseEvent(delegate
			{
				// Closing the note close-up also hides the input panel.
				if (upnoteinput.IsActive) 
				{
					upnoteinput.IsActive = false;
				}
			});
			
			var driveritemupobj = GetUpScreen.GetUpObj("ドライバー(アイテム)");
			driveritemupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "ドライバーアップ");
			});
			
			var memoitemupobj = GetUpScreen.GetUpObj("メモ(アイテム)");
			memoitemupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "メモアップ");
			});
			
			var cutteritemupobj = GetUpScreen.GetUpObj("カッターの刃(アイテム)");
			cutteritemupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "カッターアップ");
			});
		}
		
		/// <summary>
		/// アイテム表示設定
		/// </summary>
		void ItemSet()
		{
			// The driver is held when its shelf object is gone and the screw is still shown, that
			// is, taken but not yet used.
			if (!item_driver.IsActive && eraserscrew.IsRenderer) 
			{
				GetItem.ItemGet("item(music_driver)", "ドライバー(アイテム)", false);
			}
			
			// The memo is held once the screw has been removed.
			if (!eraserscrew.IsRenderer) 
			{
				GetItem.ItemGet("item(music_memo)", "メモ(アイテム)", false);
			}

			if (SaveDataUtility.GetBool("カッターの刃ゲット", false) && !SaveDataUtility.GetBool("カッターの刃使用", false)) 
			{
				GetItem.ItemGet("item(music_cutter)", "カッターの刃(アイテム)", false);
			}
		}
		
		/// <summary>
		/// 背景ステージアクティブ切り替え時に呼ばれるメソッド
		/// </summary>
		public override void StageActiveChange()
		{
			// Mid-event state: the word was entered but the blade not yet received, so the stage
			// and open note page are restored and Continue replays the effect.
			if (SaveDataUtility.GetBool("学校入力", false) && !SaveDataUtility.GetBool("カッターの刃ゲット", false))
			{
				manager.GetBgObj.ActiveStage("音楽室", "音楽室B");
				manager.GetUIManager.ToolBar.MovedLocation("音楽室");
				manager.GetUIManager.ToolBar.Topbar.BgNameLabel = manager.GetBgObj.GetLocationName;
				
				// upnotes index 0 is the closed note, 1 the open page and 2 the object that
				// INote1PAnimaStart also reveals.
				upnotes[0].IsActive = false;
				upnotes[1].IsActive = true;
				upnotes[2].IsRender = true;
				GetUpScreen.NoEventShow("ノート");
			}
			
			// Key obtained but the piano event not yet cleared; Continue re-runs IGetPianoKey for
			// this state.
			if (SaveDataUtility.GetBool("楽譜を手に入れる_クリア", false) && SaveDataUtility.GetBool("ピアノの鍵ゲット", false) 
				&& !SaveDataUtility.GetBool("ピアノの鍵を手に入れる_クリア", false))
			{
				manager.GetBgObj.ActiveStage("音楽室", "音楽室B");
				manager.GetUIManager.ToolBar.MovedLocation("音楽室");
				manager.GetUIManager.ToolBar.Topbar.BgNameLabel = manager.GetBgObj.GetLocationName;
				GetUpScreen.NoEventShow("ピアノの鍵(アイテム)");
			}
		}
		
		/// <summary>
		/// コンティニュー時に呼ばれるメソッド
		/// </summary>
		public override void Continue()
		{
			if (SaveDataUtility.GetBool("学校入力", false) && !SaveDataUtility.GetBool("カッターの刃ゲット", false))
			{
				Note1PAnimaStart();
			}
			
			if (SaveDataUtility.GetBool("楽譜を手に入れる_クリア", false) && SaveDataUtility.GetBool("ピアノの鍵ゲット", false) 
				&& !SaveDataUtility.GetBool("ピアノの鍵を手に入れる_クリア", false))
			{
				StartCoroutine(IGetPianoKey());
			}
		}

		/// <summary>
		/// ドライバーを手に入れる時に呼ばれるメソッド
		/// </summary>
		public void OnGetDriver()
		{
			item_driver.IsActive = false;
			item_driver.Save();
			
			GetItem.ItemGet("item(music_driver)", "ドライバー(アイテム)", true);
			GetUpScreen.NoEventShow("ドライバー(アイテム)");
			
			manager.TextWindowShow("音楽室", "ドライバーゲット");
		}
		
		/// <summary>
		/// 黒板消しのネジに使用する時に呼ばれるメソッド
		/// </summary>
		public void OnEraserScrew()
		{
			// Needs the driver item selected.
			if (!Session.GetBoolean("ドライバー(アイテム)", false))
			{
				return;
			}

			// This flag makes MusicRoom_Q02.ItemSet stop restoring the eraser and cleaner and lets
			// Note1PCheck accept input.
			SaveDataUtility.SetBool("ドライバー使用", true);
			eraserscrew.IsActive = false;
			eraserscrew.Save();
			
			GetItem.ItemUsed(new string[]{"ドライバー(アイテム)"});
			// The eraser is consumed together with the driver.
			GetItem.ItemUsed(new string[]{"黒板消し(アイテム)"});
			
			GetItem.ItemGet("item(music_memo)", "メモ(アイテム)", true);
			GetUpScreen.NoEventShow("メモ(アイテム)");
			GetUpScreen.SelectShow("メモ(アイテム)");
			
			manager.TextWindowShow("音楽室", "メモゲット");
		}
		
		/// <summary>
		/// アップノートを表示するときに呼ばれるメソッド
		/// </summary>
		public void OnUpNote()
		{
			if (SaveDataUtility.GetBool("カッターの刃ゲット", false)) 
			{
				// After the blade is taken the note no longer opens.
				manager.TextWindowShow("音楽室", "カッターゲット後ノート");
			}
			else
			{
				// Always shows the closed note first; OnNoteOpen switches to the page.
				upnotes[0].IsActive = true;
				upnotes[1].IsActive = false;
				GetUpScreen.Show("ノート");
			}
		}
		
		/// <summary>
		/// ノートを開く時に呼ばれるメソッド
		/// </summary>
		public void OnNoteOpen()
		{
			if (AudioController.Instance != null)
			{
				AudioController.Play("paper");
			}

			upnotes[0].IsActive = false;
			upnotes[1].IsActive = true;
			
			// Input is offered only before the word was entered and after the screw is gone.
			if (!SaveDataUtility.GetBool("学校入力", false) && !eraserscrew.IsRenderer)
			{
				upnoteinput.IsActive = true;
			}
			
			// The line follows whether the input panel is now active.
			var serif = upnoteinput.IsActive ? "ノートアップ中身" : "ロック解除_未フラグ";
			manager.TextWindowShow("音楽室", serif);
		}
		
		/// <summary>
		/// ノート1Pを押したときに呼ばれるメソッド
		/// </summary>
		public void OnNote1P()
		{
		}
			
		/// <summary>
		/// 入力した時にチェックする処理
		/// </summary>
		public void Note1PCheck()
		{
			// Input is ignored until the driver has been used.
			if (!SaveDataUtility.GetBool("ドライバー使用", false)) 
			{
				return;
			}
			
			// Accepts exactly these three strings, compared as-is.
			if (noteinput.value == "がっこう" || noteinput.value == "ガッコウ" || noteinput.value == "学校") 
			{
				Note1PAnimaStart();
			}
			else
			{
				manager.TextWindowShow("共通", "ロック解除失敗");
			}
		}
		
		/// <summary>
		/// ノート1Pアニメ開始
		/// </summary>
		void Note1PAnimaStart()
		{
			upnoteinput.IsActive = false;
			// Hiding the panel and disabling the UIInput stops further entries once the answer is
			// accepted.
			upnoteinput_gui.IsActive = false;
			
			if (noteinput.enabled)
			{
				noteinput.enabled = false;
			}

			if (!SaveDataUtility.GetBool("学校入力", false))
			{
				// Saved before the effect starts, so an interrupted run resumes through Continue
				// and StageActiveChange.
				SaveDataUtility.SetBool("学校入力", true);
			}

			if (manager.GetTextWindow.IsActive) 
			{
				manager.GetTextWindow.OnClose();
			}

			// Input stays locked until INote1PAnimaFinish releases it.
			manager.EventLock(true, true);
			StartCoroutine(INote1PAnimaStart());
		}
		
		/// <summary>
		/// ノート1Pアニメスタートコルーチン
		/// </summary>
		IEnumerator INote1PAnimaStart()
		{
			upnotes[2].IsRender = true;

			// Waits 2.5 s after revealing the page, plays the effect, then 0.1 s later shows a
			// locked text window.
			yield return CoroutineCommon.Wait(2.5f);
			
			noteanima.Play();

			if (AudioController.Instance != null)
			{
				AudioController.Play("ghost_app");
			}
			
			yield return CoroutineCommon.Wait(0.1f);
			
			manager.GetTextWindow.IsLock = true;
			manager.TextWindowShow("共通", "何これ");
			manager.EventLock(true, true);
		}
		
		/// <summary>
		/// ノート1Pアニメフィニッシュ
		/// </summary>
		void Note1PAnimaFinish()
		{
			StartCoroutine(INote1PAnimaFinish());
		}
		
		IEnumerator INote1PAnimaFinish()
		{
			yield return CoroutineCommon.Wait(1f);
			manager.GetSetting.ShakeOn();
			
			if (AudioController.Instance != null)
			{
				AudioController.Play("cutter");
			}

			item_cutter.IsRender = true;
			yield return manager.TextWindowEventShow("共通", "驚く");
			manager.EventLock(true, true);
			manager.GetMessage.NewMessageIncoming("レイ");
			
			// Once saved, StageActiveChange and Continue no longer replay the note sequence and
			// ItemSet restores the blade.
			SaveDataUtility.SetBool("カッターの刃ゲット", true);
			GetItem.ItemGet("item(music_cutter)", "カッターの刃(アイテム)", true);
			GetUpScreen.NoEventShow("カッターの刃(アイテム)");
			yield return manager.TextWindowEventShow("音楽室", "カッターゲット");
			GetUpScreen.AllClose(false);
			manager.EventLock(true, true);
			yield return null;
			manager.EventLock(false, true);
		}

		/// <summary>
		/// 人形をタップした時に呼ばれるメソッド
		/// </summary>
		public void OnDoll()
		{
			// Needs the blade item selected.
			if (!Session.GetBoolean("カッターの刃(アイテム)", false))
			{
				return;
			}
			
			if (AudioController.Instance != null)
			{
				AudioController.Play("cutter");
			}

			// Saved so ItemSet stops restoring the blade.
			SaveDataUtility.SetBool("カッターの刃使用", true);
			GetItem.ItemUsed(new string[]{"カッターの刃(アイテム)"});
			GetUpScreen.RemoveUpObj(new string[]{"カッターの刃(アイテム)"});
			StartCoroutine(IDollEvent());
		}
		
		IEnumerator IDollEvent()
		{
			manager.EventLock(true, true);
			yield return manager.TextWindowEventShow("音楽室", "カッター使用");

			// Saved before IGetPianoKey so Continue can rerun it if the sequence is interrupted.
			SaveDataUtility.SetBool("ピアノの鍵ゲット", true);
			GetUpScreen.NoEventShow("ピアノの鍵(アイテム)");
			yield return IGetPianoKey();
		}
		
		IEnumerator IGetPianoKey()
		{
			manager.EventLock(true, true);
			yield return manager.TextWindowEventShow("音楽室", "ピアノの鍵ゲット");
			manager.EventLock(true, true);
			
			if (AdManager.Instance != null) 
			{
				AdManager.Instance.BannerHide();
			}

			CameraFade.IsLoadingTextShow = false;
			// Inside the fade's callback the piano close-up is shown and its animation state
			// started; the animation end reaches PianoAnimaFinish through AddEventSystem.
			yield return CameraFade.Trans(0.5f, 0.25f, delegate
			{ 
				manager.EventLock(UI.ToolBarType.All, true);
				GetUpScreen.NoEventShow("ピアノ(アニメ)");
				manager.EventLock(UI.ToolBarType.All, true);

				if (AudioController.Instance != null)
				{
					AudioController.Play("el");
				}

				pianoanima.Play("アニメーション開始");
			});  
		}
		
		/// <summary>
		/// ピアノのアニメが終わったら呼ばれるメソッド
		/// </summary>
		void PianoAnimaFinish()
		{
			// Set before the clear sequence starts.
			IsClear = true;
			StartCoroutine(IPianoAnimaFinish());
		}
		
		IEnumerator IPianoAnimaFinish()
		{
			yield return manager.IStageClear(delegate
			{	
				// The stage clear callback closes close-ups, locks the toolbar, clears small
				// target 2 and starts the stage clear UI.
				GetUpScreen.AllClose(false);
				manager.EventLock(UI.ToolBarType.All, true);
				manager.GetMemo.SmallTargetClear(2);
				manager.GetUIManager.GetStageClear.EventStart();
			});
		}
	}
}

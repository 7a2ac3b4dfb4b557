/*
 * Runs the music room puzzle chain of cleaning the eraser, wiping the blackboard notes, opening
 * the shelf lock and taking the score. Init looks up scene objects by name, registers
 * ShelfLockCheck as the lock's callback, restores held items from saved state in ItemSet and
 * attaches text-window events in SetSerif. Tap handlers switch a follow object on, and the two
 * drag updates that UpDate calls move it to the tap point and fade dirt or notes each time it
 * enters a collider. Progress lives in SaveDataUtility flags and saved SaveDataToObj state, while
 * Session booleans keyed by item name gate the item-use handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

namespace MusicRoom_Question
{
	/// <summary>
	/// 音楽室の問題2
	/// </summary>
	public class MusicRoom_Q02 : BaseQuestion<MusicRoom>
	{
		#region フィールド

		/// <summary>
		/// 音楽室のアイテム黒板消し
		/// </summary>
		IObjEvent item_eraser;
		
		/// <summary>
		/// アイテム黒板消しクリーナー
		/// </summary>
		SaveDataToObj item_erasercleaner;

		/// <summary>
		/// アップのホワイトボード
		/// </summary>
		UpObj upwhistle;
		
		/// <summary>
		/// ホワイトボードの回転
		/// </summary>
		bool isrotewhistle;
		
		/// <summary>
		/// ホワイトボードアップの光
		/// </summary>
		IObjEvent whistlelight;
		
		/// <summary>
		/// アップ机クリーナー
		/// </summary>
		List<SaveDataToObj> updeskcleaners = new List<SaveDataToObj>();
		
		/// <summary>
		/// アップ机の黒板消し
		/// </summary>
		IObjEvent updeskeraser;
		
		/// <summary>
		/// アップ机クリーナー黒板消し汚れ
		/// </summary>
		SpriteRenderer updeskeraser_dirt;
		
		/// <summary>
		/// アップの机の黒板消しクリーナーのコライダー
		/// </summary>
		Collider2D updeskcleaner_coll;
		
		/// <summary>
		/// アイテム黒板消しの汚れ
		/// </summary>
		SaveDataToObj itemeraser_dirt;

		/// <summary>
		/// 黒板の音符
		/// </summary>
		List<SaveDataToObj> blackboard_parts = new List<SaveDataToObj>();
		
		/// <summary>
		/// 黒板の黒板消し
		/// </summary>
		IObjEvent upboarderaser;
		
		/// <summary>
		/// 音符のコライダー
		/// </summary>
		Collider2D upboardpart_coll;

		
		/// <summary>
		/// 鍵のロック
		/// </summary>
		Music_ShelfLock shelflock;

		/// <summary>
		/// ロックの答え
		/// </summary>
		List<int> shelfanswers = new List<int>{ 1, 3, 2, 0 }; 
		
		/// <summary>
		/// 棚の鍵のコライダー
		/// </summary>
		IObjEvent shelflock_coll;
		
		/// <summary>
		/// 棚のドア
		/// </summary>
		List<TweenPosition> upshelfdoors = new List<TweenPosition>();

		/// <summary>
		/// ドアを開いたかのフラグ
		/// </summary>
		List<bool> upshelfdoor_opens = new List<bool> { false, false };

		/// <summary>
		/// アイテム楽譜
		/// </summary>
		SaveDataToObj item_musicalscore;

		/// <summary>
		/// 黒板消しクリーナーのドラッグ中に1回だけ呼ばれるフラグ
		/// </summary>
		bool cleanerdragoneshot;

		/// <summary>
		/// 黒板のパーツが消え始まってからの1回だけ呼ばれるフラグ
		/// </summary>
		bool partoneshot;

		#endregion
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="_manager">Manager.</param>
		public override void Init(MusicRoom _manager)
		{
			base.Init(_manager);
			
			item_eraser = GetBgObj.GetBgObjEvent("音楽室A", "黒板消し");
			item_erasercleaner = GetBgObj.GetBgObjEvent("音楽室B", "黒板消しクリーナー(アイテム)").GetSaveData;
			
			// Order matters: index 0 is the background cleaner, 1 the close-up cleaner, 2 the OFF
			// sprite and 3 the ON sprite, and ItemSet, OnSetEraserCleaner, OnConcent and the drag
			// checks all index into this list by position.
			updeskcleaners.Add(GetBgObj.GetBgObjEvent("音楽室A", "黒板消しクリーナー(背景)").GetSaveData);
			updeskcleaners.Add(GetUpScreen.GetUpObjEvent("机", "黒板消しクリーナー").GetSaveData);
			updeskcleaners.Add(GetUpScreen.GetUpObjEvent("机", "黒板消しクリーナーOFF").GetSaveData);
			updeskcleaners.Add(GetUpScreen.GetUpObjEvent("机", "黒板消しクリーナーON").GetSaveData);
			updeskcleaner_coll = GetUpScreen.GetUpObjComponent<Collider2D>("黒板消しクリーナー", "ドラッグ");
			updeskeraser = GetUpScreen.GetUpObjEvent("黒板消しクリーナー", "黒板消し");
			updeskeraser_dirt = GetUpScreen.GetUpObjComponent<SpriteRenderer>("黒板消しクリーナー", "黒板消し汚れ");
			
			itemeraser_dirt = GetUpScreen.GetUpObjEvent("黒板消し(アイテム)", "黒板消し汚れ").GetSaveData;
			
			// Index 0 is the background notes and index 1 the close-up notes; the fade and the
			// lock check read index 1's alpha and copy the colour to both.
			blackboard_parts.Add(GetBgObj.GetBgObjEvent("音楽室A", "音符(背景)").GetSaveData);
			blackboard_parts.Add(GetUpScreen.GetUpObjEvent("黒板", "音符(アップ)").GetSaveData);
			upboarderaser = GetUpScreen.GetUpObjEvent("黒板", "黒板消し");
			upboardpart_coll = blackboard_parts[1].GetComponent<Collider2D>();

			shelflock_coll = GetUpScreen.GetUpObjEvent("棚", "棚の鍵");
			// A saved open shelf disables the lock's hit area, and IsAnswer is derived from that,
			// so a reloaded game treats the lock as solved and lets the doors move.
			shelflock_coll.IsActive = !SaveDataUtility.GetBool("棚開いた", false);
			shelflock = GetUpScreen.GetUpObjComponent<Music_ShelfLock>("棚の鍵");
			shelflock.IsAnswer = !shelflock_coll.IsActive;
			// ShelfLockCheck receives the whole pushed-key list after every button tap.
			shelflock.Init(ShelfLockCheck);
			
			upshelfdoors.Add(GetUpScreen.GetUpObjComponent<TweenPosition>("棚", "左"));
			upshelfdoors.Add(GetUpScreen.GetUpObjComponent<TweenPosition>("棚", "右"));

			item_musicalscore = GetUpScreen.GetUpObjEvent("棚", "楽譜").GetSaveData;
			
			// Runs after the lookups because ItemSet reads the renderer state of the cleaner, desk
			// cleaner and score objects fetched above.
			ItemSet();
			SetSerif();
		}

		/// <summary>
		/// セリフ登録
		/// </summary>
		void SetSerif()
		{
			var shelfupobj = GetUpScreen.GetUpObj("棚");
			shelfupobj.AddShowEvent(delegate
			{
				// The flag is read each time the close-up is shown, so the line follows the
				// current open or closed state.
				var serif = SaveDataUtility.GetBool("棚開いた", false) ? "棚アップ（開）" : "棚アップ（閉）";
				manager.TextWindowShow("音楽室", serif);
			});
			
			var shelflockupobj = GetUpScreen.GetUpObj("棚の鍵");
			shelflockupobj.AddShowEvent(delegate
			{
				var serif = shelflock.IsAnswer ? "ロック解除" : "ロック";
				manager.TextWindowShow("共通", serif);
			});
			
			var eraseritemupobj = GetUpScreen.GetUpObj("黒板消し(アイテム)");
			eraseritemupobj.AddShowEvent(delegate
			{
				// Picks the clean or dirty line from whether the item's dirt sprite is still
				// rendered.
				var serif = !itemeraser_dirt.IsRenderer ? "黒板消しアップ（美）" : "黒板消しアップ（汚）";
				manager.TextWindowShow("音楽室", serif);
			});
			
			var cleaneritemupobj = GetUpScreen.GetUpObj("黒板消しクリーナー(アイテム)");
			cleaneritemupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "クリーナーアップ");
			});
			
			var cleanerupobj = GetUpScreen.GetUpObj("黒板消しクリーナー");
			cleanerupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "クリーナーアップ");
			});
			
			var musicalscoreupobj = GetUpScreen.GetUpObj("楽譜(アイテム)");
			musicalscoreupobj.AddShowEvent(delegate
			{
				manager.TextWindowShow("音楽室", "楽譜アップ");
			});
		}

		/// <summary>
		/// アイテム表示設定
		/// </summary>
		void ItemSet()
		{
			// Restores the eraser when it was picked up but the driver has not been used, since
			// OnEraserScrew in MusicRoom_Q03 consumes the eraser.
			if (SaveDataUtility.GetBool("黒板消しゲット", false) && !SaveDataUtility.GetBool("ドライバー使用", false)) 
			{
				GetItem.ItemGet("item(music_eraser)", "黒板消し(アイテム)", false);
			}
			
			// The cleaner is held when both its pickup sprite and the placed desk cleaner are
			// hidden, that is, taken but not yet placed.
			if (!item_erasercleaner.IsRenderer && !updeskcleaners[0].IsRenderer && !SaveDataUtility.GetBool("ドライバー使用", false)) 
			{
				GetItem.ItemGet("item(music_cleaner)", "黒板消しクリーナー(アイテム)", false);
			}
			
			// A hidden score object means it was already picked up.
			if (!item_musicalscore.IsRenderer) 
			{
				GetItem.ItemGet("item(music_score)", "楽譜(アイテム)", false);
			}
		}
		
		/// <summary>
		/// 背景ステージアクティブ切り替え時に呼ばれるメソッド
		/// </summary>
		public override void StageActiveChange()
		{
			// The eraser appears only after the portrait event is cleared and before it has been
			// taken.
			if (SaveDataUtility.GetBool("肖像画の怪異を見る_クリア", false) && !SaveDataUtility.GetBool("黒板消しゲット", false))
			{
				EraserAppear();
			}
		}
		
		/// <summary>
		/// アタッチしたゲームオブジェクトの更新毎に呼ばれるメソッド
		/// </summary>
		public void UpDate()
		{
			EraserCleanerUpdate();
			BlackBordPartUpdate();
		}
		
		/// <summary>
		/// 黒板消し出現
		/// </summary>
		public void EraserAppear()
		{
			item_eraser.IsActive = true;
		}

		/// <summary>
		/// 黒板消しをゲットする時に呼ばれるメソッド
		/// </summary>
		public void OnGetEraser()
		{
			// Saving the flag stops StageActiveChange from showing the eraser again and lets
			// ItemSet restore it after a reload.
			SaveDataUtility.SetBool("黒板消しゲット", true);
			item_eraser.IsActive = false;
			
			GetItem.ItemGet("item(music_eraser)", "黒板消し(アイテム)", true);
			GetUpScreen.NoEventShow("黒板消し(アイテム)");
			
			manager.TextWindowShow("音楽室", "黒板消しゲット");
		}
		
		/// <summary>
		/// 黒板消しクリーナーをゲットする時に呼ばれるメソッド
		/// </summary>
		public void OnGetEraserCleaner()
		{
			item_erasercleaner.IsActive = false;
			// Saving the hidden pickup is what ItemSet checks to restore the cleaner later.
			item_erasercleaner.Save();

			GetItem.ItemGet("item(music_cleaner)", "黒板消しクリーナー(アイテム)", true);
			GetUpScreen.NoEventShow("黒板消しクリーナー(アイテム)");
			
			manager.TextWindowShow("音楽室", "クリーナーゲット");
		}
		
		/// <summary>
		/// 黒板消しクリーナーを設置する時に呼ばれるメソッド
		/// </summary>
		public void OnSetEraserCleaner()
		{
			// Returns unless the Session flag for the cleaner item is set.
			if (!Session.GetBoolean("黒板消しクリーナー(アイテム)", false))
			{
				return;
			}
			
			// Count - 1 stops before the ON sprite, so with four entries indices 0 to 2 are shown
			// and saved and the ON sprite is left untouched.
			for (int i = 0; i < updeskcleaners.Count - 1; i ++) 
			{
				updeskcleaners[i].IsActive = true;
				updeskcleaners[i].Save();
			}
			
			GetItem.ItemUsed(new string[]{"黒板消しクリーナー(アイテム)"});
			GetUpScreen.RemoveUpObj(new string[]{"黒板消しクリーナー(アイテム)"});
			
			manager.TextWindowShow("音楽室", "クリーナー設置");
		}
		
		/// <summary>
		/// 集中モードのボタンOnに呼ばれるメソッド
		/// </summary>
		public void OnConcent()
		{
			// Switching on needs the cleaner placed (index 0 rendered) and not already on (last
			// index, the ON sprite, hidden).
			if (!updeskcleaners[0].IsRenderer || updeskcleaners[updeskcleaners.Count - 1].IsRenderer) 
			{
				return;
			}

			if (AudioController.Instance != null)
			{
				AudioController.Play("consent");
			}

			// Starts at 2 so only the OFF and ON sprites change: with Count 4, index 2 gets false
			// and index 3 gets true.
			for (int i = 2; i < updeskcleaners.Count; i ++) 
			{
				updeskcleaners[i].IsRenderer = i == updeskcleaners.Count - 1;
				updeskcleaners[i].Save();
			}

			manager.TextWindowShow("音楽室", "クリーナーon");
		}
		
		/// <summary>
		/// 黒板消しクリーナーをアップにする時に呼ばれるメソッド
		/// </summary>
		public void OnUpEraserCleaner()
		{
			GetUpScreen.Show("黒板消しクリーナー");
		}
		
		/// <summary>
		/// 黒板消しクリーナーの黒板消しをタップした時に呼ばれるメソッド
		/// </summary>
		public void OnEraserCleanerDown()
		{
			// Dragging starts only while the held eraser is still dirty, the cleaner is on and the
			// eraser item is selected.
			if (!itemeraser_dirt.IsRenderer || 
			    !updeskcleaners[updeskcleaners.Count - 1].IsRenderer || 
			    !Session.GetBoolean("黒板消し(アイテム)", false))
			{
				return;
			}
			
			// An active updeskeraser is what EraserCleanerUpdate checks before moving it.
			updeskeraser.IsActive = true;
		}
		
		/// <summary>
		/// 黒板消しクリーナーの黒板消しをリリースした時に呼ばれるメソッド
		/// </summary>
		public void OnEraserCleanerRelease()
		{
			if (!updeskeraser.IsActive)
			{
				return;
			}
			
			updeskeraser.IsActive = false;
		}
		
		/// <summary>
		/// 黒板消しクリーナー黒板消しアップデート
		/// </summary>
		public void EraserCleanerUpdate()
		{
			if (!updeskeraser.IsActive)
			{
				return;
			}
			
			// Follows the tap point but keeps its own z so its draw depth does not change.
			var pos = InputEventTrigger.UpTapPoint;
			pos.z = updeskeraser.GetTransform.position.z;
			updeskeraser.GetTransform.position = pos;
			
			// Each entry into the cleaner collider counts as one stroke: the flag blocks repeats
			// while the eraser stays inside, and the else branch resets it when it leaves.
			if (updeskcleaner_coll.bounds.Point2DContains(pos))
			{
				if (!cleanerdragoneshot)
				{
					if (AudioController.Instance != null)
					{
						AudioController.Play("cleaner");
					}

					cleanerdragoneshot = true;
					var alpha = updeskeraser_dirt.color.a;
					// Each stroke lowers the dirt alpha by 0.1, so from an opaque 1 about ten
					// strokes reach 0 or below.
					alpha -= 0.1f;
					updeskeraser_dirt.SetColor(alpha);
					
					// Once clean, the drag ends, the item's dirt is hidden and saved, the item
					// close-up is refreshed and the cleaner close-up is removed.
					if (alpha <= 0f) 
					{
						if (AudioController.Instance != null)
						{
							AudioController.Stop("cleaner", 0.1f);
						}

						updeskeraser.IsActive = false;
						itemeraser_dirt.IsRenderer = false;
						// Saved so the clean close-up line and the blackboard check in
						// OnBlackBordDown see the eraser as clean after a reload.
						itemeraser_dirt.Save();

						GetUpScreen.NoEventShow("黒板消し(アイテム)");
						GetUpScreen.RemoveUpObj(new string[]{"黒板消しクリーナー"});
						manager.TextWindowShow("音楽室", "クリーナー使用完了");
					}
				}
			}
			else
			{
				cleanerdragoneshot = false;
			}
		}
		
		/// <summary>
		/// 黒板がタップされた時に呼ばれるメソッド
		/// </summary>
		public void OnBlackBordDown()
		{
			// Wiping the board needs the clean eraser: its dirt must be hidden and the eraser item
			// selected.
			if (itemeraser_dirt.IsRenderer || !Session.GetBoolean("黒板消し(アイテム)", false))
			{
				return;
			}
			
			upboarderaser.IsActive = true;
		}
		
		/// <summary>
		/// 黒板がリリースされた時に呼ばれるメソッド
		/// </summary>
		public void OnBlackBordRelease()
		{
			if (!upboarderaser.IsActive)
			{
				return;
			}
			
			upboarderaser.IsActive = false;
		}
		
		/// <summary>
		/// 黒板のパーツを消す更新メソッド
		/// </summary>
		void BlackBordPartUpdate()
		{
			if (!upboarderaser.IsActive)
			{
				return;
			}
			
			var pos = InputEventTrigger.UpTapPoint;
			pos.z = upboarderaser.GetTransform.position.z;
			upboarderaser.GetTransform.position = pos;
			
			// Same one-stroke-per-entry rule as the cleaner drag.
			if (upboardpart_coll.bounds.Point2DContains(pos))
			{
				if (!partoneshot)
				{
					if (AudioController.Instance != null)
					{
						AudioController.Play("board_eraser");
					}

					partoneshot = true;
					var color = blackboard_parts[1].SpriteColor;
					// Each stroke takes 1/6 off the close-up notes' alpha and copies the colour to
					// both note objects, so from 1 it goes 5/6, 4/6 and so on, reaching about 0
					// after six strokes.
					color.a -= 1f / 6f;
					
					for (int i = 0; i < blackboard_parts.Count; i ++) 
					{
						blackboard_parts[i].SpriteColor = color;
					}
					
					// When faded out, both note objects are deactivated and saved so they stay
					// gone.
					if (color.a <= 0f) 
					{
						upboarderaser.IsActive = false;
						
						for (int i = 0; i < blackboard_parts.Count; i ++) 
						{
							blackboard_parts[i].IsActive = false;
							blackboard_parts[i].Save();
						}

						manager.TextWindowShow("音楽室", "黒板消し使用");
					}
				}
			}
			else
			{
				partoneshot = false;
			}
		}
		
		/// <summary>
		/// 棚を調べるヒットエリアタップ
		/// </summary>
		public void OnUpShelf()
		{
			// Doors are reset to closed before the close-up shows.
			ShelfDoorInit();
			GetUpScreen.Show("棚");
		}
		
		/// <summary>
		/// 棚の鍵を調べるヒットエリアタップ
		/// </summary>
		public void OnUpShelfLock()
		{
			// Clears partial input each time the lock close-up opens.
			shelflock.PushkeyInit();
			GetUpScreen.Show("棚の鍵");
		}
		
		/// <summary>
		/// 棚のロックのチェックメソッド
		/// </summary>
		/// <param name="pushedkey">押されたキーのリスト</param>
		void ShelfLockCheck(List<int> pushedkey)
		{
			// Waits until as many keys as the answer holds were pressed; every full-length attempt
			// either opens the lock or clears the list, so it never grows past that length.
			if (pushedkey.Count != shelfanswers.Count)
			{
				return;
			}
			
			if (pushedkey.ListEqual(shelfanswers))
			{
				// A correct code is refused while the close-up notes are still fully opaque, so
				// one wiping stroke (alpha 5/6) is enough to pass.
				if (blackboard_parts[1].SpriteColor.a >= 1f) 
				{
					manager.TextWindowShow("共通", "ロック解除_未フラグ");
					shelflock.PushkeyInit();
					return;
				}
				
				if (AudioController.Instance != null)
				{
					AudioController.Play("key");
				}
				
				// Setting IsAnswer stops further button input in Music_ShelfLock and lets
				// ShelfDoor move the doors; the saved flag restores this in Init.
				shelflock_coll.IsActive = false;
				SaveDataUtility.SetBool("棚開いた", true);
				shelflock.IsAnswer = true;
				manager.TextWindowShow("共通", "ロック解除");
			}
			else
			{
				manager.TextWindowShow("共通", "ロック解除失敗");
				shelflock.PushkeyInit();
			}
		}
		
		/// <summary>
		/// 左の棚のドアをタップした時に呼ばれるメソッド
		/// </summary>
		public void OnShelfDoorLeft()
		{
			ShelfDoor(0);
		}
		
		/// <summary>
		/// 右の棚のドアをタップした時に呼ばれるメソッド
		/// </summary>
		public void OnShelfDoorRight()
		{
			ShelfDoor(1);
		}
		
		/// <summary>
		/// 棚のドアを開けたり閉めたりするメソッド
		/// </summary>
		/// <param name="index">Index.</param>
		void ShelfDoor(int index)
		{
			// Doors move only after the lock is solved; index 0 is the left door and 1 the right,
			// matching both lists.
			if (!shelflock.IsAnswer)
			{
				return;
			}
			
			if (AudioController.Instance != null && !upshelfdoor_opens[index]) 
			{
				AudioController.Play("slide");
			}
			
			// Only opening plays the slide sound. Forward opens the door, reverse closes it.
			upshelfdoor_opens[index] = !upshelfdoor_opens[index];
			upshelfdoors[index].Play(upshelfdoor_opens[index]);
		}
		
		/// <summary>
		/// 棚ドア初期化メソッド
		/// </summary>
		void ShelfDoorInit()
		{
			// Count is 2, matching the two open flags.
			for (int i = 0; i < upshelfdoors.Count; i ++) 
			{
				upshelfdoor_opens[i] = false;
				// Snaps each tween back to its start, so a reopened close-up shows both doors shut
				// and the next tap opens them.
				upshelfdoors[i].ResetToBeginning();
			}
		}
		
		/// <summary>
		/// 楽譜をゲットする時に呼ばれるメソッド
		/// </summary>
		public void OnGetMusicalScore()
		{
			StartCoroutine(IGetMusicalScore());
		}
		
		/// <summary>
		/// 楽譜をゲットするコルーチン
		/// </summary>
		IEnumerator IGetMusicalScore()
		{
			// Input stays locked through the whole sequence: the lock is reapplied after each
			// waited step and lifted only after Close and a one-frame wait.
			manager.EventLock(true, true);
			yield return manager.TextWindowEventShow("音楽室", "楽譜ゲット1");
			manager.EventLock(true, true);
			
			item_musicalscore.IsActive = false;
			// Saved hidden, which ItemSet reads to restore the score after a reload.
			item_musicalscore.Save();
			GetItem.ItemGet("item(music_score)", "楽譜(アイテム)", true);
			GetUpScreen.NoEventShow("楽譜(アイテム)");
			manager.EventLock(true, true);
			
			yield return manager.TextWindowEventShow("音楽室", "楽譜ゲット2");
			GetUpScreen.Close();
			manager.EventLock(true, true);
			yield return null;
			manager.EventLock(false, true);
			
			// The saved flag makes this Rectan display happen once per save.
			if (!SaveDataUtility.GetBool("レクタン表示2", false))
			{
				SaveDataUtility.SetBool("レクタン表示2", true);
				yield return manager.GetRectan.Show();
			}

			manager.GetMemo.SmallTargetClear(1);
			// Clears small target 1 in the memo, then starts the effect for target 2 with a
			// callback that queues a new message.
			manager.GetSmallTarget.EffectStart(2, () => { manager.GetMessage.NewMessageIncoming("ミキ"); });
		}
	}
}

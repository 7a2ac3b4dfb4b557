/*
 * Runs the gym's last puzzle. A school-song board has an erasable part that fades out, and a
 * four-digit warehouse lock ends the stage when the correct code is entered. Init pulls two
 * save-data objects from the close-ups and hands WarehouseLockCheck to the lock as its callback.
 * OnUpSchoolSong arms the fade, and UpDate drives it when called each frame, through the shared
 * starttime, diff and isschoolsongup fields. A correct code starts IWarehouseEvent, which plays
 * lastanima, and the fourth LastAnimaFinish call opens the stage-clear screen.
 */
using EscapeSystem;
using StageExtension;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Gym_Q03 : BaseQuestion<Gym> {
	public UpShelfNumberLock upwarehouse_lock { get; private set; }
	[SerializeField]
	private Animator lastanima;
	public bool IsClear { get; private set; }

	private List<SaveDataToObj> schoolsongs = new List<SaveDataToObj>();
	private IEnumerator schoolsong_event;
	private bool isschoolsongup;
	private float starttime, diff, interval;
	/// <summary>
	/// Code that the pressed keys are compared with through ListEqual.
	/// </summary>
	private List<int> upwarehouse_lockanswers = new List<int>() { 3, 5, 0, 7 };
	/// <summary>
	/// Counts LastAnimaFinish calls; only the fourth starts the stage-clear coroutine.
	/// </summary>
	private int animacount;

	public override void Init( Gym _manager ) {
		base.Init( _manager );

		// Index 0 is the normal score and index 1 the zoomed one. UpDate fades both together, and
		// only index 0's alpha, IsRenderer and IsColl2D are checked elsewhere.
		schoolsongs.Add( GetUpScreen.GetUpObjEvent( "校歌", "消える部分" ).GetSaveData );
		schoolsongs.Add( GetUpScreen.GetUpObjEvent( "校歌拡大", "消える部分(拡大)" ).GetSaveData );

		upwarehouse_lock = GetUpScreen.GetUpObjComponent<UpShelfNumberLock>( "倉庫の鍵");
		upwarehouse_lock.Init( WarehouseLockCheck );

		// Fade length in seconds: alpha falls linearly from 1 to 0 over five seconds.
		interval = 5f;
		SetItem();
		SetSerif();
	}

	/// <summary> アイテム情報初期化 </summary>
	private void SetItem() {

	}

	/// <summary> セリフIDをセット </summary>
	private void SetSerif() {
		var upscore = GetUpScreen.GetUpObj( "校歌" );
		upscore.AddShowEvent( () => {
			manager.TextWindowShow( "体育館", "校歌アップ" );
		} );
		// Closing mid-fade, while alpha is still above zero, sets IsColl2D to false on the normal
		// score and stops the fade where it is.
		upscore.AddCloseEvent( () => {
			isschoolsongup = false;
			if (schoolsongs[0].SpriteColor.a > 0f) schoolsongs[0].IsColl2D = false;
		} );
		var upscorezoom = GetUpScreen.GetUpObj( "校歌拡大" );
		upscorezoom.AddShowEvent( () => {
			var serif = SaveDataUtility.GetBool( "校歌アニメーション終了", false ) ? "校歌文字アップ" : "校歌文字アップ";
			manager.TextWindowShow( "体育館", serif );
		} );
		upscorezoom.AddCloseEvent( () => {
			isschoolsongup = false;
		} );
		var uplock = GetUpScreen.GetUpObj( "倉庫の鍵" );
		uplock.AddShowEvent( () => {
			var serif = upwarehouse_lock.IsAnswer ? "ロック解除" : "ロック";
			manager.TextWindowShow( "共通", serif );
		} );

	}

	public void OnUpWarehouseLock() {
		GetUpScreen.Show( "倉庫の鍵" );
	}

	public void OnUpSchoolSong() {
		// The fade starts only once the shoes flag is set and index 0 still renders. UpDate stops
		// rendering it when the fade ends, so a finished fade is not replayed.
		if (SaveDataUtility.GetBool( "シューズを手に入れる_クリア", false ) && schoolsongs[0].IsRenderer) {
			starttime = Time.realtimeSinceStartup;
			// diff starts at about zero, so the first UpDate frame draws full alpha.
			diff = Time.realtimeSinceStartup - starttime;
			for (int i = 0; i < schoolsongs.Count; i++) {
				schoolsongs[i].SpriteColor.SetColor( 1 );
				schoolsongs[i].IsRenderer = true;
			}
			isschoolsongup = true;
		}
		GetUpScreen.Show( "校歌" );
	}

	public void OnUpSchoolSongZoom() {
		// Continues from the same starttime, so time spent with the close-up shut still counts
		// toward the fade.
		if (schoolsongs[0].IsRenderer) isschoolsongup = true;
		GetUpScreen.Show( "校歌拡大" );
	}

	public void UpDate() {
		if (isschoolsongup) {
			// value uses diff from the previous call, one frame behind. Mathf.Lerp clamps the
			// ratio, so with interval 5 a diff of 2 gives 0.6, and any diff of 5 or more gives
			// exactly 0.
			var value = Mathf.Lerp( 1f, 0f, diff / interval );
			if (value <= 0f) {
				isschoolsongup = false;
				for (int i = 0; i < schoolsongs.Count; i++) {
					schoolsongs[i].SpriteColor.SetColor( 0 );
					schoolsongs[i].IsRenderer = false;
					// Saving after hiding keeps the erased state across sessions, and the flag
					// below records that the animation finished.
					schoolsongs[i].Save();
				}
				SaveDataUtility.SetBool( "校歌アニメーション終了", true );
				manager.TextWindowShow( "体育館", "校歌文字アップ" );
			}
			for (int i = 0; i < schoolsongs.Count; i++) {
				var col = schoolsongs[i].SpriteColor;
				col.a = value;
				schoolsongs[i].SpriteColor = col;
			}
			diff = Time.realtimeSinceStartup - starttime;
			// Once 40% of the fade has passed (2 s of 5), IsColl2D goes back to true on the normal
			// score.
			if (!schoolsongs[0].IsColl2D && diff / interval >= 0.4f) schoolsongs[0].IsColl2D = true;
		}
	}

	private void WarehouseLockCheck( List<int> pushkeys ) {
		if (pushkeys.ListEqual( upwarehouse_lockanswers )) {
			// A correct code without the shoes flag only shows a message. IsAnswer stays false, so
			// the code can be entered again.
			if (!SaveDataUtility.GetBool( "シューズを手に入れる_クリア", false )) {
				manager.TextWindowShow( "共通", "ロック解除_未フラグ" );
				return;
			}
			upwarehouse_lock.IsAnswer = true;
			manager.GetMemo.SmallTargetClear( 2 );
			StartCoroutine( IWarehouseEvent() );
		}
	}

	private IEnumerator IWarehouseEvent() {
		manager.GetTextWindow.OnClose();
		manager.EventLock( ToolBarType.All, true );
		var audio = default(AudioObject);
		if (AudioController.Instance != null) {
			audio = AudioController.Play( "key" );
		}
		// Waits for the key sound's length, or 0.5 s when there is no audio controller.
		yield return CoroutineCommon.Wait( audio != null ? audio.clipLength : 0.5f );
		yield return manager.TextWindowEventShow( "共通", "ロック解除" );
		// The toolbar lock is set again after each message and inside the fade callback, so it
		// stays on through the whole sequence.
		manager.EventLock( ToolBarType.All, true );
		yield return manager.TextWindowEventShow( "体育館", "ロック正解" );
		manager.EventLock( ToolBarType.All, true );
		if (AdManager.Instance != null) AdManager.Instance.BannerHide();
		CameraFade.IsLoadingTextShow = false;
		yield return CameraFade.Trans( 0.25f, 0.1f, () => {
			var pos = manager.GetCameraCon.GetBgCamera.LocalPosition;
			pos.x = 0f;
			manager.GetCameraCon.GetBgCamera.LocalPosition = pos;
			GetUpScreen.AllClose( false );
			manager.EventLock( ToolBarType.All, true );
			manager.StageActiveChange( "クリア", "クリア" );
			lastanima.Play( "アニメーション開始" );
		} );
	}

	public void LastAnimaFinish() {
		IsClear = true;
		animacount++;
		// Calls one to three play the dm sound; the fourth starts the stage clear instead. IsClear
		// is already true from the first call.
		if (animacount == 4) {
			StartCoroutine( ILastAnimaFinish() );
			return;
		}
		if (AudioController.Instance != null) {
			AudioController.Play( "dm" );
		}
	}

	private IEnumerator ILastAnimaFinish() {
		yield return manager.IStageClear( () => {
			GetUpScreen.AllClose( false );
			manager.EventLock( ToolBarType.All, true );
			manager.GetUIManager.GetStageClear.EventStart();
		} );
	}
}	

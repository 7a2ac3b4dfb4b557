/*
 * Runs the infirmary stage: it sets up three question components, ties close-up screens to
 * dialogue and plays the opening event. Each frame it updates q01 and q02, rolls for a ghost and
 * polls the heartbeat. Once the doll flag is set, GhostApp rolls every 30 s with a 15% chance, and
 * a hit turns the heartbeat on. While the heartbeat runs, most close-ups are blocked, and the bed
 * underside or an unlocked shelf become hide points. If the heartbeat runs out first, GameOver
 * plays the flash; hiding runs a ghost animation whose end notification restarts the ghost timer.
 */
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;
using UnityEngine;
using UI;

public class Infirmary : BaseGameManager {

	public Infirmary_Q01 q01 { get; private set; }
	public Infirmary_Q02 q02 { get; private set; }  //掃除道具入れ関連
	public Infirmary_Q03 q03 { get; private set; }  //人形関連
	public HeartEffect heartanima;  //心臓の鼓動
	public bool IsHide { get; private set; }

	[SerializeField]
	private Animation ghsotflash;  //画面フラッシュ
	[SerializeField]
	private List<GameObject> hidepoints;  //隠れる場所
	[SerializeField]
	private List<Animation> hidepoint_ghosts;  //隠れる場所のおばけ

	/// <summary>
	/// Optional coroutine run after a successful hide. When it is set, it also takes over releasing
	/// the event lock.
	/// </summary>
	public IEnumerator OnHideSuccess;

	/// <summary>
	/// Index into both hidepoints and hidepoint_ghosts; OnUpShelf passes 1 and OnUpBedUnder passes
	/// 2.
	/// </summary>
	private int hideindex;

	/// <summary>
	/// isghostapp blocks new rolls while an appearance is pending or active.
	/// </summary>
	private bool isghostapp,  //悪霊出現中フラグ
				isfirstghostapp;  //悪霊出現を有効にするかどうか
	private float ghostapp_starttime;  //悪霊出現判定の開始時間

	protected override IEnumerator IInit() {
		yield return StartCoroutine( base.IInit() );
		GetBgObj.ActiveStage( "保健室", "保健室A" );
		GetUIManager.ToolBar.MovedLocation( "保健室" );
		GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;

		q01 = QuestionInit<Infirmary_Q01>();
		q02 = QuestionInit<Infirmary_Q02>();
		q03 = QuestionInit<Infirmary_Q03>();

		//人を手に入れるかどうかで霊を出すかどうかを判定する
		isfirstghostapp = SaveDataUtility.GetBool( "人形を手に入れる_クリア", false );

		if (isfirstghostapp) {
			ghostapp_starttime = Time.realtimeSinceStartup;
		}
		SetSerif();

	}

	protected T QuestionInit<T>() where T : BaseQuestion<Infirmary> {
		var q = gameObject.GetComponent<T>();
		// Returns null when the component is missing, but later code reads q01 to q03 directly, so
		// the stage needs all three components on this object.
		if (q == null) return null; //存在しない場合はなし
		q.Init( this );
		return q;
	}

	/// <summary>
	/// 会話ウィンドウのID登録
	/// </summary>
	private void SetSerif() {
		//洗面台
		var upwashbasin = GetUpScreen.GetUpObj( "洗面台" );
		upwashbasin.AddShowEvent( () => {
			TextWindowShow( "保健室", "手洗い場" );
		} );

		//ベッド
		var upbed_over = GetUpScreen.GetUpObj( "ベッド俯瞰" );
		upbed_over.AddShowEvent( () => {
			TextWindowShow( "保健室", "ベッドアップ" );
		} );

		//布団
		var upbed_under = GetUpScreen.GetUpObj( "ベッド仰視" );
		upbed_under.AddShowEvent( () => {
			TextWindowShow( "保健室", "ベッド下アップ" );
		} );

		//体重計
		var upweight = GetUpScreen.GetUpObj( "体重計" );
		upweight.AddShowEvent( () => {
			TextWindowShow( "保健室", "視力検査表" );
		} );

		//扉
		var updoor = GetUpScreen.GetUpObj( "ドア" );
		updoor.AddShowEvent( () => {
			TextWindowShow( "保健室", "ドアアップ" );
		} );

		//掃除道具入れ
		var upshelf = GetUpScreen.GetUpObj( "ロッカー" );
		upshelf.AddShowEvent( () => {
			var serif = q02.uplocker_lock.IsAnswer ? "掃除道具入れアップ(開)" : "掃除道具入れアップ";
			TextWindowShow( "保健室", serif );
		} );

		//棚
		var upshelf_door = GetUpScreen.GetUpObj( "棚" );
		upshelf_door.AddShowEvent( () => {
			// The shelf counts as open when its lock object is no longer active.
			var serif = (!q01.upshelf_lock.IsActive) ? "棚（開）" : "棚（閉）";
			TextWindowShow( "保健室", serif );
		} );

		//机
		var updesk = GetUpScreen.GetUpObj( "机" );
		updesk.AddShowEvent( () => {
			TextWindowShow( "保健室", "机アップ" );
		} );
	}

	protected override IEnumerator IFadeEnd() {
		// The opening event plays only on the first visit; later visits let q01 restore its stage
		// state instead.
		if (!SaveDataUtility.GetBool( "開始イベント終了", false )) {
			EventLock( ToolBarType.All, true );
			yield return StartCoroutine( base.IFadeEnd() );
			GetFlushLight.Play();
			yield return CoroutineCommon.Wait( 2f );
			yield return TextWindowShow( "保健室", "ステージ開始" );
			SaveDataUtility.SetBool( "開始イベント終了", true );
		} else {
			q01.StageActiveChange();
			EventLock( true );
			yield return StartCoroutine( base.IFadeEnd() );
			GetFlushLight.Play();
		}
		yield return null;
		EventLock( ToolBarType.All, false );
		//遊び方の小ターゲット表示
		if (!SaveDataUtility.GetBool( "櫛使用", false ) && !SaveDataUtility.GetBool( "人形を手に入れる_クリア", false )) {
			GetSmallTarget.EffectStart( 0 );
		} else if (SaveDataUtility.GetBool( "人形を手に入れる_クリア", false ) && q02.uplocker_lock.IsAnswer && SaveDataUtility.GetBool( "ロッカーイベント終了", false ) && !SaveDataUtility.GetBool( "人形を直す_クリア", false )) {
			GetSmallTarget.EffectStart( 1, () => {
				GetMessage.NewMessageIncoming( "リコ" );
			} );
		} else if (SaveDataUtility.GetBool( "人形を直す_クリア", false ) && !SaveDataUtility.GetBool( "悪霊から逃げ切る_クリア", false )) {
			GetSmallTarget.EffectStart( 2 );
		}
		q01.Continue();
		q02.Continue();
	}

	protected override void Update() {
		if (!IsInit) {
			return;
		}
		base.Update();
		// After q03 is cleared, no question updates, ghost rolls or heartbeat checks run.
		if (q03.IsClear) return;
		q01.UpDate();
		q02.UpDate();
		GhostApp();
		// 0 while nothing is decided, 1 for game over, 2 when the heartbeat ends while IsHide is
		// set.
		var state = heartanima.UpDate();
		if (state == 1) {
			GameOver();
		}
		else if (state == 2) {
			HideSuccess();
		}
	}

	/// <summary>
	/// バックグラウンド戻場の処理
	/// </summary>
	/// <param name="pauseStatus">バックグラウンド状態</param>
	protected override void OnApplicationPause( bool pauseStatus ) {
		base.OnApplicationPause( pauseStatus );
		if (!IsInit) {
			return;
		}
		if (!pauseStatus && !q03.IsClear) {
			q01.AppliBackGroundReturn();
		}
	}

	#region UpScreen

	/// <summary>
	/// 洗面台アップを表示
	/// </summary>
	public void OnUpWashbasin() {
		// Close-ups are refused while the heartbeat runs; only the bed underside and the shelf
		// react, as hide points.
		if (heartanima.IsEnable) return;
		GetUpScreen.Show( "洗面台" );
	}

	/// <summary>
	/// ベッドアップを表示
	/// </summary>
	public void OnUpBedOver() {
		if (heartanima.IsEnable) return;
		q01.BedOverReset();
		GetUpScreen.Show( "ベッド俯瞰" );
	}

	/// <summary>
	/// 布団アップを表示
	/// </summary>
	public void OnUpBedUnder() {
		if (heartanima.IsEnable) {
			HidePoint( 2 );
		} else {
			GetUpScreen.Show( "ベッド仰視" );
		}
	}

	/// <summary>
	/// 体重計アップを表示
	/// </summary>
	public void OnUpWeightScale() {
		if (heartanima.IsEnable) return;
		GetUpScreen.Show( "体重計" );
	}

	/// <summary>
	/// 扉アップを表示
	/// </summary>
	public void OnUpDoor() {
		if (heartanima.IsEnable) return;
		GetUpScreen.Show( "ドア" );
	}

	/// <summary>
	/// 棚アップを表示
	/// </summary>
	public void OnUpShelf() {
		if (heartanima.IsEnable) {
			// A locked shelf cannot be hidden in, so the player gets a message and the heartbeat
			// keeps running.
			if (!q01.upshelf_lock.IsActive) HidePoint( 1 );
			else TextWindowShow( "保健室", "鍵がかかってる" );
		} else {
			q01.ShelfDoorReset();
			GetUpScreen.Show( "棚" );
		}
	}

	/// <summary>
	/// 机アップを表示
	/// </summary>
	public void OnUpDesk() {
		if (heartanima.IsEnable) return;
		GetUpScreen.Show( "机" );
	}


	#endregion

	private void GameOver() {
		EventLock( ToolBarType.All, true );
		// IGameOver calls AnimaStop before its first yield, so IsEnable is false by the next frame
		// and Update does not report game over again.
		StartCoroutine( IGameOver() );
	}

	private IEnumerator IGameOver() {
		heartanima.AnimaStop();
		yield return CoroutineCommon.Wait( 1f );
		GetSetting.ShakeOn();
		ghsotflash.Play();
	}

	/// <summary>
	/// フラッシュアニメーションの終了通知
	/// </summary>
	public void GhostFlashFinish() {
		// The flash end activates q03's game-over background, then the scream plays, and
		// q03.AnimaFinish runs after its length, or after 1 s without audio.
		q03.ActiveGameoverBack();
		StartCoroutine( IGhostFlashFinish() );
	}

	/// <summary>
	/// フラッシュアニメーションの終了通知
	/// </summary>
	private IEnumerator IGhostFlashFinish() {
		var audio = default(AudioObject);
		if (AudioController.Instance != null) {
			audio = AudioController.Play( "scream" );
		}
		yield return CoroutineCommon.Wait( audio != null ? audio.clipLength : 1f );
		q03.AnimaFinish();
	}

	/// <summary>
	/// 隠れる場所の起動
	/// </summary>
	/// <param name="index">有効化した場所のインデックス</param>
	public void HidePoint( int index ) {
		// Turning the heartbeat off first stops UpDate from reporting game over during the hide
		// fade.
		heartanima.IsEnable = false;
		IsHide = true;
		hideindex = index;
		EventLock( ToolBarType.All, true );
		StartCoroutine( IHideSpace() );
	}

	/// <summary>
	/// 隠れる場所の起動
	/// </summary>
	private IEnumerator IHideSpace() {
		{
			CameraFade.IsLoadingTextShow = false;
			// The hide point is activated while the screen is faded, and its ghost animation
			// starts one second later.
			yield return CameraFade.Trans( 0.25f, 0.1f, () => {
				hidepoints[hideindex].SetActive( true );
			} );
		}
		yield return CoroutineCommon.Wait( 1f );
		hidepoint_ghosts[hideindex].Play();

	}

	private void HideSuccess() {

	}

	/// <summary>
	/// ハイドしてる間の終了通知
	/// </summary>
	public void HideGhostAnimaFinish() {
		heartanima.AnimaStop();
		StartCoroutine( IHideSuccess() );
	}

	/// <summary>
	/// ハイドしてる間の終了通知
	/// </summary>
	private IEnumerator IHideSuccess() {
		yield return CoroutineCommon.Wait( 1f );
		{
			CameraFade.IsLoadingTextShow = false;
			yield return CameraFade.Trans( 0.25f, 0.1f, () => {
				hidepoints[hideindex].SetActive( false );
			} );
		}
		yield return TextWindowEventShow( "保健室", "悪霊やり過ごす" );
		if (OnHideSuccess != null) {
			// The hook is cleared after running, so it applies to one hide only.
			yield return OnHideSuccess;
			OnHideSuccess = null;
		} else {
			EventLock( ToolBarType.All, false );
		}
		// A successful hide enables ghost rolls even without the doll flag, and the 30 s window
		// restarts from now.
		if (!isfirstghostapp) isfirstghostapp = true;
		IsHide = false;
		ghostapp_starttime = Time.realtimeSinceStartup;
		isghostapp = false;
	}

	/// <summary>
	/// 悪霊の出現判定
	/// </summary>
	private void GhostApp() {
		var diff = Time.realtimeSinceStartup - ghostapp_starttime;
		// Rolls only when no ghost is pending, ghosts are enabled, 30 s have passed, q02 has no
		// event running and the menu is closed. For example, a roll of 42 restarts the timer so
		// the next roll comes 30 s later, while a roll of 7 starts IGhostApp.
		if (!isghostapp && isfirstghostapp && diff >= 30f && !q02.IsEvent && !GetUIManager.GetMenu.IsActive) {
			var rand = Random.Range( 0, 100 );
			if (rand < 15) {
				isghostapp = true;
				StartCoroutine( IGhostApp() );
			} else {
				ghostapp_starttime = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// 悪霊の出現
	/// </summary>
	private IEnumerator IGhostApp() {
		yield return null;
		// The menu is checked again a frame later; if it opened meanwhile, the appearance is
		// cancelled and the 30 s window restarts.
		if (!GetUIManager.GetMenu.IsActive) {
			GetUIManager.GetMenu.MenuClose();
			GetUpScreen.AllClose( false );
			EventLock( true, true );
			heartanima.AnimaStart();
			yield return TextWindowEventShow( "保健室", "悪霊再出現" );
			EventLock( false, true );
			// The heartbeat countdown starts only after the message, so reading time does not
			// count.
			heartanima.IsEnable = true;
		} else {
			ghostapp_starttime = Time.realtimeSinceStartup;
			isghostapp = false;
		}
	}
}

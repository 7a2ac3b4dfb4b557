/*
 * Stage timers are relative because each transition resets starttime. With timers {5, 3, 4},
 * animation 2 plays at 5 s, animation 3 at 8 s, and the result appears at 12 s. isstates holds one
 * passed-flag per timer and is sized in Awake. UpDate reads timers[0] to timers[2], so the list
 * needs at least three entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heartbeat countdown in three timed stages; the manager reads the result each frame through
/// UpDate.
/// </summary>
public class HeartEffect : MonoBehaviour {

	[SerializeField]
	private Animator self;
	[SerializeField]
	private List<int> timers;
	[SerializeField]
	private Infirmary manager;
	private bool isenable;
	public bool IsEnable {
		get { return isenable; }
		set {
			isenable = value;
			if (isenable) {
				self.Play( "アニメーション1" );
				starttime = Time.realtimeSinceStartup;
			}
			else {
				// Clearing the flags makes the next enable restart from stage one.
				for (int i = 0; i < isstates.Count; i++) isstates[i] = false;
			}
		}
	}

	private float starttime;
	private List<bool> isstates = new List<bool>();

	private void Awake() {
		for (int i = 0; i < timers.Count; i++) {
			isstates.Add( false );
		}
	}

	private void OnSound() {
		if (AudioController.Instance != null) {
			AudioController.Play( "heart" );
		}
	}

	public void AnimaStart() {
		if (AudioController.Instance != null) {
			AudioController.Play( "hitahita" );
		}
		self.Play( "アニメーション1" );
	}

	public void AnimaStop() {
		if (AudioController.Instance != null) {
			AudioController.Stop( "hitahita", 0.5f );
		}
		IsEnable = false;
		self.Play( "待機" );
	}

	/// <summary>
	/// アニメーションの更新
	/// </summary>
	/// <returns> 1...ゲームオーバー,2..ハイド成功 </returns>
	public int UpDate() {
		if (IsEnable) {
			var diff = Time.realtimeSinceStartup - starttime;
			if (diff >= timers[0] && !isstates[0]) {
				if (AudioController.Instance != null && AudioController.IsPlaying( "heart" )) {
					AudioController.Stop( "heart" );
				}
				isstates[0] = true;
				self.Play( "アニメーション2" );
				starttime = Time.realtimeSinceStartup;
			} else if (diff >= timers[1] && isstates[0] && !isstates[1]) {
				if (AudioController.Instance != null) {
					if (AudioController.IsPlaying( "heart" )) {
						AudioController.Stop( "heart" );
					}
					AudioController.Stop( "hitahita", 0.5f );
				}
				isstates[1] = true;
				self.Play( "アニメーション3" );
				starttime = Time.realtimeSinceStartup;
			} else if (diff >= timers[2] && isstates[0] && isstates[1]) {
				// Keeps returning the same result on every later call until IsEnable is turned
				// off.
				return manager.IsHide ? 2 : 1;
			}
		}
		return 0;
	}

}

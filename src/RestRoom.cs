/*
 * Runs a point-and-click escape stage set in a restroom. IInit resolves scene objects and close-up
 * views by tag, rebuilds the scene from saved flags, and wires callbacks for the code locks, the
 * clock dial and the tweens. The public On… handlers respond to scene interaction: they set
 * persistent flags through SaveDataUtility, move items through GetItem and show text through
 * TextWindowShow. Progress follows a chain of flags: the locker and toolbox codes, the crowbar,
 * the compartment 02 handprint and trap sequence, the ghost pass started by the clock at a mirror,
 * and the handkerchief, ending when the third door is knocked three times. The look-up, look-down
 * and turn-around buttons are driven by up_uis and per-view state lists that the tween handlers
 * keep in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using EscapeSystem;
using UI;
using GameExtention;

using TweenType = GameExtention.TweenObjExtention.TweenerType;

/// <summary>
/// Overrides IInit, IFadeEnd and UpAllCloseEvent from BaseGameManager and calls the base version
/// inside each.
/// </summary>
public class RestRoom : BaseGameManager
{
	/// <summary>
	/// Buttons indexed by UpGUIActive: 0 is look up, 1 is look down and 2 is turn around, so the
	/// list needs at least three entries.
	/// </summary>
	[SerializeField] private List<GameObject> up_uis;

	/// <summary>
	/// Save-backed scene items. ItemSet reads IsRenderer on the gloves and the nameplate to tell
	/// whether they were already taken from the scene.
	/// </summary>
	private SaveDataToObj item_gloves;
	private SaveDataToObj item_nameplate;
	private SaveDataToObj item_clockhand;

	private IObjEvent item_clock;
	private IObjEvent item_handkerchief;

	private IObjEvent bggloves;

	private List<IObjEvent> upmirrorclocks = new List<IObjEvent>();
	private List<TweenObj> upmirrorwash = new List<TweenObj>();
	private Vector3 mirrorpoint;
	/// <summary>
	/// One entry per basin, 0 for left and 1 for right. It is true while that close-up is in the
	/// raised mirror view, and UpMirrorWashGUI reads it to choose the buttons.
	/// </summary>
	private List<bool> upmirrorwash_flags = new List<bool>() { false,false };
	private List<IObjEvent> mirrorclocks = new List<IObjEvent>();
	private List<TweenObj> moveghosts = new List<TweenObj>();

	private List<IObjEvent> mirrors = new List<IObjEvent>();

	private List<IObjEvent> mirrorchiefs = new List<IObjEvent>();
	private List<TweenAlpha> mirrorchief_bloods = new List<TweenAlpha>();

	private List<IObjEvent> uplockerdoors = new List<IObjEvent>();
	/// <summary>
	/// Compared element by element with ListEqual against the keys pressed on the locker lock.
	/// </summary>
	private List<int> lockeranswers = new List<int>() { 4,2,5 };
	private IObjEvent toolbox;
	private List<TweenObj> uplockertools = new List<TweenObj>();
	/// <summary>
	/// Bit set of the moved locker tools: hose 1, dustpan 2, mop 4. A value of 7 means all three
	/// have been moved.
	/// </summary>
	private int uplockertool_flag;
	private List<IObjEvent> upnameplates = new List<IObjEvent>();
	private List<Labellock> locks = new List<Labellock>();
	private List<int> toolboxanswers = new List<int>() { 0,8,7 };
	private IObjEvent toolboxblood;
	private SpriteRenderer privateroom01_blood;

	private List<IObjEvent> upclocks = new List<IObjEvent>();
	private TweenPosition upclockbody;
	private ClockHandRotation clockhandle;
	/// <summary>
	/// Compared with the push counts reported by the clock-hand control. Only the match result is
	/// saved, and it is acted on later when the clock is used at a mirror.
	/// </summary>
	private List<int> clockanswers = new List<int>() { 7,16 };

	private SaveDataToObj drainoutlet_hair;

	private List<TweenObj> uprestrooms = new List<TweenObj>();
	private List<IObjEvent> uprr_centers = new List<IObjEvent>();
	/// <summary>
	/// View offset for each compartment: -1 looked down, 0 level, 1 looked up. UpRestroomTweenPlay
	/// steps it by one, and UpRestRoomGUI chooses buttons from it.
	/// </summary>
	private List<int> uprestroom_playflags = new List<int>() { 0,0 };

	private TweenObj rr02_hair;
	private List<IObjEvent> rr02_hands = new List<IObjEvent>();
	private IObjEvent rr02_lockrelease;
	/// <summary>
	/// Presses from the left arrow (0) and the right arrow (1). The sequence is checked against
	/// rr02_lockanswers once six entries are in.
	/// </summary>
	private List<int> rr02_lockinputs = new List<int>();
	private List<int> rr02_lockanswers = new List<int>() { 1,1,1,0,1,0 };
	private List<TweenObj> rr02_ghosts = new List<TweenObj>();

	private IObjEvent bgbloodeffect;

	private IObjEvent bg_rr03downon;
	private TweenObj rr03ghost;
	private SaveDataToObj handkerchief_blood;
	private List<IObjEvent> rr03_woods = new List<IObjEvent>();
	private List<IObjEvent> rr02_arrows = new List<IObjEvent>();
	/// <summary>
	/// Length of the last duster sound clip, used as the delay after the basin blood fade. It keeps
	/// its earlier value, 0 at first, when there is no AudioController.
	/// </summary>
	private float dusterlength;
	/// <summary>
	/// Basin side most recently toggled by OnFaucet. OnFaucetWater and its delayed callbacks use
	/// this index.
	/// </summary>
	private int tapwater_index;
	private List<IObjEvent> upwaters = new List<IObjEvent>();
	/// <summary>
	/// Set while a drag over the compartment 01 blood is in progress, so one drag removes only one
	/// 0.25 step of alpha.
	/// </summary>
	private bool isrr01blood;
	/// <summary>
	/// Counts knocks on the third door. isnok blocks a new knock until the current knock sound has
	/// ended.
	/// </summary>
	private int rr03_tapcount;
	private bool isnok;

	/// <summary>
	/// Set once the first ghost pass in compartment 02 finishes. It changes what the look-up tween
	/// does when it arrives.
	/// </summary>
	private bool is_rr02ghostfirst;

	protected override IEnumerator IInit()
	{
		// The base initialisation is awaited before any of the scene lookups below.
		yield return StartCoroutine(base.IInit());

		// The B background is used once the compartment 02 trap flag is saved; other saves start
		// in A.
		string stagetag = SaveDataUtility.GetBool("個室02の閉じ込めイベント",false) ? "トイレB" : "トイレA";
		GetBgObj.ActiveStage("トイレ", stagetag);
		GetUIManager.ToolBar.MovedLocation("トイレ");
		GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
		item_gloves = GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","手袋").GetSaveData;
		item_nameplate = GetUpScreen.GetUpObjEvent("バケツ","名札").GetSaveData;
		item_clock = GetBgObj.GetBgObjEvent("トイレB","懐中時計");
		item_clockhand = GetUpScreen.GetUpObjEvent("窓","懐中時計の針").GetSaveData;
		item_handkerchief = GetUpScreen.GetUpObjEvent("個室3番目の下側","ハンカチ");
		bggloves = GetBgObj.GetBgObjEvent("トイレA","手袋");

		// 鏡と洗面台(左右)
		upmirrorclocks.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","懐中時計"));
		upmirrorclocks.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","懐中時計"));
		upmirrorwash.Add(new TweenObj(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","本体")));
		upmirrorwash.Add(new TweenObj(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","本体")));
		// Both basins share the left body's target position as their raised-view point.
		mirrorpoint = upmirrorwash[0].TargetPos;
		mirrorclocks.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","懐中時計"));
		mirrorclocks.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","懐中時計"));
		moveghosts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","幽霊")));
		moveghosts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","幽霊")));
		// Either ghost finishing its alpha tween runs GhostMoveFinish.
		for(int i = 0; i < moveghosts.Count; i++)
		{
			moveghosts[i].SetFinishEvent(TweenType.Alpha, GhostMoveFinish);
		}
		upwaters.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","水"));
		upwaters.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","水"));
		mirrorchiefs.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","ハンカチ"));
		mirrorchiefs.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","ハンカチ"));
		mirrorchief_bloods.Add(GetUpScreen.GetUpObjComponent<TweenAlpha>("鏡と洗面台(左)","血"));
		mirrorchief_bloods.Add(GetUpScreen.GetUpObjComponent<TweenAlpha>("鏡と洗面台(右)","血"));

		mirrors.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(左)","鏡"));
		mirrors.Add(GetUpScreen.GetUpObjEvent("鏡と洗面台(右)","鏡"));

		// ロッカー
		uplockerdoors.Add(GetUpScreen.GetUpObjEvent("ロッカー","扉(閉まってる)"));
		uplockerdoors.Add(GetUpScreen.GetUpObjEvent("ロッカー","扉(開いてる)"));
		toolbox = GetUpScreen.GetUpObjEvent("ロッカー","工具箱");
		// Restores which locker tools were already moved. OnBucket and TweenLockerTools read this
		// value.
		uplockertool_flag = SaveDataUtility.GetInt("ロッカー動かした小物",0);
		uplockertools.Add(new TweenObj(GetUpScreen.GetUpObjEvent("ロッカー","ホース")));
		uplockertools.Add(new TweenObj(GetUpScreen.GetUpObjEvent("ロッカー","ちりとり")));
		uplockertools.Add(new TweenObj(GetUpScreen.GetUpObjEvent("ロッカー","モップ")));

		// 名札(アイテム)
		upnameplates.Add(GetUpScreen.GetUpObjEvent("名札(アイテム)","表"));
		upnameplates.Add(GetUpScreen.GetUpObjEvent("名札(アイテム)","裏"));

		// 掃除道具入れロック
		GetUpScreen.OnUpShowEvent = OnUpShowEvent;
		// Each Labellock passes the pressed keys to its check method. locks[0] is the locker lock
		// and locks[1] the toolbox lock, and the show events and check methods rely on that order.
		Labellock lockerlock = GetUpScreen.GetUpObjComponent<Labellock>("ロッカーのロック");
		lockerlock.Init(LockerLockCheck);
		locks.Add(lockerlock);
		Labellock toolboxlock = GetUpScreen.GetUpObjComponent<Labellock>("工具箱のロック");
		toolboxlock.Init(ToolboxLockCheck);
		locks.Add(toolboxlock);
		toolboxblood = GetUpScreen.GetUpObjEvent("工具箱のロック","血糊");
		privateroom01_blood = GetUpScreen.GetUpObjComponent<SpriteRenderer>("トイレ個室01","血糊");

		// 懐中時計
		upclocks.Add(GetUpScreen.GetUpObjEvent("懐中時計(アイテム)","本体"));
		upclocks.Add(GetUpScreen.GetUpObjEvent("懐中時計(アイテム)","針"));
		upclocks.Add(GetUpScreen.GetUpObjEvent("懐中時計(アイテム)","ボタン"));
		upclockbody = upclocks[0].GetObjComponent<TweenPosition>();
		upclockbody.SetOnFinished(ClockTweenFinish);
		// When the hand is already combined, the hand and button are shown and the body tween's
		// start is set to its end, so the clock opens in its finished layout without sliding.
		if(SaveDataUtility.GetBool("懐中時計と組み合わせる"))
		{
			upclocks[1].IsActive = true;
			upclocks[2].IsActive = true;
			upclockbody.from = upclockbody.to;
			upclockbody.ResetToBeginning();
		}
		clockhandle = GetUpScreen.GetUpObjComponent<ClockHandRotation>("懐中時計(アイテム)");
		clockhandle.Init(ClockRotationCheck);

		// 排水口
		drainoutlet_hair = GetUpScreen.GetUpObjEvent("排水口","髪の毛").GetSaveData;

		// 開くトイレ
		uprestrooms.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレ個室01","本体")));
		uprestrooms.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレ個室02","本体")));
		uprr_centers.Add(GetUpScreen.GetUpObjEvent("トイレ個室02","壁側"));
		uprr_centers.Add(GetUpScreen.GetUpObjEvent("トイレ個室02","扉側"));
		rr02_hair = new TweenObj(GetUpScreen.GetUpObjEvent("トイレ個室02","髪"));
		// When the hair finishes fading in, the blocked-door text coroutine starts.
		rr02_hair.SetFinishEvent(TweenType.Alpha,() => { StartCoroutine(IRestRoom02HairEvent()); });

		// Builds the six handprint tags from "手形" and a two-digit index; for example, i = 3
		// formats as "03".
		for(int i = 0; i < 6; i++)
		{
			string upobjtag = PublicMethod.StringBuild("手形",i.ToString("d2"));
			rr02_hands.Add(GetUpScreen.GetUpObjEvent("トイレ個室02",upobjtag));
		}

		rr02_lockrelease = GetUpScreen.GetUpObjEvent("トイレドア02","ロック解除");
		rr02_ghosts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレ個室02","幽霊の顔")));
		rr02_ghosts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレ個室02","幽霊の髪")));
		// Only the hair half of the ghost reports its position finish, so RR02_GhostFinishEvent
		// runs once per pass.
		rr02_ghosts[1].SetFinishEvent(TweenType.Position,RR02_GhostFinishEvent);

		bgbloodeffect = GetBgObj.GetBgObjEvent("トイレB","血の跡");

		bg_rr03downon = GetBgObj.GetBgObjEvent("トイレB","個室3番目の下側");
		rr03ghost = new TweenObj(GetUpScreen.GetUpObjEvent("個室3番目の下側","幽霊"));
		// The ghost under the third compartment uses its position finish to chain a second leg and
		// its alpha finish to end the event.
		rr03ghost.SetFinishEvent(TweenType.Position,RR03_GhostTweenPosFinish);
		rr03ghost.SetFinishEvent(TweenType.Alpha,RR03_GhostTweenAlphaFinish);
		handkerchief_blood = GetUpScreen.GetUpObjEvent("ハンカチ(アイテム)","血").GetSaveData;
		rr03_woods.Add(GetUpScreen.GetUpObjEvent("トイレドア03","木板"));
		rr03_woods.Add(GetBgObj.GetBgObjEvent("トイレB","木板"));
		// Both planks, the close-up one and the background one, stay hidden once the crowbar flag
		// is saved.
		rr03_woods.ForEach(element => element.IsActive = !SaveDataUtility.GetBool("ドアの木板を取る"));

		rr02_arrows.Add(GetUpScreen.GetUpObjEvent("個室02の鍵","00"));
		rr02_arrows.Add(GetUpScreen.GetUpObjEvent("個室02の鍵","01"));
		// The arrows start hidden. OnUpRR02Lock_KeyLock shows them only after the nameplate has
		// been taken.
		rr02_arrows.ForEach(element => element.IsActive = false);
		if(SaveDataUtility.GetBool("個室02の手形イベント"))
		{
			rr02_hands.ForEach(element => element.IsActive = true);
		}

		// Restores the compartment 02 sequence in one of three states: trapped and still locked,
		// trapped with the lock open but not yet out, or already out.
		if(SaveDataUtility.GetBool("個室02の閉じ込めイベント"))
		{
			if(!SaveDataUtility.GetBool("個室02から脱出"))
			{
				rr02_hair.IsActive = true;
				rr02_hair.InitAlpha(0,1,1);
				rr02_hair.Reset(TweenType.Alpha);
				if(!SaveDataUtility.GetBool("個室02鍵開いた"))
				{
					// Still locked in: the compartment close-up is reopened with playflag 1
					// (looked up), the body tween is set from 4.4 down to zero, and only look-down
					// is shown.
					GetUpScreen.NoEventShow("トイレ個室02",null);
					uprestroom_playflags[1] = 1;
					UpRestRoomPosInit(1,Vector3.down*4.4f,Vector3.zero);
					UpGUIActive(false,true);
				}
				else
				{
					// Lock open but not yet out: the key view is reopened with playflag 0. The
					// wall and door halves are flipped so that exactly one of them stays active.
					rr02_arrows.ForEach(element => element.IsActive = false);
					GetUpScreen.NoEventShow("トイレ個室02",null);
					GetUpScreen.NoEventShow("個室02の鍵",null);
					uprestroom_playflags[1] = 0;
					UpRestRoomPosInit(1,Vector3.zero,Vector3.down*4.4f);
					uprr_centers[0].IsActive = !uprr_centers[0].IsActive;
					uprr_centers[1].IsActive = !uprr_centers[0].IsActive;
					UpGUIActive(false,false);
				}
			}
			else
			{
				// Already out: the door is unlocked, the clock shows until it is taken, and the
				// dial's solved state is restored from the ghost flag.
				rr02_lockrelease.IsActive = true;
				item_clock.IsActive = !SaveDataUtility.GetBool("懐中時計ゲット");
				clockhandle.IsAnswer = SaveDataUtility.GetBool("幽霊後ろ通る");
				// After the ghost has passed, the stage switches back to the A background and
				// shows the blood trail. Until the handkerchief is taken, the third compartment's
				// lower view is also shown.
				if(SaveDataUtility.GetBool("幽霊通り過ぎた"))
				{
					GetBgObj.ActiveStage("トイレ","トイレA");
					GetUIManager.ToolBar.MovedLocation("トイレ");
					GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
					bgbloodeffect.IsActive = true;
					if(!SaveDataUtility.GetBool("ハンカチゲット"))
					{
						bg_rr03downon.IsActive = true;
					}
				}
			}
		}
		else if(SaveDataUtility.GetBool("個室02鍵開いた"))
		{
			rr02_lockrelease.IsActive = true;
			item_clock.IsActive = !SaveDataUtility.GetBool("懐中時計ゲット");
			clockhandle.IsAnswer = SaveDataUtility.GetBool("幽霊後ろ通る");
			if(SaveDataUtility.GetBool("幽霊通り過ぎた"))
			{
				GetBgObj.ActiveStage("トイレ","トイレA");
				GetUIManager.ToolBar.MovedLocation("トイレ");
				GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
				bgbloodeffect.IsActive = true;
				if(!SaveDataUtility.GetBool("ハンカチゲット"))
				{
					bg_rr03downon.IsActive = true;
				}
			}
		}

		// Blood already wiped at compartment 01 or at the toolbox stays hidden.
		if(SaveDataUtility.GetBool("ハンカチ個室01"))
		{
			privateroom01_blood.SetActive(false);
		}

		if(SaveDataUtility.GetBool("ハンカチ工具箱使用"))
		{
			toolboxblood.IsActive = false;
		}

		// ItemSet and SetSerif run last, because both need the references resolved above.
		ItemSet();
		SetSerif();
	}

	/// <summary>
	/// Rebuilds the inventory from saved state, passing false as the last ItemGet argument, where
	/// the pickup handlers pass true. Each item is granted only between its pickup flag and the
	/// flag that uses it up. For example, the crowbar is held while "バールゲット" is set and "ドアの木板を取る"
	/// is not.
	/// </summary>
	private void ItemSet()
	{
		// Gloves already taken from the scene (renderer off) count as held until the drain hair
		// has been removed with them.
		if(!item_gloves.IsRenderer)
		{
			bggloves.IsActive = false;
			if(!SaveDataUtility.GetBool("排水口の髪取る"))
			{
				GetItem.ItemGet("item(toilet_gloves)","手袋(アイテム)",false);
			}
		}

		if(!item_nameplate.IsRenderer)
		{
			GetItem.ItemGet("item(toilet_nameplate)","名札(アイテム)",false);
		}

		if(SaveDataUtility.GetBool("バールゲット") && !SaveDataUtility.GetBool("ドアの木板を取る"))
		{
			GetItem.ItemGet("item(toilet_nailpull)","バール(アイテム)",false);
		}

		if(SaveDataUtility.GetBool("針ゲット") && !SaveDataUtility.GetBool("懐中時計と組み合わせる"))
		{
			GetItem.ItemGet("item(toilet_clockhand)","懐中時計の針(アイテム)",false);
		}

		if(SaveDataUtility.GetBool("懐中時計ゲット") && !SaveDataUtility.GetBool("幽霊通り過ぎた"))
		{
			GetItem.ItemGet("item(toilet_clock)","懐中時計(アイテム)",false);
		}

		if(SaveDataUtility.GetBool("ハンカチゲット"))
		{
			// The handkerchief stays in the inventory until it has been used at both compartment
			// 01 and the toolbox.
			if(!SaveDataUtility.GetBool("ハンカチ個室01") || !SaveDataUtility.GetBool("ハンカチ工具箱使用"))
			{
				GetItem.ItemGet("item(toilet_handkerchief)","ハンカチ(アイテム)",false);
			}
		}
	}

	/// <summary>
	/// Attaches text to each close-up. The lambdas read state when the view opens rather than at
	/// registration, so the text keys follow later flag changes.
	/// </summary>
	private void SetSerif()
	{
		UpObj gloves_up = GetUpScreen.GetUpObj("手袋(アイテム)");
		gloves_up.AddShowEvent(() => { TextWindowShow("トイレ","手袋アップ"); });

		UpObj nameplate_up = GetUpScreen.GetUpObj("名札(アイテム)");
		nameplate_up.AddShowEvent(() => { TextWindowShow("トイレ","名札アップ（表）"); });
		// Closing the nameplate view turns it back to the front side for the next opening.
		nameplate_up.AddCloseEvent(() => { upnameplates[0].IsActive = true;upnameplates[1].IsActive = false; });

		UpObj nailpull_up = GetUpScreen.GetUpObj("バール(アイテム)");
		nailpull_up.AddShowEvent(() => { TextWindowShow("トイレ","釘抜きアップ"); });

		UpObj clockhand_up = GetUpScreen.GetUpObj("懐中時計の針(アイテム)");
		clockhand_up.AddShowEvent(() => { TextWindowShow("トイレ","針アップ"); });

		UpObj clock_up = GetUpScreen.GetUpObj("懐中時計(アイテム)");
		clock_up.AddShowEvent(() => {
			string txtkey = SaveDataUtility.GetBool("懐中時計と組み合わせる") ? "懐中時計アップ（針あり）" : "懐中時計アップ（針なし）";
			TextWindowShow("トイレ",txtkey);
		});

		UpObj handkerchief_up = GetUpScreen.GetUpObj("ハンカチ(アイテム)");
		handkerchief_up.AddShowEvent(() => {
			string txtkey = handkerchief_blood.IsRenderer ? "ハンカチアップ（赤）" : "ハンカチアップ";
			TextWindowShow("トイレ",txtkey);
		});

		// Both basin views register the same fixed text.
		string[] mirrors = new string[] { "鏡と洗面台(左)","鏡と洗面台(右)" };
		for(int i = 0; i < mirrors.Length; i++)
		{
			UpObj mirror_up = GetUpScreen.GetUpObj(mirrors[i]);
			mirror_up.AddShowEvent(() => { TextWindowShow("トイレ","手洗い場アップ"); });
		}

		UpObj bucket_up = GetUpScreen.GetUpObj("バケツ");
		bucket_up.AddShowEvent(() => { TextWindowShow("トイレ","バケツ"); });
		UpObj upclosetlocker_up = GetUpScreen.GetUpObj("ロッカー");
		upclosetlocker_up.AddShowEvent(() => {
			string txtkey = SaveDataUtility.GetBool("ロッカー開けた") ? "掃除道具入れ（開）" : "掃除道具入れ（閉）";
			TextWindowShow("トイレ",txtkey);
		});
		UpObj lockerlock_up = GetUpScreen.GetUpObj("ロッカーのロック");
		lockerlock_up.AddShowEvent(() => {
			// locks[0] is the locker lock registered in IInit.
			string txtkey = locks[0].IsAnswer ? "ロック解除" : "ロック";
			TextWindowShow("共通",txtkey);
		});
		UpObj toolboxlock_up = GetUpScreen.GetUpObj("工具箱のロック");
		toolboxlock_up.AddShowEvent(() => {
			// While the toolbox stain is gone the generic lock line is shown, and while it remains
			// the blood line is shown. Once the code is solved, the unlock line replaces both.
			string txtstage = !toolboxblood.IsActive ? "共通" : "トイレ";
			string txtkey = !toolboxblood.IsActive ? "ロック" : "工具箱ロック（血）";
			if(locks[1].IsAnswer) { txtkey = "ロック解除"; }
			TextWindowShow(txtstage,txtkey);
		});

		UpObj drainoutlet_up = GetUpScreen.GetUpObj("排水口");
		drainoutlet_up.AddShowEvent(() => {
			string txtkey = !drainoutlet_hair.IsActive ? "排水口（髪なし）" : "排水口（髪あり）";
			TextWindowShow("トイレ",txtkey);
		});

		UpObj window_up = GetUpScreen.GetUpObj("窓");
		window_up.AddShowEvent(() => { TextWindowShow("トイレ","窓アップ"); });

		UpObj privateroom01_up = GetUpScreen.GetUpObj("トイレ個室01");
		privateroom01_up.AddShowEvent(() => { TextWindowShow("トイレ","個室内（１）"); });
		UpObj privateroom02_up = GetUpScreen.GetUpObj("トイレ個室02");
		privateroom02_up.AddShowEvent(() => {
			// Text is shown while still locked or after escaping. Between unlocking and leaving,
			// opening this view shows no text.
			if(!SaveDataUtility.GetBool("個室02鍵開いた"))
			{
				TextWindowShow("トイレ","個室内（２）");
			}
			else if(SaveDataUtility.GetBool("個室02から脱出"))
			{
				TextWindowShow("トイレ","個室内（２）");
			}
		});

		UpObj privatedoor01_up = GetUpScreen.GetUpObj("トイレドア01");
		privatedoor01_up.AddShowEvent(() => { TextWindowShow("トイレ","個室ドア（１）"); });

		UpObj privatedoor02_up = GetUpScreen.GetUpObj("トイレドア02");
		privatedoor02_up.AddShowEvent(() => {
			// Once the door lock is released, door 02 reuses door 01's text.
			string txtkey = rr02_lockrelease.IsActive ? "個室ドア（１）" : "個室ドア（２）";
			TextWindowShow("トイレ",txtkey);
		});
		UpObj privatedoor03_up = GetUpScreen.GetUpObj("トイレドア03");
		privatedoor03_up.AddShowEvent(() => { TextWindowShow("トイレ","個室ドア（３）"); });
		UpObj privateroom02key_up = GetUpScreen.GetUpObj("個室02の鍵");
		privateroom02key_up.AddShowEvent(() => { TextWindowShow("トイレ","個室内（２）ドア側"); });
		UpObj privateroom03lower_up = GetUpScreen.GetUpObj("個室3番目の下側");
		privateroom03lower_up.AddShowEvent(() => { });
	}

	/// <summary>
	/// On the first entry the whole toolbar is locked, the fade is awaited, the opening text plays
	/// and is marked done. On later entries events are locked, the fade is awaited, any unfinished
	/// compartment 02 step is resumed, and then the lock is released. In both cases a small-target
	/// effect is then picked from progress.
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		GetFlushLight.Play();

		if(!SaveDataUtility.GetBool("開始イベント終了"))
		{
			EventLock(ToolBarType.All,true);
			yield return StartCoroutine(base.IFadeEnd());
			yield return CoroutineCommon.Wait(2);
			yield return TextWindowShow("トイレ","ステージ開始");
			SaveDataUtility.SetBool("開始イベント終了",true);
			yield return null;
			EventLock(ToolBarType.All,false);
		}
		else
		{
			EventLock(true);
			yield return StartCoroutine(base.IFadeEnd());

			// While trapped the bottom arrows stay off. The branch then replays the step where the
			// player left off: escape text, escape sequence, toolbar switch, or the
			// clock-appearance text.
			if(SaveDataUtility.GetBool("個室02の閉じ込めイベント"))
			{
				GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All,false);
				if(!SaveDataUtility.GetBool("個室02鍵開いた"))
				{
					TextWindowShow("トイレ","個室内（２）から脱出");
				}
				else if(!SaveDataUtility.GetBool("個室02から脱出"))
				{
					StartCoroutine(IRR02_EscapeEvent());
				}
				else if(SaveDataUtility.GetBool("懐中時計ゲット"))
				{
					GetUIManager.ToolBar.BottombarActiveSwitch();
				}
				else
				{
					yield return TextWindowEventShow("トイレ","時計出現");
				}
			}

			yield return IEventLockRelease(true);
		}

		//小表示取る
		if(item_nameplate.IsRenderer)
		{
			GetSmallTarget.EffectStart(0,() => { GetMessage.NewMessageIncoming("リコ"); });
		}
		else if(SaveDataUtility.GetBool("個室02から脱出"))
		{
			// 幽霊後通った場合
			if(bgbloodeffect.IsActive)
			{
				GetSmallTarget.EffectStart(2,() => { GetMessage.NewMessageIncoming("ミキ"); });
			}
			// 幽霊後通ってない場合
			else
			{
				GetSmallTarget.EffectStart(1,() => { GetMessage.NewMessageIncoming("レイ"); });
			}
		}
	}

	/// <summary>
	/// Look-up button. Routes by the open close-up's tag: a tag containing "左" selects basin 0, and
	/// one containing "01" selects compartment 0.
	/// </summary>
	public void OnUpLookup()
	{
		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}

		UpGUIActive(false,true);
		string upobjtag = GetUpScreen.GetUpObjTag;
		if(upobjtag.Contains("鏡と洗面台"))
		{
			int mirror_index = upobjtag.Contains("左") ? 0 : 1;
			UpMirrorWashTweenPlay(mirror_index,true);
		}
		else if(upobjtag.Contains("トイレ個室"))
		{
			int privateroom_index = upobjtag.Contains("01") ? 0 : 1;
			UpRestroomTweenPlay(privateroom_index,true);
		}
	}
	/// <summary>
	/// Look-down button, with the same routing as OnUpLookup but moving the other way.
	/// </summary>
	public void OnUpLookdownon()
	{
		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}

		UpGUIActive(true,false);
		string upobjtag = GetUpScreen.GetUpObjTag;
		if(upobjtag.Contains("鏡と洗面台"))
		{
			int mirror_index = upobjtag.Contains("左") ? 0 : 1;
			UpMirrorWashTweenPlay(mirror_index,false);
		}
		else if(upobjtag.Contains("トイレ個室"))
		{
			int privateroom_index = upobjtag.Contains("01") ? 0 : 1;
			UpRestroomTweenPlay(privateroom_index,false);
		}
	}
	/// <summary>
	/// Turn-around button, used only in compartment 02. It flips the wall and door halves so that
	/// exactly one stays active.
	/// </summary>
	public void OnUpTurnaround()
	{
		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("btn");
		}

		string upobjtag = GetUpScreen.GetUpObjTag;
		if(upobjtag == "トイレ個室02")
		{
			uprr_centers[0].IsActive = !uprr_centers[0].IsActive;
			uprr_centers[1].IsActive = !uprr_centers[0].IsActive;
		}
	}

	/// <summary>
	/// Shows exactly the requested buttons. The two-argument overload below always hides
	/// turn-around.
	/// </summary>
	private void UpGUIActive(bool islookup,bool islookdownon,bool isturnaround)
	{
		up_uis[0].SetActive(islookup);
		up_uis[1].SetActive(islookdownon);
		up_uis[2].SetActive(isturnaround);
	}
	private void UpGUIActive(bool islookup,bool islookdownon)
	{
		UpGUIActive(islookup,islookdownon,false);
	}

	/// <summary>
	/// After the base close, any running tap water and mirror overlays are turned off and the view
	/// buttons are hidden.
	/// </summary>
	protected override void UpAllCloseEvent()
	{
		base.UpAllCloseEvent();

		if(upwaters.Count(element => element.IsActive) > 0) { upwaters.ForEach(element => element.IsActive = false); }
		if(mirrors.Count(element => element.IsActive) > 0) { mirrors.ForEach(element => element.IsActive = false); }
		UpGUIActive(false,false);
	}

	/// <summary>
	/// Hides the buttons first; each GUI helper then re-enables them only for its own tag family.
	/// </summary>
	private void OnUpShowEvent(string upobjtag)
	{
		UpGUIActive(false,false);
		UpMirrorWashGUI(upobjtag);
		UpRestRoomGUI(upobjtag);
		// Until the compartment 02 door lock is released, the bottom bar close control is updated
		// with whether this view is compartment 02.
		if(!rr02_lockrelease.IsActive)
		{
			GetUIManager.ToolBar.Bottombar.UpClose.SetActive(false,upobjtag != "トイレ個室02");
		}
	}

	/// <summary>
	/// Opens the left basin already in the raised mirror view, with the mirror overlay on.
	/// OnUpWashBasinLeft opens it level.
	/// </summary>
	public void OnUpMirrorLeft()
	{
		mirrors[0].IsActive = true;
		UpMirrorWashPosReset(0,true);
		GetUpScreen.Show("鏡と洗面台(左)");
	}
	public void OnUpWashBasinLeft()
	{
		UpMirrorWashPosReset(0,false);
		GetUpScreen.Show("鏡と洗面台(左)");
	}

	public void OnUpMirrorRight()
	{
		mirrors[1].IsActive = true;
		UpMirrorWashPosReset(1,true);
		GetUpScreen.Show("鏡と洗面台(右)");
	}
	public void OnUpWashBasinRight()
	{
		UpMirrorWashPosReset(1,false);
		GetUpScreen.Show("鏡と洗面台(右)");
	}

	public void OnMirrorLeft()
	{
		OnMirror(0);
	}
	public void OnMirrorRight()
	{
		OnMirror(1);
	}
	/// <summary>
	/// Using the clock at either mirror. If the saved dial result is correct, the clock is used up
	/// and the ghost pass starts; otherwise the failure text is shown. Nothing happens unless the
	/// clock item is selected.
	/// </summary>
	private void OnMirror(int index)
	{
		if(Session.GetBoolean("懐中時計(アイテム)"))
		{
			if(SaveDataUtility.GetBool("懐中時計の成否"))
			{
				mirrorclocks.ForEach(element => element.IsActive = true);
				GetItem.ItemUsed("懐中時計(アイテム)");
				StartCoroutine(IMirrorClockEvent(index));
			}
			else
			{
				TextWindowShow("共通","ロック解除失敗");
			}
		}
	}

	private IEnumerator IMirrorClockEvent(int index)
	{
		// The flag is saved first, so a reload after this point restores clockhandle.IsAnswer in
		// IInit.
		SaveDataUtility.SetBool("幽霊後ろ通る");

		UpGUIActive(false,false);
		EventLock(true,true);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","鏡（時計正解）");
		yield return CoroutineCommon.Wait(0.5f);

		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("ghost_app");
		}

		// The ghost on the tapped side tweens position and alpha together, and the alpha finish
		// calls GhostMoveFinish.
		moveghosts[index].Play(TweenType.Position | TweenType.Alpha,true);
	}

	/// <summary>
	/// Runs from the ghost's alpha finish. It shows the blood trail and the third compartment's
	/// lower view and saves the pass before starting the text coroutine.
	/// </summary>
	private void GhostMoveFinish()
	{
		bgbloodeffect.IsActive = true;
		bg_rr03downon.IsActive = true;
		SaveDataUtility.SetBool("幽霊通り過ぎた");
		moveghosts.ForEach(element => element.IsActive = false);
		StartCoroutine(IGhostMoveFinish());
	}

	private IEnumerator IGhostMoveFinish()
	{
		yield return CoroutineCommon.Wait(1);
		yield return TextWindowEventShow("トイレ","幽霊が後ろ通る");
		yield return IEventLockRelease(true);

		UpGUIActive(false,true);
		// The rectan panel appears once per save. Its callback clears small target 1 and starts
		// effect 2.
		if(!SaveDataUtility.GetBool("レクタン表示2"))
		{
			SaveDataUtility.SetBool("レクタン表示2",true);
			GetRectan.Show(() => {
				GetMemo.SmallTargetClear(1);
				GetSmallTarget.EffectStart(2,() => { GetMessage.NewMessageIncoming("ミキ"); });
			});
		}
	}

	/// <summary>
	/// The raised view shows only look-down, and the level view shows only look-up.
	/// </summary>
	private void UpMirrorWashGUI(string upobjtag)
	{
		if(upobjtag.Contains("鏡と洗面台"))
		{
			int mirror_index = upobjtag.Contains("左") ? 0 : 1;
			bool isflag = upmirrorwash_flags[mirror_index];
			UpGUIActive(!isflag,isflag);
		}
	}

	/// <summary>
	/// Sets a basin body to one state without animating. TweenPosition.Begin re-targets the tween
	/// to mirrorpoint and the tween is then disabled. With islookup true, InitPos is mirrorpoint
	/// and TargetPos is zero, so the next forward play returns to level; with false it is the
	/// reverse.
	/// </summary>
	private void UpMirrorWashPosReset(int index,bool islookup)
	{
		upmirrorwash[index].TweenPos = TweenPosition.Begin(upmirrorwash[index].CacheGameObject,1,mirrorpoint);
		upmirrorwash[index].SetEnable(TweenType.Position,false);
		UpGUIActive(!islookup,islookup);
		upmirrorwash_flags[index] = islookup;
		upmirrorwash[index].InitPos = !islookup ? Vector3.zero : mirrorpoint;
		upmirrorwash[index].TargetPos = !islookup ? mirrorpoint : Vector3.zero;
		upmirrorwash[index].Reset(TweenType.Position);
	}

	/// <summary>
	/// Resets to the opposite state, plays forward toward the requested one and flips the flag.
	/// Example: a level basin (flag false) looking up is reset with false, giving zero→mirrorpoint;
	/// it plays, the flag becomes true, and the finish shows look-down and the mirrors.
	/// </summary>
	private void UpMirrorWashTweenPlay(int index,bool islookup)
	{
		// The mirror overlays are hidden before lowering; the finish event turns them back on only
		// after a raise.
		if(!islookup) { mirrors.ForEach(element => element.IsActive = false); }
		UpMirrorWashPosReset(index,!islookup);
		UpGUIActive(false,false);
		upmirrorwash[index].SetFinishEvent(TweenType.Position,() => { UpMirrorWashTweenFinish(index); });
		upmirrorwash[index].Play(TweenType.Position,true);
		upmirrorwash_flags[index] = !upmirrorwash_flags[index];
	}

	private void UpMirrorWashTweenFinish(int index)
	{
		bool islookup = upmirrorwash_flags[index];
		UpGUIActive(!islookup,islookup);
		if(islookup) { mirrors.ForEach(element => element.IsActive = true); }
	}

	public void OnFaucetLeft()
	{
		OnFaucet(0);
	}
	public void OnFaucetRight()
	{
		OnFaucet(1);
	}

	/// <summary>
	/// Washing needs the handkerchief selected and bloodied. The basin handkerchief appears on the
	/// side last toggled, and its blood fades after 0.5 s. The bloodied state is cleared and saved
	/// immediately, not when the fade ends.
	/// </summary>
	public void OnFaucetWater()
	{
		if(!Session.GetBoolean("ハンカチ(アイテム)") || !handkerchief_blood.IsRenderer) { return; }

		EventLock(true,true);
		GetItem.ItemUsedToFrame("ハンカチ(アイテム)");
		mirrorchiefs[tapwater_index].IsActive = true;

		//se
		if(AudioController.Instance != null)
		{
			dusterlength = AudioController.Play("duster").clipLength;
		}

		CoroutineCommon.Wait(0.5f,() => {
			mirrorchief_bloods[tapwater_index].SetOnFinished(() => { StartCoroutine(IHandkerchiefBloodTweenFinish()); });
			mirrorchief_bloods[tapwater_index].PlayForward();
		});

		//ハンカチの血を削除
		handkerchief_blood.IsRenderer = false;
		handkerchief_blood.Save();
	}
	/// <summary>
	/// Hides the basin handkerchief, then waits the duster clip length before the text and the
	/// unlock.
	/// </summary>
	private IEnumerator IHandkerchiefBloodTweenFinish()
	{
		mirrorchiefs[tapwater_index].IsActive = false;
		yield return CoroutineCommon.Wait(dusterlength);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","ハンカチ洗う");
		yield return IEventLockRelease(true);
	}

	private void OnFaucet(int index)
	{
		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("water");
		}

		tapwater_index = index;
		// Each press toggles the water on that side.
		upwaters[index].IsActive = !upwaters[index].IsActive;
	}

	public void OnGetGloves()
	{
		bggloves.IsActive = false;
		GetItem.ItemGet("item(toilet_gloves)","手袋(アイテム)",true);
		GetUpScreen.NoEventShow("手袋(アイテム)");
		TextWindowShow("トイレ","手袋ゲット");

		item_gloves.IsActive = false;
		item_gloves.Save();
	}

	public void OnUpLocker()
	{
		GetUpScreen.Show("ロッカー");
	}
	/// <summary>
	/// Before the code is solved, the door opens the lock close-up. Afterwards it toggles the
	/// closed and open door art, keeping exactly one active.
	/// </summary>
	public void OnLockerDoor()
	{
		if(!SaveDataUtility.GetBool("ロッカー開けた"))
		{
			GetUpScreen.Show("ロッカーのロック");
		}
		else
		{
			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("locker");
			}

			uplockerdoors[0].IsActive = !uplockerdoors[0].IsActive;
			uplockerdoors[1].IsActive = !uplockerdoors[0].IsActive;
		}
	}
	/// <summary>
	/// Only a full match has any effect; wrong entries give no response here.
	/// </summary>
	private void LockerLockCheck(List<int> pushedkeys)
	{
		if(pushedkeys.ListEqual(lockeranswers))
		{
			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("key");
			}

			locks[0].IsAnswer = true;
			SaveDataUtility.SetBool("ロッカー開けた");
			TextWindowShow("共通","ロック解除");
		}
	}

	public void OnBucket()
	{
		// The bucket close-up opens only while no locker tool has been moved (flag 0).
		if(uplockertool_flag == 0)
		{
			GetUpScreen.Show("バケツ");
		}
	}
	/// <summary>
	/// After pickup, small target 0 is cleared and effect 1 starts. The first time the rectan panel
	/// is allowed to show, this runs through that panel instead.
	/// </summary>
	public void OnGetNamePlate()
	{
		GetItem.ItemGet("item(toilet_nameplate)","名札(アイテム)",true);
		GetUpScreen.NoEventShow("名札(アイテム)");
		TextWindowShow("トイレ","名札ゲット");

		item_nameplate.IsActive = false;
		item_nameplate.Save();

		//地味回避
		if(!SaveDataUtility.GetBool("レクタン表示1") && GetRectan.IsShowFlag)
		{
			SaveDataUtility.SetBool("レクタン表示1",true);
			GetRectan.Show(() => {
				GetMemo.SmallTargetClear(0);
				GetSmallTarget.EffectStart(1,() => { GetMessage.NewMessageIncoming("レイ"); });
			});
		}
		else
		{
			GetMemo.SmallTargetClear(0);
			GetSmallTarget.EffectStart(1,() => { GetMessage.NewMessageIncoming("レイ"); });
		}
	}
	public void OnUpNamePlate()
	{
		upnameplates[0].IsActive = !upnameplates[0].IsActive;
		upnameplates[1].IsActive = !upnameplates[0].IsActive;

		string txtkey = !upnameplates[0].IsActive ? "名札アップ（裏）" : "名札アップ（表）";
		TextWindowShow("トイレ",txtkey);
	}

	public void OnHose()
	{
		TweenLockerTools(0,1);
	}
	public void OnDustpan()
	{
		TweenLockerTools(1,2);
	}
	public void OnMop()
	{
		TweenLockerTools(2,4);
	}
	/// <summary>
	/// Toggles one tool's bit and plays its tween forward when the bit is set and backward when it
	/// is cleared. Example: the hose (1) then the mop (4) gives 5, so the toolbox stays without a
	/// collider. Adding the dustpan (2) gives 7 and sets toolbox.IsColl.
	/// </summary>
	private void TweenLockerTools(int index,int flag)
	{
		bool istween = !uplockertool_flag.HasFlag(flag);
		if(istween)
		{
			uplockertool_flag |= flag;
		}
		else
		{
			uplockertool_flag &= ~flag;
		}
		uplockertools[index].Play(TweenType.Position,istween);
		toolbox.IsColl = (uplockertool_flag == 7);
	}

	/// <summary>
	/// Until the toolbox code is solved, this opens the lock close-up. After that it gives the
	/// crowbar once.
	/// </summary>
	public void OnToolBox()
	{
		if(!SaveDataUtility.GetBool("工具箱開けた"))
		{
			GetUpScreen.Show("工具箱のロック");
		}
		else if(!SaveDataUtility.GetBool("バールゲット"))
		{
			SaveDataUtility.SetBool("バールゲット");
			GetItem.ItemGet("item(toilet_nailpull)","バール(アイテム)",true);
			GetUpScreen.NoEventShow("バール(アイテム)");
			TextWindowShow("トイレ","釘抜きゲット");
		}
	}
	/// <summary>
	/// Wiping the toolbox stain needs the handkerchief selected and clean. If compartment 01's
	/// blood is also gone, the handkerchief is used up. Otherwise it comes back bloodied and must
	/// be washed before the next wipe.
	/// </summary>
	public void OnUpToolBox()
	{
		if(!Session.GetBoolean("ハンカチ(アイテム)") || handkerchief_blood.IsRenderer) { return; }

		toolboxblood.IsActive = false;

		if(!SaveDataUtility.GetBool("ハンカチ工具箱使用"))
		{
			SaveDataUtility.SetBool("ハンカチ工具箱使用");
		}

		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("wipe");
		}

		// toolboxblood was just turned off, so this test depends only on compartment 01's stain.
		if(!toolboxblood.IsActive && !privateroom01_blood.gameObject.activeSelf)
		{
			GetItem.ItemUsed("ハンカチ(アイテム)");
		}
		else
		{
			//ハンカチに血させる
			handkerchief_blood.IsRenderer = true;
			handkerchief_blood.Save();
			GetItem.ItemUsedToFrame("ハンカチ(アイテム)");
		}

		StartCoroutine(IToolboxBloodEvent());
	}
	private IEnumerator IToolboxBloodEvent()
	{
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","汚れ落とす");
		TextWindowShow("共通","ロック");
	}
	private void ToolboxLockCheck(List<int> pushedkeys)
	{
		if(pushedkeys.ListEqual(toolboxanswers))
		{
			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("key");
			}

			locks[1].IsAnswer = true;
			SaveDataUtility.SetBool("工具箱開けた");
			TextWindowShow("共通","ロック解除");
		}
	}

	public void OnWindow()
	{
		GetUpScreen.Show("窓");
	}

	public void OnUpDrainOutlet()
	{
		GetUpScreen.Show("排水口");
	}
	/// <summary>
	/// Removing the drain hair needs the gloves selected. The gloves are used up, and the hair's
	/// removal is saved.
	/// </summary>
	public void OnDrainOutlet()
	{
		if(!Session.GetBoolean("手袋(アイテム)")) { return; }
		SaveDataUtility.SetBool("排水口の髪取る");
		GetItem.ItemUsed("手袋(アイテム)");
		TextWindowShow("トイレ","排水口髪の毛除去");

		drainoutlet_hair.IsActive = false;
		drainoutlet_hair.Save();
	}

	public void OnGetClockHand()
	{
		SaveDataUtility.SetBool("針ゲット");
		GetItem.ItemGet("item(toilet_clockhand)","懐中時計の針(アイテム)",true);
		GetUpScreen.NoEventShow("懐中時計の針(アイテム)");
		TextWindowShow("トイレ","針ゲット");
		item_clockhand.IsActive = false;
		item_clockhand.Save();
	}
	public void OnGetClock()
	{
		SaveDataUtility.SetBool("懐中時計ゲット");
		GetItem.ItemGet("item(toilet_clock)","懐中時計(アイテム)",true);
		GetUpScreen.NoEventShow("懐中時計(アイテム)");
		TextWindowShow("トイレ","懐中時計ゲット");
		item_clock.IsActive = false;
	}

	/// <summary>
	/// Combines the hand with the clock. It closes the text window, saves the combination, removes
	/// the hand's close-up and item, disables the body collider, shows the hand, and slides the
	/// body with events locked until ClockTweenFinish.
	/// </summary>
	public void OnClock()
	{
		if(Session.GetBoolean("懐中時計の針(アイテム)"))
		{
			// TextWindowのフラグを戻す
			GetUIManager.GetTextWindow.OnClose();

			SaveDataUtility.SetBool("懐中時計と組み合わせる");
			GetUpScreen.RemoveUpObj("懐中時計の針(アイテム)");
			GetItem.ItemUsed("懐中時計の針(アイテム)");
			upclocks[0].IsColl = false;
			upclocks[1].IsActive = true;
			TweenPosition tween = upclocks[0].GetObjComponent<TweenPosition>();
			tween.SetOnFinished(ClockTweenFinish);
			EventLock(true);
			tween.PlayForward();
		}
	}
	/// <summary>
	/// Shows the dial button once the slide ends and releases the event lock.
	/// </summary>
	public void ClockTweenFinish()
	{
		TextWindowShow("トイレ","懐中時計組み合わせ");
		upclocks[2].IsActive = true;
		StartCoroutine(IEventLockRelease());
	}

	/// <summary>
	/// Every dial result is saved, so a later wrong setting overwrites an earlier correct one.
	/// </summary>
	private void ClockRotationCheck(List<int> pushcounts)
	{
		SaveDataUtility.SetBool("懐中時計の成否",pushcounts.ListEqual(clockanswers));
	}

	public void OnPrivateRoom01()
	{
		GetUpScreen.Show("トイレドア01");
	}
	/// <summary>
	/// Returns early when called from compartment 02 while the hair blocks it. Otherwise
	/// compartment 01 is reset to level (playflag 0, position zero) before it is shown, so it opens
	/// level.
	/// </summary>
	public void OnPrivateRoomDoor01()
	{
		if(GetUpScreen.GetUpObjTag == "トイレ個室02" && rr02_hair.IsActive) { return; }

		//se
		if(AudioController.Instance != null && GetUpScreen.GetUpObjTag != "トイレ個室02")
		{
			AudioController.Play("door");
		}

		UpGUIActive(true,true);
		uprestroom_playflags[0] = 0;
		uprestrooms[0].TweenPos = TweenPosition.Begin(uprestrooms[0].CacheGameObject,1,Vector3.zero);
		uprestrooms[0].SetEnable(TweenType.Position,false);
		uprestrooms[0].LocalPosition = Vector3.zero;
		GetUpScreen.Show("トイレ個室01");
	}
	/// <summary>
	/// The memo text is available only after the blood has been wiped away.
	/// </summary>
	public void OnPrivateRoomDoor01_Blood()
	{
		if(privateroom01_blood.gameObject.activeSelf)
		{
			return;
		}
		TextWindowShow("トイレ","個室内（１）メモ");
	}
	/// <summary>
	/// With a clean handkerchief, each separate drag into the stain removes 0.25 alpha. From full
	/// opacity the fourth drag reaches 0, which hides the stain, saves the state and bloodies the
	/// handkerchief. The handkerchief is used up there if the toolbox stain is already gone.
	/// </summary>
	public void OnOnPrivateRoomDoor01_BloodDrag()
	{
		if(!Session.GetBoolean("ハンカチ(アイテム)") || handkerchief_blood.IsRenderer) { return; }
		if(isrr01blood) { return; }
		isrr01blood = true;

		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("wipe");
		}

		Color color = privateroom01_blood.color;
		color.a = color.a - 0.25f;
		privateroom01_blood.color = color;
		if(privateroom01_blood.color.a <= 0)
		{
			TextWindowShow("トイレ","汚れ落とす");
			privateroom01_blood.SetActive(false);
			GetItem.ItemUsedToFrame("ハンカチ(アイテム)");

			//ハンカチに血させる
			handkerchief_blood.IsRenderer = true;
			handkerchief_blood.Save();

			if(!SaveDataUtility.GetBool("ハンカチ個室01"))
			{
				SaveDataUtility.SetBool("ハンカチ個室01");
			}
			if(!toolboxblood.IsActive)
			{
				GetItem.ItemUsed("ハンカチ(アイテム)");
			}
		}
	}
	/// <summary>
	/// Ending the drag re-arms the next alpha step.
	/// </summary>
	public void OnOnPrivateRoomDoor01_BloodDragOut()
	{
		if(!isrr01blood) { return; }
		isrr01blood = false;
	}

	public void OnPrivateRoom02()
	{
		GetUpScreen.Show("トイレドア02");
	}
	public void OnPrivateRoomDoor02()
	{
		if(!rr02_lockrelease.IsActive) { return; }

		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("door");
		}

		OnPrivateRoom02_Move();
	}
	/// <summary>
	/// Opens compartment 02 level, wall side first, with all three buttons. Show is used after the
	/// handprint event while the nameplate is still in the scene, or after escaping; otherwise
	/// NoEventShow is used.
	/// </summary>
	public void OnPrivateRoom02_Move()
	{
		UpGUIActive(true,true,true);
		uprestroom_playflags[1] = 0;
		uprestrooms[1].TweenPos = TweenPosition.Begin(uprestrooms[1].CacheGameObject,1,Vector3.zero);
		uprestrooms[1].SetEnable(TweenType.Position,false);
		uprestrooms[1].LocalPosition = Vector3.zero;
		uprr_centers[0].IsActive = true;
		uprr_centers[1].IsActive = false;
		if(SaveDataUtility.GetBool("個室02の手形イベント") && item_nameplate.IsActive || SaveDataUtility.GetBool("個室02から脱出"))
		{
			GetUpScreen.Show("トイレ個室02");
		}
		else
		{
			GetUpScreen.NoEventShow("トイレ個室02");
		}
	}

	/// <summary>
	/// Before the planks come off, the door close-up opens. Afterwards it opens without events and
	/// shows the post-crowbar text.
	/// </summary>
	public void OnPrivateRoom03()
	{
		if(!SaveDataUtility.GetBool("ドアの木板を取る"))
		{
			GetUpScreen.Show("トイレドア03");
		}
		else
		{
			GetUpScreen.NoEventShow("トイレドア03");
			TextWindowShow("トイレ","釘抜き使用後");
		}
	}
	/// <summary>
	/// With the crowbar selected, this removes the planks. Afterwards each tap knocks, counted only
	/// when no knock is playing, and the third counted knock starts the clear event.
	/// </summary>
	public void OnPrivateRoomDoor03()
	{
		if(!SaveDataUtility.GetBool("ドアの木板を取る"))
		{
			if(!Session.GetBoolean("バール(アイテム)")) { return; }

			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("gan");
			}

			TextWindowShow("トイレ","釘抜き使用");
			GetItem.ItemUsed("バール(アイテム)");
			SaveDataUtility.SetBool("ドアの木板を取る");
			rr03_woods.ForEach(element => element.IsActive = false);
		}
		else
		{
			if(!isnok)
			{
				isnok = true;
				rr03_tapcount++;
				StartCoroutine(INok());
			}

			if(rr03_tapcount == 3)
			{
				StartCoroutine(IClearEvent());
			}
		}
	}

	/// <summary>
	/// Holds isnok for the knock clip length, or for 0.5 s when there is no audio.
	/// </summary>
	private IEnumerator INok()
	{
		AudioObject audio = null;
		//se
		if(AudioController.Instance != null)
		{
			audio = AudioController.Play("knock");
		}

		yield return CoroutineCommon.Wait(audio != null ? audio.clipLength : 0.5f);
		isnok = false;
	}
	/// <summary>
	/// Hides the banner, locks the toolbar, shows the knock text, then hands a callback to
	/// IStageClear that closes all close-ups and starts the clear screen.
	/// </summary>
	private IEnumerator IClearEvent()
	{
		if(AdManager.Instance != null)
		{
			AdManager.Instance.BannerHide();
		}

		EventLock(ToolBarType.All,true);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","三回ノック");

		yield return IStageClear(() => {
			GetUpScreen.AllClose(false);
			EventLock(ToolBarType.All,true);
			GetMemo.SmallTargetClear(2);
			GetUIManager.GetStageClear.EventStart();
		});
	}

	public void OnPrivateRoomDoor03_Downon()
	{

	}

	/// <summary>
	/// Buttons come from the playflag: look-up unless already up (1), look-down unless already down
	/// (-1), and turn-around only in compartment 02. Opening compartment 01 removes compartment
	/// 02's close-up. In compartment 02 with the nameplate taken, the handprint and trap events run
	/// in turn; with the nameplate still there, only the handprints play.
	/// </summary>
	private void UpRestRoomGUI(string upobjtag)
	{
		if(upobjtag.Contains("トイレ個室"))
		{
			int privateroom_index = upobjtag.Contains("01") ? 0 : 1;
			int playflag = uprestroom_playflags[privateroom_index];
			UpGUIActive(playflag != 1,playflag != -1,privateroom_index == 1);

			if(privateroom_index == 0)
			{
				GetUpScreen.RemoveUpObj("トイレ個室02");
			}
			else if(!item_nameplate.IsRenderer)
			{
				if(!SaveDataUtility.GetBool("個室02の手形イベント"))
				{
					StartCoroutine(IRestRoom02_HandHairEvent());
				}
				else if(!SaveDataUtility.GetBool("個室02の閉じ込めイベント"))
				{
					RestRoom02_HairEvent();
				}
			}
			else if(!SaveDataUtility.GetBool("個室02の手形イベント"))
			{
				StartCoroutine(IRestRoom02_HandEvent(() => { UpGUIActive(true,true,true); }));
			}
		}
	}

	/// <summary>
	/// Shakes the screen and saves the flag before the loop. It then lights the six handprints 0.05
	/// s apart with a sound each, waits for the text, and runs the callback if one was given.
	/// </summary>
	private IEnumerator IRestRoom02_HandEvent(Action callback)
	{
		UpGUIActive(false,false);
		if(GetUIManager.GetTextWindow.IsActive)
		{
			GetUIManager.GetTextWindow.OnClose();
		}

		GetSetting.ShakeOn();
		SaveDataUtility.SetBool("個室02の手形イベント");
		for(int i = 0; i < rr02_hands.Count; i++)
		{
			rr02_hands[i].IsActive = true;

			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("don");
			}

			yield return CoroutineCommon.Wait(0.05f);
		}
		yield return TextWindowShow(true,"トイレ","個室内（２）の血の手形");

		if(callback != null)
		{
			callback();
		}
	}
	/// <summary>
	/// Handprints, a 2 s pause, text closed, 0.25 s, then the trap.
	/// </summary>
	private IEnumerator IRestRoom02_HandHairEvent()
	{
		yield return IRestRoom02_HandEvent(null);
		yield return CoroutineCommon.Wait(2);
		GetUIManager.GetTextWindow.OnClose();
		yield return CoroutineCommon.Wait(0.25f);
		RestRoom02_HairEvent();
	}
	
	/// <summary>
	/// Trap sequence: saves the flag, fades the hair in with a shake, and after 0.5 s tweens
	/// compartment 02 into the looked-up view. It is skipped after escaping.
	/// </summary>
	private void RestRoom02_HairEvent()
	{
		if(GetUIManager.GetTextWindow.IsActive)
		{
			GetUIManager.GetTextWindow.OnClose();
		}
		if(SaveDataUtility.GetBool("個室02から脱出"))
		{
			return;
		}
		UpGUIActive(false,false);
		SaveDataUtility.SetBool("個室02の閉じ込めイベント");
		rr02_hair.IsActive = true;
		rr02_hair.Play(TweenType.Alpha,true);
		GetSetting.ShakeOn();
		CoroutineCommon.Wait(0.5f,() => {
			UpRestroomTweenPlay(1,true);
			UpGUIActive(false,false);
		});
	}

	private IEnumerator IRestRoom02HairEvent()
	{
		yield return CoroutineCommon.Wait(1);
		yield return TextWindowShow("トイレ","髪の毛に塞がれる");
	}
	/// <summary>
	/// Steps the playflag by one and tweens between zero, 4.4 down (looked up) and 4.4 up (looked
	/// down). Example: flag 0, look up → 1, body zero→down*4.4. Look down again → 0, starting from
	/// down*4.4 because prev was 1.
	/// </summary>
	private void UpRestroomTweenPlay(int index,bool islookup)
	{
		UpGUIActive(false,false);
		int prev = uprestroom_playflags[index];
		if(islookup)
		{
			uprestroom_playflags[index] += 1;
		}
		else
		{
			uprestroom_playflags[index] -= 1;
		}

		Vector3 initpos;
		if(uprestroom_playflags[index] == 0)
		{
			initpos = prev == 1 ? Vector3.down*4.4f : Vector3.up*4.4f;
			UpRestRoomPosInit(index,initpos,Vector3.zero);
			uprestrooms[index].SetFinishEvent(TweenType.Position,() => { UpGUIActive(true,true,index == 1); });
		}
		else if(uprestroom_playflags[index] == 1)
		{
			UpRestRoomPosInit(index,Vector3.zero,Vector3.down*4.4f);
			// When arriving at the looked-up view after the first ghost pass with the ghost still
			// shown, the screen shakes and collisions are locked. The face then plays forward and
			// the hair backward, and the hair's finish reaches the second branch of
			// RR02_GhostFinishEvent.
			uprestrooms[index].SetFinishEvent(TweenType.Position,() => {
				if(!is_rr02ghostfirst)
				{
					UpGUIActive(false,true);
				}
				else if(rr02_ghosts[1].IsActive)
				{
					GetSetting.ShakeOn();
					GetUpScreen.IsCollLock = true;
					rr02_ghosts[0].Play(TweenType.Position,true);
					rr02_ghosts[1].Play(TweenType.Position,false);
				}
				else
				{
					UpGUIActive(false,true);
				}
			});
		}
		else
		{
			UpRestRoomPosInit(index,Vector3.zero,Vector3.up*4.4f);
			uprestrooms[index].SetFinishEvent(TweenType.Position,() => { UpGUIActive(true,false); });
		}

		uprestrooms[index].Play(TweenType.Position,true);
	}

	private void UpRestRoomPosInit(int index,Vector3 initpos,Vector3 target)
	{
		uprestrooms[index].InitPos = initpos;
		uprestrooms[index].TargetPos = target;
		uprestrooms[index].Reset(TweenType.Position);
	}

	/// <summary>
	/// The arrows appear only once the nameplate has been taken, and the input buffer is cleared on
	/// every opening.
	/// </summary>
	public void OnUpRestRoom02_KeyLock()
	{
		if(!SaveDataUtility.GetBool("個室02鍵開いた"))
		{
			if(!item_nameplate.IsRenderer)
			{
				rr02_arrows.ForEach(element => element.IsActive = true);
			}
			rr02_lockinputs.Clear();
			GetUpScreen.Show("個室02の鍵");
		}
	}

	/// <summary>
	/// With the lock released, leaving closes every close-up. The first exit after the ghost event
	/// saves the escape flag, hides the hair and starts the clock text.
	/// </summary>
	public void RR02_GetOut()
	{
		if(rr02_lockrelease.IsActive)
		{
			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("door");
			}

			if(GetUIManager.GetTextWindow.IsActive)
			{
				GetUIManager.GetTextWindow.OnClose();
			}
			GetUpScreen.AllClose(false);
		}

		if(SaveDataUtility.GetBool("幽霊イベント終了") && !SaveDataUtility.GetBool("個室02から脱出") && !rr02_ghosts[1].IsActive)
		{
			rr02_hair.IsActive = false;
			SaveDataUtility.SetBool("個室02から脱出");
			StartCoroutine(IClockAppEvent());
		}
	}

	public void OnUpRR02Lock_Left()
	{
		RR02_LockCheck(0);
	}
	public void OnUpRR02Lock_Right()
	{
		RR02_LockCheck(1);
	}
	/// <summary>
	/// Each press is added to the list, and at six entries the sequence is checked; a wrong
	/// sequence is cleared. Presses before the sixth play the rattle sound.
	/// </summary>
	private void RR02_LockCheck(int index)
	{
		rr02_lockinputs.Add(index);
		if(rr02_lockinputs.Count == rr02_lockanswers.Count)
		{
			if(rr02_lockinputs.ListEqual(rr02_lockanswers))
			{
				//se
				if(AudioController.Instance != null)
				{
					AudioController.Play("key");
				}

				rr02_arrows.ForEach(element => element.IsActive = false);
				SaveDataUtility.SetBool("個室02鍵開いた");
				StartCoroutine(IRR02_EscapeEvent());
			}
			else
			{
				rr02_lockinputs.Clear();
				TextWindowShow("共通","ロック解除失敗");
			}
		}
		//se
		else if(AudioController.Instance != null)
		{
			AudioController.Play("gata");
		}
	}
	/// <summary>
	/// Unlock text, close the view, door-stuck text, then the ghost appears and its hair half
	/// tweens in.
	/// </summary>
	private IEnumerator IRR02_EscapeEvent()
	{
		EventLock(true,true);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("共通","ロック解除");

		EventLock(true,true);
		SaveDataUtility.SetBool("個室02鍵開いた_テキスト");
		GetUpScreen.Close();
		EventLock(true,true);
		UpGUIActive(false,false);
		yield return CoroutineCommon.Wait(0.5f);

		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","何故か開かない");
		EventLock(true,true);
		yield return CoroutineCommon.Wait(0.5f);

		//se
		if(AudioController.Instance != null)
		{
			AudioController.Play("ghost_app");
		}

		rr02_ghosts.ForEach(element => element.IsActive = true);
		rr02_ghosts[1].Play(TweenType.Position,true);
	}
	/// <summary>
	/// On the first pass, collisions are freed and the look-up button is shown. On the second pass
	/// (the reverse play) the ghosts are hidden, the clock shows if not yet taken, and after 0.5 s
	/// the ghost event is saved and the door lock is released.
	/// </summary>
	private void RR02_GhostFinishEvent()
	{
		if(!is_rr02ghostfirst)
		{
			GetUpScreen.IsCollLock = false;
			is_rr02ghostfirst = true;
			rr02_ghosts[1].InitPosition(1,rr02_ghosts[1].InitPos,rr02_ghosts[1].TargetPos);
			UpGUIActive(true,false);
		}
		else
		{
			rr02_ghosts.ForEach(element => element.IsActive = false);
			if(!SaveDataUtility.GetBool("懐中時計ゲット"))
			{
				item_clock.IsActive = true;
			}
			CoroutineCommon.Wait(0.5f,() => {
				SaveDataUtility.SetBool("幽霊イベント終了");
				rr02_lockrelease.IsActive = true;
				TextWindowShow("トイレ","個室02の幽霊消えた後");
				UpGUIActive(false,true);
				EventLock(false,true);
				GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top,false);
				GetItem.IsItemColl(false);
			});
		}
	}
	/// <summary>
	/// Releases the event lock after the clock text and then starts effect 1 with no callback.
	/// </summary>
	private IEnumerator IClockAppEvent()
	{
		EventLock(true,true);
		GetUIManager.GetTextWindow.IsLock = true;
		yield return TextWindowEventShow("トイレ","時計出現");
		yield return IEventLockRelease(true);

		GetSmallTarget.EffectStart(1,null);
	}

	/// <summary>
	/// While the handkerchief is still there, the lower view opens without events and shows its
	/// text; otherwise it opens with Show.
	/// </summary>
	public void OnUpRR03_Downon()
	{
		if(item_handkerchief.IsActive)
		{
			GetUpScreen.NoEventShow("個室3番目の下側");
			TextWindowShow("トイレ","個室下ハンカチ");
		}
		else
		{
			GetUpScreen.Show("個室3番目の下側");
		}
	}

	/// <summary>
	/// The second leg starts from where the first ended and returns to zero. Its position finish
	/// callback is cleared so it does not chain again, and it plays with alpha after 0.5 s.
	/// </summary>
	private void RR03_GhostTweenPosFinish()
	{
		rr03ghost.InitPos = rr03ghost.TargetPos;
		rr03ghost.TargetPos = Vector3.zero;
		rr03ghost.InitPosition(2);
		rr03ghost.Reset(TweenType.Position);
		rr03ghost.SetFinishEvent(TweenType.Position,null);
		CoroutineCommon.Wait(0.5f,() => {
			rr03ghost.Play(TweenType.Position | TweenType.Alpha,true);
		});
	}
	/// <summary>
	/// After the fade, the handkerchief becomes collectable again and the event lock is released.
	/// </summary>
	private void RR03_GhostTweenAlphaFinish()
	{
		item_handkerchief.IsColl = true;
		StartCoroutine(IEventLockRelease(true));
	}
	/// <summary>
	/// The first tap makes the ghost appear, locks events and disables the handkerchief's collider.
	/// A later tap collects the handkerchief once and hides the lower view.
	/// </summary>
	public void OnGetHandkerchief()
	{
		if(!SaveDataUtility.GetBool("個室03の幽霊出現"))
		{
			GetUIManager.GetTextWindow.OnClose();
			EventLock(true,true);
			SaveDataUtility.SetBool("個室03の幽霊出現");
			item_handkerchief.IsColl = false;
			rr03ghost.Play(TweenType.Position,true);
			TextWindowShow("共通","驚く");

			GetSetting.ShakeOn();

			//se
			if(AudioController.Instance != null)
			{
				AudioController.Play("ghost_app");
			}
		}
		else if(!SaveDataUtility.GetBool("ハンカチゲット"))
		{
			SaveDataUtility.SetBool("ハンカチゲット");
			GetItem.ItemGet("item(toilet_handkerchief)","ハンカチ(アイテム)",true);
			GetUpScreen.NoEventShow("ハンカチ(アイテム)");
			TextWindowShow("トイレ","ハンカチゲット");
			item_handkerchief.IsActive = false;
			bg_rr03downon.IsActive = false;
		}
	}
}

/*
 * Builds and shows each character's message thread on the in-game phone. Init stores the manager
 * and scene name, turns the scene number into a stage tag, and then calls MessageCreate.
 * MessageCreate instantiates the prefabs of each character's entry for that tag, according to the
 * saved received and replied flags, and records each thread's stacked height in heights.
 * NewMessageIncoming, OnMessageSend and IMessageSend later append prefabs below those heights, so
 * Init must run before them. Save flags are keyed by scene name plus the character name and a
 * received, replied or confirmed suffix. Scenes whose name contains "01" skip all of this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyExtentionMethod;
using EscapeSystem;

namespace UI
{
	/// <summary>
	/// 携帯の中にあるメッセージのUI表示
	/// </summary>
	public class UIMessage : MonoBehaviour, IUIObject
	{
		//中身表示用のオブジェクト、メンバー リスト表示用オブジェクトがある
		[SerializeField]
		GameObject body, membersobj, messageobj; 

		//各キャラの吹き出し表示
		[SerializeField]
		UILabel charaname_label;

		//メッセージを突っ込む親
		[SerializeField]
		List<GameObject> messageobjs;

		//新しく追加する親
		[SerializeField]
		List<GameObject> addchilds;

		//読んだか未読かを示すアイコン
		[SerializeField]
		List<GameObject> unreads;

		//読むことで更新されるデータ
		[System.Serializable]
		class MessageChara
		{
			//一人のキャラが携帯持ってくるまでのメッセージ遍歴
			public List<MessagePrefab> messages;
		}
		[System.Serializable]
		class MessagePrefab
		{
			public string stagename;
			public List<GameObject> prefabs;
		}
		[SerializeField]
		List<MessageChara> charamessages;

		//何かメッセージきたときに出るやつ
		[SerializeField]
		TweenPosition newmessage;

		[SerializeField]
		ButtonObj sendbutton;

		/// <summary>
		/// This order sets the character index shared by addchilds, unreads, messageobjs,
		/// charamessages and heights, and it must match the name-to-index switches below.
		/// </summary>
		List<string> charanames = new List<string>() { "ミキ", "レイ", "リコ" };
		/// <summary>
		/// Holds one entry per charamessages element, added by MessageCreate. The next child
		/// appended for a character goes this many units below its parent's origin.
		/// </summary>
		List<int> heights = new List<int>();

		string stagetag; //ステージ名
		string scenename; //シーン名

		int charaindex;
		/// <summary>
		/// Set only when the icon starts playing in reverse, so the finish callback hides it after
		/// the reverse play and not after the forward one.
		/// </summary>
		bool isnewiconfinish;

		BaseGameManager manager;

		/// <summary>
		/// オブジェクトの表示状態
		/// </summary>
		public bool IsActive
		{
			get { return body.activeSelf; }
			set
			{
				if(value)
				{
					// In scenes containing "01", opening the phone does not refresh the unread
					// icons.
					if(!SceneMerge.GetActiveSceneName().Contains("01"))
					{ UnreadActive(); }
				}

				body.SetActive(value);
			}
		}

		/// <summary>
		/// ゲーム開始時の初期化
		/// </summary>
		/// <param name="_manager">ゲームマネージャ</param>
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			if(IsActive)
			{ IsActive = false; }

			scenename = SceneMerge.GetActiveSceneName();

			// Returns before the callback, stagetag and messages are set up, so in these scenes
			// heights stays empty.
			if(scenename.Contains("01"))
			{ return; }

			newmessage.SetOnFinished(() =>
			{
				if(isnewiconfinish)
				{
					isnewiconfinish = false;
					newmessage.SetActive(false);
				}
			});

			// Only entries whose stagename equals this tag are built; a scene matching none of
			// these numbers leaves stagetag unset.
			if(scenename.Contains("02")) stagetag = "トイレ";
			else if(scenename.Contains("03")) stagetag = "音楽室";
			else if(scenename.Contains("04")) stagetag = "理科室";
			else if(scenename.Contains("05")) stagetag = "体育館";
			else if(scenename.Contains("06")) stagetag = "保健室";
			else if(scenename.Contains("07")) stagetag = "ラスト";

			//条件に合ったメッセージ作る
			MessageCreate();
		}

		//条件に合うメッセージを作る
		void MessageCreate()
		{
			//キャラのメッセージ遍歴数ループ
			for(int i = 0; i < charamessages.Count; i++)
			{
				// Accumulates over every matching entry for this character. For example, a
				// received prefab 80 high makes it 100, and reply prefabs 60 and 40 high are then
				// placed at -100 and -180, ending at 220.
				int plusheight = 0;	//新しく追加するメッセージの高さ

				List<MessagePrefab> mPrefab = charamessages[i].messages;

				//各メッセージリストループ
				for(int j = 0; j < mPrefab.Count; j++)
				{
					//ステージ名が異なっていたら、次の検索に移る
					if(mPrefab[j].stagename != stagetag) continue;

					//メッセージ着信
					string MessageComingkey = PublicMethod.StringBuild(charanames[i], "_メッセージ着信");

					//メッセージ着信のチェック
					bool MessageComingcheck = SaveDataUtility.GetBool(scenename, MessageComingkey);

					//子供生成
					if(MessageComingcheck && mPrefab[j].prefabs.Count >= 1)
					{
						// Element 0 is the incoming message; elements from 1 onward are the reply
						// and what follows it, built only once the reply flag is set.
						var prefab = mPrefab[j].prefabs[0];    //一応あるかチェック

						//適切なオブジェクト親と結びつけ
						var addchild = NGUITools.AddChild(addchilds[i], prefab).GetComponent<UIWidget>();
						// This first prefab keeps its own position, and 20 is the gap added below
						// every message.
						plusheight += addchild.height + 20;
					}

					//メッセージ返信
					string MessageSendkey = PublicMethod.StringBuild(charanames[i], "_メッセージ返信");

					//メッセージ返信のチェック
					bool MessageSendcheck = SaveDataUtility.GetBool(scenename, MessageSendkey);

					//メッセージ送体験
					if(MessageSendcheck)
					{
						for(int ii = 1; ii < mPrefab[j].prefabs.Count; ii++)
						{
							var prefab = mPrefab[j].prefabs[ii];

							//適切なオブジェクト親と結びつけ
							var addchild = NGUITools.AddChild(addchilds[i], prefab).GetComponent<UIWidget>();
							Vector3 temppos = addchild.cachedTransform.localPosition;
							temppos.y -= plusheight;
							addchild.cachedTransform.localPosition = temppos;
							plusheight += addchild.height + 20;
						}
					}

					//未確認チェック
					string kakuninkey = PublicMethod.StringBuild(charanames[i], "_メッセージ確認");

					// A missing key means nothing has arrived yet, so the icon shows only when the
					// key exists and is false.
					if(SaveDataUtility.HasKey(scenename, kakuninkey))
					{
						if(!SaveDataUtility.GetBool(scenename, kakuninkey))
						{
							//メッセージ未確認
							unreads[i].SetActive(true);
						}
					}
				}

				// A height is added for each character even when no entry matched, which keeps
				// heights aligned with the character index.
				heights.Add(plusheight);
			}
		}

		/// <summary>
		/// 新しいメッセージが来たときの処理
		/// </summary>
		/// <param name="charaname"></param>
		public void NewMessageIncoming(string charaname)
		{
			string MessageComingkey = PublicMethod.StringBuild(charaname, "_メッセージ着信");
			string MessageConfirmationKEy = PublicMethod.StringBuild(charaname, "_メッセージ確認");

			//新着アイコンの表示
			if(!SaveDataUtility.GetBool(scenename, MessageConfirmationKEy))
			{
				// The notification plays whenever the confirmed flag is false, including for
				// repeat calls that return just below.
				CoroutineCommon.Start(INewMessage());
			}

			//そのキャラの、このステージでの着信をすでに知っていたら弾く
			if(SaveDataUtility.GetBool(scenename, MessageComingkey))
			{
				// A repeat call for the same character in the same scene only notifies and adds
				// nothing.
				return;
			}

			//なかったら記録する
			SaveDataUtility.SetBool(scenename, MessageConfirmationKEy, false);

			// A name not in the switch leaves index 0.
			int charaindex = 0;

			switch(charaname)
			{
				case "ミキ": charaindex = 0; break;
				case "レイ": charaindex = 1; break;
				case "リコ": charaindex = 2; break;
			}

			unreads[charaindex].SetActive(true);

			//どのステージか
			int stageindex = 0;

			var messages = charamessages[charaindex].messages;

			// If no entry matches the stage tag, stageindex stays 0 and the first entry's prefab
			// is used.
			for(int j = 0; j < charamessages[charaindex].messages.Count; j++)
			{
				if(charamessages[charaindex].messages[j].stagename == stagetag)
				{
					stageindex = j;
					break;
				}
			}

			SaveDataUtility.SetBool(scenename, MessageComingkey, true);

			//子供生成
			var addchild = NGUITools.AddChild(addchilds[charaindex], messages[stageindex].prefabs[0]).GetComponent<UIWidget>();
			// The height grows so that prefabs added later by IMessageSend are placed below this
			// one.
			heights[charaindex] += addchild.height + 20;
		}

		//新着アイコンを表示する
		IEnumerator INewMessage()
		{
			// Skipped while the icon is already showing or silent mode is on, so the ringtone
			// cannot overlap itself.
			if(!newmessage.gameObject.activeSelf && !manager.GetSilentMode.IsEnable)
			{
				if(AudioController.Instance != null)
				{ AudioController.Play("ringtone"); }

				newmessage.SetActive(true);
				newmessage.PlayForward();

				// The icon stays up for 2 s, then reverses; the callback set in Init hides it when
				// the reverse ends.
				yield return CoroutineCommon.Wait(2.0f);

				isnewiconfinish = true;
				newmessage.PlayReverse();
			}
		}

		/// <summary>
		/// メッセージリスト表示処理
		/// </summary>
		/// <param name="index"></param>
		public void OnMessageListShow(int index)
		{
			manager.GetUIManager.GetMenu.MenuOKSound();

			// The stored index is what MessageClose and OnMessageSend act on.
			charaindex = index;

			// Any index other than 0 or 1 maps to the third name.
			if(charaindex == 0) { charaname_label.text = "ミキ"; }
			else if(charaindex == 1) { charaname_label.text = "レイ"; }
			else { charaname_label.text = "リコ"; }

			//メッセージ着信のキー取得
			string MessageComingkey = PublicMethod.StringBuild(charaname_label.text, "_メッセージ着信");
			//メッセージ返信のキー取得
			string MessageSendkey = PublicMethod.StringBuild(charaname_label.text, "_メッセージ返信");
			//確認済ののキー取得
			string MessageConfirmationKEy = PublicMethod.StringBuild(charaname_label.text, "_メッセージ確認");

			//携帯開いた時点で確認済にしてあげる
			if(!SaveDataUtility.GetBool(scenename, MessageConfirmationKEy) && !scenename.Contains("01"))
			{
				// Opening a thread marks it confirmed, which keeps UnreadActive from showing its
				// icon again.
				SaveDataUtility.SetBool(scenename, MessageConfirmationKEy, true);
			}

			//確認済のアイコンを非表示に
			unreads[index].SetActive(false);

			//送信ボタンの表示条件
			bool isend = SaveDataUtility.GetBool(scenename, MessageComingkey) && !SaveDataUtility.GetBool(scenename, MessageSendkey);
			// isend is true only when a message was received and no reply was sent; this scene
			// hides the button regardless.
			if(scenename == "Stage07") { isend = false; }

			sendbutton.SetActive(true, isend);

			//メッセージ表示
			membersobj.SetActive(false);
			messageobj.SetActive(true);
			messageobjs[charaindex].SetActive(true);
		}

		/// <summary>
		/// メッセージを閉じる
		/// </summary>
		public void MessageClose()
		{
			//リムーブして次の人のメッセージを見るか、今見てるキャラのメッセージを見るか
			if(messageobj.activeSelf)
			{
				// The first close goes from a thread back to the member list; a close from the
				// list hides the whole phone.
				charaname_label.text = "メッセージ";

				//メッセージ表示終了
				messageobj.SetActive(false);

				messageobjs[charaindex].SetActive(false);
				//メンバー一覧表示
				membersobj.SetActive(true);

			}
			else IsActive = false;
		}

		/// <summary>
		/// 未確認のメッセージ表示する
		/// </summary>
		void UnreadActive()
		{
			//キャラ数まわし
			for(int i = 0; i < charanames.Count; i++)
			{
				string kakuninkey = PublicMethod.StringBuild(charanames[i], "_メッセージ確認");

				//キーがあるかチェック
				if(SaveDataUtility.HasKey(scenename, kakuninkey))
				{
					//ないなら未確認
					if(!SaveDataUtility.GetBool(scenename, kakuninkey))
					{
						//メッセージ未確認
						unreads[i].SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// メッセージ送信処理
		/// </summary>
		public void OnMessageSend()
		{
			//決定音
			manager.GetUIManager.GetMenu.MenuOKSound();

			//メッセージ返信のキー取得
			string MessageSendkey = PublicMethod.StringBuild(charanames[charaindex], "_メッセージ返信");

			//もう送ったやつか
			if(SaveDataUtility.GetBool(scenename, MessageSendkey))
			{ return; }

			// This is the same call OnMessageListShow makes when no reply is available, so the
			// button cannot send twice.
			sendbutton.SetActive(true, false);

			List<MessagePrefab>	messages = charamessages[charaindex].messages;
			int stageindex = 0;

			//プレハブのリストからそのステージのプレハブを持ってくる
			for(int i = 0; i < charamessages[charaindex].messages.Count; i++)
			{
				if(charamessages[charaindex].messages[i].stagename == stagetag)
				{
					stageindex = i;
					break;
				}
			}

			//送ったので記録
			SaveDataUtility.SetBool(scenename, MessageSendkey, true);

			//返信してるから、未確認ONはキャンセルしてあげる
			string confirmation1tag = PublicMethod.StringBuild(charanames[charaindex], "_メッセージ確認");

			// Clearing the confirmed flag makes UnreadActive show this character's icon on the
			// next open; IMessageSend sets the flag back if a thread view is open when the second
			// reply prefab appears.
			if(SaveDataUtility.GetBool(scenename, confirmation1tag))
			{
				SaveDataUtility.SetBool(scenename, confirmation1tag, false);
			}

			//「最後に1枚画像送る」演出
			CoroutineCommon.Start(IMessageSend(charaindex, stageindex, messages));
		}

		/// <summary>
		/// Appends prefabs from element 1 onward, one every 5 s, each below the running height.
		/// With three prefabs, element 1 appears at once, element 2 appears 5 s later together with
		/// the notification, and the coroutine ends 5 s after that.
		/// </summary>
		IEnumerator IMessageSend(int index,int stageindex,List<MessagePrefab> messages)
		{
			// This guards the empty-list case, where the default stageindex 0 has no entry.
			if(messages.Count <= stageindex)
			{
				yield break;
			}

			for(int i = 1; i < messages[stageindex].prefabs.Count; i++)
			{
				if(i == 2)
				{ CoroutineCommon.Start(INewMessage()); 
					
					//他の人と会話中だったら、未確認アイコンつけないようにする
					if(messageobj.activeSelf)
					{
						string confirmation1tag = PublicMethod.StringBuild(charanames[index], "_メッセージ確認");
						SaveDataUtility.SetBool(scenename, confirmation1tag, true);
					}
				}

				var prefab = messages[stageindex].prefabs[i];

				//適切なオブジェクト親と結びつけ
				var addchild = NGUITools.AddChild(addchilds[index], prefab).GetComponent<UIWidget>();
				Vector3 temppos = addchild.cachedTransform.localPosition;
				// Offsets by the current thread height and then adds this prefab's height plus 20,
				// keeping later prefabs stacked below.
				temppos.y -= heights[index];
				addchild.cachedTransform.localPosition = temppos;
				heights[index] += addchild.height + 20;

				yield return CoroutineCommon.Wait(5.0f);
			}
		}
	}
}

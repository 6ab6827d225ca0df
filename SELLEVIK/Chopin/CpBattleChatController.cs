/*
 * Shows chat balloons and emotion icons above battle party members. Start finds the party
 * container and hooks its add/remove events, registers with the chat area, and fills a pool of
 * ChatInfo slots, each with a hidden balloon on the battle canvas. AddCharacter binds a free slot
 * (id -1) to a character and grows the pool when none is free; RemoveCharacter frees the slot.
 * OnReceiveMessage and OnReceiveEmotion find the slot by user id and anchor the visual to a named
 * transform on that character's model. A character shows either a message or an emotion, not both.
 * OnDestroy removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin {
	//戦闘中に発生するなんらかの視覚表現を行うクラス
	public class CpBattleChatController : MonoBehaviour, ICpChatEmotionListener {

		// 吹き出し管理情報
		[Serializable]
		private class ChatInfo {

			/// <summary>
			/// Balloon owned by this slot. It is created in Start or AddChatInfo and reused for
			/// every message.
			/// </summary>
			public CpBalloonChatItem balloon_;
			/// <summary>
			/// -1 marks the slot as free; cfg searches for that value.
			/// </summary>
			public long character_id_ = -1;
			/// <summary>
			/// View id returned by the emotion controller's Show, kept so the emotion can be hidden
			/// later; -1 means none is shown.
			/// </summary>
			public int em_view_id_ = -1;

			/// <summary>
			/// Rebinds the slot to id, or frees it when id is -1, and hides its balloon. If em is
			/// null, the stored emotion id is kept and not hidden.
			/// </summary>
			public void Init(long id, CpEmotionControllerTimeOut em) {
				character_id_ = id;
				if(balloon_ != null) {
					balloon_.gameObject.SetActive(false);
				}

				if(em == null) {
					return;
				}
				if(em_view_id_ != -1) {
					em.Hide(em_view_id_);
					em_view_id_ = -1;
				}
			}
		}

		#region EmotionVariables
		/// <summary>
		/// Filled lazily by GetEmotionController.
		/// </summary>
		private CpEmotionControllerTimeOut emotion_controller_ = null;

		#endregion

		#region CharacterVariables
		// pt全員共通.
		[SerializeField] private List<ChatInfo> chat_list_ = new List<ChatInfo>(5);

		private CpBattleLuaPartyContainer party_container_ = null;

		#endregion

		#region ChatVariables
		private CpChatArea chat_area_ = null;
		[SerializeField] private CpBalloonChatItem balloon_prefab_ = null;
		private long user_id_ = -1;

		#endregion

		/// <summary>
		/// Shared predicate that finds the first free slot.
		/// </summary>
		static Predicate<ChatInfo> cfg = (x) => { return x.character_id_ == -1; };

		// 起動時の初期化処理.
		private void Start() {
			// キャラクター参照を取得する.
			party_container_ = FindObjectOfType<CpBattleLuaPartyContainer>();
			// メンバー追加/メンバー削除時のコールバックを設定する.
			party_container_.OnAddMember += AddCharacter;
			// Both handlers are removed again in OnDestroy.
			party_container_.OnRemoveMember += RemoveCharacter;

			chat_area_ = FindObjectOfType<CpChatArea>();
			if(chat_area_ != null) {
				chat_area_.AddListener(this);
			}

			ChatInfo c = null;

			var battle_fsm = this.GetComponent<CpBattleSceneFsm>();

			// Clear drops serialized entries but keeps Capacity, so the loop creates one slot per
			// unit of capacity (5 with the initializer's list).
			chat_list_.Clear();
			for(int i = 0; i < chat_list_.Capacity; ++i) {
				c = new ChatInfo();
				c.balloon_ = Instantiate(balloon_prefab_);
				c.balloon_.gameObject.SetActive(false);
				c.balloon_.gameObject.name = "BattleBalloon" + i;
				if(battle_fsm != null) {
					// Balloons go onto the battle canvas only when a CpBattleSceneFsm sits on this
					// same GameObject.
					battle_fsm.GetBattleCanvas().AddUI(c.balloon_.gameObject);
				}
				chat_list_.Add(c);
			}

			if(battle_fsm != null) {
				// Without the FSM, user_id_ stays -1, so OnReceiveEmotion plays the tap sound only
				// for a sender id of -1.
				user_id_ = battle_fsm.BattleSystem.GetSelfID();
			}
		}

		private void OnDestroy() {
			if(party_container_ != null) {
				party_container_.OnAddMember -= AddCharacter;
				party_container_.OnRemoveMember -= RemoveCharacter;
			}

			if(chat_area_ != null) {
				chat_area_.RemoveListener(this);
			}
		}

		/// <summary>
		/// Cached lookup. A failed search stores null, so the scene is searched again on the next
		/// call.
		/// </summary>
		CpEmotionControllerTimeOut GetEmotionController() {
			if(emotion_controller_ != null) {
				return emotion_controller_;
			}

			emotion_controller_ = FindObjectOfType<CpEmotionControllerTimeOut>();
			return emotion_controller_;
		}


		#region チャット
		public void OnReceiveMessage(int room_type, long user_id, string message) {
			// Only messages from the area room are shown as balloons.
			if(room_type != (int)CpChatRoomType.AREA) {
				return;
			}

			// Only senders bound to a slot through AddCharacter get a balloon.
			var ci = chat_list_.Find(x => x.character_id_ == user_id);
			if(ci == null) {
				return;
			}

			// GetTraceTarget falls back to the model root when no "Offset" child exists.
			var head = GetTraceTarget((int)user_id, "Offset");
			if(head == null) {
				return;
			}

			//一つのメッセージだけなので処理を移動
			if(ci.em_view_id_ != -1) {
				// Hides any emotion so the balloon replaces it.
				GetEmotionController().Hide(ci.em_view_id_);
				ci.em_view_id_ = -1;
			}

			ci.balloon_.Reset();
			ci.balloon_.gameObject.SetActive(true);
			ci.balloon_.SetUp(head.transform, message, head, -1, BalloonCloseCallBack, "Hair_M");
			ci.balloon_.Open();
		}

		/// <summary>
		/// Close callback handed to the balloon; it only resets the balloon.
		/// </summary>
		private void BalloonCloseCallBack(CpBalloonChatItem balloon)
		{
			if(balloon != null)
				balloon.Reset();
		}
		#endregion

		#region エモート

		public void OnReceiveEmotion(long user_id, int emotion_id) {
			var ci = chat_list_.Find(x => x.character_id_ == user_id);
			if(ci == null) {
				return;
			}

			// Emotions are anchored at the "Hair_M" transform, or at the model root if it is
			// missing.
			var chest = GetTraceTarget((int)user_id, "Hair_M");
			if(chest == null) {
				return;
			}

			// Emotion表示.
			CpEmotionController.CpEmotion c = null;
			if(GetEmotionController() != null) {

				// Clears any open balloon so the emotion replaces it.
				ci.balloon_.Reset();
				// The tap sound plays only for this client's own emotions.
				if(chat_area_ != null && user_id == user_id_) {
					chat_area_.PlaySE(CpSoundEnum.kTapSoundId);
				}
				c = GetEmotionController().Show(emotion_id, chest, 0.0f, 0.0f);
				// Storing the view id lets a later message or Init hide this emotion.
				ci.em_view_id_ = c.ViewID;		
			}
		}
		#endregion
	

		#region Utility
		/// <summary>
		/// Walks accessor, then model control, then model object, returning null if any step is
		/// missing. If the named child is absent, it returns the model root instead.
		/// </summary>
		private GameObject GetTraceTarget(int user_id, string locate) {
			var chara_accessor = party_container_.GetCharacterByID(user_id, false);
			if(chara_accessor == null) {
				return null;
			}
			var model_control = chara_accessor.GetModelControl();
			if(model_control == null) {
				return null;
			}
			var model_o = model_control.GetModelObject();
			if(model_o == null) {
				return null;
			}
			var trans = CpUtility.FindTransform(model_o.transform, locate);
			if(trans == null) {
				return model_o;
			}
			return trans.gameObject;
		}
		#endregion

		#region Managing
		// 引数で指定したキャラクタが追加された時の処理.
		private void AddCharacter(int team, CpBattleCharaAccessor character) {
			// Members added with team 2 get no slot.
			if(team == 2) {
				return;
			}
			if(character == null) {
				return;
			}
			// A character that already has a slot is not bound twice.
			if(chat_list_.Find(x => x.character_id_ == character.GetID()) != null) {
				return;
			}

			var ci = chat_list_.Find(cfg);
			if(ci == null) {
				// When all slots are taken, the pool grows by one.
				ci = AddChatInfo();
				if(ci == null) {
					return;
				}
			}
			ci.Init(character.GetID(), GetEmotionController());
		}

		// 引数で指定したキャラクタが削除された時の処理.
		private void RemoveCharacter(CpBattleCharaAccessor character) {
			if(character == null) {
				return;
			}
			var ci = chat_list_.Find(x => x.character_id_ == character.GetID());
			if(ci == null) {
				return;
			}

			// 展開していた視覚的要素を削除する
			ci.Init(-1, GetEmotionController());
		}

		private void PlayerSe(int sound_id) {
		}
		#endregion

		#region InstanceManager
		/// <summary>
		/// Unlike Start, this finds the FSM by a scene-wide search. Naming uses Count before the
		/// add, so a sixth slot is "BattleBalloon5".
		/// </summary>
		private ChatInfo AddChatInfo() {
			var c = new ChatInfo();
			c.balloon_ = Instantiate(balloon_prefab_);
			c.balloon_.gameObject.SetActive(false);
			c.balloon_.gameObject.name = "BattleBalloon" + chat_list_.Count;
			var b = FindObjectOfType<CpBattleSceneFsm>();
			if(b != null) {
				b.GetBattleCanvas().AddUI(c.balloon_.gameObject);
			}

			chat_list_.Add(c);

			return c;
		}

		#endregion
	}
}

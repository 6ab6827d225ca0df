/*
 * Sits between the chat client and the footer's chat views. chat_views_ holds one view per room
 * type, picked by the type's value minus one. Typed remarks and emotions go to the active room of
 * ChatClientFsm. UpdateOrInsertRemark drains a room's received buffer: remarks go into that room's
 * view and to the listeners, and emotions go only to the listeners. ActiveChatController, set by
 * ChangeActiveChatView, decides which view is shown and whose badge stays at zero. The emotion
 * cooldown only runs while the owner calls Update_EmotionCountDown each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The footer's chat area: one chat view per room type, the category buttons, the template
	/// dialog and the emotion popup. Remarks typed here go to the active room of CpChatClientFsm;
	/// remarks and emotions received are shown in the view of their room and told to the
	/// emotion listeners.
	/// </summary>
	public class CpChatArea : MonoBehaviour, ICpChatTemplateDialogListener
	{
		public const bool kIsEnableMultiLineInput = false;
		public const int kRoomRemarkLimitCount = 50;

		[SerializeField] protected CpChatCategory category_;
		[SerializeField] protected List<CpChatViewController> chat_views_ = new List<CpChatViewController>();
		[SerializeField] protected CpChatTemplateDialogFsm template_dialog_fsm_;
		[SerializeField] protected GameObject emotion_dialog_;
		[SerializeField] protected Button emotion_button_;
		[SerializeField] protected InputField input_field_;
		[SerializeField] protected Text target_user_name_;

		/// <summary>
		/// Kept free of duplicates by AddListener; each received remark or emotion is told to every
		/// listener in order.
		/// </summary>
		protected List<ICpChatEmotionListener> listeners_ = new List<ICpChatEmotionListener>();
		/// <summary>
		/// Keyed by room ID, so adding a room with a known ID replaces the old entry; RebootSystem
		/// empties it.
		/// </summary>
		protected Dictionary<string, CpChatRoom> rooms_ = new Dictionary<string, CpChatRoom>();
		/// <summary>
		/// Seconds left before another emotion may be sent; zero or below means sending is allowed.
		/// </summary>
		protected float emotion_count_down_ = 0f;
		protected bool is_tutorial_ = false;

		public long UserId { get; set; }
		public long TargetUserId { get; set; }
		public CpMasterData MasterData { get; set; }
		public Action<string> PlaySeDelegater { get; set; }
		public CpChatClientFsm ChatClientFsm { get; set; }
		public CpSimpleUserInfoLiteFsm SimpleUserInfoLiteFsm { get; set; }
		public CpChatCategory Category { get { return category_; } }
		public CpChatViewController ActiveChatController { get; protected set; }
		public CpChatRoom.Type ActiveRoomType { get; protected set; }
		/// <summary>
		/// Length of the emotion cooldown in seconds, copied into emotion_count_down_ by
		/// StartEmotionCountDown.
		/// </summary>
		public float EmotionWaitTime { get; set; } = 5f;
		public Func<bool> AbleTelepoJudgeFunction;
		/// <summary>
		/// Filled by AttachEmotionCheckFunction so that an emotion tap goes through SendEmotion's
		/// room and cooldown checks.
		/// </summary>
		public Action<int> on_click_emotion_;

		/// <summary>
		/// The view a room type's remarks are shown in.
		/// </summary>
		public static CpChatRoom.Type GetRemarkTarget(CpChatRoom.Type type)
		{
			// Each room type's remarks go to that type's own view.
			return type;
		}

		public void AddListener(ICpChatEmotionListener listener)
		{
			if (!listeners_.Contains(listener)) { listeners_.Add(listener); }
		}
		public void RemoveListener(ICpChatEmotionListener listener) { listeners_.Remove(listener); }
		public void RemoveListenerAll() { listeners_.Clear(); }

		public void PlaySE(string sound_id)
		{
			if (PlaySeDelegater != null) { PlaySeDelegater(sound_id); }
		}

		public void AttachEmotionCheckFunction()
		{
			on_click_emotion_ = SendEmotion;
		}

		protected void SendEmotion(int emotion_no)
		{
			CpChatRoom room = ChatClientFsm == null ? null : ChatClientFsm.GetActiveRoom();
			// The emotion is dropped silently when there is no client, no active room, or the
			// cooldown is still running.
			if (room == null || emotion_count_down_ > 0f) { return; }
			room.SendEmotion(emotion_no);
			StartEmotionCountDown();
		}

		public void StartTemplateDialogFsm()
		{
			if (template_dialog_fsm_ != null) { template_dialog_fsm_.SetListener(this); }
		}
		public void StartEmotion() { emotion_count_down_ = 0f; SetEmotionButtonState(true); }
		public void SetEmotionButtonState(bool state)
		{
			// The button is enabled only if asked for and the cooldown has run out, so asking for
			// true during a cooldown leaves it disabled.
			if (emotion_button_ != null) { emotion_button_.interactable = state && emotion_count_down_ <= 0f; }
		}
		public void StartEmotionCountDown() { emotion_count_down_ = EmotionWaitTime; SetEmotionButtonState(false); }
		/// <summary>
		/// With the default 5 s and frames of about 1/60 s, roughly 300 calls pass; the button
		/// comes back on the call that takes the countdown to zero or below.
		/// </summary>
		public void Update_EmotionCountDown()
		{
			if (emotion_count_down_ <= 0f) { return; }
			emotion_count_down_ -= Time.deltaTime;
			if (emotion_count_down_ <= 0f) { SetEmotionButtonState(true); }
		}
		/// <summary>
		/// The tutorial flag and the input field's state are set together: tutorial on means input
		/// off.
		/// </summary>
		public void SetTutorialMode(bool state) { is_tutorial_ = state; SetChatInputState(!state); }
		public void SetChatInputState(bool state)
		{
			if (input_field_ != null) { input_field_.interactable = state; }
		}
		public void CancelDragging()
		{
			if (template_dialog_fsm_ != null) { template_dialog_fsm_.HideDialog(); }
		}

		public void ShowTemplateDialog() { if (template_dialog_fsm_ != null) { template_dialog_fsm_.ShowDialog(); } }
		public void ShowEmotionDialog() { if (emotion_dialog_ != null) { emotion_dialog_.SetActive(true); } }
		public void HideEmotionDialog() { if (emotion_dialog_ != null) { emotion_dialog_.SetActive(false); } }

		void ICpChatTemplateDialogListener.OnTapped_Template(string message) { SendMessageAtFsm(message); }
		void ICpChatTemplateDialogListener.OnCanceled_Template() { }

		/// <summary>
		/// Queues the remark on the active room; a direct room sends it to TargetUserId.
		/// </summary>
		public void SendMessageAtFsm(string message)
		{
			CpChatRoom room = ChatClientFsm == null ? null : ChatClientFsm.GetActiveRoom();
			if (room == null || string.IsNullOrEmpty(message)) { return; }
			// The message is passed through RoundMessage first; only a direct room gets a target
			// user, and every other room gets 0.
			room.SendMessage(ChatClientFsm.RoundMessage(message), room.IsDirect ? TargetUserId : 0);
		}

		protected CpChatViewController GetView(CpChatRoom.Type type)
		{
			// Room type 1 maps to chat_views_[0]; a value of 0 or one past the list's count gives
			// null instead of throwing.
			int index = (int)type - 1;
			return (0 <= index && index < chat_views_.Count) ? chat_views_[index] : null;
		}

		public void ChangeActiveChatView(CpChatRoom.Type target, CpChatRoom.Type type)
		{
			// The room type and the shown view are chosen separately: ActiveRoomType records type,
			// while the view comes from target.
			ActiveRoomType = type;
			for (int i = 0; i < chat_views_.Count; i++)
			{
				// Only the target's view stays active; a missing target view deactivates them all.
				if (chat_views_[i] != null) { chat_views_[i].gameObject.SetActive(chat_views_[i] == GetView(target)); }
			}
			ActiveChatController = GetView(target);
			if (ActiveChatController != null) { ActiveChatController.UserId = UserId; }
		}

		public void ApplyChatView(bool is_scroll_bottom)
		{
			if (ActiveChatController != null) { ActiveChatController.UpdateUserInfo(); }
		}

		public void Clear(CpChatRoom.Type type)
		{
			CpChatViewController view = GetView(GetRemarkTarget(type));
			if (view != null) { view.ChatDataList.Clear(); }
		}

		public void AddChatRoom(CpChatRoom room)
		{
			if (room != null) { rooms_[room.ID] = room; }
		}

		public void ChangeTargetUserName()
		{
			CpSimpleUserInfoLiteFsm.UserInfoLite uil = SimpleUserInfoLiteFsm == null ? null : SimpleUserInfoLiteFsm.GetCachedInfo(TargetUserId);
			if (target_user_name_ != null) { target_user_name_.text = uil == null ? string.Empty : uil.UserName; }
		}

		/// <summary>
		/// Moves the room's received remarks into its view and tells the listeners; emotions
		/// go to the listeners only.
		/// </summary>
		public void UpdateOrInsertRemark(CpChatRoom room, Action on_updated)
		{
			AddChatRoom(room);
			// The view comes from the room's own type, whichever view is active.
			CpChatViewController view = GetView(GetRemarkTarget((CpChatRoom.Type)room.RoomType));
			foreach (CpChatMessage msg in room.GetMessageBuffer())
			{
				if (msg.Category == (uint)CpChatMessage.CategoryType.Emotion)
				{
					int emotion_id;
					// An emotion text that does not parse is reported as emotion 0.
					int.TryParse(msg.Message, out emotion_id);
					listeners_.ForEach((l) => l.OnReceiveEmotion(msg.RemarkUserId, emotion_id));
					continue;
				}
				// A remark whose room type has no view is still told to the listeners.
				if (view != null)
				{
					CpSimpleUserInfoLiteFsm.UserInfoLite uil = SimpleUserInfoLiteFsm == null ? null : SimpleUserInfoLiteFsm.GetCachedInfo(msg.RemarkUserId);
					CpSimpleUserInfoLiteFsm.UserInfoLite target_uil = SimpleUserInfoLiteFsm == null ? null : SimpleUserInfoLiteFsm.GetCachedInfo(msg.TargetUserId);
					view.UpdateOrInsert(msg, uil, target_uil);
				}
				listeners_.ForEach((l) => l.OnReceiveMessage(room.RoomType, msg.RemarkUserId, msg.Message));
			}
			// The buffer is cleared only after all its messages are handled, so a later call does
			// not repeat them.
			room.ClearBuffer();
			// Badges are counted after the new remarks are in the views.
			UpdateBadgeCount();
			if (on_updated != null) { on_updated(); }
		}

		public bool UpdateUserInfo(CpSimpleUserInfoLiteFsm.UserInfoLite uil)
		{
			bool updated = false;
			foreach (CpChatViewController view in chat_views_)
			{
				if (view == null) { continue; }
				// Using |= rather than || makes every view update, even after an earlier one
				// already changed.
				updated |= view.UpdateChatUser(uil.UserId, uil.UserName, uil.UserRank.ToString(), uil.MainJobId);
				updated |= view.UpdateChatTargetUser(uil.UserId, uil.UserName);
			}
			// Reports a change only when some view changed and a view is active.
			return updated && ActiveChatController != null;
		}

		public void UpdateBadgeCount()
		{
			if (category_ == null) { return; }
			foreach (CpChatRoom.Type type in Enum.GetValues(typeof(CpChatRoom.Type)))
			{
				CpChatViewController view = GetView(type);
				// The active view and missing views show 0; every other view shows the full count
				// of its list.
				category_.SetChatCount(type, (view == null || view == ActiveChatController) ? 0 : view.ChatDataList.Count);
			}
		}

		public void Update_RemarkCount()
		{
			// Text longer than the limit keeps only its first limit characters; nothing is cut
			// while ChatClientFsm is unset, even though the limit is a constant.
			if (input_field_ != null && ChatClientFsm != null && input_field_.text.Length > CpChatClientFsm.kLimitRemarkLnegth)
			{
				input_field_.text = input_field_.text.Substring(0, CpChatClientFsm.kLimitRemarkLnegth);
			}
		}

		/// <summary>
		/// A faith's remark is shown in the area view as the faith's own entry.
		/// </summary>
		public bool AddFaithMessage(long user_faith_id, int faith_id, string message, bool is_guest)
		{
			// A faith remark always goes to the Area view; the return is false when that view is
			// missing.
			CpChatViewController view = GetView(CpChatRoom.Type.Area);
			if (view == null) { return false; }
			CpChatMessage msg = new CpChatMessage();
			// The faith's user id is stored as the remark's user, so the view shows it like any
			// other speaker.
			msg.RemarkUserId = user_faith_id;
			msg.Category = (uint)CpChatMessage.CategoryType.Faith;
			msg.Message = message;
			return view.UpdateOrInsert(msg);
		}

		/// <summary>
		/// After the chat client rebooted, the area starts again against it.
		/// </summary>
		public void RebootSystem(bool init_fsm)
		{
			// Rooms and every view's list are emptied before the client starts again, so no old
			// remark survives the reboot.
			rooms_.Clear();
			foreach (CpChatRoom.Type type in Enum.GetValues(typeof(CpChatRoom.Type))) { Clear(type); }
			if (init_fsm && ChatClientFsm != null) { ChatClientFsm.StartClient(); }
		}
	}
}

/*
 * Holds one chat message's ids, type, name and body text, and the rendered sizes of that text as
 * measured from Unity UI Text components, so a chat list can size a row without laying the row
 * out. GetNeedHeight adds GetNameHeight and GetBodyHeight, which put fixed padding and the balloon
 * frame constants of CpChatViewCellBinder on top of the measured preferred heights. GetBodyWidth
 * adds the same left and right frame padding that the binder uses to draw the balloon.
 * SetNameBounding and SetBodyBounding re-measure after text or layout changes, and the bounce and
 * to-user sizes are stored for callers to fill in. CpChatDataFaith adds a thumbnail path.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{
		// ------------------------------ // ------------------------------ // ------------------------------
		public class CpChatData
		{
			// constructor
			public CpChatData(uint id, long user_id, long target_user_id, ChatType t, Text n, Text b, long u = 0)
			{
				// Text and preferred sizes are copied from n and b at this moment, so both Text
				// components must already hold this message's text and the row's layout settings;
				// later edits to those components are not reflected here.
				remark_id_ = id;
				user_id_ = user_id;
				target_user_id_ = target_user_id;
				chat_type_ = t;
				name_ = n.text;
				preferred_name_width_ = n.preferredWidth;
				preferred_name_height_ = n.preferredHeight;
				body_ = b.text;
				preferred_body_width_ = b.preferredWidth;
				preferred_body_height_ = b.preferredHeight;

				// u defaults to 0 when the caller omits it.
				unixtime_ = u;
			}

			// constructor
			public CpChatData(CpChatMessage message)
			{
				
			}
			// type
			protected ChatType chat_type_ = ChatType.Other;
			public ChatType Type
			{
				get { return chat_type_; }
			}

			// Tap Action
			public class TapActionData  : CpChatMessage.TapActionData
			{
				/// <summary>
				/// Passes the raw int type straight to the base class, which stores it in
				/// tap_action_type_.
				/// </summary>
				public TapActionData(int type, int param_id, string param_name)
					:base (type, param_id, param_name)
				{
				}
				// TapActType
				public TapActionType TapActTypeValue
				{
					// Converts the int kept by the base class; an int that matches no
					// TapActionType member comes back as an unnamed enum value rather than
					// throwing. The setter writes through the base TapActType property, so both
					// views share one stored value.
					get {return (TapActionType)Enum.ToObject(typeof(TapActionType), tap_action_type_);}
					set {TapActType = (int)value;}
				}

			}
			/// <summary>
			/// Stays null until SetTapActionData is called.
			/// </summary>
			protected TapActionData tap_action_data_;
			public TapActionData TapActData
			{
				get { return tap_action_data_; }
			}

			// user id
			protected long user_id_;
			public long UserId {
				get { return user_id_;}
			}

			// target user id
			protected long target_user_id_;
			public long TargetUserId {
				get { return target_user_id_;}
			}

			// name
			protected string name_ = string.Empty;
			public string Name
			{
				get { return name_;}
				set { name_ = value;}
			}

			// body
			protected string body_ = string.Empty;
			public string Body
			{
				get { return body_;}
				set { body_ = value;}
			}		
			// rank
			protected string rank_ = string.Empty;
			public string Rank
			{
				get { return rank_;}
				set { rank_ = value;}
			}
			// job_id
			protected int job_id_;
			public int JobId
			{
				get { return job_id_; }
				set { job_id_ = value; }
			}
			// date
			protected string date_ = string.Empty;
			public string Date {
				get { return date_;}
				set { date_ = value;}
			}

			// time
			protected string time_ = string.Empty;
			public string Time{
				get { return time_;}
				set { time_ = value;}
			}

			// unixtime
			protected long unixtime_;
			public long UnixTime {
				get { return unixtime_;}
			}

			// remark_id_
			protected uint remark_id_;
			public uint RemarkId {
				get { return remark_id_;}
			}
				
			// preferred_name_width_
			protected float preferred_name_width_;
			public float PreferredNameWidth {
				get { return preferred_name_width_;}
			}
			// preferred_name_height_
			protected float preferred_name_height_;
			public float PreferredNameHeight {
				get { return preferred_name_height_;}
			}
			// preferred_body_width_
			protected float preferred_body_width_;
			public float PreferredBodyWidth {
				get { return preferred_body_width_;}
			}
			// preferred_body_height_
			protected float preferred_body_height_;
			public float PreferredBodyHeight {
				get { return preferred_body_height_;}
			}

			// bounce_body_width_
			protected float bounce_body_width_;
			public float BounceBodyWidth {
				get { return bounce_body_width_;}
				set {bounce_body_width_ = value;}
			}
			// bounce_body_height_
			protected float bounce_body_height_;
			public float BounceBodyHeight {
				get { return bounce_body_height_;}
				set {bounce_body_height_ = value;}
			}
			// to_user_width_
			protected float to_user_width_;
			public float ToUserWidth {
				get { return to_user_width_;}
				set {to_user_width_ = value;}
			}
			
			// GetNeedHeight
			public float GetNeedHeight()
			{
				float h = 0.0f;
				h += GetNameHeight();
				h += GetBodyHeight();
				return h;
			}
			
			public float GetNameHeight()
			{
				float h = 0.0f;
				h += preferred_name_height_;
				// Fixed padding around the name line: a measured height of 20 gives 20 + 8 + 16 =
				// 44.
				h += 8.0f;
				h += 16.0f;
				
				return h;
			}

			public float GetBodyHeight()
			{
				float h = 0.0f;
				h += preferred_body_height_;
				// Adds the binder's top (16) and bottom (6) frame sizes, the same ones
				// SetBallonSize adds, so a measured row and a drawn balloon agree.
				h += CpChatViewCellBinder.kFrameSizeBallonTop;
				h += CpChatViewCellBinder.kFrameSizeBallonBottom;
				if(chat_type_ == ChatType.Self){
					// Self rows carry no name line; with a body height of 40, others get 40 + 16 +
					// 6 = 62 and Self gets 62 - 16 = 46.
					h -= 16.0f;
				}
				return h;
			}
			
			// GetWidth
			public float GetBodyWidth()
			{
				float w = 0.0f;
				w += preferred_body_width_;
				// 11 + 11 padding: a body 200 wide gives 222.
				w += CpChatViewCellBinder.kFrameSizeBallonLeft + CpChatViewCellBinder.kFrameSizeBallonRight;
				return w;
			}
			
			// SetNameBounding
			public void SetNameBounding(Text n)
			{
				// Call after the name text or its width changes, since GetNameHeight reads only
				// the stored value.
				preferred_name_width_ = n.preferredWidth;
				preferred_name_height_ = n.preferredHeight;
			}
			
			// SetBodyBounding
			public void SetBodyBounding(Text b)
			{
				// Same for the body; GetBodyHeight and GetBodyWidth use only these stored values.
				preferred_body_width_ = b.preferredWidth;
				preferred_body_height_ = b.preferredHeight;
			}

			// TapActionData
			public void SetTapActionData(TapActionData data)
			{
				tap_action_data_ = data;
			}

			// ------------------------------
			public enum ChatType
			{
				/// <summary>
				/// CpChatViewCell.Layout selects the balloon style from these values, with Friend
				/// and Other sharing one style.
				/// </summary>
				Operation = 0,
				Self,
				Friend,
				Other,
				System,
				Faith
			};
			public enum TapActionType
			{
				None = 0,
				/// <summary>
				/// The cell adds a tappable button only for InviteParty; None and any other value
				/// remove it.
				/// </summary>
				InviteParty = 1,
			}
		} // public class CpChatData

		// ------------------------------ // ------------------------------ // ------------------------------
		public class CpChatDataFaith: CpChatData
		{
			public CpChatDataFaith(uint id, long user_id, long target_user_id, ChatType t, Text n, Text b, long u)
				:base(id, user_id, target_user_id, t, n, b, u)
			{
				// Set to empty rather than null in both constructors, so readers can use it
				// without a null check.
				thumbnil_path_ = string.Empty;
			}

			public CpChatDataFaith(CpChatMessage message)
				:base(message)
			{
				thumbnil_path_ = string.Empty;
			}
			
			// thumbnil_path
			protected string thumbnil_path_;
			public string ThumbnilPath {
				get { return thumbnil_path_;}
				set { thumbnil_path_ = value;}
			}
		}
	} // namespace Chopin
} // namespace SELLEVIK

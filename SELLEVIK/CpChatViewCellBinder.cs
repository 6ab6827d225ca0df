/*
 * Holds serialized references to one chat balloon prefab's texts, images and rects, and applies
 * one of five styles, for the user's own, other, operator, system and faith rows, by setting
 * scale, colours, visibility and anchored positions. The own style mirrors the balloon with an x
 * scale of -1 and puts it on the right, while the others keep scale 1 and put it on the left; both
 * use half of kLimitBalloonWidth. Balloon sizing adds frame constants that CpChatData also uses,
 * so measured heights and drawn sizes agree. Some properties are set by only one style (body
 * wrapping, rich text, the trimmed body), so a reused cell keeps them after switching style.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{	
		// ------------------------------// ------------------------------ // ------------------------------
		// チャットCELL BINDER
		// ------------------------------// ------------------------------ // ------------------------------
		public class CpChatViewCellBinder : CpStatusPanelBinderBase
		{
			public void SetName(string name)
			{
				// Only sets the text; visibility is decided by the style setup methods.
				text_name_.text = name;
			}
			
			public void SetBody(string body)
			{
				text_body_.text = body;
			}

			public void SetToUser(string user_name)
			{
				// SetupMyRemarks reads this text to decide visibility, so this must be set before
				// the style is applied.
				text_to_.text = user_name;
			}

			public void SetTime(string time)
			{
				text_time_.text = time;
			}
			
			public void SetJobIcon(Sprite spr)
			{
				image_job_icon_.sprite = spr;
				// Clearing the material makes the icon draw with the default UI material.
				image_job_icon_.material = null;
			}

			// SetRank
			public void SetRank(string rank)
			{
				text_rank_.text = rank;
			}

			// SetBallonSize
			public void SetBallonSize(float width, float height)
			{
				var size = new Vector2(0,0);

				// A 200 by 20 body gives 222 by 42, which is then raised to 48; a 200 by 40 body
				// gives 222 by 62.
				size.x = width + kFrameSizeBallonLeft + kFrameSizeBallonRight;
				size.y = height + kFrameSizeBallonTop + kFrameSizeBallonBottom;

				// Minimum balloon height so one short line still fills the frame.
				if(size.y < 48.0f) {
					size.y = 48.0f;
				}
				transform_root_.sizeDelta = size;
			}

			public void SetBallonHeight(float height)
			{
				// Unlike SetBallonSize, this keeps the current width and applies no 48 minimum.
				var size = transform_root_.sizeDelta;
				size.y = height + kFrameSizeBallonTop + kFrameSizeBallonBottom;
				transform_root_.sizeDelta = size;
			}

			public void SetBallonWidth(float width)
			{
				// Keeps the current height and adds only the horizontal frame padding.
				var size = transform_root_.sizeDelta;
				size.x = width + kFrameSizeBallonLeft + kFrameSizeBallonRight;
				transform_root_.sizeDelta = size;
			}

			// AdjustNamePosition
			public void AdjustNamePosition()
			{
				var pos = transform_name_.anchoredPosition;
				// Moves the name to the right of the rank text only when both the rank image and
				// rank text are enabled; otherwise the position set by the style stays.
				if(image_user_rank_.enabled && text_rank_.enabled)
				{
					pos.x = transform_rank_.anchoredPosition.x;
					// A rank at x -170 with a preferred width of 30 puts the name at -170 + 30 + 8
					// = -132.
					pos.x += text_rank_.preferredWidth + 8.0f;
				}
				transform_name_.anchoredPosition = pos;
			}

			// 吹き出し色
			private static readonly Color my_balloon_color_ = new Color(1.0f , 218.0f/255.0f, 152.0f/255.0f, 1.0f);

			// 強調文字色
			private static readonly Color my_name_color_ = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f/255.0f, 0.0f);

			// 本文色
			private static readonly Color my_text_color_ = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f/255.0f, 1.0f);

			// 吹き出し色
			private static readonly Color other_balloon_color_ = new Color(1.0f , 1.0f, 1.0f, 1.0f);

			// 強調文字色
			private static readonly Color other_name_color_ = new Color(255.0f/255.0f, 231.0f/255.0f, 139.0f/255.0f, 1.0f);

			// 本文色
			private static readonly Color other_text_color_ = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f/255.0f, 1.0f);

			// 吹き出し色
			private static readonly Color manager_balloon_color_ = new Color(1.0f , 1.0f, 1.0f, 1.0f);

			// 強調文字色
			private static readonly Color manager_name_color_ = new Color(1.0f, 1.0f, 1.0f, 1.0f);

			// 本文色
			private static readonly Color manager_text_color_ = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f/255.0f, 1.0f);

			/// <summary>
			/// Grey time text, shared by all five styles.
			/// </summary>
			private static readonly Color time_color_ = new Color(192.0f/255.0f, 192.0f/255.0f, 192.0f/255.0f, 1.0f);

			// 自分スケーリング
			private static readonly Vector3   my_remarks_scaling_ = new Vector3(-1.0f, 1.0f, 1.0f);
			// 他人スケーリング
			private static readonly Vector3 other_remarks_scaling_ = new Vector3( 1.0f, 1.0f, 1.0f);
			// 吹き出しランプの位置
			private static readonly Vector2 balloon_are_default_position_ = new Vector2(-8.25f, -22.0f);
			/// <summary>
			/// Used only by the own style; its y is 4 lower than the default.
			/// </summary>
			private static readonly Vector2 balloon_are_mirror_position_ = new Vector2(-8.25f, -26.0f);
			private static readonly Vector2 default_name_anchore_position_ = new Vector2(-126.0f, 44.0f);
			/// <summary>
			/// Used by the faith style, which hides the rank, so the name starts 54 further left
			/// than the default.
			/// </summary>
			private static readonly Vector2 norank_name_anchore_position_ = new Vector2(-180.0f, 44.0f);
			/// <summary>
			/// These four frame sizes are also added by CpChatData.GetBodyWidth and GetBodyHeight;
			/// changing one changes both measurement and drawing.
			/// </summary>
			public static readonly float kFrameSizeBallonLeft = 11.0f;
			public static readonly float kFrameSizeBallonRight = 11.0f;
			public static readonly float kFrameSizeBallonTop = 16.0f;
			public static readonly float kFrameSizeBallonBottom = 6.0f;
			/// <summary>
			/// Used with kLocatorX to keep the balloon clear of the job icon when it is placed.
			/// </summary>
			public static readonly float kJobIconSize = 54;
			public static readonly float kLocatorX = 20;

			/// <summary>
			/// Replaced on every Layout through SetChatAreaWidth, which passes 580 unless the cell
			/// was given another width.
			/// </summary>
			private float kLimitBalloonWidth = 480.0f;

			[SerializeField] Sprite sprite_rank_;
			[SerializeField] Sprite sprite_gm_;
			
			// 名前
			[CpPrefabVariable("chat_log_balloon_02_name_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Text	text_name_;
			public Text TextName
			{
				get{ return text_name_;}
			}
			
			// 本文
			[CpPrefabVariable("chat_log_balloon_02_txt_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Text	text_body_;
			public Text TextBody
			{
				get{ return text_body_;}
			}

			/// <summary>
			/// Reflects the text currently set, so read it after SetBody.
			/// </summary>
			public float GetBodyPreferredWidth
			{
				get {return text_body_.preferredWidth;}
			}
			public float GetBodyPreferredHeight
			{
				get {return text_body_.preferredHeight;}
			}

			// タップ中
			[CpPrefabVariable("taping")]
			[Tooltip("TIPS STRING")]
			[SerializeField] GameObject taping_;
			/// <summary>
			/// May be null; the cell checks before toggling it.
			/// </summary>
			public GameObject Taping {
				get{ return taping_;}
			}
			
			// 送信先
			[CpPrefabVariable("chat_log_balloon_02_direct_to_txt_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Text	text_to_;
			public Text TextTo
			{
				get{ return text_to_;}
			}
			
			// ランク
			[CpPrefabVariable("chat_log_balloon_02_txt_rank_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Text	text_rank_;
			
			// 時間
			[CpPrefabVariable("chat_log_balloon_02_time_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Text	text_time_;
			
			// 背景
			[CpPrefabVariable("chat_log_balloon_02_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] public Image	image_root_;

			// 背景頭
			[CpPrefabVariable("chat_log_balloon_are")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Image image_root_are_;
			
			// ジョブアイコン
			[CpPrefabVariable("chat_log_balloon_02_icon_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Image 	image_job_icon_;
			
			// ユーザランクアイコン
			[CpPrefabVariable("chat_log_balloon_02_rank_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] Image 	image_user_rank_;

			// 範囲
			[CpPrefabVariable("chat_log_balloon_02_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_root_;
			// 範囲枠
			[CpPrefabVariable("chat_log_balloon_are")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_root_are_;
			
			// RECT:ランクマーク
			[CpPrefabVariable("chat_log_balloon_02_rank_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_rank_;
			
			// RECT:名前
			[CpPrefabVariable("chat_log_balloon_02_name_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_name_;
			
			// RECT:本文
			[CpPrefabVariable("chat_log_balloon_02_txt_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_body_;
			
			// RECT:時間
			[CpPrefabVariable("chat_log_balloon_02_time_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_time_;
			
			// RECT:ジョブアイコンオフセット
			[CpPrefabVariable("locator_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_icon_root_;
			
			// RECT:ジョブアイコン
			[CpPrefabVariable("chat_log_balloon_02_icon_var")]
			[Tooltip("TIPS STRING")]
			[SerializeField] RectTransform	transform_icon_job_;
			
			// 自分スタイル
			public void SetupMyRemarks()
			{
				// 吹き出しスケール向き
				transform_root_.localScale = my_remarks_scaling_;
				// Body, time and icon rects get the same -1 x scale as the root.
				transform_body_.localScale = my_remarks_scaling_;
				transform_time_.localScale = my_remarks_scaling_;
				transform_icon_root_.localScale = my_remarks_scaling_;
				transform_icon_job_.localScale = my_remarks_scaling_;
				// 吹き出し色
				image_root_.color = my_balloon_color_;
				// The own and other styles re-enable the balloon head because the system style
				// turns it off.
				image_root_are_.enabled = true;
				image_root_are_.color = my_balloon_color_;
				// 強調色
				text_name_.color = my_name_color_;
				// 本文色
				text_body_.color = my_text_color_;
				
				text_time_.color = time_color_;
				// Right-aligned time to match the balloon on the right.
				text_time_.alignment = TextAnchor.MiddleRight;
				// 送信先
				text_to_.enabled = (string.IsNullOrEmpty(text_to_.text) == false);
				// 名前
				text_name_.enabled = false;
				// ランク
				text_rank_.enabled = false;
				// ユーザランク
				image_user_rank_.enabled = false;
				// ジョブアイコン
				image_job_icon_.enabled = true;
				
				// Places the balloon's centre right of centre; with the default 480 this gives 240
				// - 54 - 20 = 166, and with 580 it gives 216.
				var anchore_x = kLimitBalloonWidth*0.5f - kJobIconSize - kLocatorX;
				transform_root_.anchoredPosition = new Vector2(anchore_x, -8.0f);
				// The own style lowers the job icon by 16; the other styles reset it to zero.
				transform_icon_job_.anchoredPosition = new Vector2(0.0f, -16.0f);
				// Mirror head position for the flipped balloon.
				transform_root_are_.anchoredPosition = balloon_are_mirror_position_;
				// Every style resets the name position, so AdjustNamePosition must run after the
				// style is applied.
				transform_name_.anchoredPosition = default_name_anchore_position_;

			}
			
			// 他人スタイル
			public void SetupOthersRemarks()
			{
				// 吹き出しスケール向き
				transform_root_.localScale = other_remarks_scaling_;
				// Resets every mirrored rect to scale 1, undoing a previous own style on a reused
				// cell.
				transform_body_.localScale = other_remarks_scaling_;
				transform_time_.localScale = other_remarks_scaling_;
				transform_icon_root_.localScale = other_remarks_scaling_;
				transform_icon_job_.localScale = other_remarks_scaling_;
				// 吹き出し色
				image_root_.color = other_balloon_color_;
				image_root_are_.enabled = true;
				image_root_are_.color = other_balloon_color_;
				// 強調色
				text_name_.color = other_name_color_;
				// 本文色
				text_body_.color = other_text_color_;
				
				text_time_.color = time_color_;
				text_time_.alignment = TextAnchor.MiddleLeft;
				// 送信先
				text_to_.enabled = false;
				// 名前
				text_name_.enabled = true;
				// ランク
				text_rank_.enabled = true;
				// ユーザランク
				image_user_rank_.enabled = true;
				// Normal rank icon; the operator style swaps in sprite_gm_ instead.
				image_user_rank_.sprite = sprite_rank_;

				// ジョブアイコン
				image_job_icon_.enabled = true;
				
				// Mirror of the own style: -166 with the default width, putting the balloon on the
				// left.
				var anchore_x = -kLimitBalloonWidth*0.5f + kJobIconSize + kLocatorX;
				transform_root_.anchoredPosition = new Vector2(anchore_x, -16.0f);
				transform_icon_job_.anchoredPosition = Vector2.zero;
				transform_root_are_.anchoredPosition = balloon_are_default_position_;
				transform_name_.anchoredPosition = default_name_anchore_position_;
			}
			
			// 運営スタイル
			public void SetupManagersRemarks()
			{
				// 吹き出しスケール向き
				transform_root_.localScale = other_remarks_scaling_;
				// Same left-side layout as the other style; only colours, visibility and the rank
				// sprite differ.
				transform_body_.localScale = other_remarks_scaling_;
				transform_time_.localScale = other_remarks_scaling_;
				transform_icon_root_.localScale = other_remarks_scaling_;
				transform_icon_job_.localScale = other_remarks_scaling_;
				// 吹き出し色
				image_root_.color = manager_balloon_color_;
				image_root_are_.enabled = true;
				image_root_are_.color = manager_balloon_color_;
				// 強調色
				text_name_.color = manager_name_color_;
				// 本文色
				text_body_.color = manager_text_color_;
				// Operator text wraps horizontally, so long lines stay within the balloon
				// width.
				text_body_.horizontalOverflow = HorizontalWrapMode.Wrap;
				// 送信先
				text_to_.enabled = false;
				// 名前
				text_name_.enabled = false;
				// ランク
				text_rank_.enabled = true;
				// ユーザランク
				
				// 時間
				text_time_.color = time_color_;
				// Time text stays visible and left-aligned as in the other style.
				text_time_.alignment = TextAnchor.MiddleLeft;
				
				image_user_rank_.enabled = true;
				// Operator rows show sprite_gm_ in the rank slot.
				image_user_rank_.sprite = sprite_gm_;

				// ジョブアイコン
				image_job_icon_.enabled = true;
				
				// Same placement as the other style.
				var anchore_x = -kLimitBalloonWidth*0.5f + kJobIconSize + kLocatorX;
				transform_root_.anchoredPosition = new Vector2(anchore_x, -16.0f);
				transform_icon_job_.anchoredPosition = Vector2.zero;
				transform_root_are_.anchoredPosition = balloon_are_default_position_;
				transform_name_.anchoredPosition = default_name_anchore_position_;
				
			}
			
			// システムスタイル
			public void SetupSystemRemarks()
			{
				// 吹き出しスケール向き
				transform_root_.localScale = other_remarks_scaling_;
				// Same left-side scaling as the other style.
				transform_body_.localScale = other_remarks_scaling_;
				transform_time_.localScale = other_remarks_scaling_;
				transform_icon_root_.localScale = other_remarks_scaling_;
				transform_icon_job_.localScale = other_remarks_scaling_;
				// 吹き出し色
				image_root_.color = manager_balloon_color_;
				// 吹き出し「あたま」無し
				image_root_are_.enabled = false;
				// 強調色
				text_name_.color = manager_name_color_;
				// 本文色
				text_body_.text = text_body_.text.Trim ();
				// The body was trimmed on the line above, so leading and trailing whitespace is
				// dropped from the shown text and no longer matches a size measured before the
				// trim; rich text stays on for the cell afterwards.
				text_body_.supportRichText = true;
				// Operator body colour is reused for system rows.
				text_body_.color = manager_text_color_;
				// 送信先
				text_to_.enabled = false;
				// 名前
				text_name_.enabled = false;
				// ランク
				text_rank_.enabled = false;
				// ユーザランク
				text_time_.color = time_color_;
				// Left-aligned time, as in the other left-side styles.
				text_time_.alignment = TextAnchor.MiddleLeft;
				
				// System rows show no rank icon and no job icon.
				image_user_rank_.enabled = false;
				// ジョブアイコン
				image_job_icon_.enabled = false;
				
				// Placed on the left like the other style even though the job icon is hidden.
				var anchore_x = -kLimitBalloonWidth*0.5f + kJobIconSize + kLocatorX;
				transform_root_.anchoredPosition = new Vector2(anchore_x, -16.0f);
				transform_icon_job_.anchoredPosition = Vector2.zero;
				transform_root_are_.anchoredPosition = balloon_are_default_position_;
				transform_name_.anchoredPosition = default_name_anchore_position_;
				
			}

			// ファイススタイル
			public void SetupFaithRemarks()
			{
				// 吹き出しスケール向き
				transform_root_.localScale = other_remarks_scaling_;
				transform_body_.localScale = other_remarks_scaling_;
				transform_time_.localScale = other_remarks_scaling_;
				transform_icon_root_.localScale = other_remarks_scaling_;
				transform_icon_job_.localScale = other_remarks_scaling_;
				// 吹き出し色
				image_root_.color = other_balloon_color_;
				// Faith rows use the other style's colours and balloon head.
				image_root_are_.enabled = true;
				image_root_are_.color = other_balloon_color_;
				// 強調色
				text_name_.color = other_name_color_;
				// 本文色
				text_body_.color = other_text_color_;
				
				text_time_.color = time_color_;
				text_time_.alignment = TextAnchor.MiddleLeft;
				// 送信先
				text_to_.enabled = false;
				// 名前
				text_name_.enabled = true;
				// ランク
				text_rank_.enabled = false;
				// ユーザランク
				image_user_rank_.enabled = false;
				// The sprite is set although the image is disabled here.
				image_user_rank_.sprite = sprite_rank_;
				// ジョブアイコン
				image_job_icon_.enabled = true;
				
				var anchore_x = -kLimitBalloonWidth*0.5f + kJobIconSize + kLocatorX;
				transform_root_.anchoredPosition = new Vector2(anchore_x, -16.0f);
				transform_icon_job_.anchoredPosition = Vector2.zero;
				transform_root_are_.anchoredPosition = balloon_are_default_position_;
				// No-rank name position; with the rank disabled, AdjustNamePosition leaves it
				// there.
				transform_name_.anchoredPosition = norank_name_anchore_position_;
				
			}
			
			public void SetChatAreaWidth(float width)
			{
				// Called from the cell's Layout before the style setup, which reads this width to
				// place the balloon.
				kLimitBalloonWidth = width;
			}
		} // class CpChatViewCellBinder
	} // namespace Chopin
} // namespace SELLEVIK

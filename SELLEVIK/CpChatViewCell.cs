/*
 * A table cell component that fills a CpChatViewCellBinder from a CpChatViewController by row
 * index. Layout copies name, rank, target, body and time, picks one of the binder's balloon styles
 * from the chat type, and adds or removes a Button on the balloon image depending on whether the
 * row's tap action is InviteParty. Index01, Controller and the serialized binder must be set
 * first; otherwise Layout and UpdateUserInfo do nothing. A press schedules a long tap after half a
 * second, a click fires the tap callback only if that long tap has not fired, and scrolling
 * cancels the pending long tap. Job icons arrive asynchronously and are guarded by a request
 * serial.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK
{
	namespace Chopin
	{
		public class CpChatViewCell : CpTableViewCell
		{
			// constant values
			public const int kNotSetting = -1;
			
			//
			public static CpChatViewCell AddComponentTo(GameObject target)
			{
				// Adds a new component on each call, so calling twice on one GameObject gives two
				// cells.
				return target.AddComponent<CpChatViewCell>();
			}
			
			public override void Layout()
			{
				if(null != cell_binder_ && null != controller_) {
					// Runs before the style setup because SetupMyRemarks shows the target text
					// only when it is non-empty, and SetToUser fills that text here.
					UpdateUserInfo();
					// Must come before the style setup, which places the balloon from half of this
					// width.
					cell_binder_.SetChatAreaWidth (chat_area_width_);
					// Must come before the style setup, because SetupSystemRemarks trims and
					// rich-text-formats whatever body is already in the Text.
					cell_binder_.SetBody(controller_.GetChatBody(index01_));
					cell_binder_.SetTime(controller_.GetChatDate(index01_));
					switch(controller_.GetChatType(index01_)) {
						case CpChatData.ChatType.Self : cell_binder_.SetupMyRemarks();			break;
						case CpChatData.ChatType.Operation : cell_binder_.SetupManagersRemarks();break;
						case CpChatData.ChatType.Other : cell_binder_.SetupOthersRemarks();	break;
						case CpChatData.ChatType.Friend : cell_binder_.SetupOthersRemarks();	break;
						case CpChatData.ChatType.System : cell_binder_.SetupSystemRemarks();	break;
							
						case CpChatData.ChatType.Faith  : cell_binder_.SetupFaithRemarks();	break;
							
						// A value outside the enum leaves the style from the row this cell showed
						// before.
						default : 															break;
					}
					
					// Runs after the style setup, which resets the name position and decides
					// whether the rank is visible.
					cell_binder_.AdjustNamePosition();
					
					// タップ
					if(controller_.GetActionType(index01_) == CpChatData.TapActionType.InviteParty)
					{
						// A reused cell may already have the Button; it is then kept as is, so the
						// click listener is never added twice.
						Button button = cell_binder_.image_root_.transform.gameObject.GetComponent<Button>();
						if(button == null)
						{
							if(cell_binder_.Taping != null)
								cell_binder_.Taping.SetActive(true);
							
							button = cell_binder_.image_root_.transform.gameObject.AddComponent<Button>();
							button.targetGraphic = cell_binder_.image_root_.transform.gameObject.GetComponent<Image>();
							
							// The listener goes through OnClick, so a release after a long tap
							// does not also count as a tap.
							button.onClick.AddListener(() => OnClick() );
							
							
						}
					}
					else
					{
						if(cell_binder_.Taping != null)
							cell_binder_.Taping.SetActive(false);
						
						// Removes the Button so a recycled cell showing a non-invite row is no
						// longer tappable.
						Button button = cell_binder_.image_root_.transform.gameObject.GetComponent<Button>();
						if(button != null)
							Destroy(button);
					}
				}
			}

			// chat_area_width_
			private float chat_area_width_ = 580.0f;
			public void SetChatAreaWidth(float width)
			{
				chat_area_width_ = width;
			}

			// UpdateUserInfo
			public void UpdateUserInfo()
			{
				if(null != cell_binder_ && null != controller_) {
					cell_binder_.SetName(controller_.GetChatName(index01_));
					cell_binder_.SetRank(controller_.GetChatRank(index01_));
					cell_binder_.SetToUser(controller_.GetChatTargetName(index01_));
					// The icon arrives through a callback that may fire after the cell was reused
					// or hidden; OnComplete_JobIcon checks activeSelf before applying it, and a
					// result for an earlier request is dropped.
					int serial = ++job_icon_serial_;
					// Each call bumps the serial; if requests 3 and 4 are both pending, the
					// callback for 3 sees 3 != 4 and is ignored.
					controller_.RequestJobIcon(index01_, (s, d) => { if (serial == job_icon_serial_) OnComplete_JobIcon(s, d); });

					var size = controller_.GetChatBounceSize(index01_);
					// The binder adds frame padding and enforces a 48 minimum height.
					cell_binder_.SetBallonSize(size.x, size.y);
				}
			}

			// AdjustNamePosition
			public void AdjustNamePosition()
			{
				if(null != cell_binder_) {
					cell_binder_.AdjustNamePosition();
				}
			}

			// Complete: GetJobIcon
			void OnComplete_JobIcon(Sprite sprite, object user_data)
			{
				// ok
				if(gameObject.activeSelf && null != sprite) {
					cell_binder_.SetJobIcon(sprite);
				}
			}

			// override: OnDestroy
			new void OnDestroy()
			{
			}

			// OnDown
			public void OnDown()
			{
				is_long_tap_ = false;
				// Scheduled by method name, so renaming OnLongTap silently stops long taps.
				Invoke("OnLongTap", kLongTapJudgeTime);
			}

			// OnClick
			void OnClick()
			{
				if(!is_long_tap_) {
					// CancelInvoke with no argument cancels every pending Invoke on this
					// component, which here is the pending long tap.
					CancelInvoke();
					if(OnTapCell != null) OnTapCell(index01_);
				}
			}

			// OnLongTap
			void OnLongTap()
			{
				// Set before the callback so the click that arrives on release is ignored by
				// OnClick.
				is_long_tap_ = true;
				if(OnLongTapCell != null) OnLongTapCell(index01_);
			}

			// OnTapMessage
			void OnTapMessage()
			{
			}

			// OnScroll
			public override void OnScroll(ScrollRect scroll_rect)
			{
				// Scrolling cancels a pending long tap so a drag does not turn into one.
				CancelInvoke();
			}

			// OnClickJobIcon
			public void OnClickJobIcon()
			{
				// Faith rows do not open the user detail view.
				if(controller_.GetChatType(index01_) != CpChatData.ChatType.Faith)
					controller_.ShowUserDetail(index01_);
			}

			// OnClickTargetUserName
			public void OnClickTargetUser()
			{
				controller_.ShowTargetUserDetail(index01_);
			}
			
			// SetTapCellFunction
			public void SetTapCellFunction(Action<int> func)
			{
				OnTapCell = func;
			}
			
			// SetLongTapCellFunction
			public void SetLongTapCellFunction(Action<int> func)
			{
				OnLongTapCell = func;
			}

			// index01_
			int index01_ = kNotSetting;
			/// <summary>
			/// Incremented by UpdateUserInfo; the icon callback compares its captured copy with
			/// this.
			/// </summary>
			int job_icon_serial_ = 0;
			public int Index01 {
				get { return index01_;}
				set { index01_ = value;}
			}

			// controller
			CpChatViewController controller_;
			public CpChatViewController Controller {
				set { controller_ = value;}
			}
			
			// TapCellFunction
			Action<int> OnTapCell;
			Action<int> OnLongTapCell;
			
			// scroll_rect_script
			ScrollRect scroll_rect_script_;
			public ScrollRect ScrollRectScript {
				get {return scroll_rect_script_;}
				set {scroll_rect_script_ = value;}
			}

			private bool is_long_tap_;

			/// <summary>
			/// Seconds between OnDown and OnLongTap.
			/// </summary>
			private static readonly float kLongTapJudgeTime = 0.5f;

			[SerializeField] CpChatViewCellBinder cell_binder_;
			public CpChatViewCellBinder CellBinder
			{
				get { return cell_binder_;}
			}
		}
	} // namespace Chopin
} // namespace SELLEVIK

using System;
using System.Collections;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpChatTemplateDialogFsm : CpStateMachineBehaviourBaseWithManager
	{
		[SerializeField]
		private GameObject	prefab_tableview_						= null;
		[SerializeField]
		private GameObject	prefab_template_cell_					= null;

		[SerializeField]
		private Text		text_close_button_						= null;
		[SerializeField]
		private Button		close_button_							= null;
		[SerializeField]
		private Text		text_edit_button_						= null;
		[SerializeField]
		private Button		edit_button_							= null;
		[SerializeField]
		protected RectTransform			transform_scroll_top_		= null;
		[SerializeField]
		protected RectTransform			transform_scroll_bottom_	= null;
		[SerializeField]
		protected GameObject			object_editing_effect_		= null;
		[SerializeField]
		protected CpGalsalorTween			tween_ = null;

		[SerializeField]
		protected GameObject	popup_s_prefab_					= null;
		protected GameObject	popup_s_;
		protected CpCommonPopS2Btn	common_pops2_;

		/// Templates
		private ICpChatTemplateDialogListener		target_listener_;
		private CpMaskTapHandler 					mask_tap_handler_;
		protected CpTableView						table_view_;
		private CpChatTemplateListController	chat_template_list_controller_;
		protected UnityEngine.UI.ScrollRect			scroll_rect_;
		protected CpChatTemplateListCell			template_cell_;
		protected RectTransform						transform_drag_cell_;
		protected CpChatTemplateCellBinder			template_cell_binder_;
		protected CpLocalData						local_data_;
		protected bool is_request_show_;
		protected bool is_request_hide_;
		protected int selecting_index_; 		/// 長押しで選択したインデックス
		protected int dragging_target_index_;	/// ドラッグ中のセル
		protected Action edit_tapped_delegater_;
		protected Action canceled_delegater_;
		protected Action showed_callback_;
		protected Action hid_callback_;
		protected Action<int> cell_tapped_delegater_;
		protected Action<int> cell_long_tapped_delegater_;
		protected Vector3 drag_start_position_           = Vector3.zero;          /// ドラッグした際の初期座標
		protected Vector3 anchred_cell_start_position_   = Vector3.zero;          /// ドラッグさせているセルの初期座標
		protected UnityEngine.Camera	ui_camera_;
		protected bool					is_keydown_back_;
		protected static readonly string	kStrEditButtonNormal		= "編集する";
		protected static readonly string	kStrEditButtonEditing		= "編集終了";

		public void ShowDialog(Action callback = null)
		{
			GetGameMain().PushScene("ChatTemplateDialogDummy", null);
			is_keydown_back_ = false;
			is_request_show_ = true;
			showed_callback_ = callback;
		}

		public void HideDialog(Action callback = null)
		{
			ICpScene scene = GetGameMain().TopScene;
			if ((null != scene as CpChatTemplateDialogFsm) || (null !=scene as CpChatTemplateDialogDummyFsm))
			{
				GetGameMain().PopScene();
			}
			is_keydown_back_ = true;
			is_request_hide_ = true;
			hid_callback_ = callback;
		}

		public void SetListener(ICpChatTemplateDialogListener listener)
		{
			target_listener_ = listener;
		}

		protected void CreateTemplateDialog()
		{
			if (null == mask_tap_handler_)
			{
				mask_tap_handler_ = gameObject.GetComponentInChildren<CpMaskTapHandler>();
				mask_tap_handler_.OnMaskTap += OnTap_Cancel;
				CpBaseListArea list_area = gameObject.GetComponent<CpBaseListArea>();
				CreateTemplateMessageList(list_area.ListAreaTransform);
			}
			if (null != popup_s_prefab_)
			{
				popup_s_ = GameObject.Instantiate(popup_s_prefab_);
				RectTransform tr = gameObject.GetComponent<RectTransform>();
				RectTransform popS_tr = popup_s_.GetComponent<RectTransform>();
				popS_tr.SetParent(tr, false);
				common_pops2_ = popup_s_.GetComponent<CpCommonPopS2Btn>();
				popup_s_.SetActive(false);
			}
		}

		public void OnTap_Edit()
		{
			if (null != edit_tapped_delegater_)
			{
				edit_tapped_delegater_();
			}
		}

#region init

		private void OnTap_Cancel()
		{
			is_keydown_back_ = true;
			if (null != canceled_delegater_)
			{
				canceled_delegater_();
			}
		}
#endregion init

		private void CreateTemplateMessageList(RectTransform trans)
		{
			if (null != chat_template_list_controller_)
			{
				return;
			}

			GameObject prefab = GameObject.Instantiate(prefab_tableview_);
			RectTransform transform = prefab.GetComponent<RectTransform>();
			transform.SetParent(trans, false);
			table_view_ = prefab.GetComponent< CpTableView >();
			ChatMessageTable chat_message_table = GetGameMain().MasterData.ChatMessageTable;			
			var chat_message_datum = chat_message_table.GetAllData.Where(x => x.DeleteFlg == 0);
			chat_template_list_controller_ = CpChatTemplateListController.AddComponentTo(prefab, prefab_template_cell_, chat_message_datum.Count());
			float width = trans.sizeDelta.x;
			float height = trans.sizeDelta.y;

			if (null != trans.parent) 
			{
				RectTransform parent = trans.parent as RectTransform;
				width += parent.sizeDelta.x;
				height += parent.sizeDelta.y;
			}
			chat_template_list_controller_.TableView.AreaWidth = width;
			chat_template_list_controller_.TableView.AreaHeight = height;
			
			chat_template_list_controller_.TableView.Setup();
			chat_template_list_controller_.Setup();
			UpdateTemplateMessageList();
			table_view_.ChangeViewMode(CpTableView.ViewMode.VerticalUpToDown);
			chat_template_list_controller_.GetVisibilityContentsCount();
			chat_template_list_controller_.OnTapCell += OnTapped_TemplateMessage;
			chat_template_list_controller_.OnLongTapCell += OnLongTapped_TemplateMessage;

			GameObject drag_cell = GameObject.Instantiate(prefab_template_cell_);
			transform_drag_cell_ = drag_cell.GetComponent<RectTransform>();
			transform_drag_cell_.SetParent(this.gameObject.GetComponent<Transform>(), false);
			template_cell_ = drag_cell.GetComponent<CpChatTemplateListCell>();
			template_cell_.ChatTemplateListController = chat_template_list_controller_;
			drag_cell.SetActive(false);
		}

		private void UpdateTemplateMessageList()
		{
			if (null == chat_template_list_controller_)
			{
				return;
			}

			chat_template_list_controller_.IndexSortList.Clear();
			if (local_data_ == null)
			{
				local_data_ = GetGameMain().LocalData;
			}
			chat_template_list_controller_.TemplateMessageList = local_data_.ChatTemplateMessage;
			int template_count = chat_template_list_controller_.TemplateMessageList.Count;
			for (int index = 0; index < template_count; ++index)
			{
				chat_template_list_controller_.IndexSortList.Add(index);
			}
		}

#region callback_templates

		private void OnTapped_TemplateMessage(int message_index, UnityEngine.Camera target_camera)
		{
			ui_camera_ = target_camera;
			if (null != cell_tapped_delegater_)
			{
				cell_tapped_delegater_(message_index);
			}
		}

		private void OnLongTapped_TemplateMessage(int message_index, UnityEngine.Camera target_camera)
		{
			ui_camera_ = target_camera;
			if (null != cell_long_tapped_delegater_)
			{
				cell_long_tapped_delegater_(message_index);
			}
		}

		protected Vector3 ConvertMousePositionToTransformPosition(Vector3 position)
		{
			Vector3 transform_position = Vector3.zero;
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle((transform_drag_cell_.parent as RectTransform), position, ui_camera_, out transform_position))
			{
				return transform_position;
			}
			return Vector3.zero;
		}

#endregion callback_templates

#region finalize

		public void DetachDelegate()
		{
			//コールバックの解除
			canceled_delegater_            = null;
			cell_tapped_delegater_         = null;
			edit_tapped_delegater_ = null;
		}

#endregion finalize

#region Properties

		protected Text TextCloseButton
		{
			get { return text_close_button_; }
		}

		protected Button EditButton
		{
			get { return edit_button_; }
		}

		public CpChatTemplateListController ChatTemplateListController
		{
			get { return chat_template_list_controller_; }
		}

		protected enum StateEvent
		{
			Finished	= 0,
			Show,	// 1
			Hide,	// 2
			Edit,	// 3
			OnDrag,
			OnDrop,
			UserInput,
		}
#endregion Properties

	#region State
		protected class BootState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
			}

			public override void Update()
			{
				if (template_dialog_fsm_.is_request_show_)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		protected class DraggingState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			private static readonly float	kAutoScrollStartTime			= 1.0f;	//< ドラッグ中に上下部を判定してスクロールを開始する時間 
			private static readonly float	kAutoScrollRepeatDuration		= 0.625f;	//< スクロールのリピート間隔 
			private static readonly float	kAutoAdjustLakingRate			= 0.125f;	//< スクロールを微調整をするための行の縦幅に対する割合 
			float	on_top_over_time_			= 0.0f;
			float	on_top_repeat_time_			= 0.0f;

			float	on_bottom_over_time_		= 0.0f;
			float	on_bottom_repeat_time_		= 0.0f;
			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
			}

			public override void Exit()
			{

			}

			public override void Update()
			{
#if UNITY_EDITOR
				Update_Editor();
#else
				Update_Device();
#endif //UNITY_EDITOR
			}

			private void Update_Editor()
			{
				bool is_mouse_down = Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
				if (false == is_mouse_down)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}
				OnDragging(Input.mousePosition);
			}

			private void Update_Device()
			{
				switch (Input.touches.Length)
				{
					case 0:	Fsm.SendEvent((int)StateEvent.Finished);	return;
					case 1:	OnDragging(Input.mousePosition);		break;
				}
			}

			private void OnDragging(Vector3 position)
			{
				// マウスをドラッグした分、転移用オブジェクトも移動する
				template_dialog_fsm_.transform_drag_cell_.position = template_dialog_fsm_.anchred_cell_start_position_ + (template_dialog_fsm_.ConvertMousePositionToTransformPosition(position) - template_dialog_fsm_.drag_start_position_);
				// マウス座標、セル座標が特定セルと一致しているか調べる
				Vector3 mouse_position = template_dialog_fsm_.ui_camera_.WorldToScreenPoint(template_dialog_fsm_.transform_drag_cell_.position);
				int target_index = template_dialog_fsm_.dragging_target_index_;
				CpChatTemplateListCell target_cell = null;
				foreach (var index in template_dialog_fsm_.ChatTemplateListController.IndexSortList)
				{
					CpChatTemplateListCell cell = template_dialog_fsm_.ChatTemplateListController.CellForRowAtIndexPath(index) as CpChatTemplateListCell;
					RectTransform base_cell_transform = cell.gameObject.GetComponent<RectTransform>();
					if (RectTransformUtility.RectangleContainsScreenPoint(base_cell_transform, mouse_position, template_dialog_fsm_.ui_camera_))
					{
						target_index = index;
						target_cell = cell;
					}
				}

#region スクロールの自動調整
				if (RectTransformUtility.RectangleContainsScreenPoint(template_dialog_fsm_.transform_scroll_top_, mouse_position, template_dialog_fsm_.ui_camera_))
				{
					target_index = template_dialog_fsm_.dragging_target_index_;
					on_top_over_time_ += Time.deltaTime;
					on_top_repeat_time_ += Time.deltaTime;
				}
				else
				{
					on_top_over_time_ = 0.0f;
					on_top_repeat_time_ = 0.0f;
				}

				if (RectTransformUtility.RectangleContainsScreenPoint(template_dialog_fsm_.transform_scroll_bottom_, mouse_position, template_dialog_fsm_.ui_camera_))
				{
					target_index = template_dialog_fsm_.dragging_target_index_;
					on_bottom_over_time_ += Time.deltaTime;
					on_bottom_repeat_time_ += Time.deltaTime;
				}
				else
				{
					on_bottom_over_time_ = 0.0f;
					on_bottom_repeat_time_ = 0.0f;
				}

				if (kAutoScrollStartTime <= on_top_over_time_ && kAutoScrollRepeatDuration <= on_top_repeat_time_)
				{
					on_top_repeat_time_ = 0.0f;
					target_index = (template_dialog_fsm_.dragging_target_index_ - 1);
					float source_size = template_dialog_fsm_.ChatTemplateListController.CellSizeForRowAtIndexPath(0);
					float adjust_size = template_dialog_fsm_.ChatTemplateListController.TableView.ContentsRootTransform.anchoredPosition.y;
					for (; source_size <= adjust_size; adjust_size -= source_size) { /* Do Nothing */ }
					if(kAutoAdjustLakingRate <= adjust_size / source_size)
					{
						source_size = adjust_size;
						target_index = template_dialog_fsm_.dragging_target_index_;
					}
					if (target_index < 0)
					{
						target_index = 0;
					}
					template_dialog_fsm_.ChatTemplateListController.TableView.AddScrollPosition(new Vector2(0.0f, -source_size), false);
					target_cell = template_dialog_fsm_.ChatTemplateListController.CellForRowAtIndexPath(target_index) as CpChatTemplateListCell;
				}

				if (kAutoScrollStartTime <= on_bottom_over_time_ && kAutoScrollRepeatDuration <= on_bottom_repeat_time_)
				{
					on_bottom_repeat_time_ = 0.0f;
					target_index = (template_dialog_fsm_.dragging_target_index_ + 1);
					float source_size = template_dialog_fsm_.ChatTemplateListController.CellSizeForRowAtIndexPath(0);
					float adjust_size = template_dialog_fsm_.ChatTemplateListController.TableView.ContentsRootTransform.anchoredPosition.y;
					for (; source_size <= adjust_size; adjust_size -= source_size) {  // 変数 adjust_size の値を source_size 分減じていく
						/* Do Nothing */
					}
					if (kAutoAdjustLakingRate <= adjust_size / source_size)
					{
						//< ドラッグ中のセルが、現在2行目付近だった場合、少し上にスクロールしたい
						source_size -= Mathf.Abs(adjust_size);
						target_index = template_dialog_fsm_.dragging_target_index_;
					}
					int template_message_count = template_dialog_fsm_.ChatTemplateListController.IndexSortList.Count;
					if (template_message_count <= target_index)
					{
						target_index = template_message_count - 1;
					}
					template_dialog_fsm_.ChatTemplateListController.TableView.AddScrollPosition(new Vector2(0.0f, source_size), false);
					target_cell = template_dialog_fsm_.ChatTemplateListController.CellForRowAtIndexPath(target_index) as CpChatTemplateListCell;
				}
#endregion スクロールの自動調整

				if (0 <= target_index && target_index != template_dialog_fsm_.dragging_target_index_)
				{
					CpChatTemplateCellBinder target_binder = target_cell.gameObject.GetComponent<CpChatTemplateCellBinder>();
					template_dialog_fsm_.template_cell_binder_.SetEnabledState();
					template_dialog_fsm_.template_cell_binder_ = target_binder;
					template_dialog_fsm_.template_cell_binder_.SetDisabledState();
					string copy_temporary_string = template_dialog_fsm_.ChatTemplateListController.TemplateMessageList[template_dialog_fsm_.dragging_target_index_];
					template_dialog_fsm_.ChatTemplateListController.TemplateMessageList.RemoveAt(template_dialog_fsm_.dragging_target_index_);
					template_dialog_fsm_.ChatTemplateListController.TemplateMessageList.Insert(target_index, copy_temporary_string);
					template_dialog_fsm_.dragging_target_index_ = target_index;
					template_dialog_fsm_.table_view_.MemoryScrollPosition();
					template_dialog_fsm_.table_view_.ReLayout();
					template_dialog_fsm_.table_view_.RememberScrollPosition();
					template_dialog_fsm_.table_view_.ScrollRectScript.enabled = false;
					template_dialog_fsm_.PlaySE(CpSoundEnum.kSe_TemplateScrollId);
				}
			}
		}

		protected class EditState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{
				template_dialog_fsm_.cell_tapped_delegater_			-= OnTapped_Template;
				template_dialog_fsm_.cell_long_tapped_delegater_	-= OnLongTapped_Template;
				template_dialog_fsm_.canceled_delegater_			-= OnTapped_Cancel;
				template_dialog_fsm_.edit_tapped_delegater_			-= OnTapped_Cancel;
			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.text_edit_button_.text = kStrEditButtonEditing;
				template_dialog_fsm_.close_button_.interactable = false;
				template_dialog_fsm_.object_editing_effect_.SetActive(true);
				yield return new WaitForEndOfFrame();
				template_dialog_fsm_.canceled_delegater_			+= OnTapped_Cancel;
				template_dialog_fsm_.edit_tapped_delegater_			+= OnTapped_Cancel;
				template_dialog_fsm_.cell_tapped_delegater_			+= OnTapped_Template;
				template_dialog_fsm_.cell_long_tapped_delegater_	+= OnLongTapped_Template;
			}

			//編集を終了
			private void OnTapped_Cancel()
			{
				template_dialog_fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				template_dialog_fsm_.object_editing_effect_.SetActive(false);
				template_dialog_fsm_.close_button_.interactable = true;
				template_dialog_fsm_.text_edit_button_.text = kStrEditButtonNormal;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// 定型文の編集
			private void OnTapped_Template(int message_index)
			{
				template_dialog_fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				template_dialog_fsm_.selecting_index_ = message_index;
				Fsm.SendEvent((int)StateEvent.UserInput);
			}

			/// 定型文の入れ替え
			private void OnLongTapped_Template(int message_index)
			{
				template_dialog_fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				template_dialog_fsm_.selecting_index_ = message_index;
				Fsm.SendEvent((int)StateEvent.OnDrag);
			}
		}

		protected class EditSyncState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.GetGameMain().SaveLocalData();
				yield return new WaitForEndOfFrame();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class HideState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.is_request_hide_ = false;
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			private IEnumerator DelayEnter()
			{
				yield return new WaitForEndOfFrame();
				if (null != template_dialog_fsm_.hid_callback_)
				{
					template_dialog_fsm_.hid_callback_();
				}
			}

			public override void Update()
			{
				if (template_dialog_fsm_.is_request_show_)
				{
					Fsm.SendEvent((int)StateEvent.Show);
				}
			}
		}

		protected class IdleState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{
				template_dialog_fsm_.cell_tapped_delegater_			-= OnTapped_Template;
				template_dialog_fsm_.canceled_delegater_			-= OnTapped_Cancel;
				template_dialog_fsm_.edit_tapped_delegater_			-= OnTapped_Edit;
			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.object_editing_effect_.SetActive(false);
				yield return new WaitForEndOfFrame();	//< 他のイベントリスナーとの間隔をあけるために保険をかける
				template_dialog_fsm_.edit_tapped_delegater_			+= OnTapped_Edit;
				template_dialog_fsm_.canceled_delegater_			+= OnTapped_Cancel;
				template_dialog_fsm_.cell_tapped_delegater_			+= OnTapped_Template;
			}

			public override void Update()
			{
				if (false == template_dialog_fsm_.is_keydown_back_)
				{
					if (Input.GetKeyDown(KeyCode.Escape))
					{
						template_dialog_fsm_.is_keydown_back_ = true;
						template_dialog_fsm_.OnTap_Cancel();
					}
				}

				if (template_dialog_fsm_.is_request_hide_)
				{
					Fsm.SendEvent((int)StateEvent.Hide);
				}
			}

			private void OnTapped_Edit()
			{
				template_dialog_fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				Fsm.SendEvent((int)StateEvent.Edit);
			}

			private void OnTapped_Cancel()
			{
				if (null != template_dialog_fsm_.target_listener_)
				{
					template_dialog_fsm_.target_listener_.OnCanceled_Template();
				}
			}

			private void OnTapped_Template(int message_index)
			{
				if (null != template_dialog_fsm_.target_listener_)
				{
					template_dialog_fsm_.target_listener_.OnTapped_Template(template_dialog_fsm_.chat_template_list_controller_.TemplateMessageList[message_index]);
				}
			}
		}

		protected class InitState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			private IEnumerator DelayEnter()
			{
				CpLocalData ldata = template_dialog_fsm_.GetGameMain().LocalData;
				UpdateOrInsertChatTemplate(ldata);
				template_dialog_fsm_.CreateTemplateDialog();

				template_dialog_fsm_.text_edit_button_.text = kStrEditButtonNormal;
				yield return new WaitForEndOfFrame();
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void UpdateOrInsertChatTemplate(CpLocalData ldata)
			{
				int edited_count = ldata.ChatTemplateMessage.Count;
				int target_count = 0;
				ChatMessageTable chat_message_table = template_dialog_fsm_.GetGameMain().MasterData.ChatMessageTable;
				foreach (var row in chat_message_table.GetAllData)
				{
					if (row.DeleteFlg != 0) continue;
					if (edited_count <= target_count)
					{
						ldata.ChatTemplateMessage.Add(row.ChatMessagName);
					}
					target_count++;
				}
			}
		}

		protected class OnDragState : StateBase, ICpGalsalorTweenListener
		{
			private static readonly float	kAnimationDuration		= 0.125f;
			
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{
				
			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.dragging_target_index_ = template_dialog_fsm_.selecting_index_;
				template_dialog_fsm_.template_cell_.MessageId = template_dialog_fsm_.selecting_index_;
				template_dialog_fsm_.template_cell_.Layout();
				template_dialog_fsm_.template_cell_.gameObject.SetActive(true);

				// ドラッグしたセルを取得して、座標をセットする
				CpChatTemplateListCell script = template_dialog_fsm_.ChatTemplateListController.CellForRowAtIndexPath(template_dialog_fsm_.selecting_index_) as CpChatTemplateListCell;
				RectTransform cell_trans = script.gameObject.GetComponent<RectTransform>();
				template_dialog_fsm_.drag_start_position_ = template_dialog_fsm_.ConvertMousePositionToTransformPosition(Input.mousePosition);
				// コピー先の仮セルにドラッグしていたセルを一瞬編集先の親に設定して・・・を行って座標をあわせる
				Transform base_scroll_parent = cell_trans.parent;
				cell_trans.SetParent(template_dialog_fsm_.transform_drag_cell_.parent, true);
				template_dialog_fsm_.transform_drag_cell_.anchoredPosition = cell_trans.anchoredPosition;
				cell_trans.SetParent(base_scroll_parent, true);
				template_dialog_fsm_.anchred_cell_start_position_ = template_dialog_fsm_.transform_drag_cell_.position;
				// スクロールの停止
				template_dialog_fsm_.table_view_.ScrollRectScript.enabled = false;
				yield return new WaitForEndOfFrame();
				template_dialog_fsm_.template_cell_binder_ = script.gameObject.GetComponent<CpChatTemplateCellBinder>();
				template_dialog_fsm_.template_cell_binder_.SetDisabledState();
				template_dialog_fsm_.tween_.Listener	= this;
				template_dialog_fsm_.tween_.Tween		= new CpGalsalorTweenValueTo{ From = 1.0f, To = 1.0f + (1.0f - 0.9375f)};
				template_dialog_fsm_.tween_.DurationTime = kAnimationDuration;
				template_dialog_fsm_.tween_.Ease = new CpEaseLinear();
				template_dialog_fsm_.tween_.Play();
			}

			public void OnTweenComplete(CpGalsalorTween context)
			{
				var tween = context.Tween as CpGalsalorTweenValueTo;
				if (null != template_dialog_fsm_.transform_drag_cell_ && null != tween)
				{
					float scale = tween.To;
					template_dialog_fsm_.transform_drag_cell_.localScale = new UnityEngine.Vector3(scale, scale, 1.0f);
				}
				template_dialog_fsm_.tween_.Listener = null;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public void OnTweenPause(CpGalsalorTween context)
			{
			}

			public void OnTweenStart(CpGalsalorTween context)
			{
			}

			public void OnTweenUpdate(float value, CpGalsalorTween context)
			{
				var tween = context.Tween as CpGalsalorTweenValueTo;
				if (null != template_dialog_fsm_.transform_drag_cell_ && null != tween)
				{
					float scale = tween.From + (tween.To - tween.From) * value;
					template_dialog_fsm_.transform_drag_cell_.localScale = new UnityEngine.Vector3(scale, scale, 1.0f);
				}
			}
		}

		protected class OnDropState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{

			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.template_cell_binder_.SetEnabledState();
				template_dialog_fsm_.transform_drag_cell_.localScale = Vector3.one;
				template_dialog_fsm_.template_cell_.gameObject.SetActive(false);
				template_dialog_fsm_.table_view_.ScrollRectScript.enabled = true;
				yield return new WaitForEndOfFrame();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class ShowState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				template_dialog_fsm_.is_request_show_ = false;
				template_dialog_fsm_.StartCoroutineCall(DelayEnter());

			}

			private IEnumerator DelayEnter()
			{
				template_dialog_fsm_.UpdateTemplateMessageList();
				template_dialog_fsm_.table_view_.ReLayout ();
				yield return new WaitForEndOfFrame();

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class UserInputState : StateBase
		{
			CpChatTemplateDialogFsm	template_dialog_fsm_;
			TouchScreenKeyboard keyboard_;
			string message_ = string.Empty;
			private static readonly int kTemplateMessageLimitLength = 25;

			public override void Enter()
			{
				template_dialog_fsm_ = Owner as CpChatTemplateDialogFsm;
				template_dialog_fsm_.DumpNowState();
				message_ = template_dialog_fsm_.local_data_.ChatTemplateMessage[template_dialog_fsm_.selecting_index_];
				StartUserInput();
			}

			public override void Exit()
			{
				if (false == String.IsNullOrEmpty(message_))
				{
					template_dialog_fsm_.local_data_.ChatTemplateMessage[template_dialog_fsm_.selecting_index_] = message_;
					template_dialog_fsm_.table_view_.MemoryScrollPosition();
					template_dialog_fsm_.table_view_.ReLayout();
					template_dialog_fsm_.table_view_.RememberScrollPosition();
				}
			}

			private void StartUserInput()
			{
				bool autocorrection = false;
				bool multiline = CpChatArea.kIsEnableMultiLineInput;
				bool secure = false;
				bool alert = false;


				keyboard_ =	TouchScreenKeyboard.Open (message_, TouchScreenKeyboardType.Default,	autocorrection,	multiline, secure, alert);
				template_dialog_fsm_.StartCoroutineCall (DleayEnterDevice());
			}

			private IEnumerator DleayEnterDevice()
			{
				while (false == keyboard_.done)
				{
					if (false == TouchScreenKeyboard.visible)
					{
						message_ = string.Empty;	//< タップした時と結果が違うことをわかって貰えるだろう
						break;
					}
					yield return new WaitForEndOfFrame();
					message_ = keyboard_.text;
				}

				CheckMessageLength (message_);
			}

			//文字制限確認
			private void CheckMessageLength(string message) {

				int mlength = message.Length;
				string trimMes = message;

				if (mlength > kTemplateMessageLimitLength) {
				
					trimMes = message.Substring (0, kTemplateMessageLimitLength);
				}

				int trimLength = trimMes.Length;
				int spaceBanCount = trimLength - trimMes.Replace (" ", string.Empty).Length;
				int spaceZenBanCount = trimLength - trimMes.Replace ("　", string.Empty).Length;

				//カウント合わせて全文字数分空欄だった場合は変更しなかったことにする
				if (trimLength <= spaceBanCount + spaceZenBanCount) {
				
					message_ = string.Empty;
					Fsm.SendEvent ((int)StateEvent.Finished);
					return;
				}

				//文字数の制限
				if (mlength > kTemplateMessageLimitLength) {
					//注特文言
					template_dialog_fsm_.common_pops2_.OnClickOkEvent += OnClick_Ok;
					template_dialog_fsm_.common_pops2_.OnClickCancelEvent += OnClick_Cancel;
					template_dialog_fsm_.common_pops2_.SetUp("定型文編集", "設定可能な文字数を超えています。\n"+ kTemplateMessageLimitLength + "文字に制限しますがよろしいですか？", "ＯＫ", "キャンセル");
					template_dialog_fsm_.common_pops2_.Open ();
				} else {
					Fsm.SendEvent ((int)StateEvent.Finished);	
				}
			}

			private void OnClick_Ok()
			{
				template_dialog_fsm_.common_pops2_.OnClickOkEvent -= OnClick_Ok;
				template_dialog_fsm_.common_pops2_.OnClickCancelEvent -= OnClick_Cancel;
				template_dialog_fsm_.common_pops2_.Close (() =>
					{
						// 左から25文字をカットして渡す
						message_ = message_.Substring(0, kTemplateMessageLimitLength);
						Fsm.SendEvent((int)StateEvent.Finished);
					});
			}

			private void OnClick_Cancel()
			{
				template_dialog_fsm_.common_pops2_.OnClickOkEvent -= OnClick_Ok;
				template_dialog_fsm_.common_pops2_.OnClickCancelEvent -= OnClick_Cancel;
				template_dialog_fsm_.common_pops2_.Close (() => StartUserInput());
			}
		}
	#endregion State

#region Unity Events
		protected override void InitStateTable()
		{
			state_machine_.AddTransition< BootState, InitState >((int)StateEvent.Finished);
			state_machine_.AddTransition< InitState, HideState >((int)StateEvent.Finished);

			state_machine_.AddTransition< IdleState, EditState >((int)StateEvent.Edit);
			state_machine_.AddTransition< EditState, EditSyncState >((int)StateEvent.Finished);
			state_machine_.AddTransition< EditState, EditSyncState >(-100);
			state_machine_.AddTransition< EditSyncState, IdleState >((int)StateEvent.Finished);

			state_machine_.AddTransition< EditState, OnDragState >((int)StateEvent.OnDrag);
			state_machine_.AddTransition< OnDragState, DraggingState >((int)StateEvent.Finished);
			state_machine_.AddTransition< DraggingState, OnDropState >((int)StateEvent.Finished);
			state_machine_.AddTransition< OnDropState, EditState >((int)StateEvent.Finished);

			state_machine_.AddTransition< EditState, UserInputState >((int)StateEvent.UserInput);
			state_machine_.AddTransition< UserInputState, EditState >((int)StateEvent.Finished);

			state_machine_.AddTransition< HideState, ShowState >((int)StateEvent.Show);
			state_machine_.AddTransition< ShowState, IdleState >((int)StateEvent.Finished);
			state_machine_.AddTransition< IdleState, HideState >((int)StateEvent.Hide);

			state_machine_.SetStartState< BootState >();
		}
#endregion Unity Events
	}
}

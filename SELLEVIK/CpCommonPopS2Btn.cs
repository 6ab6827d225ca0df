/*
 * Two-button confirmation popup with a title, a body, an optional thumbnail and OK and Cancel
 * buttons. The first SetUp binds the child components into ui_. Each SetUp rewires the buttons to
 * private handlers, and these raise the public events only when something is subscribed. A
 * background press raises OnClickCloseEvent. Both Close overloads clear all three events before
 * closing, so no subscriber is called after Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

public class CpCommonPopS2Btn : CpApplicationPopupUIBase {
	/// <summary>
	/// Clears the OK, Cancel and close events before the base close and its on_close callback run.
	/// </summary>
	public void Close(Action on_close) {
		ClearEvent();
		base.Close(on_close);
	}

	public override void Close() {
		ClearEvent();
		base.Close();
	}

	/// <summary>
	/// 守る相手の BackKeyAction はデフォルトでこのクラスの対応になっている
	/// 守る相手の対応はこのクラスに任せる
	/// </summary>
	public void TransferBackKeyAction(CpBackKeyAction predecessor) {
		// The replacement action restores the saved one before calling OnClickCancel, so a single
		// back press cancels this popup once and later presses go back to the previous handler.
		var saved_action = predecessor.GetCurrentAction();
		predecessor.SetBackKeyAction(()=>{
			predecessor.SetBackKeyAction(saved_action);
			OnClickCancel();
		});
	}

	/// <summary>
	/// ui_ is bound from the transform only when body_text_var is still null, which is the case
	/// before the first call. The thumbnail is hidden until SetSprite supplies one. Listeners are
	/// removed before they are added, so repeated calls register each handler once.
	/// </summary>
	public void SetUp(string title, string body, string ok_btn_string = "ＯＫ", string cancel_btn_string = "キャンセル" , bool is_cancel_positive = false) {
		if(ui_.body_text_var == null) {
			ui_.Bind(transform);
		}

		ui_.thumbnail_var.gameObject.SetActive(false);

		ui_.title_text_var.text = title;

		ui_.body_text_var.text = body;


		ui_.btn_ok_var.onClick.RemoveAllListeners();
		ui_.btn_cancel_var.onClick.RemoveAllListeners();
		ui_.btn_ok_var.onClick.AddListener(OnClickOk);
		ui_.btn_cancel_var.onClick.AddListener(OnClickCancel);
		SetBackgroundButtonEvent(OnClickClose);

		ui_.btn_ok_text.text = ok_btn_string;
		ui_.btn_cancel_text.text = cancel_btn_string;

		// Uses the btn01a sprite when is_cancel_positive is true and btn01b otherwise, both from
		// the sprite manager.
		ui_.btn_cancel_var.TryGetComponent<Image>((image)=>{
			image.sprite = GetSpriteManager().GetSprite(is_cancel_positive ? "btn01a" : "btn01b");
		});
	}

	/// <summary>
	/// Null hides the thumbnail. Otherwise the LayoutElement minimum size is set from the sprite's
	/// bounds before the thumbnail is shown.
	/// </summary>
	public void SetSprite(Sprite sprite) {
		if (sprite == null) {
			ui_.thumbnail_var.sprite = null;
			ui_.thumbnail_var.gameObject.SetActive(false);
		} else {
			ui_.thumbnail_var.sprite = sprite;
			// xはminWidthではする
			ui_.thumbnail_var.GetComponent<LayoutElement>().minWidth = ui_.thumbnail_var.sprite.bounds.size.x;
			ui_.thumbnail_var.GetComponent<LayoutElement>().minHeight = ui_.thumbnail_var.sprite.bounds.size.y;
			ui_.thumbnail_var.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the click ok event.
	/// </summary>
	private void OnClickOk() {
		// Raised only when at least one handler is subscribed.
		if (OnClickOkEvent != null) {
			OnClickOkEvent();
		}
	}

	/// <summary>
	/// Raises the click cancel event.
	/// </summary>
	private void OnClickCancel() {
		if (OnClickCancelEvent != null) {
			OnClickCancelEvent();
		}
	}

	/// <summary>
	/// Wired to the background button in SetUp.
	/// </summary>
	private void OnClickClose() {
		if (OnClickCloseEvent != null) {
			OnClickCloseEvent();
		}
	}

	/// <summary>
	/// Sets the event.
	/// </summary>
	public void SetEvent(Action _callbackOK, Action _callbackCancel){
		// Adds to the existing handlers, so calling this twice with the same delegates invokes
		// them twice; each RemoveEvent call removes one copy.
		OnClickOkEvent += _callbackOK;
		OnClickCancelEvent += _callbackCancel;
	}

	/// <summary>
	/// Removes the event.
	/// </summary>
	public void RemoveEvent(Action _callbackOK, Action _callbackCancel){
		OnClickOkEvent -= _callbackOK;
		OnClickCancelEvent -= _callbackCancel;
	}

	/// <summary>
	/// Clears the event.
	/// </summary>
	public void ClearEvent(){
		// Also clears the close event, which SetEvent and RemoveEvent never touch.
		OnClickOkEvent = null;
		OnClickCancelEvent = null;
		OnClickCloseEvent = null;
	}

	/// <summary>
	/// The null checks cover the case where SetUp never ran and ui_ was never bound.
	/// </summary>
	protected override void OnDestroy() {
		if (ui_.btn_ok_var != null) {
			ui_.btn_ok_var.onClick.RemoveAllListeners();
		}
		if (ui_.btn_cancel_var != null) {
			ui_.btn_cancel_var.onClick.RemoveAllListeners();
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Records each button's first anchoredPosition. Vector2.zero means not yet recorded, so a
	/// button sitting exactly at (0,0) is read again on each call.
	/// </summary>
	private void GetDefaultBtnPos(){
		if(def_btn_ok_var_pos_ == Vector2.zero){
			def_btn_ok_var_pos_ = ui_.btn_ok_var.GetComponent<RectTransform>().anchoredPosition;
		}
		if(def_btn_cancel_var_pos_ == Vector2.zero){
			def_btn_cancel_var_pos_ = ui_.btn_cancel_var.GetComponent<RectTransform>().anchoredPosition;
		}
	}

	/// <summary>
	/// ui_ must already be bound by SetUp.
	/// </summary>
	public void SetBtnInteractive(bool is_ok_interactive = true, bool is_cancel_interactive = true){
		ui_.btn_ok_var.interactable = is_ok_interactive;
		ui_.btn_cancel_var.interactable = is_cancel_interactive;
	}
	/// <summary>
	/// Sets the window height.
	/// </summary>
	/// <param name="height">Height.</param>
	public void SetWindowHeight(float height){
		// Widths are fixed at 574 and 500, and the body gets 79% of the height: a height of 400
		// gives a body 316 high.
		RectTransform window = ui_.content_window.GetComponent<RectTransform>();
		RectTransform body = ui_.body_text_var.GetComponent<RectTransform>();
		window.sizeDelta = new Vector2(574f,height);
		body.sizeDelta = new Vector2(500f,height * 0.79f);
	}

	private bool btn_reverse_ = false;
	/// <summary>
	/// True puts OK at Cancel's recorded position and Cancel at OK's; false puts both back at their
	/// recorded positions.
	/// </summary>
	public bool BtnReverse
	{
		get { return btn_reverse_; }
		set {
			btn_reverse_ = value;
			GetDefaultBtnPos();
			if(btn_reverse_)
			{
				ui_.btn_ok_var.GetComponent<RectTransform>().anchoredPosition = def_btn_cancel_var_pos_;
				ui_.btn_cancel_var.GetComponent<RectTransform>().anchoredPosition = def_btn_ok_var_pos_;
			}
			else {	
				ui_.btn_ok_var.GetComponent<RectTransform>().anchoredPosition = def_btn_ok_var_pos_;
				ui_.btn_cancel_var.GetComponent<RectTransform>().anchoredPosition = def_btn_cancel_var_pos_;
			}
		}
	}
	
	/// <summary>
	/// Zero means the position hasn't been recorded yet; see GetDefaultBtnPos.
	/// </summary>
	private Vector2 def_btn_ok_var_pos_ = Vector2.zero;
	private Vector2 def_btn_cancel_var_pos_ = Vector2.zero;

	/// <summary>
	/// OK押下時
	/// </summary>
	public event Action OnClickOkEvent;
	
	/// <summary>
	/// Cancel押下時
	/// </summary>
	public event Action OnClickCancelEvent;

	/// <summary>
	/// 背景押下で閉じる時
	/// </summary>
	public event Action OnClickCloseEvent;

	#region inner
	/// <summary>
	/// Child references filled by Bind from the popup's transform; btn_cancel_image is never read
	/// in this class.
	/// </summary>
	private class Components : ITransformToClassBinder{
		public Text body_text_var;
		public Text title_text_var;
		public Button btn_ok_var;
		public Text btn_ok_text;
		public Button btn_cancel_var;
		public Image btn_cancel_image;
		public Text btn_cancel_text;
		public Transform content_window;
		public Image thumbnail_var;
	}

	/// <summary>
	/// Created once and reused; its fields stay null until the first SetUp binds them.
	/// </summary>
	private readonly Components ui_ = new Components();
	#endregion
}

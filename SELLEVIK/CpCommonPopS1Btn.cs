using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

public class CpCommonPopS1Btn : CpApplicationPopupUIBase {
    /// <summary>
    /// 本文テキスト
    /// </summary>
    [SerializeField]
    [Tooltip("本文テキスト")]
    private Text body_text_var = null;
    
    /// <summary>
    /// OKボタン
    /// </summary>
    [SerializeField]
    [Tooltip("OKボタン")]
    private Button btn_ok_var = null;

    /// <summary>
    /// OKボタンの文言
    /// </summary>
    [SerializeField]
    [Tooltip("OKボタンの文言")]
    private Text btn_ok_text_var = null;
    
    /// <summary>
    /// OK押下時
    /// </summary>
    public event Action OnClickOkEvent;

    /// <summary>
    /// OK押下時
    /// </summary>
    public event Action<CpCommonPopS1Btn> OnClickOkEventRet;

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
    }

	/// <summary>
	/// 守る相手の BackKeyAction はデフォルトでこのクラスの対応になっている
	/// 守る相手の対応はこのクラスに任せる
	/// </summary>
	public void TransferBackKeyAction(CpBackKeyAction predecessor) {
		// Until the OK fires, the back key closes this popup. It first restores the previous
		// action, so the next back press goes back to the earlier handler.
		var saved_action = predecessor.GetCurrentAction();
		predecessor.SetBackKeyAction(()=>{
			predecessor.SetBackKeyAction(saved_action);
			OnClickOk();
		});
	}

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy() {
        btn_ok_var.onClick.RemoveAllListeners();
        base.OnDestroy();
    }

    /// <summary>
    /// UIを close状態にする
    /// </summary>
    public void Close(Action on_close) {
        // Subscribers are cleared before closing so a click during the close animation notifies no
        // one.
        OnClickOkEvent = null;
        OnClickOkEventRet = null;
        base.Close(on_close);
    }

    /// <summary>
    /// Close Invoked by panel back button.
    /// </summary>
    public override void Close() {
        OnClickOkEvent = null;
        OnClickOkEventRet = null;
        base.Close();
    }

	/// <summary>
	/// Sets up.
	/// </summary>
	/// <param name="body">Body.</param>
	/// <param name="ok_btn_string">Ok button string.</param>
	public void SetUp(string body, string ok_btn_string = "ＯＫ") {
		body_text_var.text = body;
		btn_ok_text_var.text = ok_btn_string;
		// Replaces listeners so repeated SetUp calls do not add duplicate OK handlers.
		btn_ok_var.onClick.RemoveAllListeners();
		btn_ok_var.onClick.AddListener(OnClickOk);
	}
    
    /// <summary>
    /// Raises the click ok event.
    /// </summary>
    public void OnClickOk() {
        if(OnClickOkEvent != null) {
            // The event is cleared before invoking, so a second click or back press cannot fire OK
            // subscribers again. The Ret event is not cleared and fires on every call.
            var on_ok = OnClickOkEvent;
            OnClickOkEvent = null;
            on_ok();
        }
        if(OnClickOkEventRet != null) {
            OnClickOkEventRet(this);
        }
    }
}

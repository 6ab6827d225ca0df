/*
 * Touch area used to skip a gacha effect. SetUp binds the button's click to a handler that raises
 * OnClickEvent. Open and Close only toggle the GameObject, and ClearEvents drops every subscriber.
 * Calling SetUp more than once still leaves a single binding.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
public class CpGachaEffectSkip : ICpUIBase {
	#region Action
	/// <summary>
	/// クリック時に投げるAction
	/// </summary>
	public event System.Action OnClickEvent = null;
	#endregion 
	#region ClearEvent
	/// <summary>
	///	登録された全てのイベントデータを破棄する.
	/// </summary>
	public void ClearEvents()
	{
		OnClickEvent = null;	
	}
	#endregion 
	#region Function
	/// <summary>
	/// 初期化.
	/// </summary>
	public void SetUp()
	{
		//重複したくないので一度外してから追加
		touch_area_var.onClick.RemoveListener(OnDownEvent);
		// Removing first means repeated SetUp calls never register the handler twice.
		touch_area_var.onClick.AddListener(OnDownEvent);
	}
	/// <summary>
	/// ダウン用関数
	/// </summary>
	void OnDownEvent()
	{
		// With no subscriber, a click is ignored.
		if(OnClickEvent!=null)
		{
			OnClickEvent();
		}
	}
	/// <summary>
	/// 開く処理
	/// </summary>
	public override void Open()
	{
		this.gameObject.SetActive(true);
	}
	/// <summary>
	/// 閉じる処理
	/// </summary>
	public override void Close()
	{
		this.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		// Detaches the handler when the object is destroyed.
		touch_area_var.onClick.RemoveListener(OnDownEvent);
	}
	#endregion
	#region Variable Section
	//タッチ箇所を取得
	[Tooltip("TIPS_STRING")]
	[SerializeField]
	private Button touch_area_var;
	#endregion
}
}

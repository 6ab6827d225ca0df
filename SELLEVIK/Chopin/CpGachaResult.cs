/*
 * Result popup of a gacha pull that reveals up to ten result icons, one at a time or all at once.
 * Awake clones the hidden template ten times into the locator. SetUp activates one icon per result
 * and resets the open cursor. NextOpen moves the cursor forward and opens that icon, telling the
 * callback whether it was the last active one. AllOpen opens every active unopened icon at once
 * and reports true. The OK button plays a sound and raises OnClickOkEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
/// <summary>
/// ガチャ結果アイテムアイコンの制御
/// </summary>
public class CpGachaResult : CpApplicationPopupUIBase
{
#region Action
	/// <summary>
	/// クリック時に投げるAction
	/// </summary>
	public event System.Action OnClickOkEvent = null;
#endregion
#region Function
	/// <summary>
	/// OKイベントの破棄
	/// </summary>
	public void ClearOnClickOkEvent()
	{
		OnClickOkEvent = null;
	}

	// 閉じる処理
	public override void Close()
	{
		// Drops the stored animation callback before the base close.
		complete_anim_callback_ = null;
		base.Close();
	}

	/// <summary>
	/// 非表示フラグ.
	/// </summary>
	/// <param name="val">true:非表示, false:表示.</param>
	public void Hide(bool val)
	{
		if(val)
		{
			// A zero scale hides the popup while its GameObject stays active, so activeSelf checks
			// are unaffected.
			GetComponent<RectTransform>().localScale = Vector3.zero;
		}
		else
		{
			GetComponent<RectTransform>().localScale = Vector3.one;
		}
	}

	/// <summary>
	/// OKボタンの有効かを取得.
	/// </summary>
	/// <returns><c>true</c>, if interactable was checked, <c>false</c> otherwise.</returns>
	public bool OkBtnEnable
	{
		get { return ok_btn_var.interactable; }
		set { ok_btn_var.interactable = value; }
	}
	public string OkBtnText
	{
		get { return ok_btn_text_var.text; }
		set { ok_btn_text_var.text = value; }
	}
#endregion

#region Variable Section

	//OKボタン
	[Tooltip("OKボタン")]
	[SerializeField]
	private Button ok_btn_var;

	//アイコン
	[Tooltip("アイコン")]
	[SerializeField]
	private CpGachaResultIcon icon_base_;

	//アイコンロケータ
	[Tooltip("アイコンロケータ")]
	[SerializeField]
	private GameObject icon_locator_;

	// アイコンリスト
	private List<CpGachaResultIcon> icons_ = new List<CpGachaResultIcon>();
	// 今開けたのが何番目か
	private int current_opened_index_ = -1;

	/// <summary>
	/// Size of the icon pool; SetUp can fill at most this many results.
	/// </summary>
	private const int max_gacaha_count_ = 10;

	private System.Action<bool> complete_anim_callback_;

	private IGachaScene igscene_;


	#region OKボタンテキスト
	[SerializeField] private Text ok_btn_text_var = null;
	#endregion
#endregion
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// ベースのオブジェクトは非表示にする.
		icon_base_.gameObject.SetActive(false);
		// The pool is built once; later SetUp calls only activate and refill these icons.
		for(int i = 0; i < max_gacaha_count_; i ++){
			var icon = GameObject.Instantiate(icon_base_);
			icon.GetComponent<RectTransform>().SetParent(icon_locator_.transform, false);
			icon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			icon.gameObject.SetActive(true);
			icons_.Add(icon);
		}
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="result_infos">ガチャ結果.</param>
	//  GM-1097 サーバーからのレスポンスの数にあわせるよう変更
	public void SetUp(IGachaScene igscene, CpGachaResultInfo[] result_infos, GachaInfo ginf)
	{
		igscene_ = igscene;
		ok_btn_var.onClick.RemoveAllListeners();
		ok_btn_var.onClick.AddListener(OnClickOk);

		// Icons beyond the result count stay inactive. AllOpen and NextOpen skip them.
		icons_.ForEach(i => i.gameObject.SetActive(false));
		// result_infos must hold no more than the pool size, because icons_ is indexed directly.
		for(int i = 0; i < result_infos.Length; i++){
			icons_[i].gameObject.SetActive(true);
			icons_[i].SetUp(igscene_, result_infos[i], ginf);
		}

		// Starting at -1 makes the first NextOpen open index 0.
		current_opened_index_ = -1;
	}

	/// <summary>
	/// 次のアイテムを開ける処理.
	/// </summary>
	/// <param name="complete_callback">アニメーションが終わった時に呼ぶデリゲート.</param>
	public void NextOpen(System.Action<bool> complete_callback, System.Action new_item_get_callback = null)
	{
		igscene_.Base.PlaySE(CpSoundEnum.kSe_TreasureOpenId);

		// コールバック設定.
		this.complete_anim_callback_ = null;
		this.complete_anim_callback_ = complete_callback;

		// ガチャアイテム開封.
		current_opened_index_ ++;

		// A cursor past the pool or on an inactive icon reports false at once with no animation.
		// With 3 results, the fourth call lands on index 3, which is inactive, and reports false.
		if(icons_.Count > current_opened_index_ && icons_[current_opened_index_].gameObject.activeSelf){
			var icon = icons_[current_opened_index_];
			// With 3 results, the third call opens index 2; index 3 is inactive, so it reports
			// true. With 10 results, index 9 reports true through the count check.
			icon.OpenItem(() => {
				// Reports true for the last active icon, which is the last result.
				complete_callback(current_opened_index_ >= icons_.Count - 1 || !icons_[current_opened_index_ + 1].gameObject.activeSelf);
			},
			new_item_get_callback);

		}else{
			this.complete_anim_callback_(false);
		}
	}

	/// <summary>
	/// 全て開ける処理.
	/// </summary>
	/// <param name="complete_callback">アニメーションが終わった時に呼ぶデリゲート.</param>
	public void AllOpen(System.Action<bool> complete_callback)
	{
		igscene_.Base.PlaySE(CpSoundEnum.kSe_TreasureOpenId);

		// コールバック設定.
		this.complete_anim_callback_ = null;
		this.complete_anim_callback_ = complete_callback;

		// ガチャアイテム開封.
		foreach(var icon in icons_){

			// 表示している && まだ開けてない
			if(icon.gameObject.activeSelf == false || icon.IsOpen) continue;
			// Only active icons that are not yet open are opened.
			icon.OpenItem(() => { /* アニメーションを使わないのでコールバックはなにもしない */ }, null );
		}
		// Moving the cursor past the pool makes any later NextOpen report false without opening.
		current_opened_index_ = icons_.Count;
		// Reported right after the open calls are made, not after any per-icon animation.
		complete_callback(true);
	}
	/// <summary>
	/// OKボタンが押された時の処理.
	/// </summary>
	void OnClickOk()
	{
		// The OK sound plays even when nobody has subscribed to the event.
		igscene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
		if(OnClickOkEvent != null)
		{
			OnClickOkEvent();
		}
	}
	protected override void OnDestroy()
	{
		// Clears the stored callback and unbinds the OK button before the base teardown.
		complete_anim_callback_ = null;
		ok_btn_var.onClick.RemoveAllListeners();
		base.OnDestroy();
	}
}
}

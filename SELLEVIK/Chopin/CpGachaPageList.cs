/*
 * Builds the vertical list of gacha menu pages. Setup destroys old cells, clones the hidden
 * template once per GachaMenuInfo into the container, and forwards each cell's tap through
 * OnSelectPage. It also binds the change-type button to OnChangeGachaType. Open then, inside a
 * zero-delay Wait, stacks the cells from the top, sizes the container to fit them, and refreshes
 * every cell's ticket badge. Setup must therefore come before Open for the layout to cover the new
 * cells.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
public class CpGachaPageList : CpApplicationAnimatorUIBase
{
#region 変数
	#region ヘッダー
	[Header("■■■■■■■■■■■■")]
	#endregion
    [SerializeField]
	CpGachaPageListCell 	cell_base_ = null;
	[SerializeField]
	RectTransform 			container_ = null;
	[SerializeField]
	private Button			change_gacha_ = null;

	List<CpGachaPageListCell> cell_list_ = new List<CpGachaPageListCell>();

	[SerializeField]
	private Transform in_faith_gacha_mark_ = null;

	// ガチャメニュー選択時のLisener
	public event System.Action<CpGachaPageListCell> OnSelectPage = null;

	// ガチャ種別切り替え時のLisener
	public event System.Action OnChangeGachaType = null;

#endregion

	public void ClearOnSelectPageEvent()
	{
		OnSelectPage = null;
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="page_list">ページデータのリスト.</param>
	/// <param name="scene">ガチャシーン.</param>
	public void Setup(List<GachaMenuInfo> page_list, IGachaScene scene)
	{
		// The template stays inactive so only its clones appear in the list.
		cell_base_.gameObject.SetActive(false);
		ClearCells();
		int index = 0;
		foreach (var item in page_list) 
		{
			var cell = GameObject.Instantiate<CpGachaPageListCell>(cell_base_);
			// The index is the page's position in page_list and is exposed by the cell as
			// PageIndex.
			cell.Setup( item, index, scene.Base);

			cell.GetComponent<RectTransform>().SetParent(container_, false);
			cell.OnTapEvent += OnTapCell;
			cell_list_.Add(cell);
			cell.gameObject.SetActive(true);

			index ++;
		}
		change_gacha_.onClick.RemoveAllListeners();
		change_gacha_.onClick.AddListener(ChangeGachaType);

		// Each Setup hides the faith mark; callers show it again through SetInFaithMark
		// afterwards.
		SetInFaithMark(false);
	}

	public void SetInFaithMark(bool show)
	{
		// The mark is optional, so a missing reference is skipped.
		if(this.in_faith_gacha_mark_ != null){
			this.in_faith_gacha_mark_.gameObject.SetActive(show);
		}
	}

	public override void Open()
	{
		base.Open();
		Wait(0.0f, () =>
		     {
				// スクロールバーを計算.
				CalcScroll();
				cell_list_.ForEach(c =>{
					c.CheckTickets();
				});
		     });
		
	}

	/// <summary>
	/// ガチャページのスクロールを上にもっていく.
	/// </summary>
	public void ResetScrollPos()
	{
		// Keeps x and puts the container's y back at 0, the top of the list.
		this.container_.anchoredPosition = new Vector2(this.container_.anchoredPosition.x, 0.0f);
	}

	void ChangeGachaType()
	{
		if (OnChangeGachaType != null) {
			OnChangeGachaType();
		}
	}

	/// <summary>
	///  スクロールする用に端から配置していく処理.
	/// </summary>
	void CalcScroll()
	{
		float max_height = 0.0f;
		float height = 0.0f;
		CpGachaPageListCell before_cell = null;
		// ガチャページの配置座標計算
		foreach (var cell in cell_list_) 
		{
			var position = cell.GetComponent<RectTransform>().anchoredPosition;
		
			if (before_cell != null) {
				// Each cell's y is the previous cell's y minus that cell's height, then 57 lower.
				// The first cell lands at -57; if it is 100 high, the second lands at -57-100-57 =
				// -214.
				height = before_cell.GetComponent<RectTransform>().anchoredPosition.y - before_cell.Hight;
			}
			position.y			= height - 52.0f - 5.0f;
			// Ends as the bottom edge of the last cell placed.
			max_height			= position.y - cell.Hight;

			cell.GetComponent<RectTransform>().anchoredPosition	= position;
			before_cell 		= cell;
		}
		
		
		// ガチャページのスクロールバーの延び幅計算
		var sizedelta 	= container_.sizeDelta;
		// One 100-high cell gives max_height -157 and a container height of 162; an empty list
		// gives 5.
		sizedelta.y		= -(max_height-5.0f);
		container_.sizeDelta = sizedelta;
	}

	/// <summary>
	/// ページセルがタッチされた時
	/// </summary>
	/// <param name="cell">Cell.</param>
	private void OnTapCell(CpGachaPageListCell cell)
	{
		if (OnSelectPage != null) {
			OnSelectPage(cell);
		}
	}

	private void ClearCells()
	{
		// Skips entries already destroyed elsewhere before clearing the list.
		cell_list_.ForEach(cell => {
			if(cell != null)
			Destroy(cell.gameObject);
		});
		cell_list_.Clear();
	}

	/// <summary>
	/// 消す処理
	/// </summary>
	protected override void OnDestroy()
	{
		// Stops pending coroutines before the cells are destroyed.
		StopAllCoroutines();
		ClearCells();
		base.OnDestroy();
	}
}
}

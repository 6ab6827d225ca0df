/*
 * Recycled scroll cell that shows one box gacha lineup entry. Awake creates a dedicated item icon
 * under the background transform. Setup, called each time the cell is shown, fills that icon with
 * the entry's image and its remaining and total counts. It also sets the name label from the
 * equipment data looked up by the entry's aid.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin {
/// <summary>
/// 獲得可能装備の表示用ダイナミックリストのセルを制御.
/// </summary>
public class CpGachaContentsListPopEquipmentCell : CpScrollRectRecycleCellBase
{
	#region 変数
	//ガチャ画面用のセル背景
	[SerializeField]
	private Transform image_var;
	//Texテーブルからとってくる武器名テキスト
	[SerializeField] 
	private Text gclp_cell_s_eq_name_var;
	CpItemIcon icon_;
	#endregion
	#region アイコン表示
	/// <summary>
	/// アイコンを生成
	/// </summary>
	private void Awake()
	{
		// The icon is created once per cell instance and reused on every Setup as the cell is
		// recycled.
		icon_ = CpItemIcon.Duplicate();
		icon_.RectTransform.SetParent(image_var, false);
	}
	#endregion
	#region セットアップ
	/// <summary>
	///	ガチャ表示に使うセットアップ処理.
	/// </summary>
	/// <param name="content">ガチャコンテンツ.</param>
	public void Setup(BoxGachaContent content)
	{
		var type = (EnumDefine.ASSET_CATEGORY)content.acid;

		icon_.SetItemImage(type, content.aid);
	
		//剩余/总数
		icon_.SetFreeText(content.remainNumber.ToString() + "/" +content.num.ToString());

		var equip_info = new CpEquipmentStatusInfo(content.aid, EnumDefine.Element.INVALID);
		
		gclp_cell_s_eq_name_var.text = equip_info.EquipmentData.Name;
	}
	#endregion
}
}

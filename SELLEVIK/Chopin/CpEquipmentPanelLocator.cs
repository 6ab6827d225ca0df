/*
 * Scene component that only stores references set in the Inspector for the equipment screen. These
 * are the anchor RectTransforms for the title and status panel, the selectable weapon entries and
 * the look targets. Each reference is exposed through a read-only property. The component computes
 * nothing itself, and it returns the same list objects, so callers see and share any changes to
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
//-------------------------------------------------------------------------------------------------

/// <summary>
/// 装備画面の各パネルの基準位置を保持し、呼び出し先へ返す事が目的。
/// </summary>
public class CpEquipmentPanelLocator: MonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// クラス内変数定義.

	/// <summary>
    /// シーンタイトルの基準位置のRectTransform.
	/// </summary>
	[SerializeField]
	protected RectTransform transform_status_scene_title_ = null;

	/// <summary>
    /// ステータスパラメータパネルの基準位置のRectTransform.
	/// </summary>
	[SerializeField]
	protected RectTransform transform_status_parameter_panel_ = null;

	/// <summary>
    /// 武器の選択項目リスト.
	/// </summary>
	[SerializeField]
	protected List<CpSelectableOwner> list_selectable_weapons_ = null;

	/// <summary>
	/// Targets used for the look (appearance) display, exposed unchanged through ListLooksTarget.
	/// </summary>
	[SerializeField]
	protected List<RectTransform> list_looks_target_ = null;

	//---------------------------------------------------------------------------------------------
    //　プロパティ宣言.
	//---------------------------------------------------------------------------------------------
	public RectTransform SceneTitleLocator
	{
		get{ return transform_status_scene_title_; }
    }
	
	public RectTransform StatusParameterPanelLocator
	{
		get{ return transform_status_parameter_panel_; }
    }
	
	/// <summary>
	/// Returns the serialized list itself, so changes made by a caller persist on this component.
	/// </summary>
	public List<CpSelectableOwner> ListSelectableWeapons
	{
		get{ return list_selectable_weapons_; }
    }
	
	public List<RectTransform> ListLooksTarget
	{
		get{ return list_looks_target_; }
    }
}

//-------------------------------------------------------------------------------------------------
}

/*
 * Popup listing what a gacha can give, shown in a recycled scroll list. Setup stores the chosen
 * GachaInfo and its lineup response. It decides from the first lineup entry whether the list shows
 * equipment or abilities, and converts every entry into the matching info type. It then creates
 * the scroll list asynchronously with the prefab and callbacks for that mode. Each cell's
 * DataIndex addresses both the converted list and response_.boxGachaList, because both come from
 * the same list in the same order. AssignToScene must run before cells are shown or long-tapped,
 * because those paths call into the assigned scene. Open expects the list-creation callback to
 * have stored scroll_list_.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using System.IO;
using System.Linq;
using UnityEngine.UI;


namespace SELLEVIK.Chopin {
public class CpGachaContentsListPop : CpApplicationPopupUIBase
{
	// スクロールリストの管理
	private CpDynamicScrollRectRecycle	scroll_list_;
	// スクロールのタップを検知するオブジェクト
	[SerializeField]
	private GameObject table_;
	// スクロールRecycle用
	[SerializeField]
	private ScrollRect scroll;
	// 閉じるボタン
	[SerializeField]
	private Button close_btn_var;
	// ポップアップタイトル
	[SerializeField]
	private Text 					title_var;
	// ブロンズ以上はつぶやいてはダメ
	[SerializeField]
	private Text				attention_var;
	//装備品セルのプレハブ
	[SerializeField]
	private GameObject equipment_cell_prefab_;
	//武器箱セルのプレハブ
	[SerializeField]
	private GameObject ability_cell_prefab_;

	// サーバーからのレスポンス
	GachaLineUpResponse response_;

	// 装備リスト
	private List<CpEquipmentStatusInfo> equipments_;
	// 武器リスト
	private List<AbilityInfo> abilities_;

	// 選択したGCのガチャ
	GachaInfo gacha_info_;

	// シーンへの委譲
	private CpSceneBaseFsm assigned_scene_;

	// 装備表示かどうか
	private bool equipment_mode_;
	#region Closeイベント
	/// <summary>
	///	Closeイベント
	/// </summary>
	public event System.Action OnClickCloseEvent = null;
	#endregion 

	/// <summary>
	/// シーン委譲処理
	/// </summary>
	/// <param name="owner">委譲先のシーン.</param>
	public void AssignToScene( CpSceneBaseFsm owner )
	{
		assigned_scene_ = owner;
	}
	/// <summary>
	/// 「※ ブロンズ以上の方はつぶやき(ボタン)ダメ」の表記の表示切替
	/// </summary>
	/// <param name="b">表示想</param>
	public void AttentionVisibility(bool b)
	{
		attention_var.gameObject.SetActive(b);
	}

	/// <summary>
	///	ポップアップ表示時の初期化処理.
	///	装備か箱かをIDで判定している.
	/// </summary>
	/// <param name="gacha_info">選択したガチャ.</param>
	/// <param name="response">ガチャ中身.</param>
	public void Setup(GachaInfo gacha_info, GachaLineUpResponse response)
	{
		gacha_info_ = gacha_info;
		title_var.text	= gacha_info.name;
		// レスポンスを保存
		response_ = response;
		close_btn_var.onClick.RemoveAllListeners();
		close_btn_var.onClick.AddListener(OnClickClose);
        // Only entry 0 decides the mode for the whole list, so boxGachaList must hold at least one
        // entry and a mixed list is drawn entirely in one mode.
        equipment_mode_ = response.boxGachaList[0].acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP;
		//武器と防具のダイナミックリスト構築.
	    if (equipment_mode_)
	    {
	        // Only the list for the current mode is rebuilt; the other keeps its earlier value or
	        // stays null.
	        equipments_ = response.boxGachaList.ConvertAll(e => new CpEquipmentStatusInfo(e.aid, EnumDefine.Element.INVALID));
	    }else{
			abilities_ = response.boxGachaList.ConvertAll(e => new AbilityInfo(e.aid, (EnumDefine.ASSET_CATEGORY)e.acid, 0));
	    }
		// The cell prefab follows the mode, and everything inside the callback runs once the list
		// has been created.
		CpDynamicScrollRectRecycle.Create(table_, equipment_mode_ ? equipment_cell_prefab_ : ability_cell_prefab_, 
		                                  list => {
			scroll_list_ = list;
			// The list stays hidden until Open's completion action scrolls it to the top and shows
			// it.
			scroll_list_.gameObject.SetActive(false);
			//セルが生成されたときに処理
			scroll_list_.SetCellInstantiateCallback(go => {
				// セルの状態遷移.
			    if (equipment_mode_)
			    {
					// New cells get mode-specific setup; equipment cells need none and ability
					// cells get their tap handlers.
					go.TryGetComponent<CpGachaContentsListPopEquipmentCell>(c => OnInstantiateEquipment(c));
			    }else{
			        go.TryGetComponent<AbilityListCell>(c => OnInstantiateAbility(c));
			    }
			});
			//装備/武器でコールバック処理を分ける.
			if (equipment_mode_)
			{
			    // 装備表示する際に行う処理
			    scroll_list_.SetCellShowCallback(OnShowEquipment);
			    // 装備をスクロールで隠す際に行う処理
			    scroll_list_.SetCellHideCallback(OnHideEquipment);
			}else{
			    // 武器表示する際に行う処理
			    scroll_list_.SetCellShowCallback(OnShowAbility);
			    // 武器をスクロールで隠す際に行う処理
			    scroll_list_.SetCellHideCallback(OnHideAbility);
			}
			//ガチャの中身全表示させる.
			scroll_list_.ClearCell();
			// One cell per lineup entry, so a lineup of 12 entries yields DataIndex 0 to 11.
			scroll_list_.AddCell(response.boxGachaList.Count, false, 0.0f);
		}, true);
	}
#region Ability
	/// <summary>
	/// 武器セルの生成時イベント
	/// </summary>
	/// <param name="ability_cell">Ability cell.</param>
	private void OnInstantiateAbility(AbilityListCell ability_cell)
	{
		// A short tap does nothing; only a long tap opens the detail view.
		ability_cell.OnTapCell = c => { /* バッジの時はなにも表示しない.  */ };
		ability_cell.OnLongTapCell = c => {
			// Ignores cells whose index falls outside the ability list.
			if(c.DataIndex >= abilities_.Count) return;
			var info = abilities_[c.DataIndex];
			// Opens the ability detail for this entry in its Sample view, through the scene given
			// to AssignToScene.
			assigned_scene_.ShowAbilityDetail(info.AbilityId, info.AssetCategory, CpAbilityDetailSceneFsm.ViewType.Sample, 1, null);
		};
	}
	/// <summary>
	/// 武器セル表示時のイベント
	/// </summary>
	/// <param name="c">Anonymous parameter c.</param>
	private void OnShowAbility(CpScrollRectRecycleCellBase c)
	{
		// Show callback: fills a recycled ability cell from the converted info and the raw lineup
		// entry at the same index.
		if(c.DataIndex >= abilities_.Count) return;
		var inf = abilities_[c.DataIndex];
		var box_inf = response_.boxGachaList[c.DataIndex];

		int gacha_menu_id = gacha_info_.gacha_menu_id;

		// The assigned scene must implement IGachaScene; its master data supplies the menu list
		// searched next.
		List<GachaMenuInfo> list = ((IGachaScene)this.assigned_scene_).GachaMaster.gachaOpenList.gachaMenuList;
		List<ExperienceInfo> experience_list = null;

		if(list != null){
			foreach(GachaMenuInfo temp_gacha_menu_info in list){
				// The first menu whose id matches the selected gacha's menu id supplies the
				// experience table; if none matches, Exp is left untouched.
				if(temp_gacha_menu_info.gacha_menu_id == gacha_menu_id){
					experience_list = temp_gacha_menu_info.experienceList;
					break;
				}
			}
		}
		
		if(experience_list != null){
			var is_job = EnumDefine.GACHA_EXTRA_FLAG.NORMAL;
			//エクストラ
			if(inf.AbilityData.AbilityKind == (int)EnumDefine.ABILITY_TYPE.EXTRA){
				is_job = EnumDefine.GACHA_EXTRA_FLAG.EXTRA;
			}
			// An entry matches on rarity and on whether the ability is an EXTRA kind. A match
			// writes its experience into the shared AbilityInfo, so the value persists when the
			// cell is shown again.
			var info = experience_list.Find(info => info.rarity_id == inf.AbilityData.RarityId && info.job_limited == (int)is_job);
			if(info != null){
				inf.Exp = info.experience;
			}
		}
		
		c.transform.TryGetComponent<AbilityListCell>(ability =>{
			ability.SetupParamater(inf, false);
			ability.ChangeShowType(AbilityListCell.CELL_TYPE.TYPE_B);
			ability.SetItemImage(inf.AssetCategory, inf.AbilityId);
			ability.gameObject.SetActive(true);
			// Shows the remaining count over the total for this lineup entry, for example 3/10.
			ability.ItemIcon.SetFreeText(box_inf.remainNumber.ToString() + "/" + box_inf.num.ToString());
		});
	}
	/// <summary>
	/// 武器セル非表示時の処理
	/// </summary>
	/// <param name="c">Anonymous parameter c.</param>
	private void OnHideAbility(CpScrollRectRecycleCellBase c)
	{
		
	}
#endregion
	/// <summary>
	/// 装備セルの生成時イベント
	/// </summary>
	/// <param name="equipment_cell">Equipment cell.</param>
	private void OnInstantiateEquipment(CpGachaContentsListPopEquipmentCell equipment_cell)
	{
	}
	/// <summary>
	/// 装備セル表示時のイベント
	/// </summary>
	/// <param name="c">Anonymous parameter c.</param>
	private void OnShowEquipment(CpScrollRectRecycleCellBase c)
	{
		// Equipment cells read the lineup entry directly; the converted equipment list only bounds
		// the index.
		if(c.DataIndex >= equipments_.Count) return;
		var box_inf = response_.boxGachaList[c.DataIndex];

		c.transform.TryGetComponentInChildren<CpGachaContentsListPopEquipmentCell>(equipment => {
			equipment.Setup(box_inf);
		});
	}
	/// <summary>
	/// 装備セル非表示時のイベント
	/// </summary>
	/// <param name="c">Anonymous parameter c.</param>
	private void OnHideEquipment(CpScrollRectRecycleCellBase c)
	{
		// Hiding does nothing beyond the bounds check and an empty component lookup.
		if(c.DataIndex >= equipments_.Count) return;
		c.transform.TryGetComponent<CpGachaContentsListPopEquipmentCell>(equipment => {
		});
	
	}
	/// <summary>
	/// 閉じるボタンタップ時の処理
	/// </summary>
	void OnClickClose()
	{
		if (OnClickCloseEvent != null) 
		{
			OnClickCloseEvent ();
		}
	}

	#region アニメーション周り
	public void Open()
	{
		// The completion action scrolls to the top before showing the list, so every opening
		// starts at the first entry.
		this.Open(() =>{ scroll_list_.MoveToTop();  scroll_list_.gameObject.SetActive(true); });
	}
	public override void CompleteOpenAnimation()
	{
		// Scrolling is enabled only after the open animation finishes, and Close disables it
		// again.
		this.scroll.enabled = true;
		base.CompleteOpenAnimation();
	}
	/// <summary>
	/// 閉じる処理.
	/// </summary>
	public override void Close()
	{
		// Pending sprite loads and coroutines are stopped before the base close runs.
		this.CancelLoadSpriteAll();
		this.scroll.enabled = false;
		this.StopAllCoroutines();
		base.Close();
	}
	#endregion
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
}

/*
 * One gacha menu page entry. Setup loads the page image asynchronously, sets the description,
 * stores the menu data and index, and binds the button. CheckTickets turns the badge on when the
 * player holds enough tickets for a ticket action of any gacha in this menu. For a box gacha, the
 * box must also still have stock or resets left. A tap hides the badge and raises OnTapEvent with
 * this cell. Hight forces a vertical layout pass before reading the height that CpGachaPageList
 * stacks cells by.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
public class CpGachaPageListCell : CpApplicationUIBase
{
#region 変数
	#region ヘッダー
	[Header("■■■■■■■■■■■■")]
	#endregion 
	#region Texture2D

    [Tooltip("TIPS_STRING")]
    [SerializeField]
	Image 	gtl_list_cell_img_var;
	[Tooltip("TIPS_STRING")]
    [SerializeField]
	Text 	gtl_list_cell_tx_var;
	#endregion
	[Tooltip("TIPS_STRING")]
	[SerializeField]
	private Button	button_var;

	[Tooltip("TIPS_STRING")]
	[SerializeField]
	private GameObject badge_listcell_var;
	private GachaMenuInfo data;
	private int page_index;
	public event System.Action<CpGachaPageListCell> OnTapEvent;

	private CpSceneBaseFsm attached_scene_;
	 

#endregion

	void Start()
	{

	}

	public void Setup(GachaMenuInfo page, int index, CpSceneBaseFsm scene)
	{
		this.attached_scene_ = scene;

		LoadSprite(page.image_path,
		    (sps) =>
			{
				// Only the first sprite is used; a null or empty result leaves the current image
				// unchanged.
				if (sps != null && sps.Length > 0 ) 
				{
					this.gtl_list_cell_img_var.sprite = sps[0];
				}
			}
		);
		this.gtl_list_cell_tx_var.text = page.description;

		// 保存
		data = page;
		page_index = index;

		button_var.onClick.RemoveAllListeners();
		button_var.onClick.AddListener(OnClickBtn);
	}

	public void CheckTickets()
	{
		// Needs Setup to have stored the scene and data first, and the scene must implement
		// IGachaScene.
		var tickets = attached_scene_.GetGameMain().UserInfo.ItemContainer.GetItems(EnumDefine.ASSET_CATEGORY.GACHA_TICKET);
		var response = ((IGachaScene)attached_scene_).GachaMaster;
		// Keeps only the gachas of this menu that have at least one ticket action.
		var gachas = response.gachaOpenList.gachaList.FindAll(gacha => gacha.gacha_menu_id == data.gacha_menu_id && gacha.gachaActionList.Find(action => action.acid == (int)EnumDefine.ACTION.USE_TICKET) != null);
		// The badge starts off, so it ends off unless a match returns early below.
		badge_listcell_var.SetActive(false);
		foreach (var gacha in gachas) 
		{
			// チケット順
			foreach (var gacha_action in gacha.gachaActionList.FindAll(action => action.acid == (int)EnumDefine.ACTION.USE_TICKET)) 
			{
				// A ticket matches when its item id equals the action's aid and the player holds
				// at least num of it; 9 tickets fail an action needing 10.
				var ticket = tickets.Find(_ticket => _ticket.ItemId == gacha_action.aid && _ticket.Count >= gacha_action.num);
				if(ticket != null)
				{
					// A gacha without box info needs no stock check, so holding the ticket is
					// enough.
					if(gacha.boxInfo == null)
					{
						badge_listcell_var.SetActive(true);
						return;
					}
					else
					{
						//リセット可能回数か残り数が0より多い
						if(gacha.boxInfo.resetRemainTimes > 0 || gacha.boxInfo.totalRemainNumber > 0){
							badge_listcell_var.SetActive(true);
							return;
						}
					}
				}
			}
		}
	}

	public int PageIndex {
		get {
			return page_index;
		}
	}

	public GachaMenuInfo PageData {
		get {
			return data;
		}
	}
	/// <summary>
	/// ボタンが押されたとき
	/// </summary>
	void OnClickBtn()
	{
		// The badge is hidden without a recheck; the next CheckTickets call recomputes it.
		badge_listcell_var.SetActive(false);
		if (OnTapEvent != null) {
			OnTapEvent(this);
		}
	}

	/// <summary>
	/// 自分の高さを返します.
	/// スクロール計算で使う高さを返す.
	/// </summary>
	public float Hight
	{
		get
		{
			// Recomputing the layout first makes sizeDelta reflect the current description text.
			GetComponent<UnityEngine.UI.VerticalLayoutGroup>().CalculateLayoutInputVertical();
			var height	= GetComponent<RectTransform>().sizeDelta.y;
			return height;
		}
	}

	protected override void OnDestroy()
	{
		button_var.onClick.RemoveAllListeners();
		base.OnDestroy();
	}
}
}

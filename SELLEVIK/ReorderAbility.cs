/*
 * Shows a popup that lets the player reorder a fixed-length list of battle abilities, and persists
 * that order in PlayerPrefs. The static helpers keep the order as a comma-separated string per
 * numbered slot; slot DefaultClosetNumber holds the current order, and the other slots are copied
 * into it or out of it. Create builds the popup and wires its buttons, then Setup loads the order,
 * builds the scroll list and requests the player's abilities. Each row maps through order_ to an
 * ability. Taps collect rows in tap order, and Reorder moves those rows to the front before
 * saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{
		public class ReorderAbility : MonoBehaviour
		{
			public const int DefaultClosetNumber = 99;
			private const string CAOrderKey = "CAOrder";

			/// <summary>
			/// Maps display row to an index into current_ability_list_; its length is ABILITY_MAX.
			/// </summary>
			private int[] order_;
			/// <summary>
			/// Cells the player has tapped, in tap order; position plus one is the number each cell
			/// shows.
			/// </summary>
			private List<ReorderAbilityCell> reorder_ = new List<ReorderAbilityCell>();
			private CpDynamicScrollRectRecycle scroll_list_;
			/// <summary>
			/// Abilities in the order the server returned them; it can be shorter than ABILITY_MAX.
			/// </summary>
			private List<AbilityDataPair> current_ability_list_ = new List<AbilityDataPair>();
			private CpSceneBaseWithTitlePanelFsm attached_scene_;

			struct AbilityDataPair
			{
				public AbilityTable.AbilityData ability_;
				public AbilityStatusTable.AbilityStatusData ability_status_;
			}

			public static void DeleteClosetPrefs(int closet_number)
			{
				// Keys are "CAOrder" plus the slot number, so slot 99 uses "CAOrder99".
				var key = CAOrderKey + closet_number.ToString();
				PlayerPrefs.DeleteKey(key);
				PlayerPrefs.Save();
			}

			public static void ResetCurrentPrefs()
			{
				DeleteClosetPrefs(DefaultClosetNumber);
				// The reload result is discarded, so the slot is only cleared here.
				LoadCurrentPrefs();
			}

			public static int[] LoadCurrentPrefs()
			{
				return LoadPrefs(DefaultClosetNumber);
			}

			/// <summary>
			/// Copies the order stored in a numbered slot into the current slot.
			/// </summary>
			public static void LoadClosetPrefs(int closet_number)
			{
				var order = LoadPrefs(closet_number);
				SavePrefs(ReorderAbility.DefaultClosetNumber, order);
			}

			/// <summary>
			/// Returns the identity order when nothing is stored or the stored count differs from
			/// ABILITY_MAX. For example, with ABILITY_MAX 4 and a stored "2,0,1", the split gives
			/// three entries, so the result is [0,1,2,3]. int.Parse throws on any entry that isn't
			/// an integer.
			/// </summary>
			public static int[] LoadPrefs(int closet_number)
			{
				var key = CAOrderKey + closet_number.ToString();
				var ABILITY_MAX = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ABILITY_98);
				var lotterly_order = PlayerPrefs.GetString(key, string.Empty);
				Func<int, int[]> create_order_array = (int length) => {
					var order = new int[ABILITY_MAX];
					for(int i = 0; i < ABILITY_MAX; i++) {
						order[i] = i;
					}
					return order;
				};
				if(lotterly_order.Length <= 0) {
					lotterly_order = string.Join(",", Array.ConvertAll(create_order_array(ABILITY_MAX), (int n) => { return n.ToString(); }));
				}
				var order = Array.ConvertAll(lotterly_order.Split(new char[]{ ',' }), (string s) => { return int.Parse(s); });
				if(order.Length != ABILITY_MAX) {
					order = create_order_array(ABILITY_MAX);
				}
				return order;
			}

			/// <summary>
			/// Copies the current order into a numbered slot, the reverse of LoadClosetPrefs.
			/// </summary>
			public static void SaveClosetPrefs(int closet_number)
			{
				var order = LoadPrefs(DefaultClosetNumber);
				SavePrefs(closet_number, order);
			}
			
			public static void SavePrefs(int closet_number, int[] order)
			{
				var key = CAOrderKey + closet_number.ToString();
				var lotterly_order = string.Join(",", Array.ConvertAll(order, (int n) => { return n.ToString(); }));
				PlayerPrefs.SetString(key, lotterly_order);
				PlayerPrefs.Save();
			}
			
			/// <summary>
			/// Wraps the predecessor's back-key action. The first press restores the previous
			/// action and then calls Close.
			/// </summary>
			public void TransferBackKeyAction(CpBackKeyAction predecessor)
			{
				System.Action saved_action = predecessor.GetCurrentAction();
				predecessor.SetBackKeyAction(() =>
				                             {
					predecessor.SetBackKeyAction(saved_action);
					Close();
				});
			}

			public void Close ()
			{
			}

			/// <summary>
			/// The popup's GameObject also carries this component, so that object's lifetime bounds
			/// the reorderer.
			/// </summary>
			public static void Create(CpSceneBaseWithTitlePanelFsm parent)
			{
				var basic_scroll_rect_prefab = Resources.Load("UI/Common/BasicScrollRect") as GameObject;
				var popup_go = GameObject.Instantiate(basic_scroll_rect_prefab);
				parent.AddForeGroundCanvas(popup_go);
				var popup = popup_go.GetComponent<CpApplicationPopupUIBase>();

				var reorderer = popup_go.AddComponent<ReorderAbility>();
				reorderer.attached_scene_ = parent;

				var title_text = popup.transform.Find("contents/title/txt").GetComponent<Text>();
				title_text.text = "アビリティ並び替え";
				
				var positive_button = popup.transform.Find("contents/btn_area/btn_positive").GetComponent<Button>();
				positive_button.GetComponentInChildren<Text>().text = "並べ替え";
				positive_button.onClick.RemoveAllListeners();
				positive_button.onClick.AddListener(() => {
					reorderer.Reorder();
				});
				
				{
					var btn = popup.transform.Find("contents/btn_area/btn_negative").GetComponent<Button>();
					btn.GetComponentInChildren<Text>().text = "閉じる";
					// The scene's back-key action is captured before it is replaced. The close
					// button and the back key then share close_action, and both paths restore it.
					System.Action saved_action = parent.BackKeyAction.GetCurrentAction();
					System.Action close_action = () => {
						parent.BackKeyAction.SetBackKeyAction(saved_action);
						btn.onClick.RemoveAllListeners();
						popup.Close();
						parent.PlaySE(CpSoundEnum.kCancelSoundId);
					};
					parent.BackKeyAction.SetBackKeyAction(close_action);
					btn.onClick.RemoveAllListeners();
					btn.onClick.AddListener(() => {
						close_action();
					});
				}
				
				var multi_button = popup.transform.Find("contents/btn_multipurpose").GetComponent<Button>();
				multi_button.GetComponentInChildren<Text>().text = "リセット";
				multi_button.onClick.RemoveAllListeners();
				multi_button.onClick.AddListener(() => {
					reorderer.Initialize();
				});
				
				// Setup runs before Open; the rows fill in later, once the request answers.
				reorderer.Setup();
				popup.Open();
				popup_go.AddComponent<AutoDestroyer>();
				parent.PlaySE(CpSoundEnum.kOkSoundId);
			}

			private void Setup()
			{
				// The order is loaded before the list exists, so CellShow can index it as soon as
				// cells appear.
				order_ = LoadPrefs(DefaultClosetNumber);

				var scroll_list_root = transform.Find("contents/tableview_root").gameObject;
				CpDynamicScrollRectRecycle.Create(scroll_list_root, "UI/Common/EvolutionAbilityLotterylistCell", (list) => {
					scroll_list_ = list;
					scroll_list_.SetCellInstantiateCallback(CellInstantiate);
					scroll_list_.SetCellShowCallback(CellShow);

					// The callbacks are registered before the request, so the cells added on
					// success are built and shown through them.
					RequestBattleStatus();
				});
			}

			private void RequestBattleStatus()
			{
				attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<GetUserStatusOnBattleRequest, GetUserStatusOnBattleResponse>.DoRequest((request) => {
				}, (response) => {
					attached_scene_.GetCommonLoading().Hide();
					// A result of 0 fills the list and adds ABILITY_MAX rows whatever the ability
					// count. Any other result destroys the popup.
					if(response.result == 0) {
						response.command_ability.ForEach(delegate(BattleCommandAbility bca) {
	                        AbilityDataPair infoPair;
	                        infoPair = new AbilityDataPair();
							infoPair.ability_ = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(bca.ability_status_id);
							infoPair.ability_status_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(bca.ability_status_id);
							current_ability_list_.Add(infoPair);
						});
						var ABILITY_MAX = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ABILITY_98);
						scroll_list_.AddCell(ABILITY_MAX, true);
					} else {
						UnityEngine.Object.Destroy(gameObject);
					}
				}, true);
			}

			/// <summary>
			/// Runs once per cell instance. It adds the cell component and hooks up the tap and the
			/// long tap, which is registered with 0.5f.
			/// </summary>
			private void CellInstantiate(GameObject go)
			{
				var cell_base = go.AddComponent<ReorderAbilityCell>();
				var button = go.GetComponentInChildren<Button>();
				button.enabled = true;
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(() => {
					CellTap(cell_base);
				});
					
				var evolution_ability_lotterylistTableViewCell = go.GetComponent<CpEvolutionAbilityLotterylistTableViewCell>();
				evolution_ability_lotterylistTableViewCell.Clear();
								
				cell_base.logntap_handler_ = button.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
				cell_base.logntap_handler_.SetUp((longtapped_go) => {
					CellLongTap(cell_base);
				}, 0.5f, false);
			}

			/// <summary>
			/// Row labels come from the row number; for example, row 0 asks for sprite
			/// "tximg_bc_num1". A row whose mapped index is past the fetched abilities is cleared
			/// and its level hidden.
			/// </summary>
			private void CellShow(CpScrollRectRecycleCellBase cell_base)
			{
				var reorder_cell = cell_base as ReorderAbilityCell;
				reorder_cell.SetIndexSprite(attached_scene_.GetSpriteManager().GetSprite("tximg_bc_num" + (cell_base.DataIndex + 1)));
				var evolution_ability_lotterylistTableViewCell = cell_base.GetComponent<CpEvolutionAbilityLotterylistTableViewCell>();
				var index = order_[cell_base.DataIndex];
				if(current_ability_list_.Count > index) {
					var data = current_ability_list_[index];
					evolution_ability_lotterylistTableViewCell.Setup(data.ability_, data.ability_status_, attached_scene_.GetSpriteManager());
					reorder_cell.LvVisibility(true);
				} else {
					evolution_ability_lotterylistTableViewCell.Clear();
					reorder_cell.LvVisibility(false);
				}
			}

			private void CellTap(CpScrollRectRecycleCellBase cell_base)
			{
				attached_scene_.PlaySE(CpSoundEnum.kOkSoundId);
				var cell = cell_base as ReorderAbilityCell;
				// Cells are matched by DataIndex. A second tap deselects the cell and renumbers
				// the remaining cells from 1: if A, B and C show 1, 2 and 3, tapping B leaves A at
				// 1 and C at 2.
				if(reorder_.Find(e => e.DataIndex == cell.DataIndex)) {
					cell.Deselect();
					reorder_.Remove(cell);

					var i = 1;
					reorder_.ForEach((e) => {
						e.Select(i);
						i++;
					});

				} else {
					reorder_.Add(cell);
					cell.Select(reorder_.Count);
				}
			}

			private class ReorderAbilityCell : CpScrollRectRecycleCellBase
			{
				private GameObject selected_;
				private Text selected_num_;
				private GameObject lv_;
				private GameObject ealp_list_cell_abi_icon_bg_var_;
				private Image bc_typeB1_1_num_var_;
				public CpApplicationUIBase.LongTapHandler logntap_handler_;

				/// <summary>
				/// Caches child objects by path, so the cell prefab must contain these names.
				/// </summary>
				private void Awake()
				{
					selected_ = transform.Find("selected").gameObject;
					selected_num_ = transform.Find("selected/num/txt").gameObject.GetComponent<Text>();
					lv_ = transform.Find("ealp_list_cell_abi_txt_1").gameObject;
					ealp_list_cell_abi_icon_bg_var_ = transform.Find("ealp_list_cell_abi_icon_bg_var").gameObject;
					bc_typeB1_1_num_var_ = transform.Find("ealp_list_cell_abi_icon_bg_var/bc_typeB1_1_num_var").gameObject.GetComponent<Image>();
				}

				public void Select(int n)
				{
					selected_.SetActive(true);
					selected_num_.text = n.ToString();
				}

				public void Deselect()
				{
					selected_.SetActive(false);
				}

				public void LvVisibility(bool b)
				{
					lv_.SetActive(b);
				}

				public void SetIndexSprite(Sprite s)
				{
					ealp_list_cell_abi_icon_bg_var_.SetActive(true);
					bc_typeB1_1_num_var_.overrideSprite = s;
				}
			}

			/// <summary>
			/// Empty rows do nothing; other rows open the detail for the ability shown there.
			/// </summary>
			private void CellLongTap(CpScrollRectRecycleCellBase cell_base)
			{
				var index = order_[cell_base.DataIndex];
				if(current_ability_list_.Count > index) {
					var data = current_ability_list_[index];
					attached_scene_.ShowAbilityDetail(data.ability_status_.AbilityId, data.ability_status_.AssetCategory, null, false);
				}
			}

			/// <summary>
			/// Restores the identity order, saves it, and drops the selection.
			/// </summary>
			public void Initialize()
			{
				attached_scene_.PlaySE(CpSoundEnum.kOkSoundId);
				
				for(int i = 0; i < order_.Length; i++) {
					order_[i] = i;
				}
				SavePrefs(ReorderAbility.DefaultClosetNumber, order_);
				Clear();
			}

			public void Clear()
			{
				attached_scene_.PlaySE(CpSoundEnum.kOkSoundId);
				reorder_.ForEach(e => e.Deselect());
				reorder_.Clear();
				// scroll_list_ is assigned only in Setup's async callback, so it may still be null
				// here.
				if(scroll_list_) {
					scroll_list_.RepaintAllCell();
				}
			}

			/// <summary>
			/// Selected rows take the front slots in tap order, and the rest keep their relative
			/// order. For example, with order_ [0,1,2,3] and taps on rows 2 then 0, the result is
			/// [2,0,1,3]. Reading comes from the clone because order_ is overwritten during the
			/// loop.
			/// </summary>
			public void Reorder()
			{
				attached_scene_.PlaySE(CpSoundEnum.kOkSoundId);
				var checklist = (int[])order_.Clone();
				for(int i = 0; i < order_.Length; i++) {
					if(reorder_.Count > i) {
						order_[i] = checklist[reorder_[i].DataIndex];
						// Marking a value -1 keeps it from being placed twice.
						checklist[reorder_[i].DataIndex] = -1;
					} else {
						// Picks the first value not yet placed.
						var index = Array.FindIndex(checklist, (n) => n >= 0);
						order_[i] = checklist[index];
						checklist[index] = -1;
					}
				}
				SavePrefs(ReorderAbility.DefaultClosetNumber, order_);
				Clear();
			}
		}
	}
}

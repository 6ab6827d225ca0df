/*
 * Resolves a thumbnail for an item given a numeric type code. Some codes put one of the built-in
 * sprites in internal_icons_ straight onto the given GameObject's Image and return an empty
 * string. Others look the id up in master-data tables and return the row's thumbnail path for the
 * caller to load. Equipment and material rows found along the way come back through the out
 * parameters. The CpGameMain reference is found by scene search the first time it is needed and
 * then kept in game_main_.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// アイテムサムネイルURI作成
	/// </summary>
	public class CpMakeItemThumbnailURI : MonoBehaviour
	{
		/// <summary>
		/// サムネイルタイプ
		/// </summary>
		public enum ThumbnailType
		{
			GIL = 0,
			CRYSTAL,
			EQUIPMENT_SLOT,
			TREASURE_BL,
			TREASURE_SL,
			TREASURE_G,
			MATERIA
		}

		/// <summary>
		/// ゲームメイン
		/// </summary>
		private CpGameMain game_main_;

		/// <summary>
		/// ゲーム内アイコン
		/// </summary>
		[SerializeField]
		private List<Sprite> internal_icons_;

		/// <summary>
		/// URIの作成
		/// </summary>
		/// <returns>The UR.</returns>
		public string FindURI(int type, int id, GameObject gobj, out EquipmentTable.EquipmentData equipment, out MaterialTable.MaterialData material, int rarity = 0)
		{
			if (game_main_ == null)
			{
				game_main_ = FindObjectOfType<CpGameMain>();
			}
			// Both outs are cleared first, so codes that set neither of them still return null for
			// both, as C# requires every out to be assigned.
			equipment = null;
			material = null;

			string ret_val = string.Empty;

			// Codes 1, 2, 5 and 6 assign a sprite and return empty. Codes 3, 4, 7, 12, 13, 14 and
			// 15 return a path. Code 8 and any unlisted code return empty and set nothing.
			switch (type)
			{
				case 1:
					{
						gobj.GetComponent<Image>().sprite = internal_icons_[0];
					}
					break;
				case 2:
					{
						gobj.GetComponent<Image>().sprite = internal_icons_[1];
					}
					break;
				case 3:
					{
						ret_val = FindEquipURI(id, out equipment);
					}
					break;
				case 4:
					{
						ret_val = FindMateriaURI(id, out material);
					}
					break;
				case 5:
					{
						// The index is 3 plus rarity minus 1, so a treasure box of rarity 1 picks
						// internal_icons_[3] and rarity 2 picks [4].
						gobj.GetComponent<Image>().sprite = internal_icons_[3 + (FindTreasureBox(id) - 1)];
					}
					break;
				case 6:
					{ // ドロップ装備.
						// The index is 4 plus rarity, so the default rarity 0 picks
						// internal_icons_[4] and rarity 2 picks [6].
						gobj.GetComponent<Image>().sprite = internal_icons_[4 + rarity];
					}
					break;
				case 7:
					{
						ret_val = FindJobURI(id, false);
					}
					break;
				case 8:
					break;
				
				case 12:
                    ItemExchangeMaterialTable.ItemExchangeMaterialData itemData = ItemExchangeMaterialTablePeer.GetByPk(id);
                    // A missing exchange-material row leaves the empty string as the result.
                    if (itemData != null)
                    {
                        ret_val = itemData.ThumbPath;
                    }
					break;

				case 14:
					RecoveryMedicineTable.RecoveryMedicineData medicine_data = RecoveryMedicineTablePeer.GetDataByPrimarykey(id);
					ret_val = medicine_data.ThumbPath;
					break;
				case 15:
					ret_val = "icon_jobexp2";
					break;
				case 13:
					// 期間限定アイテム対応
					GachaTicketTable.GachaTicketData ticketTable = GachaTicketTablePeer.GetByPk(id);
					ret_val = ticketTable.ThumbPath;
					break;
			}

			return ret_val;
		}


		/// <summary>
		/// 宝箱IDから変換
		/// </summary>
		/// <returns>The URI.</returns>
		/// <param name="item_id">Item identifier.</param>
		public int FindTreasureBox(int item_id)
		{
			// Returns the Rarity of the treasure box row; FindURI turns it into a sprite index.
			return TreasureboxTablePeer.GetByPrimaryKey(item_id).Rarity;
		}


		/// <summary>
		/// Finds the materia URI.
		/// </summary>
		/// <returns>The materia URI.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="material">Material.</param>
		public string FindMateriaURI(int id, out MaterialTable.MaterialData material)
		{
			material = MaterialTablePeer.GetByPk(id);
			// A missing material gives the empty string, with material left null.
			return (material != null) ? material.ThumbPath : string.Empty;
		}

		/// <summary>
		/// URIの作成
		/// </summary>
		/// <returns>The equipurI.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="equipment">Equipment.</param>
		public string FindEquipURI(int id, out EquipmentTable.EquipmentData equipment)
		{
			string ret_val = string.Empty;

			if (game_main_ == null)
			{
				game_main_ = FindObjectOfType<CpGameMain>();
			}
			// 対象装備を検索する
			var ret = from x in EquipmentTablePeer.GetTable().GetAllData where x.EquipmentId == id
					  where x.DeleteFlg == 0 select x;

			equipment = null;

			// Rows are filtered by EquipmentId and DeleteFlg 0. When none remain, the result is
			// the empty path with equipment still null.
			if (ret.Count() == 0) {
				return ret_val;
			}

			// The LINQ query is lazy, so Count and each First call enumerate the table again; both
			// First calls read the same first matching row.
			ret_val = ret.First<EquipmentTable.EquipmentData>().ThumbPath;
			equipment = ret.First<EquipmentTable.EquipmentData>();

			return ret_val;
		}

		/// <summary>
		/// ジョブアイコン
		/// </summary>
		/// <returns>The job URI.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="small">小さいアイコンを使うか</param>
		public string FindJobURI(int id, bool small = false)
		{
			string ret_val = string.Empty;

			if (game_main_ == null)
			{
				game_main_ = FindObjectOfType<CpGameMain>();
			}
			// 対象ジョブを検索する
			var ret = from x in game_main_.MasterData.JobTable.GetAllData where x.JobId == id
					  where x.DeleteFlg == 0 select x;

			if (ret.Count() == 0)
			{
				return ret_val;
			}

			// When small is true, ThumbSmallPath is used instead of ThumbPath; FindURI's code 7
			// passes false.
			if (!small)
			{
				ret_val = ret.First<JobTable.JobData>().ThumbPath;
			}
			else
			{
				ret_val = ret.First<JobTable.JobData>().ThumbSmallPath;
			}

			return ret_val;
		}
	}
}

/*
 * Converts one server present record into display data for a list cell. It looks up the item name
 * and element and computes the whole days left until the receive limit.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class PresentInfo
	{
		public PresentInfo(PresentBoxData present_box_data, long current_time)
		{
			PresentBoxId = present_box_data.user_present_box_id;
			Title = present_box_data.message;
			AssetCategory = (EnumDefine.ASSET_CATEGORY)present_box_data.acid;
			AssetId = present_box_data.aid;
			ItemCount = present_box_data.num;
			ReceiveLimitTime = present_box_data.receive_limit_date_time;
			AssetName = CpItemIcon.GetItemName(AssetCategory, AssetId);
			CurrentTime = current_time;
			// 残り日数は有効期限まで１日以上空いている場合のみ
			if(CurrentTime <= ReceiveLimitTime)
			{
				// Both times are Unix seconds, so this is the gap in whole days, truncated: a gap
				// of 100000 seconds gives 1 and a gap of 80000 gives 0. Once the limit has passed,
				// this branch is skipped and AtDay stays 0.
				AtDay = (CpGlobalTime.kUnixEpoch.AddSeconds(ReceiveLimitTime) - CpGlobalTime.kUnixEpoch.AddSeconds(CurrentTime)).Days;
			}

			if(AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP)
			{
				// 装備は属性あり
				Element = (EnumDefine.Element)present_box_data.equipment.el;
			}
			else if(AssetCategory == EnumDefine.ASSET_CATEGORY.MATERIA)
			{
				// Materials take their element from the material table by asset id. Every category
				// other than equipment and materials gets INVALID.
				Element = (EnumDefine.Element)MaterialTablePeer.GetByPk(AssetId).ElementId;
			}
			else
			{
				Element = EnumDefine.Element.INVALID;
			}
		}

		public int		PresentBoxId			{ get; private set; }
		public string	Title					{ get; private set; }
		public EnumDefine.ASSET_CATEGORY AssetCategory		{ get; private set; }
		public int		AssetId					{ get; private set; }
		public EnumDefine.Element	Element		{ get; private set; }
		public string	AssetName				{ get; private set; }
		public long		ItemCount				{ get; private set; }
		public long		ReceiveLimitTime		{ get; private set; }
		public long		CurrentTime				{ get; private set; }
		public int		AtDay					{ get; private set; }
	}
}

/*
 * Describes one closet detail block: a title, a list of equipment entries, and the height the
 * block needs in the table, computed from its row count. Each CpClosetDetailEquipmentInfo carries
 * what an icon slot shows.
 */
using System.Collections.Generic;
using UnityEngine;

using static SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
public class CpClosetDetailViewCellBlockParam
{
	public class CpClosetDetailEquipmentInfo
	{
		private Sprite      sprite_bg_;

		/// <summary>
		/// Leaves every value at its default, including a null background and thumbnail path.
		/// </summary>
		public CpClosetDetailEquipmentInfo()
		{
		}
		public CpClosetDetailEquipmentInfo(ulong user_equipment_id, Sprite spr_bg, ASSET_CATEGORY asset_category, string path, CpItemIcon.EQUIP_TYPE type, Element element, Sprite spr_lock)
		{
			UserEquipmentId     = user_equipment_id;
			AssetCategory       = asset_category;
			SpriteLock          = spr_lock;
			ThumbnailPath       = path;
			Element				= element;
			sprite_bg_          = spr_bg;
			EquipType			= type;
		}

		public ulong            UserEquipmentId { get; set; }

		public Sprite           SpriteBG { get { return sprite_bg_; } set { sprite_bg_ = value; } }
		public Sprite           SpriteLock { get; set; }
		public ASSET_CATEGORY   AssetCategory { get; set; }
		public string           ThumbnailPath { get; set; }
		public Element		    Element { get; set; }
		public CpItemIcon.EQUIP_TYPE EquipType { get; set; }
	}

	protected float         icon_height_bias_;
	public float            IconHeightBias { get { return icon_height_bias_; } set { icon_height_bias_ = value; } }

	protected string                            block_title_ = string.Empty;
	public string                               BlockTitle { get{ return block_title_; } }

	protected List<CpClosetDetailEquipmentInfo> list_;
	public List<CpClosetDetailEquipmentInfo>    EquipmentList { get{ return list_; } }

	private static readonly float kTitleHeight = 56.0f;
	private static readonly float kIconHeight = 112.0f;

	private static readonly int kNumberOfIconsInLine = 5;

	public CpClosetDetailViewCellBlockParam()
	{
		list_       = new List<CpClosetDetailEquipmentInfo>();
	}

	/// <summary>
	/// Title plus one row per five items: 7 items with zero bias give 2 rows, so 56 + 112 * 2 =
	/// 280.
	/// </summary>
	public float GetNeedHeight()
	{
		return kTitleHeight + (kIconHeight + icon_height_bias_) * GetIconLineCount();
	}

	protected int GetIconLineCount()
	{
		// A null list counts as zero rows, giving just the title height.
		if (null == list_)
		{
			return 0;
		}
		// Ceiling division, so 5 items give 1 row and 6 give 2.
		return (list_.Count + kNumberOfIconsInLine - 1) / kNumberOfIconsInLine;
	}
	
	public void SetBlockTitle(string title)
	{
		block_title_ = title;
	}

}
}

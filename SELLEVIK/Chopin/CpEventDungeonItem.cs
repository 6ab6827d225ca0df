/*
 * Fills one dungeon list row from a WorldDungeonData: its name and id, a clear or new badge, and
 * either an ADV icon or an attribute icon whose sprite is chosen from the element value. A tap on
 * the row is passed to the Action set through OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Cp event dungeon item.
	/// </summary>
	public class CpEventDungeonItem : CpUIChangeSprite, ICpSpriteManagerListener
	{
		[SerializeField]
		[Tooltip("本文")]
		private Text			qe3004_list_txt_var;
		
		[SerializeField]
		[Tooltip("イベント")]
		private GameObject		qe3004_list_tx2;
		
		[SerializeField]
		[Tooltip("イベント時間")]
		private Text			qe3004_list_tx2_1_var;
		
		[SerializeField]
		[Tooltip("イベント内容")]
		private Text			qe3004_list_tx2_2_var;

		[SerializeField]
		[Tooltip("クリアアイコン")]
		private GameObject 		qe3004_list_icon_clear_var;
		
		[SerializeField]
		[Tooltip("ニューアイコン")]
		private GameObject 		qe3004_list_icon_new_var;

		[Tooltip("ADVアイコン")]
		[SerializeField]
		private GameObject 		qe3004_list_icon_adv_var;

		[SerializeField]
		[Tooltip("属性アイコン")]
		private GameObject 		qe3004_list_icon_att_var;

		private Action          on_click_;
		
		private int 			id_ = -1;
		
		public Action OnClick { set { on_click_   = value; } }
		
		public int ID { get { return id_; } }

		public void SetUp(WorldDungeonTable.WorldDungeonData data, bool clear)
		{
			qe3004_list_txt_var.text = data.WorldDungeonName;
			// ID stays -1 until SetUp has run.
			id_ = data.WorldDungeonId;
			//貝タイプのクエストのみADVアイコンをつける
			qe3004_list_icon_adv_var.gameObject.SetActive( data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV );
			// The two icons are exclusive by type, yet the attribute sprite below is still
			// requested when this icon is hidden.
			qe3004_list_icon_att_var.gameObject.SetActive( data.Type != (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV );

			
			// The clear and new badges are exclusive; exactly one is shown.
			if (clear) {
				qe3004_list_icon_clear_var.SetActive(true);
				qe3004_list_icon_new_var.SetActive(false);
			}else {
				qe3004_list_icon_clear_var.SetActive(false);
				qe3004_list_icon_new_var.SetActive(true);
			}

			// 属性
			int attribute = (data.Element >= 0 && data.Element <= 7) ? data.Element : 1;
			
			// Element outside 0 to 7 falls back to 1: Element 9 loads "attribute1", while Element
			// 3 loads "attribute3".
			InternalSpriteLoadRequest(qe3004_list_icon_att_var.gameObject, string.Format("attribute{0}",attribute));

		}

		public void OnClickBtn()
		{
			// With no handler set, a tap does nothing.
			if(on_click_ != null) {
				on_click_();
			}
		}
	}
}

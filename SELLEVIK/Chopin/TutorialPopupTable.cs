/*
 * Master table of tutorial popups. Each row holds an id, an icon, a title, an image path, a
 * description, an event flag search key, a value and a delete flag. The table keeps the rows in a
 * serialized list that AddData appends to and GetAllData hands out.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class TutorialPopupTable : CpMasterTable {
		[Serializable]
		public class TutorialPopupData {
			/// <summary>
			/// Each column carries a CpSerializeField ordinal, from 0 to 7 in declaration order.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int tutorial_popup_id_ = 0;
			[CpSerializeField(1, "1")]
			public string icon_sprite_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string tutorial_popup_title_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string tutorial_popup_img_path_ = string.Empty;
			[CpSerializeField(4, "4")]
			public string tutorial_popup_description_ = string.Empty;
			[CpSerializeField(5, "5")]
			public string event_flag_search_key_ = string.Empty;
			[CpSerializeField(6, "6")]
			public int tutorial_popup_value_ = 0;
			[CpSerializeField(7, "7")]
			public int delete_flg_ = 0;

			public int TutorialPopupId { get { return tutorial_popup_id_; } }
			public string IconSpriteName { get { return icon_sprite_name_; } }
			public string TutorialPopupTitle { get { return tutorial_popup_title_; } }
			public string TutorialPopupImgPath { get { return tutorial_popup_img_path_; } }
			public string TutorialPopupDescription { get { return tutorial_popup_description_; } }
			public string EventFlagSearchKey { get { return event_flag_search_key_; } }
			public int TutorialPopupValue { get { return tutorial_popup_value_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			/// <summary>
			/// Returns the same field as EventFlagSearchKey.
			/// </summary>
			public string SearchKey { get { return event_flag_search_key_; } }
		}

		[SerializeField]
		protected List<TutorialPopupData> data_list;

		public TutorialPopupTable() : base() {
			data_list = new List<TutorialPopupData>();
		}

		public virtual string GetMasterTableName() {
			return "tutorial_popup_m";
		}

		/// <summary>
		/// Returns the live list, so any change a caller makes to it changes the table.
		/// </summary>
		public List<TutorialPopupData> GetAllData {
			get { return data_list; }
		}

		public void AddData(TutorialPopupData item) {
			data_list.Add(item);
		}
	}
}

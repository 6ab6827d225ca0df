/*
 * Scroll-list cell that shows one recovery medicine: its name, recovery amount, description, icon
 * and how many the user owns. Awake binds the child UI components, and the owning list attaches a
 * click handler through SetOnClick. Show fills the labels from the CpQuestRecoveryMedicineInfo it
 * keeps in info_.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpQuestRecoveryMedicineSelectCell : CpScrollRectRecycleCellBase
	{
		public CpQuestRecoveryMedicineInfo info_;

		private readonly Components components_ = new Components();

		private class Components : ITransformToClassBinder
		{
			public Text item_name;							// アイテム名
			public Text item_recovery_point;				// 回復値
			public Text item_discription;					// 説明
			public CpItemIcon item_icon;					// アイコン
			public Text user_item_num;						// ユーザーの所持数
		}

		void Awake ()
		{
			components_.Bind (transform);
		}
		
		/// <summary>
		/// Only enables or disables a Button that already exists; does nothing when the cell has
		/// none.
		/// </summary>
		public void SetActiveButton(bool is_active)
		{
			var button = gameObject.GetComponent<Button>();

			if (button) {
				button.enabled = is_active;
			}
		}


		/// <summary>
		/// Adds a Button when the cell lacks one; the listener passes this cell, so the caller can
		/// read its DataIndex.
		/// </summary>
		public void SetOnClick(System.Action<CpScrollRectRecycleCellBase> action)
		{
			var button = gameObject.GetComponent<Button>();

			if (button == null)
			{
				button = gameObject.AddComponent<Button>();
			}

			if (button != null)
			{
				button.onClick.AddListener(()=>
				{
					action(this);
				});
			}
		}

		public void Show (CpQuestRecoveryMedicineInfo info)
		{
			info_ = info;

			components_.item_name.text = info_.RecoveryMedicineData.Name;
			// The recovery amount is the only argument inserted into the COMMON_23028 text
			// template.
			components_.item_recovery_point.text = string.Format (TextTablePeer.GetText (TextTablePeer.KEY.COMMON_23028), info_.RecoveryMedicineData.RecoveryNumber);
			components_.item_discription.text = info_.RecoveryMedicineData.Description;
			components_.item_icon.SetItemImage (EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE, info_.RecoveryMedicineData.ThumbPath);
			components_.user_item_num.text = info.ItemStatusInfo.Count.ToString ();
		}
	}
}

/*
 * Lets the player choose a sort key and a category filter for the party list. Setup stores the two
 * callbacks and mirrors an existing PartySortAndFilterInfo onto two toggle groups. OnConfirm reads
 * the toggles back into a new info and passes it to the confirm callback. The close button only
 * calls the close callback.
 */
namespace SELLEVIK.Chopin {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartySortAndFilterPopup : CpApplicationPopupUIBase {
		private Components				components_;
		private Action<PartySortAndFilterInfo> confirm_callback_;
		private Action					close_callback_;

		private void Awake() {
			components_ = new Components();
			components_.Bind( this.transform );
		
			components_.btn_yes.onClick.RemoveAllListeners();
			components_.btn_yes.onClick.AddListener( OnConfirm );

			components_.btn_close.onClick.RemoveAllListeners();
			components_.btn_close.onClick.AddListener( OnClose );
		}

		public void Setup(PartySortAndFilterInfo init_info, Action<PartySortAndFilterInfo> confirm_callback, Action close_callback) {
			confirm_callback_ = confirm_callback;
			close_callback_ = close_callback;
			components_.Toggle_1_1.isOn = false;
			components_.Toggle_1_2.isOn = false;
			// Both sort toggles are cleared first, so exactly one is on for either known sort key.
			if (init_info.sort_type_ == PartySortAndFilterInfo.Sort_Type.CREATE_DATE)
			{
				components_.Toggle_1_1.isOn = true;
			}
			else if(init_info.sort_type_ == PartySortAndFilterInfo.Sort_Type.MEMBER_COUNT)
			{
				components_.Toggle_1_2.isOn = true;
			}

			components_.Toggle_2_1.isOn = false;
			components_.Toggle_2_2.isOn = false;
			components_.Toggle_2_3.isOn = false;

			// The category NONE turns none of the three category toggles on.
			if (init_info.category_ == PartyDefine.Category.EVENT)
			{
				components_.Toggle_2_1.isOn = true;
			}
			else if (init_info.category_ == PartyDefine.Category.BOSS)
			{
				components_.Toggle_2_2.isOn = true;
			}
			else if (init_info.category_ == PartyDefine.Category.ETC)
			{
				components_.Toggle_2_3.isOn = true;
			}
		}

		private void OnConfirm()
		{
			if (confirm_callback_ != null)
			{
				// A fresh info starts at CREATE_DATE, DESC and NONE, so no sort toggle on means
				// CREATE_DATE and no category toggle on means no filter.
				PartySortAndFilterInfo info = new PartySortAndFilterInfo();
				if (components_.Toggle_1_1.isOn)
				{
					info.sort_type_ = PartySortAndFilterInfo.Sort_Type.CREATE_DATE;
				}
				else if (components_.Toggle_1_2.isOn)
				{
					info.sort_type_ = PartySortAndFilterInfo.Sort_Type.MEMBER_COUNT;
				}

				// Checked in EVENT, BOSS, ETC order, so if several toggles are on, the first one
				// found wins.
				if (components_.Toggle_2_1.isOn)
				{
					info.category_ = PartyDefine.Category.EVENT;
				}
				else if (components_.Toggle_2_2.isOn)
				{
					info.category_ = PartyDefine.Category.BOSS;
				}
				else if (components_.Toggle_2_3.isOn)
				{
					info.category_ = PartyDefine.Category.ETC;
				}
				confirm_callback_(info);
			}
		}

		private void OnClose()
		{
			if (close_callback_ != null)
			{
				close_callback_();
			}
		}

		private class Components : ITransformToClassBinder {
			public Button		btn_yes				= null;
			public Button		btn_close			= null;
			public Toggle		Toggle_1_1			= null;
			public Toggle		Toggle_1_2			= null;
			public Toggle		Toggle_2_1			= null;
			public Toggle		Toggle_2_2			= null;
			public Toggle		Toggle_2_3			= null;
		}
	}
}

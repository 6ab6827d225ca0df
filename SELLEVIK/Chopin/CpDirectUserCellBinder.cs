/*
 * Fills a user list cell: job icon, user name, a date text, a follow badge and an online marker.
 * Each field is linked to a prefab element through its CpPrefabVariable name, and callers push
 * values in through the setters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpDirectUserCellBinder : CpStatusPanelBinderBase
	{
		// --------------------
		[CpPrefabVariable("cdl_cell_eq_icon_var"), SerializeField]
		private Image				image_job_icon_;
		[CpPrefabVariable("cdl_cell_txt_name_var"), SerializeField]
		private Text				text_user_name_;
		[CpPrefabVariable("cdl_cell_txt_login_var"), SerializeField]
		private Text				text_last_login_date_;
		[CpPrefabVariable("cdl_cell_badge_1_var"), SerializeField]
		private Image				image_follow_;
		[CpPrefabVariable("cdl_cell_img_login_now_var"), SerializeField]
		private Image				image_online_;

		// --------------------
		public void SetJobicon(Sprite spr){ image_job_icon_.sprite = spr; }
		public void SetUserName(string name){ text_user_name_.text = name; }
		public void SetLastRemarkDate(string date){ text_last_login_date_.text = date; }
		/// <summary>
		/// Both the badge's GameObject and its Image are switched, so passing true shows it even if
		/// either was turned off.
		/// </summary>
		public void SetFollowState(bool state)
		{
			image_follow_.transform.gameObject.SetActive(state);
			image_follow_.enabled = state;
		}
		public void SetOnlineState(bool state)
		{
			image_online_.transform.gameObject.SetActive(state);
			image_online_.enabled = state;
		}
	}
}

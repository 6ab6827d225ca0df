/*
 * Guild detail popup for the viewer's own guild. After the base fills in the shared detail view,
 * it hides the join tip and shows a secede button. For an authority level of 1 or above it also
 * shows the settings and member-management buttons. Each button only reports its event id, with a
 * value of 0, through the callback stored by Setup.
 */
namespace SELLEVIK.Chopin {
	public class GuildDetailForMyGuildPopup : GuildDetailPopup {
		/*----------------------------------------------------------------------------
			プロテクトメソッド.
		*/
		/// <summary>
		/// 詳細画面を更新.
		/// </summary>
		protected override void SetDetailInfo() {
			base.SetDetailInfo();
			// 脱退ボタンのアクティブ設定.
			components_.lsdp_join_tip.gameObject.SetActive(false);
			components_.sldp_secede_btn.gameObject.SetActive(true);
			components_.sldp_secede_btn.onClick.RemoveAllListeners();
			components_.sldp_secede_btn.onClick.AddListener(OnSecedeButton);

			// クランの設定ボタンのアクティブ設定.
			if (detail_info_.own_authority_level >= 1) {
				components_.lsdp_conf_btn.gameObject.SetActive(true);
				components_.lsdp_conf_btn.onClick.RemoveAllListeners();
				components_.lsdp_conf_btn.onClick.AddListener(OnUpdateButton);

				components_.lsdp_memberconf_btn.gameObject.SetActive(true);
				components_.lsdp_memberconf_btn.onClick.RemoveAllListeners();
				components_.lsdp_memberconf_btn.onClick.AddListener(OnManagementButton);
			}
		}

		/// <summary>
		/// ボタン.
		/// </summary>
		private void OnSecedeButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Guild_Secede, 0);
			}
		}
		private void OnUpdateButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Update_Guild, 0);
			}
		}
		private void OnManagementButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Guild_Management, 0);
			}
		}
	}
}

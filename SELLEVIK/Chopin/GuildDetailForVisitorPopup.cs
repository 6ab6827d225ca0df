/*
 * Guild detail popup for a guild the viewer is not in, with an action button that depends on a
 * mode. SetMode must be called before Setup, because Setup calls SetDetailInfo right away. The
 * search button serves as the join, revoke or accept button, and the denial button appears only
 * when confirming a join. Each button just sends its event id through the callback.
 */
namespace SELLEVIK.Chopin {
	public class GuildDetailForVisitorPopup : GuildDetailPopup {
		/// <summary>
		/// NONE hides the action button, REQUEST_JOIN sends a join request or revokes it, and
		/// CONFIRM_JOIN offers accept and refuse.
		/// </summary>
		public enum Mode {
			NONE = 0,
			REQUEST_JOIN,
			CONFIRM_JOIN,
		}

		/*----------------------------------------------------------------------------
			メンバ変数.
		*/
		private Mode mode_;

		/*----------------------------------------------------------------------------
			パブリックメソッド.
		*/
		public void SetMode(Mode mode) {
			mode_ = mode;
		}

		/*----------------------------------------------------------------------------
			プロテクトメソッド.
		*/
		/// <summary>
		/// 詳細画面を更新.
		/// </summary>
		protected override void SetDetailInfo() {
			base.SetDetailInfo();
			// ボタンのアクティブ設定.
			components_.lsdp_btn_search.gameObject.SetActive(true);
			components_.lsdp_btn_search.onClick.RemoveAllListeners();
			components_.lsdp_btn_denial.gameObject.SetActive(false);
			components_.lsdp_btn_denial.onClick.RemoveAllListeners();

			// 参加選択のアクティブ設定.
			if (mode_ == Mode.REQUEST_JOIN) {
				// own_join_type 0 offers a request, 1 offers revoking it, and 2 hides the button
				// and tip. The scene's flags for the guild's join setting only choose the label
				// text.
				if (detail_info_.own_join_type == 0) {
					bool can_selectable		= false;
					bool change_btn			= false;
					bool change_explanation = false;
					scene_.GetJoinTypeFlagByJoinId(detail_info_.join, ref can_selectable, ref change_btn, ref change_explanation);
					if( change_btn ) {
						components_.lsdp_btns1_serch_tx.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95006);
					} else {
						components_.lsdp_btns1_serch_tx.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95004);
					}
					components_.lsdp_btn_search.onClick.AddListener(OnRequestJoinButton);
				}
				else if (detail_info_.own_join_type == 1) {
					components_.lsdp_btns1_serch_tx.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95005);
					components_.lsdp_btn_search.onClick.AddListener(OnRevokeJoinButton);
				}
				else if (detail_info_.own_join_type == 2) {
					components_.lsdp_btn_search.gameObject.SetActive(false);
					components_.lsdp_join_tip.gameObject.SetActive(false);
				}
			}
			else if (mode_ == Mode.CONFIRM_JOIN) {
				components_.lsdp_btns1_serch_tx.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95006);
				components_.lsdp_btn_search.onClick.AddListener(OnRequestJoinButton);
				components_.lsdp_btn_denial.gameObject.SetActive(true);
				components_.lsdp_btn_denial.onClick.AddListener(OnRefuseJoinButton);
			}
			else if (mode_ == Mode.NONE) {
				components_.lsdp_btn_search.gameObject.SetActive(false);
				components_.lsdp_join_tip.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// ボタン.
		/// </summary>
		private void OnRequestJoinButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Request_Join, 0);
			}
		}
		private void OnRevokeJoinButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Revoke_Join, 0);
			}
		}
		private void OnRefuseJoinButton() {
			if (EventCallback != null) {
				EventCallback(GuildDetailEventId.Refuse_Join, 0);
			}
		}
	}
}

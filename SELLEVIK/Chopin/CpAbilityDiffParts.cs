/*
 * Shows an ability's level beside its level before a change and colours the change. Setup first
 * fills the common ability fields through the inherited two-argument Setup. It then hides the
 * arrow, the previous-level text and both icons, and sets the no-change colour. Only when the two
 * levels differ does it turn the needed parts back on, so a part reused for an unchanged ability
 * loses what an earlier call showed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/**
	 * @ingroup UI
	 * @brief アビリティ変化用のパーツ
	 *
	 * アビリティ変化用のパーツを扱うクラス
	 */
	public class CpAbilityDiffParts : CpAbilityParts
	{
		[Tooltip("パラメータが増えた時の色")]
		[SerializeField] private Color						parameter_up_color_;
		[Tooltip("パラメータが減った時の色")]
		[SerializeField] private Color						parameter_down_color_;
		[Tooltip("パラメータが変わらない時の色")]
		[SerializeField] private Color						parameter_nochange_color_;

		[Header("矢印")]
		[SerializeField] public	Image								mixup_4014_a_arrow;				//!スキル合成の矢印
		[Header("アビリティレベル")]
		[SerializeField] public 	UnityEngine.UI.Text						before_level_text_;				//!< 前アビリティレベル

		[SerializeField][Header("UPアイコン")] public	GameObject				up_var;							//!< 上がったときのアイテム
		[Header("Downアイコン")]
		[SerializeField] public  GameObject				down_var;						//!< 下がったときのアイテム

		private void Start () { }
		void Update ()
		{
		}
		//--------------------------------------------------------------------------------------------------
		/// @brief セットアップ
		/// @param[in] ability アビリティ情報
		/// @param[in] status アビリティのステータス情報
		/// @param[in] before_status 変化前のアビリティのステータス情報
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		new public  void Setup(AbilityTable.AbilityData ability, AbilityStatusTable.AbilityStatusData status, AbilityStatusTable.AbilityStatusData before_status)
		{
			// レベルなどをセット
			Setup (ability, status);
			mixup_4014_a_arrow.gameObject.SetActive (false);
			before_level_text_.gameObject.SetActive (false);

			up_var.SetActive (false);
			down_var.SetActive (false);

			// The no-change colour is set first and stays only when both levels are equal, because
			// the branches below overwrite it.
			ability_level_text_.color = parameter_nochange_color_;
			if (status.Level != before_status.Level) {
				before_level_text_.text = before_status.Level.ToString();
				mixup_4014_a_arrow.gameObject.SetActive (true);
				before_level_text_.gameObject.SetActive (true);
				// Example: a level of 5 with a previous level of 3 shows "3" with the arrow, turns
				// on up_var and paints the level in the up colour; 3 against 5 shows "5", down_var
				// and the down colour.
				if (status.Level > before_status.Level) {
					up_var.SetActive (true);
					ability_level_text_.color = parameter_up_color_;
				} else if (status.Level < before_status.Level) {
					down_var.SetActive (true);
					ability_level_text_.color = parameter_down_color_;
				}
			}
			
		}
	}
}

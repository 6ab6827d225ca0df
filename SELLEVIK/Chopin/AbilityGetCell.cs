/*
 * Displays one obtained ability as a UI row and animates its experience gauge from the stored
 * amount up to the new total. SetUp copies the starting level and experience from the
 * AbilityContainer entry for the uaid, or from a new AbilityInfo built with kInitialExp when that
 * uaid is absent. StartAnimation then lets Update add experience frame by frame, recomputing the
 * level through AbilityUtil at each level boundary. Reaching the target, or calling EndAnimation,
 * fixes the final values, and DispatchEndAnimationEvent calls the end callback and then swaps in a
 * no-op. Sound effect controllers are created on first use, cached by sound id and released in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	public class AbilityGetCell : MonoBehaviour, ICpAudioListener
	{
		private static string kPrefabPath = "UI/Common/AbilityLvupCell";

		private readonly Color LEVEL_DEFAULT_COLOR = new Color32(255,255,255,255);
		private readonly Color LEVEL_MAX_COLOR = new Color32(255, 204, 51, 255);
		/// <summary>
		/// Divisor for the per-frame gain: each frame adds one twentieth of the current level's
		/// span, so any level fills in 20 frames whatever its size; a span of 100 grows by 5 per
		/// frame.
		/// </summary>
		private readonly double kExpGaugeGainSpeed = 20.0;

		private CpAudioManager audio_manager_;

		/// <summary>
		/// Keyed by sound id; a null controller returned by the audio manager is cached too, so
		/// creation is not retried for that id.
		/// </summary>
		private Dictionary<string, CpAudioController> se_dic_ = new Dictionary<string, CpAudioController>();
		private Components components_ = new Components();
		private AbilityGetData ability_get_data_;
		private AbilityInfo ability_info_;
		private bool is_animation_;
		/// <summary>
		/// These fields track the animated total: current_exp_ is the whole experience,
		/// current_exp_on_level_ the part inside the current level, levelup_exp_ the total at which
		/// the next level-up happens, levelup_exp_on_level_ the current level's span, and
		/// max_level_exp_ the total at max level.
		/// </summary>
		private double current_level_;
		private double current_exp_;
		private double current_exp_on_level_;
		private double levelup_exp_;
		private double levelup_exp_on_level_;
		private double max_level_exp_;
		/// <summary>
		/// Starts as a no-op so DispatchEndAnimationEvent is harmless before StartAnimation assigns
		/// a real callback.
		/// </summary>
		private Action end_animation_callback_ = () => { };

		private void Awake() {
			components_.Bind(transform);
			audio_manager_ = GameObject.FindObjectOfType<CpAudioManager>();
		}

		private void Update() {
			if(is_animation_) {
				// Below max level the gauge fills level by level; at max level the else branch
				// instead moves the total toward the target in 20 equal steps.
				if(current_level_ < ability_info_.MaxLevel) {
					current_exp_on_level_ += levelup_exp_on_level_ / kExpGaugeGainSpeed;
					current_exp_ += levelup_exp_on_level_ / kExpGaugeGainSpeed;
					ExperienceGage.GAUGE_COLOR gauge_color = ExperienceGage.GAUGE_COLOR.UP;

					// レベルアップ検知
					if(current_exp_on_level_ >= levelup_exp_on_level_) {
						components_.level_up_animation.SetTrigger("open");
						StopSE(CpSoundEnum.kGetAbilityLevelUpId);
						PlaySE(CpSoundEnum.kGetAbilityLevelUpId);

						// 現在の経験値を確定させておく
						current_exp_ = levelup_exp_;
						// レベルアップ後の状態に更新
						current_level_ = AbilityUtil.CalculateLevel(
							ability_info_.AbilityRiseLevelDataList, current_exp_, ability_info_.MaxLevel, out levelup_exp_, out current_exp_on_level_, out levelup_exp_on_level_);
					}

					// 最大経験値に到達したら終了
					if(current_exp_ >= ability_get_data_.num) {
						// The last step can pass the target; clamping it and recomputing the
						// in-level amount from the level's starting total makes the gauge end on
						// the exact value, so a target of 250 with a level start of 200 shows 50.
						current_exp_ = ability_get_data_.num;
						var last_exp = AbilityUtil.CalculateExperience(ability_info_.AbilityRiseLevelDataList, current_level_);
						current_exp_on_level_ = ability_get_data_.num - last_exp;

						is_animation_ = false;
						gauge_color = ExperienceGage.GAUGE_COLOR.DEFAULT;

						DispatchEndAnimationEvent();
					}

					// 表示更新
					SetLevelView(current_level_);
					components_.experience_gage.SetUp(current_exp_on_level_, levelup_exp_on_level_, gauge_color, ExperienceGage.NUMBER_COLOR.UP);
				} else {
					// The step size is one twentieth of the experience gained beyond the max-level
					// total.
					current_exp_ += (ability_get_data_.num - max_level_exp_) / kExpGaugeGainSpeed;
					if(current_exp_ >= ability_get_data_.num) {
						current_exp_ = ability_get_data_.num;
						is_animation_ = false;

						DispatchEndAnimationEvent();
					}

					// 表示更新
					components_.experience_gage.SetUpMaxLevel(current_exp_, max_level_exp_, ExperienceGage.NUMBER_COLOR.UP);
				}
			}
		}

		/// <summary>
		/// Stops each cached non-null controller and hands it back to the audio manager before the
		/// cell goes away.
		/// </summary>
		private void OnDestroy() {
			foreach(var pair in se_dic_) {
				CpAudioController controller = pair.Value;
				if(controller == null) {
					continue;
				}
				controller.Stop();
				audio_manager_.Destroy(controller);
			}
			se_dic_.Clear();
		}

		/// <summary>
		/// Instantiates the prefab under parent without keeping its world position and adds this
		/// component at runtime. A negative sibling_index places the cell last; any other value
		/// puts it at that index.
		/// </summary>
		public static AbilityGetCell Create(GameObject parent, int sibling_index = (-1)) {
			var prefab = Resources.Load<GameObject>(kPrefabPath);
			var instance = GameObject.Instantiate<GameObject>(prefab);
			instance.name = prefab.name;
			instance.transform.SetParent(parent.transform, false);
			AbilityGetCell ability_get_cell = instance.AddComponent<AbilityGetCell>();
			if(sibling_index < 0) {
				ability_get_cell.transform.SetAsLastSibling();
			} else {
				ability_get_cell.transform.SetSiblingIndex(sibling_index);
			}
			return ability_get_cell;
		}

		public void SetUp(AbilityContainer ability_container, AbilityGetData ability_get_data) {
			ability_get_data_ = ability_get_data;
			EnumDefine.ASSET_CATEGORY ability_category = (EnumDefine.ASSET_CATEGORY)ability_get_data_.acid;
			long got_experience = 0;
			bool is_new_get = false;

			// 初めて獲得した時は初期経験値を基準にする
			if(!ability_container.TryGetAbility(ability_get_data_.uaid, out ability_info_)) {
				ability_info_ = new AbilityInfo(
					ability_get_data_.uaid,
					ability_get_data_.aid,
					ability_category,
					AbilityInfo.kInitialExp);
				is_new_get = true;

				// 獲得経験値は差分だけ加算
				got_experience = ability_get_data_.num - ability_info_.Exp + AbilityInfo.kInitialExp;
			} else {
				got_experience = ability_get_data_.num - ability_info_.Exp;
			}
			current_exp_ = ability_info_.Exp;
			current_level_ = ability_info_.Level;
			levelup_exp_ = ability_info_.LevelupExp;
			current_exp_on_level_ = ability_info_.ExpOnLevel;
			levelup_exp_on_level_ = ability_info_.LevelupExpOnLevel;
			max_level_exp_ = ability_info_.MaxLevelExp;

			components_.got_exp_text.text = got_experience.ToString();
			// Below max level the gauge shows progress within the level; at max level it shows the
			// total against the max-level total.
			if(current_level_ < ability_info_.MaxLevel) {
				components_.experience_gage.SetUp(current_exp_on_level_, levelup_exp_on_level_, ExperienceGage.GAUGE_COLOR.DEFAULT, ExperienceGage.NUMBER_COLOR.UP);
			} else {
				components_.experience_gage.SetUpMaxLevel(current_exp_, max_level_exp_, ExperienceGage.NUMBER_COLOR.UP);
			}
			SetLevelView(current_level_);
			components_.new_get_icon.gameObject.SetActive(is_new_get);

			components_.name_text.text = ability_info_.AbilityData.Name;

			components_.item_icon.SetItemImage(ability_category, ability_info_.AbilityData.ThumbPath);

			// The count label's parent is shown only when more than one copy was obtained.
			if(ability_get_data.ability_number > 1) {
				components_.got_count_text.transform.parent.gameObject.SetActive(true);
				components_.got_count_text.text = ability_get_data.ability_number.ToString();
			} else {
				components_.got_count_text.transform.parent.gameObject.SetActive(false);
			}
		}

		public void StartAnimation(Action end_animation_callback) {
			end_animation_callback_ = end_animation_callback;
			// When the target does not exceed the initial experience there is nothing to animate,
			// so the callback fires at once and no sound plays.
			if(ability_get_data_.num <= AbilityInfo.kInitialExp) {
				DispatchEndAnimationEvent();
				return;
			}
			PlaySE(CpSoundEnum.kGetAbilityGaugeGrowId);
			is_animation_ = true;
		}

		/// <summary>
		/// Skips the remaining steps: it recomputes level and gauge for the final total, stops the
		/// gauge sound and halts Update's animation. It does not fire the end callback.
		/// </summary>
		public void EndAnimation() {
			// 算出し直して表示を更新
			current_exp_ = ability_get_data_.num;
			current_level_ = AbilityUtil.CalculateLevel(
				ability_info_.AbilityRiseLevelDataList, current_exp_, ability_info_.MaxLevel,
				out levelup_exp_, out current_exp_on_level_, out levelup_exp_on_level_);
			SetLevelView(current_level_);
			if(current_level_ < ability_info_.MaxLevel) {
				components_.experience_gage.SetUp(current_exp_on_level_, levelup_exp_on_level_, ExperienceGage.GAUGE_COLOR.DEFAULT, ExperienceGage.NUMBER_COLOR.UP);
			} else {
				components_.experience_gage.SetUpMaxLevel(current_exp_, max_level_exp_, ExperienceGage.NUMBER_COLOR.UP);
			}
			StopSE(CpSoundEnum.kGetAbilityGaugeGrowId);
			is_animation_ = false;
		}

		/// <summary>
		/// The number shows the given level truncated to an integer, while the text colour and the
		/// max icon follow the level stored in ability_info_.
		/// </summary>
		private void SetLevelView(double level) {
			components_.level_text.text = ((int)level).ToString();

			if(ability_info_.Level < ability_info_.MaxLevel) {
				components_.level_text.color = LEVEL_DEFAULT_COLOR;
				components_.level_max_icon.gameObject.SetActive(false);
			} else {
				components_.level_text.color = LEVEL_MAX_COLOR;
				components_.level_max_icon.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Replacing the callback with a no-op after calling it keeps later dispatches from calling
		/// it again.
		/// </summary>
		private void DispatchEndAnimationEvent() {
			end_animation_callback_();
			end_animation_callback_ = () => { };
		}

		/// <summary>
		/// Looks up or creates the controller for sound_id's ".akb" file, registers this cell as
		/// its listener and plays it; a null controller plays nothing.
		/// </summary>
		public void PlaySE(string sound_id) {
			CpAudioController controller;
			if(!se_dic_.TryGetValue(sound_id, out controller)) {
				controller = audio_manager_.Create(string.Format("{0}.akb", sound_id), 1073741824u);
				se_dic_.Add(sound_id, controller);
			}

			if(controller != null) {
				controller.SetListener(this);
				controller.Play();
			} else {
			}
		}

		public void StopSE(string sound_id) {
			CpAudioController controller;
			if(!se_dic_.TryGetValue(sound_id, out controller) || controller == null) {
				return;
			}
			controller.Stop();
		}

		public void OnAudioPlay(CpAudioController controller) {
		}

		public void OnAudioStop(CpAudioController controller) {
		}

		/// <summary>
		/// The fields are filled by Bind(transform) in Awake.
		/// </summary>
		private class Components : ITransformToClassBinder
		{
			public Text name_text;
			public CpItemIcon item_icon;
			public Text got_exp_text;
			public Text got_count_text;
			public Text level_text;
			public Image level_max_icon;
			public ExperienceGage experience_gage;
			public Animator level_up_animation;
			public Transform new_get_icon;
		}
	}
}

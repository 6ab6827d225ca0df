/*
 * Shows one ability action as a row in a recycled scroll list. On first wake it finds its icon
 * Image and four Text children by their object names. SetupParamater then fills the description,
 * the target and the effect value, formatted by the action's display mode. It also fills the cast
 * time, which appears only for command abilities. Callers set the icon sprite and the text colors
 * separately through the small setters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class AbilityBuffCell : CpScrollRectRecycleCellBase {

        private Image		icon_;
        private Text        text_detail_;		// 説明
        private Text		text_target_;		// 発動条件
        private Text		text_effect_;		// 効果値
        private Text		text_cast_;			// 詠唱時間(コマンドのみ)

        /// <summary>
        /// The child search runs only while text_detail_ is still unset, so the name walk is
        /// skipped if the references are already bound.
        /// </summary>
        private void Awake() {
            if (text_detail_ == null) {
                Traverse(transform);
            }
        }

        /// <summary>
        /// Depth-first walk over every descendant. It recurses into matched children as well, so if
        /// two objects share a name, the last one visited wins. Any name that is never found leaves
        /// its field null, and SetupParamater expects all four Text fields to be bound.
        /// </summary>
        private void Traverse(Transform t) {
            foreach (Transform child in t) {
                switch (child.name) {
                    case "adp_buff_icon_var":
                        icon_ = child.GetComponent<Image>();
                        break;
                    case "adp_buff_tx_var":
                        text_detail_ = child.GetComponent<Text>();
                        break;
                    case "adp_buff_p1_tx_var":
                        text_target_ = child.GetComponent<Text>();
                        break;
                    case "adp_buff_p2_tx_var":
                        text_effect_ = child.GetComponent<Text>();
                        break;
                    case "adp_buff_p3_tx_var":
                        text_cast_ = child.GetComponent<Text>();
                        break;
                    default:
                        break;
                }
                Traverse(child);
            }
        }
            
        public void SetupParamater(EnumDefine.ASSET_CATEGORY ability_type, AbilityInfoBase.AbilityAction action) {
            text_detail_.text = action.Description;
            text_target_.text = action.TargetTypeName;

            // valueDisplayの値に応じて効果値の表示を変える
            string value_disp = string.Empty;
            // ValueDisplay is an int compared against the enum values. Any value outside 1–3,
            // including 0, falls to default and is formatted the same way as Down.
            switch (action.ValueDisplay) {
                // 切り捨て(小数３位まで表示)
                case (int)ValueDisplayType.Down:
                    value_disp = AbilityUtil.RoundThree(action.EffectValue);
                    break;

                // 切り捨て(整数)
                case (int)ValueDisplayType.RoundDown:
                    value_disp = AbilityUtil.RoundDown(action.EffectValue);
                    break;

                // 「切り捨て未満」以上
                case (int)ValueDisplayType.RoundDownAndMore:
                    value_disp = AbilityUtil.RoundDownToProportion(action.EffectValue);
                    break;

                default:
                    value_disp = AbilityUtil.RoundThree(action.EffectValue);
                    break;
            }
            text_effect_.text = value_disp;

            // アビリティタイプがコマンドアビリティの場合、詠唱時間を表示させます
            if (ability_type == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY) {
                // A negative EffectTime means there is no cast time to show. The int cast drops
                // any fraction, so 2.9 is shown as "2".
                if (action.EffectTime < 0) {
                    text_cast_.NotSettingString();
                } else {
                    text_cast_.text = string.Format("{0}", (int)action.EffectTime);
                }
            } else {
                text_cast_.NotSettingString();
            }

        }

        public void SetupIcon(Sprite sprite) {
            icon_.sprite = sprite;
        }

        public void SetValueColor(EnumDefine.TEXT_COLOR_TYPE color) {
            text_effect_.SetColor(color);
        }

        public void SetTimeColor(EnumDefine.TEXT_COLOR_TYPE color) {
            text_cast_.SetColor(color);
        }

        // 効果値表示用列挙体
        private enum ValueDisplayType {
            /// <summary>
            /// Numbering starts at 1, so a ValueDisplay of 0 is not a member and goes through the
            /// default branch.
            /// </summary>
            Down = 1,               // 末尾で丸める
            RoundDown,              // 切り捨て
            RoundDownAndMore,       // 切り捨て「未満」
        };
    }
}

/*
 * Pushes the character-creation menu's current choices into its prefab UI. Three labels receive
 * the tribe, hair pattern and eye pattern names, two labels are tinted with the hair and insignia
 * colours, and the decision button is enabled or disabled. Each setter writes straight to its
 * serialized field, so every field must be wired in the prefab before any call; an unassigned
 * field throws a NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラ作成メニューのプレファブに入ってるビインダクラス.
    /// </summary>
    public class CpCharacterMakeMenuBinder : CpStatusPanelBinderBase
    {
        /// <summary>
        /// パーティショニング:一族名.
        /// </summary>
        [CpPrefabVariable("chara_status_title_01_txt_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_tribe_ = null;

        /// <summary>
        /// パーティショニング:髪パターン名.
        /// </summary>
        [CpPrefabVariable("chara_status_title_02_txt_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_hair_type_ = null;

        /// <summary>
        /// パーティショニング:髪色.
        /// </summary>
        [CpPrefabVariable("chara_status_title_03_txt_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_hair_color_ = null;

        /// <summary>
        /// パーティショニング:記章色.
        /// </summary>
        [CpPrefabVariable("chara_status_title_04_txt_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_surface_color_ = null;

        /// <summary>
        /// パーティショニング:瞳パターン名.
        /// </summary>
        [CpPrefabVariable("chara_status_title_05_txt_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_eye_type_ = null;

        /// <summary>
        /// パーティショニング:決定ボタン.
        /// </summary>
        [CpPrefabVariable("chara_1100_btn_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Button button_decision_ = null;


        #region -------- Public メソッド --------

        /// <summary>
        /// 一族名をセット.
        /// </summary>
        /// <param name="tribe_name">一族名.</param>
        public void SetTribeName(string tribe_name)
        {
            // Replaces the label's whole text; nothing from an earlier call is kept.
            text_tribe_.text = tribe_name;
        }

        /// <summary>
        /// 髪パターン名をセット.
        /// </summary>
        /// <param name="type_name">髪パターン名.</param>
        public void SetHairTypeName(string type_name)
        {
            // Overwrites the hair pattern label in full on each call.
            text_hair_type_.text = type_name;
        }

        /// <summary>
        /// 髪色をセット.
        /// </summary>
        /// <param name="main_color">セット予定の色.</param>
        public void SetHairColor(Color main_color, Color sub_color)
        {
            // Only main_color is applied, and it tints the label's text colour; the label's
            // wording stays whatever the prefab holds.
            text_hair_color_.color = main_color;
        }

        /// <summary>
        /// 記章色をセット.
        /// </summary>
        /// <param name="main_color">セット予定の色.</param>
        public void SetSurfaceColor(Color main_color, Color sub_color)
        {
            // Same rule as SetHairColor: main_color tints the insignia label and its text is left
            // untouched.
            text_surface_color_.color = main_color;
        }

        /// <summary>
        /// 瞳パターン名をセット.
        /// </summary>
        /// <param name="type_name">瞳パターン名.</param>
        public void SetEyeTypeName(string type_name)
        {
            // Overwrites the eye pattern label in full on each call.
            text_eye_type_.text = type_name;
        }

        /// <summary>
        /// 決定ボタンの選択状態をセット.
        /// </summary>
        /// <param name="selectable">選択状態.</param>
        public void SetDecisionButtonState(bool selectable)
        {
            // true makes the button interactable, false disables it.
            button_decision_.interactable = selectable;
        }

        #endregion    // Public メソッド
    }
}

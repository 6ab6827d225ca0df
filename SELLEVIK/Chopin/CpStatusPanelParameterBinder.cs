/*
 * Shows a character's parameter values, such as HP, STR and the total, each in its own Text bound
 * by a CpPrefabVariable name. Each setter returns without effect when its Text field is
 * unassigned, so a panel prefab may leave out any of the ten values. Otherwise the setter writes
 * the integer as its decimal string. No setter depends on another, so a caller can update any
 * subset of values in any order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// セーブデータの動的な画面出力オーバーライド
	/// </summary>
	public class CpStatusPanelParameterBinder : CpStatusPanelBinderBase
    {
        [CpPrefabVariable("com_parameter_a01_hp_txt_var")]
        [Tooltip("TIPS STRING")]
        [SerializeField] Text text_hp_ = null;

		[CpPrefabVariable("com_parameter_a04_vit_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_vit_ = null;

		[CpPrefabVariable("com_parameter_a05_mnd_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_mnd_ = null;

		[CpPrefabVariable("com_parameter_a03_int_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_int_ = null;

		[CpPrefabVariable("com_parameter_a07_hit_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_hit_ = null;

		[CpPrefabVariable("com_parameter_a08_dodge_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_dodge_ = null;

		[CpPrefabVariable("com_parameter_a06_agi_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_agi_ = null;

		[CpPrefabVariable("com_parameter_a09_cri_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_cri_ = null;

		[CpPrefabVariable("com_parameter_a02_str_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_str_ = null;

		[CpPrefabVariable("com_parameter_a10_total_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_total_ = null;

		/// <summary>HP反映</summary>
        public void SetHp(int val)
        {
            // Unity's overloaded equality also treats a destroyed Text as null, so a label that
            // has been removed is skipped as well.
            if (null == text_hp_)
                return;
            // For example, 1250 becomes "1250"; no grouping separators or padding are added.
            text_hp_.text = val.ToString();
        }

		/// <summary>STR反映</summary>
        public void SetStr(int val)
        {
            // Same guard as SetHp; each setter checks only its own field.
            if (null == text_str_)
                return;
            text_str_.text = val.ToString();
        }

		/// <summary>INT反映</summary>
        public void SetInt(int val)
        {
            if (null == text_int_)
                return;
            text_int_.text = val.ToString();
        }

		/// <summary>VIT反映</summary>
		public void SetVit(int val)
        {
            if (null == text_vit_)
                return;
            text_vit_.text = val.ToString();
        }

		/// <summary>MND反映</summary>
		public void SetMnd(int val)
        {
            if (null == text_mnd_)
                return;
            text_mnd_.text = val.ToString();
        }

		/// <summary>AGI反映</summary>
		public void SetAgi(int val)
        {
            if (null == text_agi_)
                return;
            text_agi_.text = val.ToString();
        }

        /// <summary>HIT反映</summary>
		public void SetHit(int val)
        {
            if (null == text_hit_)
                return;
            text_hit_.text = val.ToString();
        }

        /// <summary>DODGE反映</summary>
		public void SetDodge(int val)
        {
            if (null == text_dodge_)
                return;
            text_dodge_.text = val.ToString();
        }

		/// <summary>クリティカル反映</summary>
        public void SetCri(int val)
        {
            if (null == text_cri_)
                return;
            text_cri_.text = val.ToString();
        }

		/// <summary>総合力反映</summary>
        public void SetTotal(int val)
        {
            // The total is set like every other value; this class does not compute it from the
            // other values.
            if (null == text_total_)
                return;
            text_total_.text = val.ToString();
        }
    }
}

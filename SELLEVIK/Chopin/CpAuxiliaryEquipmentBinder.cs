/*
 * Provides a status panel's table-view parent and writes the current and maximum list counts into
 * two title texts. Each text is checked on its own, so a panel with only one of them assigned
 * still shows that number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>補助パネルバインダー
	/// </summary>
    public class CpAuxiliaryEquipmentBinder : CpStatusPanelBinderBase
    {
        /// <summary>
		/// <para>TableViewの親のRectTransformをInspector上から設定する</para>
		/// <para>必要な場合は、TableViewのPrefabを構造に組み込んで下さい。</para>
		/// </summary>
		[SerializeField]
		private RectTransform tableview_root_;
		[CpPrefabVariable("list_title_txt1_var")]
        [SerializeField, Tooltip("TIPS STRING")]
        private Text text_list_now_;
        [CpPrefabVariable("list_title_txt2_var")]
        [SerializeField, Tooltip("TIPS STRING")]
        private Text text_list_max_;

		/// <summary>リストのタイトル数変更(現在地)</summary>
		/// <param name="now">更新する現状の数</param>
		/// <param name="max">最大</param>
		public void ChangeListCount(int now, int max)
		{
			if(null != text_list_now_)
            {
				// The counts are written as plain integers with no formatting or clamping: now 3
				// and max 10 show "3" and "10".
				text_list_now_.text = now.ToString();
			}
			if (null != text_list_max_)
			{
				text_list_max_.text = max.ToString();
			}
		}

		/// <summary>TableViewの親</summary>
		public RectTransform TableViewRoot
		{
			get { return tableview_root_; }
		}

	}
}

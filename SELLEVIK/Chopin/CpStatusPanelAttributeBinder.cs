/*
 * Empty virtual show and hide hooks for after-change values, which the derived attribute panels
 * override.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// セーブデータの動的な画面出力オーバーライド
	/// </summary>
	public class CpStatusPanelAttributeBinder : CpStatusPanelBinderBase
    {
		public virtual void ShowAfterParameter()
        {
		}

        public virtual void HideAfterParameter()
        {
        }
    }
}

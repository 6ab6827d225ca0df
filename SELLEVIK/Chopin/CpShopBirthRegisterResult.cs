using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ショップ - 誕生日登録結果
	/// </summary>
    public class CpShopBirthRegisterResult : CpApplicationPopupUIBase
	{
		/// <summary>
		/// OKボタン
		/// </summary>
		[Tooltip("OKボタン")]
		[SerializeField]
		private UnityEngine.UI.Button ok_btn_ = null;

		/// <summary>
		/// 年月テキスト
		/// </summary>
		[Tooltip("年月テキスト")]
		[SerializeField]
		private UnityEngine.UI.Text year_month_text_ = null;

		/// <summary>
		/// OKボタンを押したとき。
		/// </summary>
		public event Action OnClickOkEvent = null;

		/// <summary>
		/// 設定処理
		/// </summary>
		/// <param name="birth_year">誕生年</param>
		/// <param name="birth_month">誕生月</param>
		public void SetUp(int birth_year, int birth_month) {
			year_month_text_.text = string.Format("{0}年{1}月　生まれ", birth_year, birth_month);

			// SetUp may be called again on a reused popup, so old listeners are cleared first;
			// without this each call would add another OkBtn handler and one press would fire
			// OnClickOkEvent several times.
			this.ok_btn_.onClick.RemoveAllListeners();
			this.ok_btn_.onClick.AddListener(OnClickOkBtn);
		}

        private void Update() {
        }

		/// <summary>
		/// OKボタンが押されたとき。
		/// </summary>
		public void OnClickOkBtn() {
			// Nothing happens when no handler is attached; the popup does not close itself.
			if(this.OnClickOkEvent != null) {
				this.OnClickOkEvent();
			}
		}
    }
}

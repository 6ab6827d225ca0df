/*
 * A row in the notice list. SetUp copies a notice's category and title into the texts and shows
 * its raw open time, or nothing when that value is zero or less. Show and Hide toggle the
 * GameObject at once and then raise OnShowed or OnHid. OnClick raises SelectedEvent with the
 * stored notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;


namespace SELLEVIK.Chopin
{
	/// <summary>お知らせリスト用のCell</summary>
	public class CpInformationCell : ICpUIBase
	{
		public event Action<InformationData>	SelectedEvent;	// Cellが選ばれたとき呼ばれる。
		public event Action<ICpUIBase> OnShowed;        //アニメーション表示後に呼ばれる
		public event Action<ICpUIBase> OnHid;        //Hidアニメーション後に呼ばれる

		private InformationData	info_data_;
		[SerializeField]
		private Text	category_text_;	// カテゴリー
		[SerializeField]
		private Text	title_text_;	// タイトル
		[SerializeField]
		private Text	time_text_;		// 配信時間

		public bool IsVisible {
			get { return gameObject.activeSelf; }
		}

		public void SetUp(InformationData data)
		{
			info_data_ = data;

			// 情報をセット
			category_text_.text = info_data_.CategoryTitle;

			title_text_.text = info_data_.Title;

			// The raw number is shown here; CpInformationDetail formats the same value as a date.
			if(info_data_.OpenDateTime > 0) {
				//時間
				time_text_.text = info_data_.OpenDateTime.ToString();
			} else {
				time_text_.text = string.Empty;
			}
		}

		public float Height
		{
			// Reported as 0. CpInformationList adds this to its 10-unit margin when stacking rows.
			get { return 0; }
		}
		
		public float Width
		{
			get { return 0; }
		}

		public void Show()
		{
			gameObject.SetActive(true);
			CompleteShowTween();
		}
		
		private void CompleteShowTween()
		{
			if ( OnShowed != null )
			{
				OnShowed(this);
			}
		}

		public void Hide()
		{
			CompleteHideTween();
		}
		
		private void CompleteHideTween()
		{
			// Deactivated before OnHid fires, so handlers see IsVisible as false.
			gameObject.SetActive(false);
			CompleteHide();
			
			if ( OnHid != null )
			{
				OnHid(this);
			}
		}

		private void CompleteHide()
		{
		}

		private void OnClick()
		{
			if(SelectedEvent != null) {
				SelectedEvent(info_data_);
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
		}
	}
}

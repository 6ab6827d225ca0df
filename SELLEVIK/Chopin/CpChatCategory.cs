/*
 * Holds one inspector record per chat room type: its button, highlight image, disabled mask and
 * unread badge. CpChatCategory finds a record with List.Find on the type, so if two records share
 * a type, only the first is used. Types with no record are ignored. A disabled category shows its
 * mask, and the mask being active keeps the badge hidden. Badge counts are capped at 99.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チャットのカテゴリーデータです.
	/// </summary>
	[System.Serializable]
	public class CpChatCategoryData
	{
		[SerializeField]
		[Tooltip("カテゴリーボタン")]
		private Button button_ = null;

		[SerializeField]
		[Tooltip("カテゴリーボタンの光るイメージ")]
		private GameObject img_on_ = null;

		[SerializeField]
		[Tooltip("カテゴリーボタンの無効化マスク")]
		private GameObject ov_black_ = null;

		[SerializeField]
		[Tooltip("発言数")]
		private GameObject badge_object_ = null;

		[SerializeField]
		[Tooltip("発言数のテキスト")]
		private Text badge_text_ = null;

		/// <summary>
		/// Lookup key for every CpChatCategory method.
		/// </summary>
		[SerializeField]
		[Tooltip("ルームタイプ")]
		private CpChatRoom.Type type_ = CpChatRoom.Type.Global;


		/// <summary>
		/// Type.
		/// </summary>
		public CpChatRoom.Type Type 
		{ 
			get{ return( type_ ); } 
		}

		/// <summary>
		/// Button.
		/// </summary>
		public Button Button 
		{ 
			get{ return( button_ ); } 
		}

		/// <summary>
		/// OvBlack.
		/// </summary>
		public GameObject OvBlack 
		{ 
			get{ return( ov_black_ ); } 
		}

		/// <summary>
		/// ImgOn.
		/// </summary>
		public GameObject ImgOn 
		{ 
			get{ return( img_on_ ); } 
		}

		/// <summary>
		/// BadgeObject.
		/// </summary>
		public GameObject BadgeObject 
		{ 
			get{ return( badge_object_ ); }
		}

		/// <summary>
		/// BadgeText.
		/// </summary>
		public Text BadgeText 
		{ 
			get{ return( badge_text_ ); }
		}
	}

	/// <summary>
	/// ボタンを管理します.
	/// </summary>
	public class CpChatCategory : MonoBehaviour
	{
		[SerializeField]
		private List<CpChatCategoryData> category_data_list = new List<CpChatCategoryData>();

		/// <summary>
		/// Largest number the badge text shows.
		/// </summary>
		private static readonly int kLimitBadgeCount = 99;

		/// <summary>
		/// ボタンの取得.
		/// </summary>
		/// <param name="type">Type.</param>
		public Button GetButton( CpChatRoom.Type type )
		{
			// Returns null when no record has this type.
			var category = category_data_list.Find( obj => obj.Type == type );
			if( category != null ) {
				return category.Button;
			}
			return null;
		}

		/// <summary>
		/// ボタンをアクティブ化.
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetButtonActivate( CpChatRoom.Type type, bool flg )
		{
			var button = GetButton( type );
			if( button != null ) {
				button.gameObject.SetActive( flg );
			}
		}

		/// <summary>
		/// インタラクティブ.
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetButtonInteractibale( CpChatRoom.Type type, bool flg )
		{
			var category = category_data_list.Find( obj => obj.Type == type );
			if( category != null && category.Button != null ) {
				// The mask is shown whenever the button is not interactable, and SetChatCount
				// checks the mask's activeSelf to decide whether to show the badge.
				category.Button.interactable = flg;
				if( category.OvBlack != null ) {
					category.OvBlack.gameObject.SetActive( ! flg );
				}
				if( !flg) {
					// Disabling also hides the badge; enabling does not show it again until
					// SetChatCount runs.
					category.BadgeObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// チャット数を設定.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="count">Count.</param>
		public void SetChatCount( CpChatRoom.Type type, int count )
		{
			var category = category_data_list.Find( obj => obj.Type == type );
			if( category != null ) {

				// An active mask hides the badge whatever the count.
				if ( !category.OvBlack.activeSelf )
				{
					if ( count > 0 )
					{
						category.BadgeObject.SetActive( true );
						// Clamped for display; for example, 150 shows "99" and 5 shows "5".
						category.BadgeText.text = "" + Mathf.Clamp( count, 0, kLimitBadgeCount );
					}
					else
					{
						category.BadgeObject.SetActive( false );
					}
				}
				else
				{ 
					category.BadgeObject.SetActive( false );
				}

			}
		}

		/// <summary>
		/// 選択画像を全て消す.
		/// </summary>
		public void SetImageOffAll()
		{
			// Goes through every enum value; values with no record are skipped by SetImageOn.
			foreach( CpChatRoom.Type type in System.Enum.GetValues(typeof( CpChatRoom.Type))) {
				SetImageOn( type, false );
			}
		}

		/// <summary>
		/// 画像をONにする.
		/// </summary>
		/// <param name="type">画像.</param>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		public void SetImageOn( CpChatRoom.Type type, bool flg )
		{
			var category = category_data_list.Find( obj => obj.Type == type );
			if( category != null ) {
				category.ImgOn.SetActive( flg );
			}
		}
	}
}

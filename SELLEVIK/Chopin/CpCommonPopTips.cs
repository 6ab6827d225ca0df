/*
 * Shows a tips popup: Show picks one tips record through GetTipsData, fills the text and
 * background through SetUp, then activates the popup. A record is chosen by TipsId when no is
 * given and found. Otherwise it is picked at random among records whose rank range covers the
 * user's rank. The image is loaded asynchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin 
{
	/// <summary>
	/// 共通Tipsウィンドウ.
	/// </summary>
	public class CpCommonPopTips : CpApplicationPopupUIBase
	{
		/// <summary>
		/// 背景のタイプ
		/// </summary>
		public enum CpBaseType : int
		{
			/// <summary>
			/// None has no case in SetUp's switch, so it gets the same fully transparent background
			/// as Transparent.
			/// </summary>
			None = 0,
			Transparent,
			Translucent,
			Opaque,
		}

		//========================================================================
		[Tooltip("タイトルテキスト")]
		[SerializeField]
		private Text tpb_title_txt_var	= null;
		[Tooltip("本文")]
		[SerializeField]
		private Text tpb_txt_var		= null;
		[Tooltip("画像")]
		[SerializeField]
		private Image image_var			= null;
		[Tooltip("背景")]
		[SerializeField]
		private Image base_				= null;
	
		//========================================================================

		//========================================================================
		protected override void OnDestroy()
		{
			base.OnDestroy();

	        // Clearing the fields after destruction makes a late image-load callback in SetUp see
	        // image_var as null and do nothing.
	        tpb_title_txt_var 	= null;
			tpb_txt_var		    = null;
			image_var			= null;
			base_			    = null;
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="user_rank"></param>
		/// <param name="no"></param>
		public void Show(int user_rank, int no = -1, CpBaseType base_type = CpBaseType.Translucent)
		{
			SetUp(GetTipsData(user_rank, no), base_type);
			SetActive(true);
		}

		/// <summary>
		/// Tips情報取得
		/// </summary>
		/// <param name="user_rank"></param>
		/// <param name="no"></param>
		/// <returns></returns>
		private TipsTable.TipsData GetTipsData(int user_rank, int no)
		{
			List<TipsTable.TipsData> tips_data_list = MasterDataPeer.GetMasterData().TipsTable.GetAllData;
			// Records with DeleteFlg 1 are dropped from the fetched list before both the id lookup
			// and the random choice.
			tips_data_list.RemoveAll(e => e.DeleteFlg == 1);

			// 削除flgが立っていないデータが取得できている前提

			if (no >= 0)
			{
				// A negative no skips the id lookup, and an id with no match falls back to the
				// rank-based choice.
				for (int i = 0; i < tips_data_list.Count; i++)
				{
					TipsTable.TipsData data = tips_data_list[i];
					if (data.TipsId == no)
					{
						return data;
					}
				}
			}

			return this.GetTipsData(user_rank, tips_data_list);
		}

		/// <summary>
		/// Tips情報取得.
		/// </summary>
		/// <param name="user_rank">ポンコツ知恵袋に表示するユーザーのランク.</param>
		/// <param name="tips_data_list">ポンコツ知恵袋データリスト.(TipsIdの小さい順に並んでいること)</param>
		/// <returns>Tips情報.</returns>
		private TipsTable.TipsData GetTipsData( int user_rank, List<TipsTable.TipsData> tips_data_list )
		{
			// デフォルトのTipsデータ設定
			TipsTable.TipsData default_tips_data = tips_data_list[ 0 ];

			// 表示対象のインデックスリストを作る
			List<int> target_idx_list = new List<int>( tips_data_list.Count );
			for( int i = 0; i < tips_data_list.Count; i++ )
			{
				// Both rank bounds are inclusive: with user_rank 10, a record spanning 5 to 10
				// qualifies and one starting at 11 does not.
				if( tips_data_list[ i ].DisplayStartRank <= user_rank &&
					tips_data_list[ i ].DisplayEndRank >= user_rank )
				{
			        target_idx_list.Add( i );
				}
			}

			// With no record in range, the first entry (the lowest TipsId) is returned, so the
			// list must hold at least one entry.
			if( target_idx_list.Count > 0 )
			{
				// The upper bound is exclusive, so with three matches r is 0, 1 or 2.
				int r = UnityEngine.Random.Range( 0, target_idx_list.Count );
				default_tips_data = tips_data_list[ target_idx_list[ r ] ];
			}

			return default_tips_data;
		}

		/// <summary>
		/// 非表示
		/// </summary>
		/// <returns></returns>
		public void Hide()
		{
			base.SetActive(false);
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="data"></param>
		/// <param name="base_type"></param>
		public void SetUp(TipsTable.TipsData data, CpBaseType base_type)
		{
			// 画像
			image_var.gameObject.SetActive(false);

			// タイトル、本文
			tpb_title_txt_var.text = data.TipsTitle;
			tpb_txt_var.text = data.TipsDescription;
			tpb_txt_var.gameObject.SetActive(!string.IsNullOrEmpty(data.TipsDescription));

			// 画像
			LoadSprite(data.TipsImgPath, (Sprite[] sps) =>
				{
					// The image, hidden above, is shown only when the load yields at least one
					// sprite, and only the first sprite is used.
					if(image_var != null && sps != null && sps.Length > 0)
					{
						image_var.sprite = sps[0];
						image_var.gameObject.SetActive(true);
					}
				});

			// 背景
			float alpha	= 0.0f;
			switch(base_type)
			{
			case CpBaseType.Transparent:
				alpha = 0.0f;
				break;
			case CpBaseType.Translucent:
				alpha = 0.5f;
				break;
			case CpBaseType.Opaque:	
				alpha = 1.0f;
				break;
			}
			// Only alpha varies: the background is always black, at 0, 0.5 or 1 opacity.
			base_.color = new Color(0.0f, 0.0f, 0.0f, alpha);
		}
	}
}

/*
 * Holds a record for loading an image later, and two shop popups: one asks whether to spend gems
 * to add equipment slots, the other whether to spend a gem to refill TP. Each popup's SetUp finds
 * its texts and buttons by fixed child paths, fills them from the arguments and wires OK to
 * OnClickOkBtn and both cancel and close to OnClickCloseBtn. Those handlers do nothing but raise
 * OnClickOkEvent or OnClickCloseEvent, so whoever opens the popup subscribes to the events and
 * decides what the choice does.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using MiniJSON;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	// 画像遅延ロードのためのクラス
	public class CpExchangeImageLoadInfo
	{
		/// <summary>
		/// QueueInfo is not set here and stays null until a caller assigns it.
		/// </summary>
		public CpExchangeImageLoadInfo( string image_url , Image target_image ) {
			ImageUrl = image_url;
			TargetImage = target_image;
		}
		public string ImageUrl
		{
			get;
			set;
		}
		public Image TargetImage
		{
			get;
			set;
		}
		public CpApplicationUIBase.LoadSpriteQueInfo QueueInfo
		{
			get;
			set;
		}

	}

	// 拡張ボタンを押したときに出てくる
	public class CpShopEquipBoxEx : CpApplicationPopupUIBase
	{		
		// Content
		private	UnityEngine.UI.Text				title_text_;				//!< タイトル
		private	UnityEngine.UI.Text				text1_;						//!< テキスト１
		private	UnityEngine.UI.Text				text2_;						//!< テキスト２
		private	UnityEngine.UI.Text				text3_;						//!< テキスト３
		private UnityEngine.UI.Text				ok_btn_text_;				//!< OKボタンのテキスト
		// ボタン
		private Button					ok_btn_;					//!< OKボタン
		private Button					cancel_btn_;				//!< キャンセルボタン
		private Button					close_btn_;					//!< 閉じるボタン
		//ユーザ情報
		private CpUserInfo				user_info_;
		// イベント追加
		public event Action OnClickOkEvent;							//!< OKを押下
		public event Action OnClickCloseEvent;						//!< 閉じるを押下

		/// <summary>
		/// The child paths must match the popup's hierarchy: FindChild returns null for a missing
		/// child, and the GetComponent call on it then throws.
		/// </summary>
		public void SetUp ( ShopTable.ShopData expand_data , int equipment_possession_limit_count , CpUserInfo user_info)
		{
			user_info_ = user_info;
			//-- タイトルを設定
			title_text_ = transform.FindChild ("Content/Title/Text").GetComponent<Text> ();
			title_text_.text = "装備品所持枠の拡張";
			//--リスト１テキストを設定
			text1_ = transform.FindChild ("Content/Text 1").GetComponent<Text> ();
			// The gem cost comes from AssetNumber and the added slots from FunctionParameter1;
			// with 10 and 5 the text asks to spend 10 gems to add 5 slots.
			text1_.text = "ジェムｘ" + expand_data.AssetNumber + "を消費して\n装備品所持枠を" + expand_data.FunctionParameter1 + "個拡張しますか？";
			//--リスト２テキストを設定
			text2_ = transform.FindChild ("Content/Text 2").GetComponent<Text> ();
			text2_.text = "現在の装備品所持枠";
			//--リスト３テキストを設定
			text3_ = transform.FindChild ("Content/Black/Text 3").GetComponent<Text> ();
			// Shows the user's current slot count over the limit passed in, e.g. 100 and 300 give
			// "100 / 300".
			text3_.text = user_info_.MaxEquipmentCount + " / " + equipment_possession_limit_count;
			//--OKボタン　TEXT設定
			ok_btn_text_ = transform.FindChild ("Content/BtnOK/Text").GetComponent<Text> ();
			ok_btn_text_.text = "拡張する";
			//-- OKボタン
			ok_btn_ = transform.FindChild ("Content/BtnOK").GetComponent<Button> ();
			// Runtime listeners are cleared before adding, so calling SetUp again does not
			// register the handler twice and raise the event twice per click.
			ok_btn_.onClick.RemoveAllListeners ();
			ok_btn_.onClick.AddListener (OnClickOkBtn);
			//-- Cancelボタン
			cancel_btn_ = transform.FindChild ("Content/BtnNo").GetComponent<Button> ();
			cancel_btn_.onClick.RemoveAllListeners ();
			// Cancel and close share one handler, so subscribers of OnClickCloseEvent cannot tell
			// which was pressed.
			cancel_btn_.onClick.AddListener (OnClickCloseBtn);
			//-- 閉じるボタン
			close_btn_ = transform.FindChild ("Content/BtnClose").GetComponent<Button> ();
			close_btn_.onClick.RemoveAllListeners ();
			close_btn_.onClick.AddListener (OnClickCloseBtn);
		}
		// ボタンイベント/////////////////////////////////////////////////////////////////
		// Ok
		public void OnClickOkBtn()
		{
			// With no subscriber a click has no effect.
			if( null != OnClickOkEvent)
			{
				OnClickOkEvent();
			}
		}
		// Close
		public void OnClickCloseBtn()
		{
			if( null != OnClickCloseEvent)
			{
				OnClickCloseEvent ();
			}
		}
	}
		/////////////////////////////////////////////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////////////////////////////////////////////////
		// TP回復//////////////////////////////////////////////////////////////////////////////////////
		public class CpShopTpRecovery : CpApplicationPopupUIBase
		{		
			// Content タイトルとテキスト
			private	UnityEngine.UI.Text				title_text_;				//!< タイトル
			private	UnityEngine.UI.Text				text1_;						//!< メインテキスト
			private	UnityEngine.UI.Text				text2_;						//!< テキスト２
			private	UnityEngine.UI.Text				text3_;						//!< 現在のＴＰ
			private UnityEngine.UI.Text				ok_btn_text_;				//!< OKボタンのテキスト
			// ボタン
			private Button					ok_btn_;					//!< OKボタン
			private Button					cancel_btn_;				//!< キャンセルボタン
			private Button					close_btn_;					//!< 閉じるボタン
			// ユーザ情報
			private CpUserInfo				user_info_;
			// イベント追加
			public event Action OnClickOkEvent;							//!< OKを押下
			public event Action OnClickCloseEvent;						//!< 閉じるを押下

			/// <summary>
			/// Only user info is taken; the gem cost in the text is fixed at one and not read from
			/// any data.
			/// </summary>
			public void SetUp (  CpUserInfo user_info)
			{
				user_info_ = user_info;
				//-- タイトルを設定
				title_text_ = transform.FindChild ("Content/Title/Text").GetComponent<Text> ();
				title_text_.text = "TP回復";
				//--リスト１テキストを設定
				text1_ = transform.FindChild ("Content/Text 1").GetComponent<Text> ();
				text1_.text = "ジェムｘ１を消費して\nＴＰを全回復しますか？";
				//--リスト２テキストを設定
				text2_ = transform.FindChild ("Content/Text 2").GetComponent<Text> ();
				text2_.text = "現在のＴＰ";
				//--リスト３テキストを設定
				text3_ = transform.FindChild ("Content/Black/Text 3").GetComponent<Text> ();
				// Current over total TP without spaces, e.g. 3 and 10 give "3/10".
				text3_.text = user_info_.CurrentTp + "/" + user_info_.TotalTp;
				//--OKボタン　TEXT設定
				ok_btn_text_ = transform.FindChild ("Content/BtnOK/Text").GetComponent<Text> ();
				ok_btn_text_.text = "回復する";
				//-- OKボタン
				ok_btn_ = transform.FindChild ("Content/BtnOK").GetComponent<Button> ();
				ok_btn_.onClick.RemoveAllListeners ();
				ok_btn_.onClick.AddListener (OnClickOkBtn);
				//-- Cancelボタン
				cancel_btn_ = transform.FindChild ("Content/BtnNo").GetComponent<Button> ();
				cancel_btn_.onClick.RemoveAllListeners ();
				cancel_btn_.onClick.AddListener (OnClickCloseBtn);
				//-- 閉じるボタン
				close_btn_ = transform.FindChild ("Content/BtnClose").GetComponent<Button> ();
				close_btn_.onClick.RemoveAllListeners ();
				close_btn_.onClick.AddListener (OnClickCloseBtn);
			}
			void Update()
			{
			}
			/// ボタンイベント/////////////////////////////////////////////////////////////////
			// Ok
			public void OnClickOkBtn()
			{
				if( null != OnClickOkEvent)
				{
					OnClickOkEvent();
				}
			}
			// Close
			public void OnClickCloseBtn()
			{
				if( null != OnClickCloseEvent)
				{
					OnClickCloseEvent ();
				}
			}
		}
	}

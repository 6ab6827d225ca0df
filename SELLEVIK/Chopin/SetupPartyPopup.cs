/*
 * Edits a party's name, join type, category and member count for creating or updating a party, and
 * hands the result to the caller's confirm callback. Awake wires the buttons and input filtering.
 * Setup must run before use: it sets the mode, the baseline and working copies of the party, the
 * toggles and the member counter. Typing updates the working copy's name and enables the confirm
 * buttons only for a non-empty name. On confirm, the UI state is read back into the working copy,
 * and an update that changes nothing is treated as a close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class SetupPartyPopup : CpApplicationPopupUIBase
	{
		private class Components : ITransformToClassBinder
		{
			public InputField InputField;         // Camp/SetupPartyPopup/port_00/Image_InputField

			public Transform NumberCounter;       // Camp/SetupPartyPopup/port_00/btn_2/CpUINumberCounter_NumberCounter

			public Text number_text;              // Camp/SetupPartyPopup/port_00/btn_2/Text

			public Button btn_party_del;          // Camp/SetupPartyPopup/port_00/btn_notice_del/btn_party_del

			public Toggle btn_3_a;                // Camp/SetupPartyPopup/port_00/btn_3/btn_a
			public Toggle btn_3_b;                // Camp/SetupPartyPopup/port_00/btn_3/btn_b
			public Toggle btn_3_c;                // Camp/SetupPartyPopup/port_00/btn_3/btn_c
			public Toggle btn_4_a;                // Camp/SetupPartyPopup/port_00/btn_4/btn_a
			public Toggle btn_4_b;                // Camp/SetupPartyPopup/port_00/btn_4/btn_b

			public Button btn_create;             // Camp/SetupPartyPopup/port_00/btn_create
			public Button btn_update;             // Camp/SetupPartyPopup/port_00/btn_update
			public Button btn_close;              // Camp/SetupPartyPopup/port_00/btn_close
		}
		/// <summary>
		/// Selects which confirm button Setup shows. NONE matches neither branch and leaves the
		/// buttons' visibility as it was.
		/// </summary>
		public enum Type
		{
			NONE = 0,	//!< 未設定.
			CREATE,		//!< 作成.
			UPDATE,		//!< 更新.
		}

		#region field

		private Components	components_;
		private CpSceneBaseWithTitlePanelFsm fsm_ = null;
		private CpUINumberCounter	member_number_counter_;
		private PartyInfo party_info_;
		/// <summary>
		/// Baseline for detecting an unchanged update. party_info_ is the working copy passed to
		/// the confirm callback.
		/// </summary>
		private PartyInfo init_info_;
		private Type type_ = Type.NONE;

		private Action<PartyInfo> confirm_callback_;
		private Action close_callback_;

		#endregion
		//--------------------------------
		//! 初期化.
		//--------------------------------
		private void Awake()
		{
			this.components_ = new Components();
			this.components_.Bind(this.transform);

			// RemoveAllListeners drops earlier runtime listeners before the new one is added, so
			// each click calls the handler once. Listeners set in the Inspector are not removed by
			// it.
			this.components_.btn_create.onClick.RemoveAllListeners();
			this.components_.btn_create.onClick.AddListener(this.OnConfirmButton);

			this.components_.btn_update.onClick.RemoveAllListeners();
			this.components_.btn_update.onClick.AddListener(this.OnConfirmButton);

			this.components_.btn_close.onClick.RemoveAllListeners();
			this.components_.btn_close.onClick.AddListener(this.OnCloseButton);

			// 入力監視
			this.components_.InputField.onValidateInput = null;
			// Clearing onValidateInput first leaves OnPartyNameInput as the only validator.
			this.components_.InputField.onValidateInput += this.OnPartyNameInput;
			this.components_.InputField.onValueChanged.RemoveAllListeners();
			this.components_.InputField.onValueChanged.AddListener(this.OnChangePartyName);
			this.components_.InputField.characterLimit = PartyDefine.PARTY_NAME_MAX_LENGTH;


		}
		/// <summary>
		/// Returning '\0' from onValidateInput makes the InputField drop the character. Each half
		/// of a surrogate pair is tested on its own, so characters outside the Basic Multilingual
		/// Plane never enter the name.
		/// </summary>
		private char OnPartyNameInput(string text, int charIndex, char addedChar)
		{
			// 外字・機種依存文字は除去する
			if (char.IsSurrogate(addedChar))
			{
				// サロゲートペア全半角文字はnullにする
				addedChar = '\0';
			}
			return addedChar;
		}
		public void Setup(CpSceneBaseWithTitlePanelFsm fsm , Type type, Action<PartyInfo> confirm_callback, Action close_callback, PartyInfo init_info = null)
		{
			this.fsm_ = fsm;
			this.type_ = type;
			this.confirm_callback_ = confirm_callback;
            this.close_callback_ = close_callback;
			// Two separate clones leave the caller's object untouched and let OnConfirmButton
			// compare the edited copy with the starting state.
			if (init_info != null)
			{
				this.init_info_ = init_info.Clone();
				this.party_info_ = init_info.Clone();
			}
			else
			{
				this.init_info_ = new PartyInfo();
				this.party_info_ = new PartyInfo();
				// Without an initial party, only the baseline gets the default member count, and
				// the counter starts from that value below.
				init_info_ .member_count = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.PARTY_DEFULAT_MEMBER_COUNT);
			}

			// Create mode hides the dissolve button. Update mode shows it and binds it to
			// OnDissolutionCallback.
			if( type_ == Type.CREATE )
			{
				// 作成.
				this.components_.btn_update.gameObject.SetActive( false );
				this.components_.btn_create.gameObject.SetActive( true );
				this.components_.btn_party_del.gameObject.SetActive( false );
			}
			else if( type_ == Type.UPDATE )
			{
				// 更新.
				this.components_.btn_create.gameObject.SetActive( false );
				this.components_.btn_update.gameObject.SetActive( true );
				this.components_.btn_party_del.gameObject.SetActive( true );

				this.components_.btn_party_del.onClick.RemoveAllListeners();
				this.components_.btn_party_del.onClick.AddListener(this.OnOnDissolution);


			}

			//パーティ名.
			this.components_.InputField.text = init_info_.name;

			//参加区分.
			SetJoinType(init_info_.join);

			//カテゴリ.
			SetCategoryType(init_info_.category);

			// 人数.
			this.member_number_counter_ = CpUINumberCounter.Create( this.components_.NumberCounter.gameObject, this.fsm_);
			this.member_number_counter_.gameObject.SetActive( true );

			// Hides the counter's own background image when it has one.
			Image img = this.member_number_counter_.GetComponent<Image>();
			if( img != null )
			{
				img.enabled = false;
			}
			// OnUpdateCount is set before the initial draw and SetUp, so later counter changes
			// redraw number_text. SetUp takes the maximum before the minimum.
			this.member_number_counter_.OnUpdateCount = OnRedrawMemberCount;
			OnRedrawMemberCount(init_info_.member_count);
			int min_count = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.PARTY_MIN_MEMBER_COUNT);
			int max_count = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.PARTY_MAX_MEMBER_COUNT);
			this.member_number_counter_.SetUp( init_info_.member_count, max_count, min_count);
			// The counter's own number label is hidden because number_text shows the count.
			this.member_number_counter_.ShowNumberLabel( false );

			//作成ボタンの有効化設定.
			SetupConfirmButtonState();
			
		}

		/// <summary>
		/// 人数表示更新
		/// </summary>
		private void OnRedrawMemberCount(int count)
		{
			this.components_.number_text.text = count.ToString();
		}

		//-----------------------.
		//! パーティ名入力時にコールバックされます.
		//-----------------------.
		private void OnChangePartyName(string party_name)
		{
			// Each edit updates the working copy and re-evaluates the confirm buttons.
			party_info_.name = party_name;
			//作成ボタンの有効化設定.
			SetupConfirmButtonState();
		}
		
		//-----------------------.
		//! 作成ボタンの有効化設定.
		//-----------------------.
		private void SetupConfirmButtonState()
		{
			// Only an exactly empty name disables both buttons; a null name does not equal
			// String.Empty and leaves them enabled. Only one of the two buttons is visible,
			// depending on the mode.
			if (this.party_info_.name == String.Empty )
			{
				this.components_.btn_create.interactable = false;
				this.components_.btn_update.interactable = false;
			}
			else
			{
				this.components_.btn_create.interactable = true;
				this.components_.btn_update.interactable = true;
			}
		}
		
		//-----------------------.
		//! カテゴリー設定.
		//-----------------------.
		private void SetCategoryType(PartyDefine.Category category)
		{
			// All three toggles are cleared first so at most one ends up on. NONE, or any other
			// category, leaves all three off.
			this.components_.btn_3_a.isOn = false;
			this.components_.btn_3_b.isOn = false;
			this.components_.btn_3_c.isOn = false;
			if(category == PartyDefine.Category.EVENT)
			{
				this.components_.btn_3_a.isOn = true;
			}
			else if(category == PartyDefine.Category.BOSS)
			{
				this.components_.btn_3_b.isOn = true;
			}
			else if(category == PartyDefine.Category.ETC)
			{
				this.components_.btn_3_c.isOn = true;
			}
			
		}

		//-----------------------.
		//! 参加区分.
		//-----------------------.
		private void SetJoinType(PartyDefine.JoinType join)
		{
			// Both toggles are cleared first. A join type other than PUBLIC or PRIVATE leaves both
			// off.
			this.components_.btn_4_a.isOn = false;
			this.components_.btn_4_b.isOn = false;
			if(join == PartyDefine.JoinType.PUBLIC)
			{
				this.components_.btn_4_a.isOn = true;
			}
			else if(join == PartyDefine.JoinType.PRIVATE)
			{
				this.components_.btn_4_b.isOn = true;
			}
			
		}

		//-----------------------.
		//! カテゴリー取得.
		//-----------------------.
		private PartyDefine.Category GetCategoryType()
		{
			// Checks the toggles in a, b, c order, so the first one that is on wins. With none on,
			// the result is NONE.
			PartyDefine.Category ret = PartyDefine.Category.NONE ;
			if(this.components_.btn_3_a.isOn)
			{
				ret = PartyDefine.Category.EVENT;
			}
			else if(this.components_.btn_3_b.isOn)
			{
				ret = PartyDefine.Category.BOSS;
			}
			else if(this.components_.btn_3_c.isOn)
			{
				ret = PartyDefine.Category.ETC;
			}
			return ret;
		}

		//-----------------------.
		//! 参加区分取得.
		//-----------------------.
		private PartyDefine.JoinType GetJoinType()
		{
			// Defaults to PUBLIC when neither toggle is on.
			PartyDefine.JoinType ret = PartyDefine.JoinType.PUBLIC;
			if(this.components_.btn_4_a.isOn)
			{
				ret = PartyDefine.JoinType.PUBLIC;
			}
			else if(this.components_.btn_4_b.isOn)
			{
				ret = PartyDefine.JoinType.PRIVATE;
			}
			return ret;
		}

		//-----------------------.
		//! 解散ボタン.
		//-----------------------.
		private void OnOnDissolution()
		{
			// OnDissolutionCallback is a public field set by the caller. With none set, the press
			// does nothing.
			if( OnDissolutionCallback != null)
			{
				OnDissolutionCallback();
			}
		}
		public Action OnDissolutionCallback;

		//-----------------------.
		//! 決定ボタン.
		//-----------------------.
		private void OnConfirmButton()
		{
			// コールバック.
			if (confirm_callback_ != null)
			{
				// The UI is read back into the working copy only when a confirm callback exists;
				// otherwise the press does nothing.
				party_info_.name = this.components_.InputField.text;
				party_info_.category = GetCategoryType();
				party_info_.join = GetJoinType();
				party_info_.member_count = this.member_number_counter_.Count;
				
				// In update mode, a party equal to the baseline under PartyInfo.Equals is handled
				// as a close, and the confirm callback is not called.
				if(type_ == Type.UPDATE && party_info_.Equals(init_info_))
				{
					OnCloseButton();
					return;
				}
				confirm_callback_(party_info_);
			}
		}

		//-----------------------.
		//! 閉じるボタン.
		//-----------------------.
		private void OnCloseButton()
		{
			if( close_callback_ != null)
			{
				close_callback_();
			}
		}

	}
}

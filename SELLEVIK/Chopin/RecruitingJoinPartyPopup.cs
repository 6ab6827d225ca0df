/*
 * Drives the confirmation popup for joining a recruited party. Awake looks up the window's texts,
 * description field, buttons and mask by hierarchy path, and SetUp then wires the description
 * field and the three buttons to the caller's callbacks and fills the four job slots. Each button
 * goes through Close with its own callback, so the caller hears the choice as part of closing.
 * Typed and set description text has half-width spaces turned into full-width ones. Slot names and
 * icons come from the FSM's selection data and its icon containers, matched by id in GetJobIcon.
 * SetUp uses the components Awake found without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 募集：参加確認画面.
	/// </summary>
	public class RecruitingJoinPartyPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// Path prefix for the lookups that start from this popup's own transform; lookups under
		/// the input field or the buttons use short relative paths instead.
		/// </summary>
		private const string WINDOW = "cfrpp_content/cfrpp_win/";	//!<ウィンドウ

		/// <summary>
		/// Set by SetUp before ChangeJobIcon runs, because ChangeJobIcon and GetJobIcon read the
		/// selection data and icon containers through it.
		/// </summary>
		private ContentFinderSceneFsm fsm_;	//!< FSM

		private Button button_job_;		//!< 使用ジョブボタン
		private Text text_title_;		//!< タイトルテキスト

		private Text text_info_;		//!< ジョブ固定テキスト

		private InputField input_field_description_;	//!< 連絡事項入力フィールド
		private Text text_description_;			//!< 連絡事項表示テキスト
		private Text text_description_base_;		//!< 連絡事項表示テキスト（ベース）

		private Text text_caution_;		//!< 注意書きテキスト
		private Text text_caution_two_;	//!< 注意書きテキストその２

		private Button button_yes_;		//!< 決定ボタン
		private Button button_no_;		//!< 戻るボタン

		private Text text_yes_;			//!< 決定ボタンテキスト
		private Text text_no_;			//!< 戻るボタンテキスト

		private Transform mask_yes_;	//!< 決定ボタンマスク

		//リストコンテナ
		private List<JobIconInfo> jobicon_container_ = new List<JobIconInfo>();

		/// <summary>
		/// ジョブアイコン情報.
		/// </summary>
		public class JobIconInfo
		{
			/// <summary>
			/// One job slot: the icon image, the name text, and the mask object whose active state
			/// follows the slot's Use value.
			/// </summary>
			public Image image_icon_;
			public Text text_;
			public Transform mask_;
		}
		/// <summary>
		/// 連絡事項のセット.
		/// </summary>
		/// <param name="msg">メッセージ.</param>
		public void SetDescription(string msg)
		{
			// Looks up the description text itself when the field is still null. The path reaches
			// the same child that Awake finds under the input field.
			if (text_description_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_msg_btn/cfrlpp_hostmsg_tx_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_description_ = c;
					});
				});
				
			}

			if (text_description_ != null && !String.IsNullOrEmpty(msg))
			{
				text_description_.text = msg.Replace(" ","\u3000");
			}
		}
		/// <summary>
		/// 開始関数.
		/// </summary>
		private void Awake()
		{
			// Each lookup runs only while its field is null and assigns the field inside the
			// callback chain. A field that stays null counts as a missing child for the null
			// checks later in this class.
			if (text_title_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_title/cfrpp_title_tx_1", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_title_ = c;
					});
				});
			}

			if (text_info_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_tx_1", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_info_ = c;
					});
				});
			}

			if (input_field_description_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_msg_btn", (t) =>
				{
					t.TryGetComponent<InputField>( (c) =>
					{
						input_field_description_ = c;
					});
				});
			}

			// These lookups run whenever the input field was found. They are not guarded by a null
			// check, so they replace any description text cached earlier by SetDescription.
			if (input_field_description_ != null)
			{
				input_field_description_.transform.TryFind( "cfrlpp_hostmsg_tx_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_description_ = c;
					});
				});

				input_field_description_.transform.TryFind( "cfrlpp_hostmsg_tx_var_base", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_description_base_ = c;
					});
				});
			}
		
			if (text_caution_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_tx_2", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_caution_ = c;
					});
				});
			}

			if (text_caution_two_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_tx_3_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_caution_two_ = c;
					});
				});
			}

			if (button_job_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_jobs/cfrpp_job_btn", (t) =>
				{
					t.TryGetComponent<Button>( (c) =>
					{
						button_job_ = c;
					});
				});
			}

			if (button_yes_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_btns/cfrpp_btn_yes", (t) =>
				{
					t.TryGetComponent<Button>( (c) =>
					{
						button_yes_ = c;
					});
				});
			}

			if (button_no_ == null)
			{
				this.transform.TryFind( WINDOW + "cfrpp_btns/cfrpp_btn_no", (t) =>
				{
					t.TryGetComponent<Button>( (c) =>
					{
						button_no_ = c;
					});
				});
			}

			// Label and mask are looked up relative to the yes button, so they are skipped when
			// that button was not found.
			if (button_yes_ != null)
			{
				if (text_yes_ == null)
				{
					button_yes_.transform.TryFind( "Text", (t) =>
					{
						t.TryGetComponent<Text>( (c) =>
						{
							text_yes_ = c;
						});
					});
				}

				if (mask_yes_ == null)
				{
					button_yes_.transform.TryFind( "btn_ov_black", (t) =>
					{
						t.TryGetComponent<Transform>( (c) =>
						{
							mask_yes_ = c;
						});
					});
				}
			}
			
			if (button_no_ != null && text_no_ == null)
			{
				button_no_.transform.TryFind( "Text", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_no_ = c;
					});
				});
			}
		}
	
		/// <summary>
		/// OnDestroy
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// 表示アニメーション処理.
		/// </summary>
		/// <param name="complete_open">アニメーション時処理.</param>
		public override void OpenAnimation( Action complete_open)
		{
			// Moves the popup to the end of its parent's child list, so it draws above its sibling
			// UI before the base animation starts.
			this.gameObject.GetComponent<Transform>().SetAsLastSibling();
			base.OpenAnimation( complete_open);
		}
		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="fsm">FSM.</param>
		public void SetUp( ContentFinderSceneFsm fsm, Action select_member_callback, Action join_callback, Action cancel_callback, Action<string> end_edit_callback)
		{
			fsm_ = fsm;
			//入力完了処理
			input_field_description_.onEndEdit.RemoveAllListeners();
			// Listeners are cleared before adding, so calling SetUp again does not stack duplicate
			// handlers on the same field.
			input_field_description_.onEndEdit.AddListener( ( str ) => { end_edit_callback( str); });
			//入力時処理
			input_field_description_.onValueChanged.RemoveAllListeners();
			// Every edit clears the base text and writes the value back with spaces replaced by
			// U+3000. The result has no half-width spaces left for a later pass to change.
			input_field_description_.onValueChanged.AddListener( ( str) => { text_description_base_.text = string.Empty; input_field_description_.text = str.Replace(" ", "\u3000");});
			//初期値の反映
			text_description_base_.text = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23013);
			// The caller gets the default text at once, so its stored description starts equal to
			// the default even if the user never edits.
			end_edit_callback( text_description_base_.text);
			//注意書きのテキスト調整
			text_caution_two_.gameObject.SetActive(false);
			//コールバック登録
			button_job_.onClick.RemoveAllListeners();
			// The job button goes to select_member_callback, yes goes to join_callback and no goes
			// to cancel_callback, each after closing the popup.
			button_job_.onClick.AddListener( () => { Close( select_member_callback); });
			button_yes_.onClick.RemoveAllListeners();
			button_yes_.onClick.AddListener( () => { Close( join_callback); });
			button_no_.onClick.RemoveAllListeners();
			button_no_.onClick.AddListener( () => { Close( cancel_callback); });
			//ジョブアイコン処理
			ChangeJobIcon(fsm);
		}

		/// <summary>
		/// ジョブアイコン書き換え.
		/// </summary>
		/// <param name="fsm">FSM.</param>
		private void ChangeJobIcon(ContentFinderSceneFsm fsm)
		{
			// Visits slots cfrpp_job2 through cfrpp_job5 (i from 2 to 5), mapping each one to
			// selection index i-2, which runs from 0 to 3.
			Transform root = null;
			int job_id = 0;
			bool is_job = false;
			JobIconInfo icon_info = new JobIconInfo();
			for (int i = 2; i < 6; i++)
			{
				this.transform.TryFind( WINDOW + "cfrpp_jobs/cfrpp_job_btn/cfrpp_job" + i, (t) =>
				{
					t.TryGetComponent<Transform>( (c) =>
					{
						root = c;
					});
				});

				root.TryFind( "cfrpp_job_icon_var", (t) =>
				{
					t.TryGetComponent<Image>( (c) =>
					{
						icon_info.image_icon_ = c;
					});
				});

				root.TryFind( "cfrpp_job_tx_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						icon_info.text_ = c;
					});
				});

				root.TryFind( "cfrpp_job_mask", (t) =>
				{
					t.TryGetComponent<Transform>( (c) =>
					{
						icon_info.mask_ = c;
					});
				});
				// The mask shows when Use at that index is above zero; for example, Use[0] = 1
				// activates the mask of cfrpp_job2.
				icon_info.mask_.gameObject.SetActive(fsm_.SelectData.Use[i-2]>0);

				// fsm.Change returns the id to look up and sets is_job through ref. GetJobIcon
				// treats that id as a job id when is_job is true and as a job category id
				// otherwise.
				job_id = fsm.Change( fsm.SelectData.SelectJobId[i-2], ref is_job);
				icon_info.image_icon_.sprite = this.GetJobIcon( job_id, is_job, ref icon_info.text_);
				jobicon_container_.Add(icon_info);
			}
		}

		/// <summary>
		/// 連絡事項の初期化.
		/// </summary>
		public void RestDescription()
		{
			// Resets all three description views to the table default. Each is null-guarded, so
			// this works whichever components were found.
			string default_text = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23013);
			if (text_description_ != null)
			{
				text_description_.text = default_text;
			}
			if (text_description_base_ != null)
			{
				text_description_base_.text = default_text;
			}
			if (input_field_description_ != null)
			{
				input_field_description_.text = default_text;
			}
		}

		/// <summary>
		/// ジョブアイコン取得.
		/// </summary>
		/// <returns>ジョブアイコン.</returns>
		/// <param name="job_id">ジョブID.</param>
		private Sprite GetJobIcon( int job_id, bool is_job, ref Text name)
		{
			// For a job, the name comes from the master job table and the sprite from the first
			// matching entry in fsm_.JobIconContainer. The name loop scans the whole table, so
			// with duplicate ids the last match wins.
			if (is_job)
			{
				foreach (JobTable.JobData data in fsm_.GetGameMain().MasterData.JobTable.GetAllData)
				{
					if (data.JobId == job_id)
					{
						name.text = data.JobName;
					}
				}

				for (int i = 0; i < fsm_.JobIconContainer.Count; i++)
				{
					if (fsm_.JobIconContainer[i].job_id_ == job_id)
					{
						return fsm_.JobIconContainer[i].sprite_;
					}
				}
			}
			else
			{
				// For a category, the name and sprite both come from the first
				// JobCategoryIconContainer entry with a matching category id.
				for (int i = 0; i < fsm_.JobCategoryIconContainer.Count; i++)
				{
					if (fsm_.JobCategoryIconContainer[i].job_category_id_ == job_id)
					{
						name.text = fsm_.JobCategoryIconContainer[i].text_;
						return fsm_.JobCategoryIconContainer[i].sprite_;
					}
				}
			}

			// With no match the slot sprite becomes null. The name keeps its old text unless a job
			// table entry matched.
			return null;
		}
	}
}

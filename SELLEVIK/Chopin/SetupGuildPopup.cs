/*
 * Edits a guild's name, comment, mood and join type and hands the result to a confirm callback;
 * Type only chooses the confirm button's label. Setup builds two objects from the starting values,
 * wires each field and toggle to a handler, then fills the widgets, whose change events write into
 * guild_info_. Input rejects surrogate characters, and the comment is held to three lines and 96
 * characters. Confirm is disabled while the name is empty. complete_setup_ limits the sound effect
 * to changes made after Setup; Close clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ギルド作成、ギルド設定変更画面
	/// </summary>
	public class SetupGuildPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// Used only to pick the confirm label in Setup; NONE leaves the label unchanged.
		/// </summary>
		public enum Type
		{
			NONE,
			CREATE,			// 作成
			UPDATE,		// 変更保存
		}

		private readonly int GUILD_COMMENT_LENGTH_LIMIT = 96;
		/// <summary>
		/// OnChangeGuildComment trims the comment once it holds this many newlines.
		/// </summary>
		private readonly int GUILD_COMMENT_LINE_LIMIT = 3;

		private Components	components_		= null;

		private CpSceneBaseWithTitlePanelFsm scene_ = null;

		/// <summary>
		/// guild_info_ is the object the handlers edit and confirm_action_ receives; init_info_
		/// only supplies the starting values shown in the widgets.
		/// </summary>
		private GuildScene.GuildInfo guild_info_ = null;
		private GuildScene.GuildInfo init_info_ = null;

		private Type type_ = Type.NONE;

		private Action<GuildScene.GuildInfo>	confirm_action_	= null;
		private Action	close_action_	= null;

		// 初期化が完了しているか.
		private bool complete_setup_ = false;

		#region コンストラクタ

		public SetupGuildPopup()
		{
			
		}

		#endregion

		/// <summary>
		/// complete_setup_ becomes true only at the end, so the toggle changes Setup itself makes
		/// update guild_info_ without playing a sound.
		/// </summary>
		public void Setup(CpSceneBaseWithTitlePanelFsm scene, Type type, Action<GuildScene.GuildInfo> confirm_action, Action close_action, GuildScene.GuildInfo init_info = null)
		{
			scene_ = scene;
			type_ = type;

			confirm_action_		= confirm_action;
			close_action_		= close_action;

			if(init_info != null)
			{
				init_info_ = new GuildScene.GuildInfo(init_info);
				guild_info_ = new GuildScene.GuildInfo(init_info);
			}
			else
			{
				init_info_ = new GuildScene.GuildInfo();
				guild_info_ = new GuildScene.GuildInfo();
			}

			components_ = new Components();
			components_.Bind(transform);

			components_.btn_confirm.onClick.RemoveAllListeners();
			components_.btn_confirm.onClick.AddListener(OnConfirmButton);

			if(type_ == Type.CREATE)
			{
				components_.lsc_winbtn_yes_tx_var.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95012);
			}
			else if(type_ == Type.UPDATE)
			{
				components_.lsc_winbtn_yes_tx_var.text = TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95013);
			}

			components_.btn_close.onClick.RemoveAllListeners();
			components_.btn_close.onClick.AddListener(OnCloseButton);

			// ギルド名入力
			components_.lsc_msg_btn_name_var.onValidateInput = null;
			components_.lsc_msg_btn_name_var.onValidateInput += OnGuildNameInput;
			components_.lsc_msg_btn_name_var.onValueChanged.RemoveAllListeners();
			components_.lsc_msg_btn_name_var.onValueChanged.AddListener(OnChangeGuildName);
			components_.lsc_msg_btn_name_var.text = init_info_.name;

			// Setting onValidateInput to null before += drops any validator from an earlier Setup,
			// so only one stays attached; the name field above uses the same pattern.
			components_.lsc_msg_btn_int_var.onValidateInput = null;
			components_.lsc_msg_btn_int_var.onValidateInput += OnGuildCommentInput;
			components_.lsc_msg_btn_int_var.onValueChanged.RemoveAllListeners();
			components_.lsc_msg_btn_int_var.onValueChanged.AddListener(OnChangeGuildComment);
			components_.lsc_msg_btn_int_var.characterLimit = GUILD_COMMENT_LENGTH_LIMIT;
			components_.lsc_msg_btn_int_var.text = init_info_.comment;

			components_.mood_type_1.onValueChanged.RemoveAllListeners();
			components_.mood_type_1.onValueChanged.AddListener(OnChangeGuildMood);
			components_.mood_type_2.onValueChanged.RemoveAllListeners();
			components_.mood_type_2.onValueChanged.AddListener(OnChangeGuildMood);
			components_.mood_type_3.onValueChanged.RemoveAllListeners();
			components_.mood_type_3.onValueChanged.AddListener(OnChangeGuildMood);

			// The listeners are already registered, so turning the matching toggle on goes through
			// OnChangeGuildMood while complete_setup_ is false. This refreshes guild_info_.mood
			// silently.
			SetMoodType(init_info_.mood);

			// 参加タイプ設定
			components_.join_type_1.onValueChanged.RemoveAllListeners();
			components_.join_type_1.onValueChanged.AddListener(OnChangeGuildJoinType);
			components_.join_type_2.onValueChanged.RemoveAllListeners();
			components_.join_type_2.onValueChanged.AddListener(OnChangeGuildJoinType);
			components_.join_type_3.onValueChanged.RemoveAllListeners();
			components_.join_type_3.onValueChanged.AddListener(OnChangeGuildJoinType);

			SetJoinType(init_info_.join);

			// An empty name keeps confirm disabled, and OnChangeGuildName keeps the button in step
			// as the user types.
			components_.btn_confirm.interactable = guild_info_.name != string.Empty;

			complete_setup_ = true;
		}

		public override void Close()
		{
			base.Close();

			complete_setup_ = false;
		}

		/// <summary>
		/// ギルド気分タイプの設定
		/// </summary>
		private void SetMoodType(int mood)
		{
			// No toggle stands for NONE. NONE or any unlisted value leaves all three off, and
			// guild_info_.mood keeps its copied value because the handler ignores off events.
			components_.mood_type_1.isOn = false;
			components_.mood_type_2.isOn = false;
			components_.mood_type_3.isOn = false;

			if( mood == (int)GuildScene.MoodType.RELAX )
			{
				components_.mood_type_1.isOn = true;
			}
			else if( mood == (int)GuildScene.MoodType.NORMAL )
			{
				components_.mood_type_2.isOn = true;
			}
			else if( mood == (int)GuildScene.MoodType.HARD )
			{
				components_.mood_type_3.isOn = true;
			}
		}

		/// <summary>
		/// ギルド参加タイプの設定
		/// </summary>
		private void SetJoinType(int join_type)
		{
			components_.join_type_1.isOn = false;
			components_.join_type_2.isOn = false;
			components_.join_type_3.isOn = false;

			if( join_type == (int)GuildScene.JoinType.OPEN )
			{
				components_.join_type_1.isOn = true;
			}
			else if( join_type == (int)GuildScene.JoinType.REQUEST )
			{
				components_.join_type_2.isOn = true;
			}
			else if( join_type == (int)GuildScene.JoinType.CLOSE )
			{
				components_.join_type_3.isOn = true;
			}
		}

		/// <summary>
		/// ギルド気分タイプの取得
		/// </summary>
		private GuildScene.MoodType GetMoodType()
		{
			GuildScene.MoodType type = GuildScene.MoodType.NONE;

			if(components_.mood_type_1.isOn)
			{
				type = GuildScene.MoodType.RELAX;
			}
			else if(components_.mood_type_2.isOn)
			{
				type = GuildScene.MoodType.NORMAL;
			}
			else if(components_.mood_type_3.isOn)
			{
				type = GuildScene.MoodType.HARD;
			}

			return type;
		}

		/// <summary>
		/// ギルド参加タイプの取得
		/// </summary>
		private GuildScene.JoinType GetJoinType()
		{
			GuildScene.JoinType type = GuildScene.JoinType.NONE;

			if(components_.join_type_1.isOn)
			{
				type = GuildScene.JoinType.OPEN;
			}
			else if(components_.join_type_2.isOn)
			{
				type = GuildScene.JoinType.REQUEST;
			}
			else if(components_.join_type_3.isOn)
			{
				type = GuildScene.JoinType.CLOSE;
			}

			return type;
		}

		#region イベント

		/// <summary>
		/// ギルド名入力コールバック
		/// </summary>
		public char OnGuildNameInput(string text, int charIndex, char addedChar)
		{
			// 文字コードが「ハイサロゲート」or「ロウサロゲート」の場合は、
			// その文字は入力しない
			if(char.IsSurrogate(addedChar))
			{
				// Returning '\0' makes the input field drop the character. Both halves of a
				// surrogate pair are rejected, so characters outside the Basic Multilingual Plane,
				// such as many emoji, cannot be typed.
				addedChar = '\0';
			}

			// 入力文字を返す
			return addedChar;
		}

		private void OnChangeGuildName(string guild_name)
		{
			guild_info_.name = guild_name;

			components_.btn_confirm.interactable = guild_info_.name != string.Empty;
		}

		/// <summary>
		/// ギルドコメント入力コールバック
		/// </summary>
		public char OnGuildCommentInput(string text, int charIndex, char addedChar)
		{
			// 文字コードが「ハイサロゲート」or「ロウサロゲート」の場合は、
			// その文字は入力しない
			if(char.IsSurrogate(addedChar))
			{
				addedChar = '\0';
			}

			// 入力文字を返す
			return addedChar;
		}

		private void OnChangeGuildComment(string guild_comment)
		{
			// Split returns one more piece than there are newlines, so work.Length - 1 counts
			// newlines. For example, "a\nb\nc\nd" gives 4 pieces and 3 newlines, reaching the
			// limit. Remove then cuts from the last newline onward, leaving "a\nb\nc", so at most
			// three lines are kept.
			string[] work = guild_comment.Split('\n');
			if(work.Length -1 >= GUILD_COMMENT_LINE_LIMIT)
			{
				int last_index = guild_comment.LastIndexOf("\n");
				if(last_index > 0)
				{
					guild_comment = guild_comment.Remove(last_index);
				}
			}

			guild_info_.comment = guild_comment;

			// If writing the trimmed text back raises this handler again, the text now has at most
			// two newlines, so that pass stores it unchanged.
			components_.lsc_msg_btn_int_var.text = guild_info_.comment;
		}

		/// <summary>
		/// ギルド気分タイプ変更
		/// </summary>
		public void OnChangeGuildMood(bool active)
		{
			// Off events are ignored, so when one toggle switches off and another on, only the
			// newly active toggle's value is stored.
			if(active)
			{
				guild_info_.mood = (int)GetMoodType();

				if(complete_setup_)
				{
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
				}
			}
		}

		/// <summary>
		/// ギルド参加タイプ変更
		/// </summary>
		public void OnChangeGuildJoinType(bool active)
		{
			if(active)
			{
				guild_info_.join = (int)GetJoinType();

				if(complete_setup_)
				{
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
				}
			}
		}

		/// <summary>
		/// ギルド情報確定ボタン
		/// </summary>
		private void OnConfirmButton()
		{
			// Passes guild_info_ itself rather than a copy; this handler does not call Close.
			if(confirm_action_ != null)
			{
				confirm_action_(guild_info_);
			}
		}
		private void OnCloseButton()
		{
			if(close_action_ != null)
			{
				close_action_();
			}
		}
		#endregion

		/// <summary>
		/// Setup creates a fresh instance and binds it to the popup's transform each time, before
		/// any of these fields are used.
		/// </summary>
		class Components : ITransformToClassBinder
		{
			public UnityEngine.UI.Button btn_confirm;
			public UnityEngine.UI.Text lsc_winbtn_yes_tx_var;

			public UnityEngine.UI.InputField lsc_msg_btn_name_var;
			public UnityEngine.UI.InputField lsc_msg_btn_int_var;

			public UnityEngine.UI.Toggle mood_type_1;
			public UnityEngine.UI.Toggle mood_type_2;
			public UnityEngine.UI.Toggle mood_type_3;

			public UnityEngine.UI.Toggle join_type_1;
			public UnityEngine.UI.Toggle join_type_2;
			public UnityEngine.UI.Toggle join_type_3;

			public UnityEngine.UI.Button btn_close;
		}
	}
}

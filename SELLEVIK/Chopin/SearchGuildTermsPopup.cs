/*
 * Lets the player pick guild search terms (a name, a mood and a join type) and passes them to a
 * caller-supplied callback. Setup binds the UI, puts the initial terms into the input field and
 * toggles, and copies what the toggles show into now_terms_. The handlers then edit that one
 * object. complete_setup_ is false until Setup finishes and is cleared by Close, so the toggle
 * handlers change nothing and play no sound outside that window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ギルド検索条件設定ポップアップ
	/// </summary>
	public class SearchGuildTermsPopup : CpApplicationPopupUIBase
	{
		private Components	components_		= null;

		private Action<GuildScene.GuildInfo>	confirm_action_	= null;
		private Action	close_action_	= null;

		/// <summary>
		/// The one terms object the handlers edit in place and pass to confirm_action_; each Setup
		/// replaces it with a fresh instance.
		/// </summary>
		private GuildScene.GuildInfo now_terms_ = null;

		private CpSceneBaseWithTitlePanelFsm scene_ = null;

		// 初期化が完了しているか.
		private bool complete_setup_ = false;

		#region コンストラクタ

		public SearchGuildTermsPopup()
		{
			
		}

		#endregion

		/// <summary>
		/// init_terms must not be null, since its fields are read directly. Listeners are removed
		/// before being added, so calling Setup again on the same popup still leaves one handler
		/// per event.
		/// </summary>
		public void Setup(CpSceneBaseWithTitlePanelFsm scene, GuildScene.GuildInfo init_terms, Action<GuildScene.GuildInfo> confirm_action, Action close_action = null)
		{
			scene_ = scene;

			now_terms_ = new GuildScene.GuildInfo();
			now_terms_.mood = (int)GuildScene.MoodType.NONE;
			now_terms_.join = (int)GuildScene.JoinType.NONE;

			components_ = new Components();
			components_.Bind(transform);

			components_.lsc_win_btn_no.onClick.RemoveAllListeners();
			components_.lsc_win_btn_no.onClick.AddListener(OnCloseButton);

			components_.lsc_win_btn_yes.onClick.RemoveAllListeners();
			components_.lsc_win_btn_yes.onClick.AddListener(OnSearchButton);

			components_.lsl_search_btn.onValueChanged.RemoveAllListeners();
			components_.lsl_search_btn.onValueChanged.AddListener(OnChangeGuildName);
			components_.lsl_search_btn.text = init_terms.name;
			now_terms_.name = init_terms.name;
			// complete_setup_ is still false here, so toggle changes made by these calls play no
			// sound; now_terms_ then takes the values the toggles show.
			SetMoodType(init_terms.mood);
			SetJoinType(init_terms.join);
			now_terms_.mood = (int)GetMoodType();
			now_terms_.join = (int)GetJoinType();

			confirm_action_		= confirm_action;
			close_action_		= close_action;

			complete_setup_ = true;
		}

		public override void Close()
		{
			base.Close();

			// With the flag cleared, the mood and join handlers stay inert until the next Setup
			// completes.
			complete_setup_ = false;
		}

		/// <summary>
		/// Clears all four toggles, then turns on the one matching mood. A value matching none of
		/// the cases leaves them all off, and GetMoodType reads that back as NONE.
		/// </summary>
		private void SetMoodType(int mood)
		{
			components_.mood_type_0.isOn = false;
			components_.mood_type_1.isOn = false;
			components_.mood_type_2.isOn = false;
			components_.mood_type_3.isOn = false;

			if( mood == (int)GuildScene.MoodType.NONE )
			{
				components_.mood_type_0.isOn = true;
			}
			else if( mood == (int)GuildScene.MoodType.RELAX )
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

		private void SetJoinType(int join_type)
		{
			components_.join_type_0.isOn = false;
			components_.join_type_1.isOn = false;
			components_.join_type_2.isOn = false;
			components_.join_type_3.isOn = false;

			if( join_type == (int)GuildScene.JoinType.NONE )
			{
				components_.join_type_0.isOn = true;
			}
			else if( join_type == (int)GuildScene.JoinType.OPEN )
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
		/// mood_type_0 is never read: NONE simply means toggles 1–3 are all off. If several are on,
		/// the lowest-numbered one wins; for example, toggles 2 and 3 both on give NORMAL.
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

		private void OnChangeGuildName(string guild_name)
		{
			now_terms_.name = guild_name;
		}

		/// <summary>
		/// 気分タイプ変更
		/// </summary>
		public void OnChangeGuildMood()
		{
			// Reads the toggles instead of taking an argument, and acts only when the result
			// differs from the stored mood. Repeated calls for the same change therefore play the
			// sound once.
			if(complete_setup_ && now_terms_.mood != (int)GetMoodType())
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				now_terms_.mood = (int)GetMoodType();
			}
		}

		/// <summary>
		/// 参加タイプ変更
		/// </summary>
		public void OnChangeGuildJoinType()
		{
			// Same rule as the mood handler, applied to the join toggles and now_terms_.join.
			if(complete_setup_ && now_terms_.join != (int)GetJoinType())
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				now_terms_.join = (int)GetJoinType();
			}
		}

		/// <summary>
		/// Passes now_terms_ itself rather than a copy, so later edits in this popup still change
		/// the object the callback received.
		/// </summary>
		private void OnSearchButton()
		{
			if(confirm_action_ != null)
			{
				confirm_action_(now_terms_);
			}
		}

		/// <summary>
		/// Only runs close_action_. When none was given, the button does nothing, and Close is not
		/// called here.
		/// </summary>
		private void OnCloseButton()
		{
			if(close_action_ != null)
			{
				close_action_();
			}
		}
		#endregion

		/// <summary>
		/// Setup creates a new instance and calls Bind with the popup's transform before any of
		/// these fields are used.
		/// </summary>
		class Components : ITransformToClassBinder
		{
			public UnityEngine.UI.InputField lsl_search_btn;
			public UnityEngine.UI.Toggle join_type_0;
			public UnityEngine.UI.Toggle join_type_1;
			public UnityEngine.UI.Toggle join_type_2;
			public UnityEngine.UI.Toggle join_type_3;
			public UnityEngine.UI.Toggle mood_type_0;
			public UnityEngine.UI.Toggle mood_type_1;
			public UnityEngine.UI.Toggle mood_type_2;
			public UnityEngine.UI.Toggle mood_type_3;
			public UnityEngine.UI.Button lsc_win_btn_yes;
			public UnityEngine.UI.Button lsc_win_btn_no;
		}
	}
}

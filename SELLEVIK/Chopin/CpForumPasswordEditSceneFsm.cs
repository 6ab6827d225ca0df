/*
 * Drives the forum password screen as a state machine whose states share data through the scene
 * object. Initialize needs a CpForumPasswordEditParam start parameter, fetches the inquiry code
 * and current password, then moves to Main. Main builds the view once, shows the stored values and
 * waits for input. Editing runs a keyboard and, on a new value, enters ExecuteEdit to send it to
 * the server; copying writes to the clipboard and enters Copy to confirm. Both return to Main with
 * Finished. Closing the view runs the caller's callback and pops the scene.
 */
using System.Collections;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using Valvador;

namespace SELLEVIK.Chopin
{
	public class CpForumPasswordEditSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		enum StateEvent
		{
			/// <summary>
			/// Finished is shared by Initialize, Copy and ExecuteEdit, and in each case leads back
			/// to Main.
			/// </summary>
			Finished = 0,
			ExecuteEdit,
			Back,
			Copy,
		}

		public class CpForumPasswordEditParam
		{
			public System.Action callback;
		}

		/// <summary>
		/// This class only ever clears the flag, once on each path that calls PopScene.
		/// </summary>
		public static bool NowOpened = false;

		private CpForumPasswordEditParam param_;
		public CpForumPasswordEditParam Parameter
		{
			get{ return param_; }
			set { param_ = value; }
		}

		[SerializeField]
		private CpForumPasswordEdit ui_base_;

		/// <summary>
		/// Clone of ui_base_ made by Main on its first entry and kept for later entries.
		/// </summary>
		private CpForumPasswordEdit ui_;

		private string inquiry_code_ = string.Empty;
		public string InquiryCode
		{
			get{ return inquiry_code_; }
			set { inquiry_code_ = value; }
		}

		private string forum_pass_ = string.Empty;
		public string ForumPassword
		{
			get{ return forum_pass_; }
			set{ forum_pass_ = value; }
		}

		/// <summary>
		/// Holds the typed value while the request runs; it becomes ForumPassword only when the
		/// server reports success.
		/// </summary>
		private string inputedforum_pass_ = string.Empty;
		public string InputedForumPassword
		{
			get{ return inputedforum_pass_; }
			set{ inputedforum_pass_ = value; }
		}

		public CpForumPasswordEdit ForumPasswordEditUIBase
		{
			get{ return ui_base_; }
		}

		public CpForumPasswordEdit ForumPasswordEditUI
		{
			get{ return ui_; }
			set{ ui_ = value; }
		}

		#region state

		protected override void InitStateTableImpl_()
		{
			// Main can leave only through ExecuteEdit or Copy, and closing the screen pops the
			// scene rather than taking a transition.
			state_machine_.AddTransition<Initialize, Main>((int)StateEvent.Finished);
			state_machine_.AddTransition<Main, ExecuteEdit>((int)StateEvent.ExecuteEdit);
			state_machine_.AddTransition<Main, Copy>((int)StateEvent.Copy);
			state_machine_.AddTransition<Copy, Main>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExecuteEdit, Main>((int)StateEvent.Finished);

			state_machine_.SetStartState<Initialize>();
		}

		/// <summary>
		/// The clipboard write is already done when this state is entered, so its only job is a
		/// confirmation popup, which is cached and reused on later entries.
		/// </summary>
		protected class Copy : StateBase
		{
			private CpForumPasswordEditSceneFsm scene;

			private CpCommonPopS1Btn alert_pop_;

			public override void Enter()
			{
				scene = Owner as CpForumPasswordEditSceneFsm;

				OnCopyMyId();
			}

			private void OnCopyMyId()
			{
				if(alert_pop_ == null)
				{
					alert_pop_ = scene.GetNewCommonPopS1Btn("クリップボードにコピーしました。", "ＯＫ");
				}
				// Added on each entry and removed in both OnClickOk and Exit, so handlers do not
				// pile up on the cached popup.
				alert_pop_.OnClickOkEvent += OnClickOk;
				alert_pop_.Open();
				
				// The back key confirms the popup just as the OK button does.
				scene.SetOnPressBackKeyCallback(OnClickOk);
			}

			private void OnClickOk()
			{
				scene.PlaySE( CpSoundEnum.kOkSoundId );
				scene.SetOnPressBackKeyCallback(null);
				alert_pop_.OnClickOkEvent -= OnClickOk;
				// Finished is sent from the Close callback, so Main is entered only once the popup
				// has finished closing.
				alert_pop_.Close(() =>
				                 {
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}

			public override void Exit()
			{
				scene.SetOnPressBackKeyCallback(null);
				alert_pop_.OnClickOkEvent -= OnClickOk;
			}
		}

		protected class ExecuteEdit : StateBase
		{
			private CpForumPasswordEditSceneFsm scene;

			public override void Enter()
			{
				scene = Owner as CpForumPasswordEditSceneFsm;

				// The overlay stays up until the response arrives; OnCompleteChangePass hides it
				// on both the success and the error path.
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<EditForumPassRequest, EditForumPassResponse>.DoRequest((request) =>
				{
					request.password = scene.InputedForumPassword;
				},(res) =>
				{
					OnCompleteChangePass(res);
				});
			}

			private void OnCompleteChangePass(EditForumPassResponse res)
			{
				scene.GetCommonLoading().Hide();
				
				if(res != null && res.result == 0)
				{
					// Main calls SetUp again when it is entered, so the new password appears on
					// screen.
					scene.ForumPassword = scene.InputedForumPassword;
					Fsm.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					string msg = string.Empty;

					// Two validation error codes get their own messages, while a null response or
					// any other code gets the network error text. In every case closing the popup
					// returns to Main with ForumPassword left as it was.
					if(res != null && res.result == (int)CpDefine.Error.buzinsyo_err7)
					{
						msg = "半角英数字以外の文字が含まれています";
					}
					else if(res != null && res.result == (int)CpDefine.Error.buzinsyo_err8)
					{
						msg = "パスワードは8文字以上12文字以下で入力してください";
					}
					else
					{
						msg = CpDefine.NetworkErrMsg;
					}

					scene.ShowCommonPopS1Btn(msg, OnCliseErrorPop);
				}
			}

			private void OnCliseErrorPop()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class Initialize : StateBase
		{
			private CpForumPasswordEditSceneFsm scene;

			public override void Enter()
			{
				scene = Owner as CpForumPasswordEditSceneFsm;

				// With no start parameter the scene closes at once and no request is sent.
				if(Owner.StartParameter == null)
				{
					NowOpened = false;
					scene.PopScene();
					return;
				}
				var param = (CpForumPasswordEditParam)Owner.StartParameter;
				scene.Parameter = param;

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				CpGetForumUserIdClient client = new CpGetForumUserIdClient();
				client.DoRequest((res) => OnCompleteForumUserId(res));
			}

			private void OnCompleteForumUserId(GetForumUserIdResponse res)
			{
				scene.GetCommonLoading().Hide();
				
				// Success here means a result equal to CpDefine.Error.empty. On failure Main is
				// never entered: closing the error popup runs the callback and pops the scene.
				if(res == null || res.result != (int)CpDefine.Error.empty)
				{
					// 通信エラー Popの表示
					scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, OnCloseErrorPop);
					return;
				}

				scene.InquiryCode = res.inquiryCode;
				scene.ForumPassword = res.password;

				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnCloseErrorPop()
			{
				if(scene.Parameter != null && scene.Parameter.callback != null)
				{
					scene.Parameter.callback();
				}

				NowOpened = false;
				scene.PopScene();
			}
		}

		protected class Main : StateBase
		{
			private CpForumPasswordEditSceneFsm scene_;

			private TouchScreenKeyboard keyboard_;
			/// <summary>
			/// Argument {0} is the inquiry code and {1} is the password, each under its own label
			/// between dashed lines.
			/// </summary>
			private readonly string kCopyFormat = "-------\n問い合わせコード\n{0}\n\nパスワード\n{1}\n-------";

			public override void Enter()
			{
				scene_ = Owner as CpForumPasswordEditSceneFsm;

				if(scene_.ForumPasswordEditUI == null)
				{
					scene_.ForumPasswordEditUI = GameObject.Instantiate(scene_.ForumPasswordEditUIBase.gameObject).GetComponent<CpForumPasswordEdit>();
					scene_.AddForeGroundCanvas(scene_.ForumPasswordEditUI);
					scene_.ForumPasswordEditUI.Closed();
				}
				// Removing before adding keeps one subscription per event when Main is re-entered
				// from Copy or ExecuteEdit.
				scene_.ForumPasswordEditUI.OnClickCloseEvent -= OnClickClose;
				scene_.ForumPasswordEditUI.OnClickCloseEvent += OnClickClose;
				scene_.ForumPasswordEditUI.OnClickEditEvent -= OnClickEdit;
				scene_.ForumPasswordEditUI.OnClickEditEvent += OnClickEdit;
				scene_.ForumPasswordEditUI.OnClickCopyEvent -= OnClickCopy;
				scene_.ForumPasswordEditUI.OnClickCopyEvent += OnClickCopy;

				scene_.ForumPasswordEditUI.SetUp(scene_.InquiryCode, scene_.ForumPassword);

				// When the state returns from Copy or ExecuteEdit, the view is still open, so Open
				// runs only on the first entry.
				if(!scene_.ForumPasswordEditUI.IsOpened)
				{
					scene_.ForumPasswordEditUI.Open();
				}

				scene_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				scene_.SetOnPressBackKeyCallback(null);
				scene_.ForumPasswordEditUI.OnClickCloseEvent -= OnClickClose;
				scene_.ForumPasswordEditUI.OnClickEditEvent -= OnClickEdit;
				scene_.ForumPasswordEditUI.OnClickCopyEvent -= OnClickCopy;
			}

			private void OnClickClose()
			{
				// Ignores close requests while the view is not open, so the callback and PopScene
				// run at most once.
				if(scene_.ForumPasswordEditUI.IsOpened == false)
					return;

				scene_.SetOnPressBackKeyCallback(null);
				scene_.PlaySE( CpSoundEnum.kCancelSoundId );

				scene_.ForumPasswordEditUI.Close(() =>
				{
					if(scene_.Parameter.callback != null)
					{
						scene_.Parameter.callback();
						// Cleared after the call, so this path cannot invoke the callback a second
						// time.
						scene_.Parameter.callback = null;
					}
					NowOpened = false;
					scene_.PopScene();
				});
			}

			private void OnClickEdit()
			{
				scene_.SetOnPressBackKeyCallback(null);
				scene_.PlaySE( CpSoundEnum.kOkSoundId );
				// A non-null keyboard_ means a wait coroutine is already running, so extra taps do
				// not open a second keyboard.
				if(keyboard_ == null)
				{
					keyboard_ = TouchScreenKeyboard.Open(
						scene_.ForumPassword, 
						TouchScreenKeyboardType.ASCIICapable,
						false, 
						false,
						false,
						false);
					
					scene_.StartCoroutine(InputWaitRoutine());
				}
			}

			private IEnumerator InputWaitRoutine()
			{
				string remark_ = string.Empty;
				// Text is read after each frame wait, so remark_ holds the last text seen before
				// the loop ends. For example, if the user types "abc12345" and confirms, done is
				// true, wasCanceled is false and "abc12345" is passed on.
				while( true )
				{
					if( keyboard_.done )
						break;
					if( !TouchScreenKeyboard.visible )
						break;
					yield return new WaitForEndOfFrame();
					remark_ = keyboard_.text;
				}

				// Cancelling, dismissing the keyboard without done, or leaving it empty discards
				// the input.
				if( keyboard_.done && !keyboard_.wasCanceled && !string.IsNullOrEmpty( remark_ ) )
					OnCompleteInput(remark_);
				remark_ = string.Empty;
				// Clearing the field lets the next edit tap open a fresh keyboard.
				keyboard_ = null;
			}

			private void OnCompleteInput(string inputed_pass)
			{
				// Entering the current password again sends no request, and the state stays in
				// Main.
				if(scene_.ForumPassword != inputed_pass)
				{
					scene_.InputedForumPassword = inputed_pass;
					Fsm.SendEvent((int)StateEvent.ExecuteEdit);
				}
			}

			private void OnClickCopy()
			{
				scene_.SetOnPressBackKeyCallback(null);
				scene_.PlaySE( CpSoundEnum.kOkSoundId );

				NpClipBoard.Save(string.Format(kCopyFormat, scene_.InquiryCode, scene_.ForumPassword));
				Fsm.SendEvent((int)StateEvent.Copy);
			}

			private void OnClickCopyPopup()
			{
				scene_.SetOnPressBackKeyCallback(OnClickClose);
			}
		}

		#endregion

		protected override float GetCanvasDepth()
		{
			return 5f;
		}
	}
}

/*
 * Drives the field header: the TP text and a two-layer TP gauge, user rank, the main job's level,
 * experience and icon, an option button and a field info item loaded from resources. Awake binds
 * the child UI, adds a width-tweening scaler to each gauge image and creates the hidden field info
 * item; SetUp then subscribes the texts to the user info's reactive values. When the main job
 * changes, the level and experience subscriptions of the old job are disposed and rebuilt for the
 * new one. SetTp animates the two gauge layers in opposite order depending on whether TP rose or
 * fell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin {
/// <summary>
/// [共通] ヘッダーフィールド
/// </summary>
public class CpHeaderField : CpApplicationUIBase {
	#region [1] Components クラス
	//==========================================
	//============== クラス定義 =================
	//==========================================

	/// <summary>
	/// クラス定義
	/// </summary>
	private class Components : ITransformToClassBinder {
		/// <summary>
		/// プレイヤーのtp表示テキスト
		/// </summary>
		public Text user_tp_txt;
		/// <summary>
		/// プレイヤーのtpゲージ（表面）
		/// </summary>
		public Image tp_gauge_front;
		public TpGaugeScaler tp_gauge_front_scaler;
		/// <summary>
		/// プレイヤーのtpゲージ（裏面）
		/// </summary>
		public Image tp_gauge_back;
		public TpGaugeScaler tp_gauge_back_scaler;

		/// <summary>
		/// フィールド上部のメニューボタンの画像
		/// </summary>
		public Button option_btn;

		/// <summary>
		/// 共通ヘッダーの情報（ユーザーランク
		/// </summary>
		public Text user_rank_txt;

		/// <summary>
		/// 共通ヘッダーの情報（職業のレベル
		/// </summary>
		public Text job_level_txt;
		/// <summary>
		/// 共通ヘッダーの情報（職業の次のレベルアップまでのexp
		/// </summary>
		public Text job_next_level_exp_txt;
		/// <summary>
		/// 共通ヘッダーの情報（職業の経験値ゲージ
		/// </summary>
		public Image job_exp_gage;
		/// <summary>
		/// 共通ヘッダーの情報（職業のアイコン
		/// </summary>
		public Image job_icon;

		/// <summary>
		/// 現在のフィールドとランクの情報
		/// </summary>
		public CpFieldInfoItem field_info_item_;
	}
	#endregion

	#region [1] TpGaugeScaler クラス
	/// <summary>
	/// Sets the width of its RectTransform to a fraction of the width it had at SetUp, either at
	/// once or through a cubic ease-out tween whose updates it receives as listener. SetUp has to
	/// run before Scale, since the tween component is only created there.
	/// </summary>
	public class TpGaugeScaler : MonoBehaviour, ICpGalsalorTweenListener
	{
		private CpGalsalorTween tween_;
		private RectTransform rect_transform;
		private float default_width;
		
		public void SetUp()
		{
			if(tween_ == null)
			{
				tween_ = gameObject.AddComponent<CpGalsalorTween>();
				tween_.Listener = this;
			}

			if (rect_transform == null)
			{
				rect_transform = GetComponent<RectTransform>();
			}

			// Every later scale is relative to this width; with 200 captured, Scale(0.5f) targets
			// 100.
			default_width = rect_transform.sizeDelta.x;
		}

		public void Scale(float to_scale, float time = 0.5f)
		{
			// Stops any tween still running so the new target replaces it instead of two tweens
			// writing the width.
			tween_.Stop();

			if (rect_transform == null)
			{
				rect_transform = GetComponent<RectTransform>();
			}

			if (time > 0)
			{
				CpGalsalorTweenValueTo add_to = new CpGalsalorTweenValueTo();
				// Starting from the present width rather than the default lets an interrupted
				// tween continue from where it stopped.
				add_to.From = rect_transform.sizeDelta.x;
				add_to.To = default_width * to_scale;
				tween_.Tween = add_to;
				tween_.DurationTime = time;
				tween_.Ease = new CpEaseCubicOut();
				tween_.Play();
			}
			else
			{
				float temp_x = default_width * to_scale;
				// A NaN ratio, as 0/0 TP gives, leaves the width unchanged.
				if (!float.IsNaN(temp_x))
				{
					Vector2 rect_trans_size_set = rect_transform.sizeDelta;
					rect_trans_size_set.x = temp_x;
					rect_transform.sizeDelta = rect_trans_size_set;
				}
			}
					
		}

		public void OnTweenComplete(CpGalsalorTween context)
		{
		}

		public void OnTweenPause(CpGalsalorTween context)
		{
		}

		public void OnTweenStart(CpGalsalorTween context)
		{
		}

		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
			// The tween's Value, not the update argument, is the interpolated width between From
			// and To.
			float temp_x = (context.Tween as CpGalsalorTweenValueTo).Value;
			if(float.IsNaN(temp_x))
			{
				return;
			}
			Vector2 rect_trans_size = rect_transform.sizeDelta;
			rect_trans_size.x = temp_x;
			rect_transform.sizeDelta = rect_trans_size;
		}
	}
	#endregion


	#region [2] メンバ変数
	private readonly Components ui_ = new Components();
	private System.Action option_btn_callback_ = CpChopinGameUtility.DummyFunction;
	private IDisposable disposable_JobLevel_;
	private IDisposable disposable_JobExp_;

	/// <summary>
	/// Negative means SetTp has not run yet, so the first call snaps both gauges instead of
	/// animating them.
	/// </summary>
	private Single before_current_scale_ = -1.0f;
	#endregion	// End of [2] メンバ変数

	#region [3] 公開プロパティ
	public CpFieldInfoItem FieldInfoItem { get { return ui_.field_info_item_; } }

	#endregion	// End of [3] 公開プロパティ


	#region [4] 標準メソッド
	//==========================================
	//================= 標準メソッド ==============
	//==========================================
	private void Awake()
	{
		//-- ui_ クラスの各種オブジェクトのアタッチ --
		UnityExtensionMethod.Bind(this.ui_, this.transform);
		// The scalers are added after Bind, since they sit on the bound gauge images and read
		// their widths in SetUp.
		ui_.tp_gauge_front_scaler = ui_.tp_gauge_front.gameObject.AddComponent<TpGaugeScaler>();
		ui_.tp_gauge_front_scaler.SetUp();
		ui_.tp_gauge_back_scaler = ui_.tp_gauge_back.gameObject.AddComponent<TpGaugeScaler>();
		ui_.tp_gauge_back_scaler.SetUp();
		// Clicks are dropped while the header is not open.
		ui_.option_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ => 
		{
			// クリック時のコールバックを呼び出し
			this.option_btn_callback_();
		});

		//-- クエスト進行中３フィールド、ランクの表示用 --
		ui_.field_info_item_ = UnityEngine.Object.Instantiate<CpFieldInfoItem>(UnityEngine.Resources.Load<CpFieldInfoItem>("UI/QuestField/FieldHeaderItem"));
		// Parented to this header and hidden until Open shows it.
		ui_.field_info_item_.transform.SetParent(this.gameObject.transform);
		ui_.field_info_item_.SetActive(false);
	}
	#endregion	// End of [4] 標準メソッド


	//==========================================
	//================= 公開関数 ===============
	//==========================================
	#region [5] 公開関数
	public void SetUp(CpUserInfo user_info)
	{
		//-- ユーザーランクの情報 --
		user_info.UserLv.Subscribe(user_rank => 
		{
			ui_.user_rank_txt.text = user_rank.ToString();
		});

		//-- メイン職業の情報 --
		user_info.CurrentCharacter.MainJobId.Subscribe(main_job_id => 
		{
			// Runs on each change of the main job id; the old job's level and exp subscriptions
			// are disposed first so only the new job writes to the texts.
			JobInfo main_job_info = user_info.CurrentCharacter.MainJob;
			// 作成済みの監視を解除
			if (disposable_JobLevel_ != null) disposable_JobLevel_.Dispose();
			disposable_JobLevel_ = main_job_info.JobLevel.Subscribe(level => 
			{
				SetJobLevel(level);
			});
			SetJobLevel(main_job_info.JobLevel.Value);
			// 作成済みの監視を解除
			if (disposable_JobExp_ != null) disposable_JobExp_.Dispose();
			disposable_JobExp_ = main_job_info.JobExpTotal.Subscribe(exp => 
			{
				// The emitted total is ignored; the text and gauge are rebuilt from the job's
				// current exp, next-level exp and max-level flag.
				SetJobExp(main_job_info.JobExp, main_job_info.NextJobLevelExp, main_job_info.IsMaxLevel);
			});
			SetJobExp(main_job_info.JobExp, main_job_info.NextJobLevelExp, main_job_info.IsMaxLevel);
			// 職業のアイコンサムネイルのロード
			LoadSprite(main_job_info.JobData.ThumbSmallPath, sprites => 
			{
				// An empty sprite array clears the icon.
				ui_.job_icon.sprite = sprites.Length > 0 ? sprites[0] : null;
			});
		});
	}

	/// <summary>
	/// ユーザーの現在のレベル更新
	/// </summary>
	private void SetJobLevel(int level)
	{
		ui_.job_level_txt.text = level.ToString();
	}

	/// <summary>
	/// ユーザーの現在のexp更新
	/// </summary>
	private void SetJobExp(int exp, int next_exp, bool is_max_level)
	{
		if (!is_max_level)
		{
			// With exp 30 and next_exp 120 the text reads 90 and the gauge is a quarter full.
			ui_.job_next_level_exp_txt.text = (next_exp - exp).ToString();
			ui_.job_exp_gage.fillAmount = (float)exp / (float)next_exp;
		}
		else
		{
			// At max level the remaining exp shows a dash and the gauge stays full.
			ui_.job_next_level_exp_txt.text = "-";
			ui_.job_exp_gage.fillAmount = 1.0f;
		}
	}

	public void SetTp(double current, double max, float sec = 0.5f)
	{
		// The text shows the raw values, such as 40/100, while the gauges use their ratio.
		ui_.user_tp_txt.text = string.Format("{0}/{1}", current, max);

		Single current_scale = ((Single)current / (Single)max);
		if (before_current_scale_ < 0)
		{
			ui_.tp_gauge_back_scaler.Scale(current_scale, 0f);
			ui_.tp_gauge_front_scaler.Scale(current_scale, 0f);
			before_current_scale_ = current_scale;
		}
		else
		{
			// Rising TP from 0.4 to 0.7 snaps the back layer to 0.7 and grows the front over sec;
			// falling from 0.7 to 0.4 snaps the front and shrinks the back over sec, so for that
			// time the back layer stays wider than the front.
			if(before_current_scale_ < current_scale)
			{
				// 深い方が先に走る
				ui_.tp_gauge_back_scaler.Scale(current_scale, 0f);
				ui_.tp_gauge_front_scaler.Scale(current_scale, sec);
			}
			else
			{
				// 浅い方が先に走る
				ui_.tp_gauge_back_scaler.Scale(current_scale, sec);
				ui_.tp_gauge_front_scaler.Scale(current_scale, 0f);
			}
		}
		before_current_scale_ = current_scale;
	}

	public void SetOptionBtnCallback(System.Action callback)
	{
		option_btn_callback_ = callback ?? CpChopinGameUtility.DummyFunction;
	}

	public override void Open()
	{
		base.Open();
		gameObject.SetActive(true);
		// The field info item is toggled together with the header so it only shows while the field
		// header is open.
		ui_.field_info_item_.SetActive(true);
	}

	public override void Close()
	{
		base.Close();
		gameObject.SetActive(false);
		ui_.field_info_item_.SetActive(false);
	}
	#endregion	// End of [5] 公開関数
}
}

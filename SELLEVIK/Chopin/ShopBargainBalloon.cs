/*
 * Balloon that shows a bargain title and a live countdown to time_limit_, measured against
 * CpServerTimeUpdater.ServerTime. Awake finds its Text, Animator and Button parts by walking the
 * child hierarchy by name. SetupParamater fills in the title and the deadline and starts the
 * countdown, and Update rewrites the remaining time each frame. When the countdown reaches zero,
 * the balloon plays its close animation and raises OnCloseEvent five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// おトク情報バルーン用クラス
	/// </summary>
	public class ShopBargainBalloon : MonoBehaviour
	{
		public System.Action OnCloseEvent;

		// 反映後は0を返す
		private static readonly string TIME_LEFT_DEFAULT = "0秒";
		private static readonly string TIME_LEFT_DAYS = "{0}日{1}時間{2}分{3}秒";
		private static readonly string TIME_LEFT_HOURS = "{0}時間{1}分{2}秒";
		private static readonly string TIME_LEFT_MINUTES = "{0}分{1}秒";
		private static readonly string TIME_LEFT_SECONDS = "{0}秒";


		/// <summary>
		/// Starts true so the first close attempt is allowed; it is cleared only once the close
		/// trigger is actually set.
		/// </summary>
		private bool is_open_ = true;
		private bool is_use_;
		// おトク情報テキスト
		private Text title_;
		// 残り時間テキスト
		private Text time_;
		// Animator
		private Animator animator_;
		// ボタンバー用クリックイベント
		private Button button_;

		// おトク情報時間
		private long time_limit_;

		private CpServerTimeUpdater server_time_updater_;

		// バルーンのテキスト取得（暫定対応）
		private void Traverse(Transform t)
		{
			// Recurses through the whole hierarchy; if several children share a name, the last one
			// visited wins.
			foreach (Transform child in t)
			{
				switch (child.name)
				{
					case "bargain_tx_var":
						title_ = child.GetComponent<Text>();
						break;
					case "bargain_tx2_var":
						time_ = child.GetComponent<Text>();
						break;
					case "bargain_bg":
						animator_ = child.GetComponent<Animator>();
						break;
					default:
						break;
				}
				Traverse(child);
			}
		}

		private void Awake()
		{
			// UpdateのTextを取得処理する前に本メソッドを呼ぶ（2回目以降は呼ばない）
			if (title_ == null)
			{
				Traverse(transform);
			}

			// button_ is assigned only through this callback and may stay null, which
			// SetupParamater allows for.
			transform.TryGetComponent<Button>(button => {
				button_ = button;
			});

			// Found once by type in the scene; Update and OpenShopBargainBalloon read its
			// ServerTime without a null check.
			server_time_updater_ = FindObjectOfType<CpServerTimeUpdater>();
		}

		private void Update()
		{
			// Nothing is drawn until SetupParamater has run with a positive deadline; the
			// difference is in seconds, as GetTimeLeftText reads it.
			if (is_use_ && time_limit_ > 0)
			{
				time_.text = GetTimeLeftText(time_limit_ - server_time_updater_.ServerTime);
			}
		}

		/// <summary>
		/// 必要パラメータの設定と初期化
		/// </summary>
		public void SetupParamater(string title, long time_limit, bool is_button_enable = true) {

			// テキストの更新
			title_.text = title;

			// 時間の更新
			time_limit_ = time_limit;

			// 更新ON
			is_use_ = true;

			// クリックの有効化
			if (button_ != null) button_.enabled = is_button_enable;
		}

		/// <summary>
		/// ShopBargainBalloon（おトク情報）を開く
		/// </summary>
		public void OpenShopBargainBalloon()
		{
			// 表示時間が切れていた場合は非表示
			if (server_time_updater_.ServerTime > time_limit_)
			{
				// An expired deadline hides the balloon instead of opening it.
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}

			// The open trigger is skipped when the animator is already in its open state.
			if (animator_.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.open"))
			{
				is_open_ = true;
				animator_.SetTrigger("open");
			}
		}

		/// <summary>
		/// ShopBargainBalloon（おトク情報）を閉じる
		/// </summary>
		public void CloseShopBargainBalloon()
		{
			if (!is_open_)
			{
				return;
			}

			// Closing only starts from the idle state; otherwise is_open_ stays true, so the call
			// from the countdown repeats each frame until idle is reached.
			if (animator_.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.idle"))
			{
				is_open_ = false;
				animator_.SetTrigger("close");
				is_use_ = false;

				// Called by name, five seconds later, to leave time for the close animation.
				Invoke("PreOnCloseEvent", 5.0f);
			}
		}

		public void PreOnCloseEvent()
		{
			if (OnCloseEvent != null)
			{
				OnCloseEvent();
			}
		}

		private string GetTimeLeftText(long time_left)
		{
			string time_left_message = string.Empty;
			System.TimeSpan timespan_time_left = System.TimeSpan.FromSeconds(time_left);

			// The largest non-zero unit picks the format, for example 90061 seconds gives 1 day, 1
			// hour, 1 minute and 1 second, and 3661 gives 1 hour, 1 minute and 1 second.
			if (timespan_time_left.Days > 0)
			{
				time_left_message = string.Format(TIME_LEFT_DAYS, timespan_time_left.Days, timespan_time_left.Hours, timespan_time_left.Minutes, timespan_time_left.Seconds);
			}
			else if (timespan_time_left.Hours > 0)
			{
				time_left_message = string.Format(TIME_LEFT_HOURS, timespan_time_left.Hours, timespan_time_left.Minutes, timespan_time_left.Seconds);
			}
			else if (timespan_time_left.Minutes > 0)
			{
				time_left_message = string.Format(TIME_LEFT_MINUTES, timespan_time_left.Minutes, timespan_time_left.Seconds);
			}
			else if (timespan_time_left.Seconds > 0)
			{
				time_left_message = string.Format(TIME_LEFT_SECONDS, timespan_time_left.Seconds);
			}
			else
			{
				// Zero or negative time shows the default text and starts the close once.
				time_left_message = TIME_LEFT_DEFAULT;
				if(is_open_) CloseShopBargainBalloon();
			}

			return time_left_message;
		}

	}
}

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// PhotonのNet通信ステータス.
	/// </summary>
	public class CpPhotonNetworkStatus : Graphic.ICpUIBase
	{
		/// <summary>
		/// ステータスText.
		/// </summary>
		[Tooltip("ステータス")] [SerializeField] private Text status_txt_var = null;

		/// <summary>
		/// FPSText.
		/// </summary>
		[Tooltip("fps")] [SerializeField] private Text fps_txt_var = null;

		/// <summary>
		/// ルーム名Text.
		/// </summary>
		[Tooltip("ルーム名")] [SerializeField] private Text room_name_txt_var = null;

		/// <summary>
		/// 感度.
		/// </summary>
		[SerializeField] private float sensitivity_ = 0.1f;

		/// <summary>
		/// FPSの古い値.
		/// </summary>
		private float old_fps_ = 0;

		/// <summary>
		/// 起動してからの経過フレーム.
		/// 起動直後は処理重く、値が安定しないので中頃に代表値とします.
		/// </summary>
		private ulong frame_ = 0;

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Start()
		{
			// Hidden at start, so the overlay stays invisible until Open is called; frame_
			// restarts the warm-up count each time Start runs.
			frame_ = 0;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void LateUpdate()
		{
			// ステータスを更新.
			status_txt_var.text = string.Format("{0}", PhotonNetwork.connectionStateDetailed.ToString());

			// ルーム名を表示.
			room_name_txt_var.text = string.Format("room : {0}", PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty);

			// フレームを加算.
			++frame_;

			// フレームが10までは値が安定しないので、それまでは計算を行わない.
			if (frame_ < 10)
			{
				// During the first nine frames only status and room name update; the FPS average
				// stays at zero until then.
				return;
			}

			// フレームを10付近で止める.
			--frame_;

			// FPSを補完補正する.
			old_fps_ = Mathf.Lerp(old_fps_, 1.0f / Time.deltaTime, sensitivity_);

			// Once warm-up ends, the increment and decrement cancel, so frame_ stays at 9 and the
			// check above never returns again. The Lerp is an exponential moving average: with
			// sensitivity 0.1, a previous 60 and a current frame of 30 FPS give 60 + (30 - 60) *
			// 0.1 = 57. When there is no room, the player count is blank and the maximum shows
			// "∞".
			if (fps_txt_var != null)
			{
				// ステータスを更新.
				fps_txt_var.text = string.Format(
					"{0,6}FPS:num:{1}/{2}",
					old_fps_.ToString("N3"),
					PhotonNetwork.room != null ? PhotonNetwork.room.PlayerCount.ToString() : string.Empty,
					PhotonNetwork.room != null ? PhotonNetwork.room.MaxPlayers.ToString() : "∞"
				);
			}
		}

		/// <summary>
		/// UI表示.
		/// </summary>
		public override void Open()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// UI非表示.
		/// </summary>
		public override void Close()
		{
			gameObject.SetActive(false);
		}
	}
}

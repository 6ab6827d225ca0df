using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// シーンベースクラス
    /// </summary>
    public interface ICpScene
    {
        /// <summary>
        /// The root GameObject of the scene.
        /// </summary>
        GameObject GameObject { get; }

        /// <summary>
        /// シーン破棄がユーザーの画面コントロールオブジェクトの責任であるか
        /// </summary>
        bool EnableDestroy { get; }
        /// <summary>
        /// スタートパラメーター変数
        /// </summary>
        object StartParameter { get; set; }

		/// <summary>
		/// 仮置きファサード
		/// </summary>
		ICpGameFacilitator Temp_Facilitator { get; set; }

        /// <summary>
        /// 自身のシーンへのイベント送信
        /// </summary>
        /// <param name="event_id">ステートへ送るイベント番号</param>
        /// <param name="param">送る情報</param>
        void SendEvent(int event_id, object param);
    }
}

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// CpTweenによりコールバックされる処理を記述するインターフェイス
    /// </summary>
    public interface ICpGalsalorTweenListener
    {
        /// <summary>
        /// ツィーンの開始時に呼ばれるメソッド
        /// </summary>
        void OnTweenStart(CpGalsalorTween context);

        /// <summary>
        /// ツィーンが更新された時にフレームごとに呼ばれるメソッド
        /// </summary>
        void OnTweenUpdate(float value, CpGalsalorTween context);

        /// <summary>
        /// ツィーンの完了時に呼ばれるメソッド
        /// </summary>
        void OnTweenComplete(CpGalsalorTween context);

        /// <summary>
        /// ツィーンの中断時に呼ばれるメソッド
        /// </summary>
        void OnTweenPause(CpGalsalorTween context);
    }
}

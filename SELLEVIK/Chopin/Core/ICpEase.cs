namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// 補間パラメータ（移動量）を求める計算式のインターフェイス
    /// </summary>
    public interface ICpEase
    {
        /// <summary>
        /// 現在の補間状態のパラメータを計算する。
        /// </summary>
        /// <param name="current_time">現在の経過時間（ミリ秒）</param>
        /// <param name="duration_time">補間完了までの時間(duration)</param>
        /// <param name="start">開始時の補間状態値</param>
        /// <param name="end">終了時の補間状態値</param>
        /// <param name="context">補間の状態を伴った CpNakatWeen の実体</param>
        /// <returns>算出された補間状態</returns>
        double DoEasing(double current_time, double duration_time,
            double start, double end, CpGalsalorTween context);
    }
}

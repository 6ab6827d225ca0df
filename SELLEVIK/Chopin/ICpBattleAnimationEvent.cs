/*
 * Reports whether the death event has finished, and offers a Reset call.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルアニメーションイベントのインターフェース
    /// </summary>
    public interface ICpBattleAnimationEvent
    {
        /// <summary>死亡イベントが終了したか</summary>
        bool IsDeadEventFinish { get; }

        void Reset();
    }
}

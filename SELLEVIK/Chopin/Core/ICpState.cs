namespace SELLEVIK.Chopin.Core
{
    /// <summary>統合ステートクラス
    /// 統合ステートクラスの父。
    /// ステートの概念を表すインターフェースになります。</summary>
    public interface ICpState
    {
        /// <summary>ステートに入るときに呼び出されます。</summary>
        void Enter();

        /// <summary>更新処理を行います。</summary>
        void Update();

        /// <summary>ステートを抜ける時に呼び出されます。</summary>
        void Exit();
    }
}

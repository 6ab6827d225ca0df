namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ウェーブごとのエンカウントグループIDを求めるデリゲート
    /// </summary>
    public delegate int CalcEncountGroupID(int wave, EnemyChainBattleTable table);
}

using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルリソースのパスを生成するデリゲート
    /// </summary>
    public delegate string GenerateResourcePath(CpBattleResourcePath path, List<BattleSystemPathTable.BattleSystemPathData> list, AbilityTable.AbilityData ability);
}

/*
 * Holds an ability status ID together with its list of job IDs.
 */
using System.Collections.Generic;
using MiniJSON;

namespace SELLEVIK.Chopin
{
    public class BattleCommandAbility
    {
        public int ability_status_id = 0;
        public List<int> jobIdList = new List<int>();
    }
}

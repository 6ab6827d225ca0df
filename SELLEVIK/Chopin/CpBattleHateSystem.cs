/*
 * Turns a hate update into a target change: UpdateHate raises OnChangeTarget with the actor and
 * target IDs whenever a handler is attached.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleHateSystem
    {

        public event System.Action<long, long> OnChangeTarget;
        public CpBattleHateSystem()
        {
        }

        public void UpdateHate(long actorid, long targetid)
        {
            if(OnChangeTarget != null)
            {
                OnChangeTarget(actorid, targetid);
            }
        }
    }
}

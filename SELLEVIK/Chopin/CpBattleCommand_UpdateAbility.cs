/*
 * Holds an ability update payload: user id, slot, ability level and ability id.
 */
namespace SELLEVIK.Chopin {
    public class CpBattleCommand_UpdateAbility
    {
        public class SendData
        {
            public long UserId;
            public int SlotId;
            public int AbilityLevel;
            public int AbilityId;
        }
    }
}

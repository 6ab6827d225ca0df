namespace SELLEVIK.Chopin
{
    /// <summary>
    /// The master data and the ids of the quest's world, area and dungeon, set with the quest's data (the quest entry screens: reconnection, teleport, invite code).
    /// </summary>
    public partial class CpBattleSceneInfo
    {
        public CpMasterData MasterData
        {
            get { return master_data_; }
            set { master_data_ = value; }
        }

        public int WorldId { get; set; }

        public int AreaId { get; set; }

        public int WorldDungeonId { get; set; }
    }
}

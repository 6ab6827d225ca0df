namespace SELLEVIK.Chopin
{
    // The names the quest entry screens (reconnection, teleport, invite code) set the chosen quest under.
    public partial class CpBattleSceneInfo
    {
        public CpMasterData MasterData
        {
            get { return master_data_; }
            set { master_data_ = value; }
        }

        public WorldAreaTable.WorldAreaData AreaData
        {
            get { return WorldAreaData; }
            set { WorldAreaData = value; }
        }

        public int WorldId { get; set; }

        public int AreaId { get; set; }

        public int WorldDungeonId { get; set; }
    }
}

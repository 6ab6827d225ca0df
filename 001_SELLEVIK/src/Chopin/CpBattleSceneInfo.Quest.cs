namespace SELLEVIK.Chopin
{
    // The names the quest entry screens (reconnection, teleport, invite code) set the chosen quest under.
    public partial class CpBattleSceneInfo
    {
        public WorldAreaTable.WorldAreaData AreaData
        {
            get { return WorldAreaData; }
            set { WorldAreaData = value; }
        }
    }
}

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Help pages by the screen that shows them (keys of the help table, HelpTablePeer.KEY).
    /// </summary>
    public static class CpHelpMasterAccessor
    {
        public static class HelpType
        {
            public const HelpTablePeer.KEY ABILITY_COMPOSITE_BASE = HelpTablePeer.KEY.ABOUT_ABILITY_LIST_80;
        }
    }
}

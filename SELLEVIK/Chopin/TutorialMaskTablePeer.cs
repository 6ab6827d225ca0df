namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Tutorial mask numbers (CpTutorialMaskFsm.ParamData's tutorial no), by key.
    /// </summary>
    public static class TutorialMaskTablePeer
    {
        public enum KEY
        {
            TUTORIAL33 = 33,
            TUTORIAL34 = 34,
            TUTORIAL35 = 35,
        }
    }
}

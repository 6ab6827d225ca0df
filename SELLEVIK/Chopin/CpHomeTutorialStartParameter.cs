namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keys of the home scene's start parameter dictionary during the tutorial.
    /// </summary>
    public static class CpHomeTutorialStartParameter
    {
        public enum ParamType
        {
            /// <summary>CpTutorialType</summary>
            TutorialType = 0,
            /// <summary>System.Action called when the tutorial ends</summary>
            CompleteTutorialCallback = 1,
        }
    }
}

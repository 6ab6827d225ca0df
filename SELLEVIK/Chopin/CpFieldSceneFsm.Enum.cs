using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /*! 
        @brief      Field scene
     */
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /*! 
            @brief      Exit type
         */
        public enum ExitType
        {
            /// <summary>
            /// Update returns early on Clear and updates the guideline only on None.
            /// </summary>
            None,           //!< None
            Clear,          //!< Success
            Miss,           //!< Fail
            Disconnectcted, //!< Connect Break
        }

        /// <summary>
        /// Dungeon types (WorldDungeonData.Type) that the field ends without the clear button.
        /// </summary>
        enum Battleground
        {
            Raid = (int)EnumDefine.QUEST_DUNGEON_TYPE.RAID,
            PrincessRoad,
        }

        /// <summary>
        /// Event ids of the state table (InitStateTableImpl_). END is 0, the same id as
        /// StateEvent.Finished.
        /// </summary>
        static class eStateEvent
        {
            public const int END = 0;
            public const int SKIP = 1;
            public const int RETRY = 2;
            public const int VARIATION_2 = 3;
            public const int VARIATION_3 = 4;
            public const int VARIATION_4 = 5;
        }

        /*! 
            @brief      State event.
         */
        enum StateEvent
        {
            /// <summary>
            /// Values are cast to int for SendEvent, so reordering changes the event numbers.
            /// </summary>
            Finished,      //!< Finished.
            Back,          //!< Back.
            Exit,          //!< Exit.
            Reconnect,     //!< Reconnect.
            Tutorial,      //!< Tutorial.
            TutorialTwo,   //!< Tutorial.
            TutorialTree,   //!< Tutorial.
        }
    }
}

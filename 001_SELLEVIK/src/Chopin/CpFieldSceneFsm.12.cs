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

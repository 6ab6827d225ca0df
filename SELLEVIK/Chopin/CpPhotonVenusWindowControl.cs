/*
 * Shows an error popup with one button on the title-panel scene. Pressing the button restarts at
 * the "Boot" scene through CpGameMain. Both objects are found with FindObjectOfType on first use
 * and cached afterwards.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpPhotonVenusWindowControl : MonoBehaviour
    {

        private CpSceneBaseWithTitlePanelFsm scene_;
        private CpGameMain game_main_;

        private CpSceneBaseWithTitlePanelFsm GetTitlePanelScene()
        {
            // Unity's null check treats a destroyed cached object as null, so a new search runs in
            // that case.
            if (scene_ != null)
            {
                return scene_;
            }
            scene_ = FindObjectOfType<CpSceneBaseWithTitlePanelFsm>();
            return scene_;
        }

        private CpGameMain GetGameMain()
        {
            if (game_main_ != null)
            {
                return game_main_;
            }
            game_main_ = FindObjectOfType<CpGameMain>();
            return game_main_;
        }

        public void CallPhotonErrorPopUp(string message)
        {
            GetTitlePanelScene().ShowCommonPopS1Btn(message, ResetBoot, "戻る");
        }

        private void ResetBoot()
        {
            GetGameMain().StartScene("Boot", null);
        }
    }
}

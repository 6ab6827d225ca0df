/*
 * Each tick while enabled, finds a tutorial popup, stores it in pop, and presses its OK handler if
 * it is active. With no IsEnable override, it runs in every scene.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class TutorialPopBot : IBot
    {
        public int event_count_;
        public CpTutorialPopup pop;

        protected override void IntervalUpdate()
        {

            pop = FindObjectOfType<CpTutorialPopup>();
            if (pop == null) { return; }

            if (!pop.activeSelf) { return; }
            pop.SendMessage("OnClickOk");
        }

        public override string BotDescription() { return "チュートリアルポップアップ自動クローズ"; }

    }
}

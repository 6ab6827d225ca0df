/*
 * Each interval tick, presses the skip button on an active message window and then closes an
 * active quest result screen. IsEnable is not overridden, so it runs whenever the component is
 * enabled.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AdventureBot : IBot
    {
        protected override void IntervalUpdate()
        {
            CpMessageWindowItem message_window = FindObjectOfType<CpMessageWindowItem>();
            if (message_window != null)
            {
                // A hidden skip button ends the whole tick early, so the quest result is not
                // closed on that tick either.
                if (!message_window.SkipBtn.gameObject.activeSelf) { return; }
                if (message_window.gameObject.activeSelf)
                {
                    message_window.OnClickSkipBtn();
                }
            }

            CloseQuestResult();
        }

        // クエスト終了時のリザルトを閉じる
        void CloseQuestResult()
        {
            CpResultUiItem result = FindObjectOfType<CpResultUiItem>();
            if (result == null) { return; }
            if (!result.gameObject.activeSelf) { return; }
            result.OnClickCloseBtn();
        }
        public override string BotDescription() { return "アドベンチャー自動化"; }
    }
}

/*
 * Result popup for a max-level increase. Setup writes the gain and the levels before and after and
 * wires the OK button. Open plays the OK sound and sets the animator's open flag, and OK plays the
 * sound, sets the close flag and calls Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class FaithMaxLvUpResultPopup : CpApplicationPopupUIBase
    {
        class Components : ITransformToClassBinder
        {
            public Text title_tx_lv;
            public Text tx_lv_1;
            public Text tx_lv_2;
            public Button btn_ok;
        }

        private Components componets_;
        /// <summary>
        /// Taken from this GameObject in Awake; Open and OnOkClick both need it to exist.
        /// </summary>
        private Animator animator_;

        /// <summary>
        /// Set through SetSoundPlayFunc, and it must be set before Open for the opening sound to
        /// play; sounds are skipped while it is null.
        /// </summary>
        private Action<string> SoundPlayFunc;

        public void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);
            animator_ = this.GetComponent<Animator>();
        }

        public override void Open()
        {
            base.Open();

            if(SoundPlayFunc != null) SoundPlayFunc(CpSoundEnum.kOkSoundId);

            animator_.SetBool("open", true);
        }

        public void Setup(int before_level, int after_level)
        {
            // The title shows the gain, e.g. going from 50 to 55 shows 5.
            componets_.title_tx_lv.text = (after_level - before_level).ToString();
            componets_.tx_lv_1.text = before_level.ToString();
            componets_.tx_lv_2.text = after_level.ToString();

            componets_.btn_ok.onClick.RemoveAllListeners();
            componets_.btn_ok.onClick.AddListener(OnOkClick);
        }

        public void SetSoundPlayFunc(Action<string> sound_play_func)
        {
            SoundPlayFunc = sound_play_func;
        }

        private void OnOkClick()
        {
            if(SoundPlayFunc != null) SoundPlayFunc(CpSoundEnum.kOkSoundId);
            animator_.SetBool("close", true);
            Close();
        }
    }
}

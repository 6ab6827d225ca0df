/*
 * Drives two toggles for choosing between a character's main job and sub job. SetUp loads each
 * job's thumbnail into its icon. It wires each toggle so that switching it on records that job's
 * id in SelectedJobId and then calls change_callback. When the character has no sub job (id 0),
 * the sub toggle and its background are hidden and get no listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class AbilityListJobTab : CpApplicationUIBase {

        private readonly Components components_ = new Components();
        public int SelectedJobId { get; private set; }

        private void Awake() {
            components_.Bind(this.transform);
        }

        public void SetUp(CpCharaSaveFormat user_character, Action change_callback) {
            // Initialised to the main job regardless of the toggles' current state.
            SelectedJobId = user_character.MainJobId.Value;

            string path = user_character.MainJob.JobData.ThumbPath;
            // Only the first loaded sprite is used. A null or empty result leaves the icon's
            // current sprite in place.
            LoadSprite(path, (Sprite[] sps) => {
                if (sps != null && sps.Length > 0) {
                    components_.icon_job_main.sprite = sps[0];
                }
            });

            components_.toggle_job_main.onValueChanged.RemoveAllListeners();
            // Reacts only when the toggle turns on, so switching one off does not trigger the
            // callback.
            components_.toggle_job_main.onValueChanged.AddListener((bool b) => {
                if (b) {
                    SelectedJobId = user_character.MainJobId.Value;
                    change_callback();
                }
            });

            // A SubJobId of 0 means there is no sub job. SubJob is read only in the else branch.
            if (user_character.SubJobId.Value == 0) {
                components_.toggle_job_sub.gameObject.SetActive(false);
                components_.toggle_job_bg.gameObject.SetActive(false);
            } else {
                components_.toggle_job_sub.gameObject.SetActive(true);
                components_.toggle_job_bg.gameObject.SetActive(true);
                path = user_character.SubJob.JobData.ThumbPath; 
                LoadSprite(path, (Sprite[] sps) => {
                    if (sps != null && sps.Length > 0) {
                        components_.icon_job_sub.sprite = sps[0];
                    }
                });

                // Listeners are cleared before adding, so repeated SetUp calls do not stack
                // callbacks.
                components_.toggle_job_sub.onValueChanged.RemoveAllListeners();
                components_.toggle_job_sub.onValueChanged.AddListener((bool b) => {
                    if (b) {
                        SelectedJobId = user_character.SubJobId.Value;
                        change_callback();
                    }
                });
            }
        }

        private class Components : ITransformToClassBinder {
            public Toggle toggle_job_main;
            public Toggle toggle_job_sub;
            public Image icon_job_main;
            public Image icon_job_sub;
            public Image toggle_job_bg;
        }
    }
}

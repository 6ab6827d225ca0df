/*
 * Binds the UI elements of a character-set panel: a guard collision image, lock locators, rank
 * texts and overlay images for the sub-job and auxiliary-equipment slots, and two menu roots. Each
 * public method is a thin setter or getter on one of these fields. Images are shown or hidden by
 * enabling their component, and menus by activating their GameObject. All fields except the two
 * menu roots carry a CpPrefabVariableAttribute key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpCharacterSetBinder : CpStatusPanelBinderBase
    {
        [CpPrefabVariableAttribute("guard_collision_var")]
        [Tooltip("TIPS STRING")]
        [SerializeField]
        private Image image_guard_collision_;


        [CpPrefabVariableAttribute("Lock_locator_var")]
        [SerializeField]
        private RectTransform sub_job_locator_;

        [CpPrefabVariableAttribute("Lock_locator_auxequip_var")]
        [SerializeField]
        private RectTransform aux_equip_locator_;

        [CpPrefabVariableAttribute("lock_txt_var")]
        [SerializeField]
        private Text text_subjob_rank_;

        [CpPrefabVariableAttribute("lock_txt_auxexuip_var")]
        [SerializeField]
        private Text text_auxequip_rank_;

        [CpPrefabVariableAttribute("btn_ov_black_var")]
        [SerializeField]
        private Image image_subjob_;

        [CpPrefabVariableAttribute("btn_ov_black_auxequip_var")]
        [SerializeField]
        private Image image_auxequip_;


        [SerializeField]
        private RectTransform change_job_menu_;

        [SerializeField]
        private RectTransform change_equip_menu_;

        public void SetEnableGuardCollision(bool state)
        {
            // Only the Image component is toggled, so its GameObject stays active; a disabled
            // Graphic is neither drawn nor hit by UI raycasts.
            image_guard_collision_.enabled = state;
        }

        public RectTransform GetSubJobLocator()
        {
            return sub_job_locator_;
        }

        public RectTransform GetAuxEquipLocator()
        {
            return aux_equip_locator_;
        }

        public void SetSubJobUnlockRank(string rank)
        {
            // The rank string is shown exactly as passed, with no formatting.
            text_subjob_rank_.text = rank;
        }

        public void SetAuxEquipUnlockRank(string rank)
        {
            text_auxequip_rank_.text = rank;
        }

        public void SetSubJobUnlockImage(bool state)
        {
            image_subjob_.enabled = state;
        }

        public void SetAuxEquipUnlockImage(bool state)
        {
            image_auxequip_.enabled = state;
        }

        public void ShowChangeJobMenu(bool show)
        {
            // SetActive acts on the whole menu GameObject, so its children are hidden or shown
            // with it.
            change_job_menu_.gameObject.SetActive(show);
        }

        /// <summary>
        /// Toggles change_equip_menu_, not the job menu.
        /// </summary>
        public void ShowEquipJobMenu(bool show)
        {
            change_equip_menu_.gameObject.SetActive(show);
        }
    }
}

/*
 * Switches a template message cell's button between tappable and untappable through
 * Button.interactable; the button comes from the serialized field bound to the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpChatTemplateCellBinder : CpStatusPanelBinderBase
    {
        [SerializeField, CpPrefabVariable("TemplateMessageCell"), Tooltip("TIPS STRING")]
        Button button_cell_image_;

        public void SetEnabledState()
        {
            button_cell_image_.interactable = true;
        }

        public void SetDisabledState()
        {
            button_cell_image_.interactable = false;
        }
    }
}

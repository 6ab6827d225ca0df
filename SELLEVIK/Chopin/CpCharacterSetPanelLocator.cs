/*
 * Holds three inspector-assigned RectTransforms, one status parameter panel and two attribute
 * panels, and exposes each as a read-only property with no other logic.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpCharacterSetPanelLocator : MonoBehaviour
    {

        /// <summary>
        /// Unlike the other two fields this one is protected, so subclasses can read it directly as
        /// well as through StatusParameterPanelLocator.
        /// </summary>
        [SerializeField]
        protected RectTransform transform_status_parameter_panel_;

        [SerializeField]
        private RectTransform transform_attribute_panel_a_;

        [SerializeField]
        private RectTransform transform_attribute_panel_b_;

        public RectTransform StatusParameterPanelLocator
        {
            get
            {
                return transform_status_parameter_panel_;
            }
        }

        public RectTransform TransformAttributePanelA
        {
            get
            {
                return transform_attribute_panel_a_;
            }
        }

        public RectTransform TransformAttributePanelB
        {
            get
            {
                return transform_attribute_panel_b_;
            }
        }
    }
}

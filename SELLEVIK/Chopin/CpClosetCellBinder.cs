/*
 * Exposes a closet list cell's prefab parts (total value text, set name text, job name text and
 * job icon) as read-only properties, each serialized field tagged with a prefab variable name
 * through CpPrefabVariableAttribute; callers fill them in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class CpClosetCellBinder : CpStatusPanelBinderBase
{
    [CpPrefabVariableAttribute("csl_5905_list_total_txt2_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_total_value_;
    /// <summary>
    /// Getters only; the references come from serialization and are never reassigned here.
    /// </summary>
    public Text                 TextTotalValue { get { return text_total_value_; } }

    [CpPrefabVariableAttribute("csl_5905_list_name_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_set_name_;
    public Text                 TextSetName { get { return text_set_name_; } }

    [CpPrefabVariableAttribute("csl_5905_list_job_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_job_name_;
    public Text                 TextJobName { get { return text_job_name_; } }

    [CpPrefabVariableAttribute("csl_5905_list_job_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_job_icon_;
    public Image                ImageJobIcon { get { return image_job_icon_; } }


}
}

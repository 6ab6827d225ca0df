/*
 * Exposes a closet dialog's list area and forwards help clicks to OnClickHelp, doing nothing while
 * it is unset.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
public class CpClosetDialogBind : CpStatusPanelBinderBase
{
    [SerializeField]
    private RectTransform transform_list_area_;

    public Action OnClickHelp;

    public void OnClick_Help()
    {
        if(OnClickHelp != null)
        {
            OnClickHelp();
        }
    }
    
    public RectTransform TransformListArea { get { return transform_list_area_; } }

}
}

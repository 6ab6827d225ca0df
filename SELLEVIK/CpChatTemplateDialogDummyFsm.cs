using UnityEngine;

/// <summary>
/// Adds no behavior of its own; everything comes from the base scene class.
/// </summary>
public class CpChatTemplateDialogDummyFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
{
    public CpChatTemplateDialogDummyFsm()
    {
    }

} // End of class CpChatTemplateDialogDummyFsm

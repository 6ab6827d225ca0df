/*
 * Events that drive the transitions between the master data loader's states.
 */
namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private enum StateEvent
        {
            Complete,
            Execute,
            CompleteCheck,
            ApiError,
        }
    }
}

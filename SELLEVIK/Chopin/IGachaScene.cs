/*
 * Exposes gacha scene state: master data, the list popup prefab, the base scene, reload and
 * page-move flags, the last gacha and action, and the current mode.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャシーンのインターフェース
    /// </summary>
    public interface IGachaScene
    {
        GachaMasterResponse GachaMaster { get; set; }

        CpGachaContentsListPop GachaContentsListPopPrefab { get; }

        CpSceneBaseWithTitlePanelFsm Base { get; }

        bool ReloadAfterExec { get; set; }

        bool ForceMovePageList { get; set; }

        GachaInfo LastGacha { get; set; }

        GachaActionInfo LastGachaAction { get; set; }

        CpGachaSceneFsm.GACHA_TYPE Mode();
    }
}

/*
 * Drives the dimension-quest selection screen as a state machine, in which the player picks an
 * area on a map and then a dungeon, and the scene then pushes the quest detail or stamina recovery
 * scene. InitStateTableImpl_ maps StateEvent values to moves between the nested state classes.
 * States pass data through the scene's properties: one state fills a list or selection and a later
 * state reads it. An optional SceneStartInfo can request a skip straight to an area or to a
 * dungeon's detail, and SkipType carries that request across the area and dungeon stages. Unlocked
 * dungeon IDs and the last chosen area are kept in PlayerPrefs, while tutorial and unlock flags
 * are saved to the server through SaveEventFlg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 異次元の歪みクエスト選択シーン
/// </summary>
public class QuestDimensionScene : CpSceneBaseWithTitlePanelFsm
{
    #region define

    /// <summary>
    /// ステートイベント定義
    /// </summary>
    private enum StateEvent
    {
        /// <summary>
        /// Its target depends on the current state: from AreaSelect it leads to BackQuest, from
        /// DungeonSelect to CloseDungeonSelect, and from most other states to the next setup step.
        /// </summary>
        Finished = 0,

        /// <summary>
        /// Sent by AreaSelect and DungeonSelect on their first entry, when their UI was still
        /// closed, so the tutorial and unlock popups run before any input is handled.
        /// </summary>
        CheckUnlock,

        ToAreaSelect,

        ToDungeonSelect,

        DungeonDetail,

        StaminaRecovery,

        /// <summary>
        /// Sent only by GetDungeonSelectData after a failed request, to fall back to AreaSelect.
        /// </summary>
        Error
    }

    /// <summary>
    /// シーン開始パラメータ情報
    /// </summary>
    public class SceneStartInfo
    {
        /// <summary>クエストスキップなし</summary>
        public static int kInvalidToWorldAreaId = 0;
        /// <summary>クエストスキップなし</summary>
        public static int kInvalidToWorldDungeonId = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SceneStartInfo()
        {
            // A fresh instance starts with both IDs at their zero sentinels, so it requests no
            // skip.
            InitializeSkipData();
        }

        /// <summary> スキップ先のエリアID </summary>
        public int ToWorldAreaId { get; set; }

        /// <summary> スキップ先のダンジョンID </summary>
        public int ToWorldDungeonId { get; set; }

        /// <summary> クエストスキップの条件 </summary>
        public bool IsValidQuestSkip
        {
            get
            {
                // Only ToWorldAreaId decides the result, because the second check also covers this
                // case. Area 3 with dungeon 0 gives true, and area 0 with dungeon 7 gives false.
                if (ToWorldDungeonId > kInvalidToWorldDungeonId && ToWorldAreaId > kInvalidToWorldAreaId)
                {
                    // ダンジョン指定ありなら有効
                    return true;
                }

                if (ToWorldAreaId > kInvalidToWorldAreaId)
                {
                    // エリア指定ありなら有効
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeSkipData()
        {
            // CheckOpen calls this to cancel a skip it cannot honour, so that later checks of
            // IsValidQuestSkip see false.
            ToWorldAreaId = kInvalidToWorldAreaId;
            ToWorldDungeonId = kInvalidToWorldDungeonId;
        }

    }

    #endregion

    #region property

    /// <summary>エリア選択演出UI</summary>
    public QuestDimensionAreaSelect AreaSelectUi { get; set; }

    /// <summary>ダンジョン選択UI</summary>
    public QuestDimensionDungeonSelect DungeonSelectUi { get; set; }

    /// <summary>シーン開始情報</summary>
    public SceneStartInfo SceneStartParam { get; set; }

    /// <summary> 選択可能ワールドエリアデータリスト </summary>
    public List<WorldAreaTable.WorldAreaData> SelectableWorldAreaDataList { get; set; }

    /// <summary> 新規開放演出対象のワールドエリアデータリスト </summary>
    public List<WorldAreaTable.WorldAreaData> NewWorldAreaDataList { get; set; }

    /// <summary> 選択可能ダンジョンデータリスト </summary>
    public List<WorldDungeonTable.WorldDungeonData> SelectableWorldDungeonDataList { get; set; }

    /// <summary> 新規開放演出対象のダンジョンデータリスト </summary>
    public List<WorldDungeonTable.WorldDungeonData> NewWorldDungeonDataList { get; set; }

    /// <summary> 出現する敵が所持しているピックアップアイテムデータリスト </summary>
    public List<EnemyPickupData> EnemyPickupDataList { get; set; }

    /// <summary> ダンジョン毎の解放条件データディクショナリ </summary>
    public Dictionary<int, List<DungeonCondition>> DungeonConditionDataDic { get; set; }

    /// <summary>選択状態のワールドエリアデータ</summary>
    public WorldAreaTable.WorldAreaData SelectedWorldAreaData { get; set; }

    /// <summary>選択状態のダンジョンデータ</summary>
    public WorldDungeonTable.WorldDungeonData SelectedWorldDungeonData { get; set; }

    /// <summary>スキップタイプ</summary>
    private CpQuestSceneFsm.SKIP_TYPE SkipType { get; set; }

    #endregion

    #region public method

    /// <summary>
    /// 遷移テーブルの初期化
    /// </summary>
    protected override void InitStateTableImpl_()
    {
        // ステート遷移
        AddTransition<Initialize, CheckOpen>((int)StateEvent.Finished);
        // クエスト スキップ確認
        AddTransition<CheckOpen, GetAreaSelectData>((int)StateEvent.Finished);
        // The skip information from CheckOpen is used only after the area list has been loaded and
        // set up, because CheckSkipToArea searches SelectableWorldAreaDataList.
        AddTransition<GetAreaSelectData, InitializeAreaSelect>((int)StateEvent.Finished);
        AddTransition<InitializeAreaSelect, CheckSkipToArea>((int)StateEvent.Finished);
        // CheckSkipToArea either shows the area map or goes straight to loading the dungeons of
        // the skip target area.
        AddTransition<CheckSkipToArea, AreaSelect>((int)StateEvent.ToAreaSelect);
        AddTransition<CheckSkipToArea, GetDungeonSelectData>((int)StateEvent.ToDungeonSelect);

        // エリアセレクト中
        AddTransition<AreaSelect, CheckSubTutorial>((int)StateEvent.CheckUnlock);
        // Sent once the ship animation for a tapped area has finished.
        AddTransition<AreaSelect, GetDungeonSelectData>((int)StateEvent.ToDungeonSelect);
        AddTransition<AreaSelect, BackQuest>((int)StateEvent.Finished);
        // After the tutorial popup, the new-area check runs before control returns to the map.
        AddTransition<CheckSubTutorial, CheckNewArea>((int)StateEvent.Finished);
        // AreaSelect is entered a second time here. Its UI is now open, so it binds its handlers
        // instead of opening again.
        AddTransition<CheckNewArea, AreaSelect>((int)StateEvent.Finished);

        // ダンジョンセレクト準備
        AddTransition<GetDungeonSelectData, InitializeDungeonSelect>((int)StateEvent.Finished);
        // A failed server request sends the player back to the map without opening the dungeon
        // list.
        AddTransition<GetDungeonSelectData, AreaSelect>((int)StateEvent.Error);
        AddTransition<InitializeDungeonSelect, CheckSkipToDungeonDetail>((int)StateEvent.Finished);
        AddTransition<CheckSkipToDungeonDetail, DungeonSelect>((int)StateEvent.Finished);
        // Taken only when a dungeon skip is still pending and no new-dungeon popup has to be shown
        // first.
        AddTransition<CheckSkipToDungeonDetail, DungeonDetail>((int)StateEvent.DungeonDetail);

        // ダンジョンセレクト中
        AddTransition<DungeonSelect, CheckNewDungeon>((int)StateEvent.CheckUnlock);
        AddTransition<DungeonSelect, DungeonDetail>((int)StateEvent.DungeonDetail);
        AddTransition<DungeonSelect, StaminaRecovery>((int)StateEvent.StaminaRecovery);
        AddTransition<DungeonSelect, CloseDungeonSelect>((int)StateEvent.Finished);
        AddTransition<CheckNewDungeon, DungeonSelect>((int)StateEvent.Finished);
        AddTransition<StaminaRecovery, DungeonSelect>((int)StateEvent.Finished);
        // Closing the list lands on the map, which is still open, so its handlers are rebound.
        AddTransition<CloseDungeonSelect, AreaSelect>((int)StateEvent.ToAreaSelect);

        // ダンジョン詳細中
        AddTransition<DungeonDetail, DungeonSelect>((int)StateEvent.Finished);
        // エリアセレクト中
        AddTransition<AreaSelect, BackQuest>((int)StateEvent.Finished - 100);
        // Event value -100 leads to the same targets as Finished for these two states.
        AddTransition<DungeonSelect, CloseDungeonSelect>((int)StateEvent.Finished - 100);

        // 任意宛
        AddAnyTransition<SceneDestroy>(-2);

        // 開始ステート設定
        SetStartState<Initialize>();
    }

    /// <summary>
    /// Replaces the base class depth with a fixed 5.0.
    /// </summary>
    protected override float GetCanvasDepth()
    {
        return 5.0f;
    }

    /// <summary>
    /// フラグ群の保存
    /// </summary>
    public void SaveEventFlg(Action complete_callback)
    {
        // The overlay is hidden at the top of the callback, whether the save succeeded or failed.
        GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

        // The callback receives a success flag and a message to show on failure.
        RequestEventFlgSave((result, result_message) =>
        {
            GetCommonLoading().Hide();

            // complete_callback runs only after a successful save, so callers show their popups
            // only after the flags are stored.
            if (result)
            {
                if (complete_callback != null)
                {
                    complete_callback();
                }
            }
            else
            {
                // Pressing OK retries the whole save, loading overlay included. The method
                // therefore keeps retrying until the server accepts the save.
                ShowCommonPopS1Btn(result_message, () =>
                {
                    SaveEventFlg(() => complete_callback());
                }, "ＯＫ");
            }
        });
    }

    /// <summary>開放済みワールドダンジョンIDリストを取得する</summary>
    public List<int> GetUnlockedWorldDungeonIdList()
    {
        // Stored data is read only while the in-memory list is empty, so an empty list reads
        // PlayerPrefs again on each call. For example, a stored "3,7,12" becomes [3, 7, 12].
        if (unlocked_world_dungeon_id_list_.Count <= 0)
        {
            var data_str = PlayerPrefs.GetString(kUnlockedWorldDungeonIdListKey);
            // No stored value, or an empty one, returns the empty list without parsing anything.
            if (string.IsNullOrEmpty(data_str) == true)
            {
                return unlocked_world_dungeon_id_list_;
            }
            var id_strs = data_str.Split(kUnlockedWorldDungeonIdListSplit.ToCharArray());
            foreach (var id_str in id_strs)
            {
                // Every comma-separated piece must be an integer string, because int.Parse throws
                // on anything else, such as an empty piece from ",,".
                unlocked_world_dungeon_id_list_.Add(int.Parse(id_str));
            }
        }
        return unlocked_world_dungeon_id_list_;
    }

    /// <summary>開放済みのワールドダンジョンIDかどうか判定する</summary>
    public bool IsUnlockedWorldDungeonId(int world_dungeon_id)
    {
        // Calling the getter loads the stored IDs first, so this check is correct even on its
        // first use in the scene.
        return GetUnlockedWorldDungeonIdList().Contains(world_dungeon_id);
    }

    /// <summary>開放済みワールドダンジョンIDリストを保存する</summary>
    public void SaveUnlockedWorldDungeonIdList(List<int> world_dungeon_id_list)
    {
        // The caller's list object becomes the cache itself, so later changes made to it through
        // other references also change the cache.
        unlocked_world_dungeon_id_list_ = world_dungeon_id_list;
        var id_str_list = new List<string>();
        unlocked_world_dungeon_id_list_.ForEach(id => id_str_list.Add(id.ToString()));
        // [3, 7] is written as "3,7". An empty list is written as an empty string, which
        // GetUnlockedWorldDungeonIdList reads back as no IDs.
        PlayerPrefs.SetString(kUnlockedWorldDungeonIdListKey, string.Join(kUnlockedWorldDungeonIdListSplit, id_str_list.ToArray()));
        PlayerPrefs.Save();
    }

    /// <summary>開放済みのワールドダンジョンIDリストに追加する</summary>
    public void AddUnlockedWorldDungeonId(List<int> world_dungeon_id_list)
    {
        // The stored IDs are loaded first, so the save below keeps them.
        GetUnlockedWorldDungeonIdList();
        // Because each ID is added to the cache as it is checked, duplicates inside the argument
        // are also stored only once.
        foreach (var id in world_dungeon_id_list)
        {
            if (unlocked_world_dungeon_id_list_.Contains(id) == true)
            {
                continue;
            }
            unlocked_world_dungeon_id_list_.Add(id);
        }
        // The whole list is saved again even when nothing was added.
        SaveUnlockedWorldDungeonIdList(unlocked_world_dungeon_id_list_);
    }

    /// <summary>開放済みのワールドダンジョンIDリストから削除する</summary>
     public void RemoveUnlockedWorldDungeonId(int world_dungeon_id)
    {
        // List.Remove drops only the first match and does nothing if the ID is absent. The list is
        // written to PlayerPrefs on every call, including calls that remove nothing.
        GetUnlockedWorldDungeonIdList().Remove(world_dungeon_id);
        SaveUnlockedWorldDungeonIdList(unlocked_world_dungeon_id_list_);
    }

    /// <summary>開放済みのワールドダンジョンIDリストから削除する</summary>
    public void RemoveUnlockedWorldDungeonId(List<int> world_dungeon_id_list)
    {
        // Loads the stored IDs first, so the removals apply to the persisted set rather than to an
        // empty cache.
        GetUnlockedWorldDungeonIdList();
        foreach (var id in world_dungeon_id_list)
        {
            unlocked_world_dungeon_id_list_.Remove(id);
        }
        SaveUnlockedWorldDungeonIdList(unlocked_world_dungeon_id_list_);
    }

    /// <summary>最後に選択したワールドエリアIDを保存する</summary>
    public void SaveLastSelectedWorldAreaId(int world_area_id)
    {
        // The cache is updated together with PlayerPrefs, so GetLastSelectedWorldAreaId returns
        // the new ID without reading storage.
        last_selected_world_area_id_ = world_area_id;
        PlayerPrefs.SetInt(kLastSelectedWorldAreaIdListKey, last_selected_world_area_id_);
        PlayerPrefs.Save();
    }

    /// <summary>最後に選択したワールドエリアIDを取得する</summary>
    public int GetLastSelectedWorldAreaId()
    {
        // A positive cached value wins. Zero or a negative value means nothing has been loaded or
        // chosen yet.
        if (last_selected_world_area_id_ > 0)
        {
            return last_selected_world_area_id_;
        }

        // PlayerPrefs.GetInt returns 0 when the key is missing, which leads on to the fallback
        // below.
        last_selected_world_area_id_ = PlayerPrefs.GetInt(kLastSelectedWorldAreaIdListKey);

        if (last_selected_world_area_id_ > 0)
        {
            return last_selected_world_area_id_;
        }

        // With nothing stored, the area comes from the constant table entry QUEST_124 instead.
        return (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.QUEST_124);
    }

    #endregion

    #region member

    /// <summary>
    /// Zero until an area is saved or loaded. GetLastSelectedWorldAreaId treats any value of zero
    /// or less as not yet loaded.
    /// </summary>
    private int last_selected_world_area_id_;

    /// <summary>エリア選択UIのパス</summary>
    private static string kAreaSelectPrefabPath = "UI/InterdimensionalRift/InterdimensionalRiftMap";
    /// <summary>ダンジョン選択UIのパス</summary>
    private static string kDungeonSelectPrefabPath = "UI/InterdimensionalRift/InterdimensionalRiftList";

    /// <summary>チュートリアル派生検索用キー</summary>
    private readonly string kEventFlagSearchKey = "QUEST_DIMENSION";
    /// <summary>挙動イベント検索用キー</summary>
    private readonly string kPopupSearchKey = "QUEST_DIMENSION";
    /// <summary>新規エリア開放用キー</summary>
    private readonly string kUnlockNewAreaKey = "UNLOCK_NEW_AREA_{0}";
    /// <summary>新規ダンジョン開放用キー</summary>
    private readonly string kUnlockNewDungeonKey = "UNLOCK_NEW_QUEST_{0}";

    /// <summary>開放済みのワールドダンジョンIDリスト</summary>
    private List<int> unlocked_world_dungeon_id_list_ = new List<int>();

    /// <summary>開放済みのワールドダンジョンIDリスト保存用キー</summary>
    private static string kUnlockedWorldDungeonIdListKey = "UnlockedWorldDungeonIdListKey";
    /// <summary>開放済みのワールドダンジョンIDリスト区切り文字</summary>
    private static string kUnlockedWorldDungeonIdListSplit = ",";

    /// <summary>最後に選択したワールドエリアIDリスト保存用キー</summary>
    private static string kLastSelectedWorldAreaIdListKey = "LastSelectedWorldAreaIdListKey";

    #endregion

    #region private method

    /// <summary>
    /// 到達ステート：スキップチェック
    /// </summary>
    protected class CheckOpen : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Validates the skip request and may rewrite it. It always ends with Finished, and it sets
        /// SkipType only when a skip survives all checks.
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;
            var instance = scene.GetGameMain();
            var master = scene.GetMasterData();

            var skip_param = scene.SceneStartParam;

            Debug.LogFormat("<color=cyan>[ {0} ] skip_quest_data ToWorldAreaId : {1} / ToWorldDungeonId : {2} / IsValidQuestSkip : {3}</color>", this, skip_param.ToWorldAreaId, skip_param.ToWorldDungeonId, skip_param.IsValidQuestSkip);

            // With no area requested there is no skip, and SceneStartParam stays at its sentinels.
            if (skip_param.IsValidQuestSkip == false)
            {
                Fsm.SendEvent((int)StateEvent.Finished);
                return;
            }

            var selectable_area_data = master.GetWorldAreaData(skip_param.ToWorldAreaId);

            // A returned area with WorldAreaId of zero or less is treated as not found, and the
            // skip is cleared.
            if (selectable_area_data.WorldAreaId <= 0)
            {
                // ダンジョンで指定されたIDからAreaが取得出来ないのでここでInvalid
                skip_param.InitializeSkipData();
                Fsm.SendEvent((int)StateEvent.Finished);
                return;
            }

            var skip_to_quest_dimension = selectable_area_data.CategoryType;

            // Only areas of the DIMENSION category keep a skip. Any other category cancels it.
            switch (skip_to_quest_dimension)
            {
                case EnumDefine.QUEST_AREA_CATEGORY_TYPE.DIMENSION:
                    {
                        // 何もしない
                    }
                    break;

                default:
                    {
                        // スキップなし
                        skip_param.InitializeSkipData();
                        Fsm.SendEvent((int)StateEvent.Finished);
                        return;
                    }
            }

            var target_area_data = master.GetSelectableWorldAreaData(skip_param.ToWorldAreaId, CpMasterData.kEventWorldId, skip_to_quest_dimension);
            // Data about the quest played before this scene opened, used to decide whether to
            // redirect the skip.
            var before_quest_data = instance.BattleSceneInfo;

            Debug.LogFormat("<color=cyan>[ {0} ] before_quest_data WorldId : {1} / WorldAreaId : {2} / WorldDungeonId : {3} / クリア済みかどうか : {4} / クエスト情報が有効かどうか : {5}</color>",
                this, before_quest_data.WorldData.WorldId, before_quest_data.WorldAreaData.WorldAreaId, before_quest_data.WorldDungeonData.WorldDungeonId, before_quest_data.IsClear, before_quest_data.IsValidQuestData);

            // The skip is redirected only when all four hold: the previous quest data is valid, it
            // was in the target area, IsClear is false, and the master data reports its dungeon as
            // cleared.
            if (before_quest_data.IsValidQuestData
                && before_quest_data.WorldAreaData.WorldAreaId == target_area_data.WorldAreaId
                && before_quest_data.IsClear == false                           // 思わぬアクションに備えてクエスト詳細でクリアしてない場合に限定
                && master.CheckClearedDungeon(before_quest_data.WorldDungeonData.WorldDungeonId)) // 念のため、ダンジョンそのものがクエスト開始出来ない場合のチェックに類似
            {
                Debug.LogFormat("<color=cyan>[ {0} ] 初めてクリアしたダンジョン</color>", this);

                // 仕様として前回クエスト詳細から出たら、ダンジョンクリアしていても、その前のプログレスエリアに戻したい
                // 試練の塔を遊んだあとにクエスト詳細の場合、下層、中層、塔に戻りたいと言う仕様
                // そこで、ProgressIDが一致しているエリアの中で、WorldAreaIdが一番小さいものに遷移する
                var newest_area_data = new WorldAreaTable.WorldAreaData();

                // Picks the smallest WorldAreaId among the newest areas that share the previous
                // area's ProgressId. For example, with ProgressId 2 and candidates {15: 2, 12: 2,
                // 20: 3}, area 12 is chosen.
                master.GetNewestWorldAreaDataList(skip_to_quest_dimension).ForEach(area_data =>
                    {   // 前回のエリアのプログレスIDと同じエリアIDの内一番小さいもの
                        if (before_quest_data.WorldAreaData.ProgressId == area_data.ProgressId)
                        {
                            // A WorldAreaId of 0 in the placeholder means no match has been taken
                            // yet, so the first match always replaces it.
                            if ((newest_area_data.WorldAreaId == 0) || (newest_area_data.WorldAreaId > area_data.WorldAreaId))
                            {
                                newest_area_data = area_data;
                            }
                        }
                    });

                Debug.LogFormat("<color=cyan>[ {0} ] 最新のクエスト情報 Start #########################</color>", this);
                Debug.LogFormat("<color=cyan>[ {0} ] WorldAreaId : {1} / AreaName : {2}</color>",
                    this, newest_area_data.WorldAreaId, newest_area_data.AreaName);
                Debug.LogFormat("<color=cyan>[ {0} ] 最新のクエスト情報 End ###########################</color>", this);

                // With no area sharing the ProgressId, the skip stays on the target area.
                skip_param.ToWorldAreaId = (newest_area_data.WorldAreaId > 0) ? newest_area_data.WorldAreaId : target_area_data.WorldAreaId; // エリア遷移状態
                skip_param.ToWorldDungeonId = SceneStartInfo.kInvalidToWorldDungeonId; // ダンジョン指定は無効
            }
            // TO_DUNGEON only when a dungeon ID is still set after the redirect above. Otherwise
            // the skip stops at the area map.
            scene.SkipType = (skip_param.ToWorldDungeonId > SceneStartInfo.kInvalidToWorldDungeonId) ? CpQuestSceneFsm.SKIP_TYPE.TO_DUNGEON : CpQuestSceneFsm.SKIP_TYPE.TO_AREA;

            Debug.LogFormat("<color=cyan>[ {0} ] @@@@@@ スキップ情報 SkipType : {1} / ToWorldAreaId : {2} / ToWorldDungeonId : {3}</color>",
                this, scene.SkipType, skip_param.ToWorldAreaId, skip_param.ToWorldDungeonId);
            // GetAreaSelectData へ遷移
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 到達ステート：スキップチェック（エリアセレクト）
    /// </summary>
    protected class CheckSkipToArea : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Consumes an area skip, or passes a dungeon skip on through loading, unless the tutorial
        /// or a new-area popup must run first.
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            // With SkipType NONE the map opens normally.
            if (scene.SkipType != CpQuestSceneFsm.SKIP_TYPE.NONE)
            {
                // A TO_DUNGEON value is kept here so that CheckSkipToDungeonDetail can act on it
                // once the dungeon data has loaded.
                if (scene.SkipType == CpQuestSceneFsm.SKIP_TYPE.TO_AREA)
                {
                    scene.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;
                }

                // The tutorial flag is still unset, so the map opens and the CheckUnlock path
                // shows the tutorial first. AreaSelect then sets SkipType to NONE.
                if (CpGameEventFlagAccessor.GetFlag(scene.kEventFlagSearchKey) == false)
                {
                    // チュートリアル未登録
                    Fsm.SendEvent((int)StateEvent.ToAreaSelect);
                    return;
                }
                // Pending new-area popups take precedence, so the map opens instead of jumping
                // ahead.
                if (scene.NewWorldAreaDataList.Count > 0)
                {
                    // 解放演出対象あり
                    Fsm.SendEvent((int)StateEvent.ToAreaSelect);
                    return;
                }

                // 対象のエリアデータ確認
                scene.SelectedWorldAreaData =
                    scene.SelectableWorldAreaDataList.Find(area_data => area_data.WorldAreaId == scene.SceneStartParam.ToWorldAreaId) ??
                    new WorldAreaTable.WorldAreaData();

                // A target missing from the selectable list leaves a placeholder with a
                // non-positive ID and falls through to the normal map.
                if (scene.SelectedWorldAreaData.WorldAreaId > 0)
                {
                    // エリアセレクト開く
                    scene.AreaSelectUi.Open();
                    // The map is opened behind the dungeon list so that closing the list later
                    // returns to a map that is already open.
                    scene.FadeIn();

                    // ダンジョンセレクトへ遷移
                    Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
                    return;
                }
            }
            Fsm.SendEvent((int)StateEvent.ToAreaSelect);
        }
    }

    /// <summary>
    /// 到達ステート：スキップチェック（ダンジョン詳細）
    /// </summary>
    protected class CheckSkipToDungeonDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Opens a dungeon's detail directly when a dungeon skip is pending, and otherwise hands
        /// over to the normal dungeon list.
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            if (scene.SkipType != CpQuestSceneFsm.SKIP_TYPE.NONE)
            {
                // A TO_AREA value cannot arrive here, because CheckSkipToArea sets it back to
                // NONE.
                if (scene.SkipType == CpQuestSceneFsm.SKIP_TYPE.TO_DUNGEON)
                {
                    scene.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;
                }

                // New-dungeon popups come first. The skip has already been consumed, so the detail
                // does not open afterwards.
                if (scene.NewWorldDungeonDataList.Count > 0)
                {
                    // 解放演出対象あり
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                //対象のダンジョンデータ
                scene.SelectedWorldDungeonData =
                    scene.SelectableWorldDungeonDataList.Find(dungeon_data => dungeon_data.WorldDungeonId == scene.SceneStartParam.ToWorldDungeonId) ??
                    new WorldDungeonTable.WorldDungeonData();

                // Opening the list here means DungeonSelect, entered once the detail closes, finds
                // it open and binds handlers without running the unlock check.
                scene.DungeonSelectUi.Open();
                scene.FadeIn();

                // ダンジョン詳細へ遷移
                Fsm.SendEvent((int)StateEvent.DungeonDetail);
                return;
            }
            // With no pending skip, the dungeon list opens normally.
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 到達ステート：エリアセレクト
    /// </summary>
    protected class AreaSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Kept so that Exit and the UI handlers reach the same scene that Enter resolved.
        /// </summary>
        private QuestDimensionScene scene_;

        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            scene_ = Owner as QuestDimensionScene;

            scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23026));

            // エリアセレクトの初期化
            if (scene_.AreaSelectUi.IsOpened == false)
            {
                // A skip that CheckSkipToArea refused (tutorial or new areas first) is dropped, so
                // a dungeon list opened from here does not jump to the skip's dungeon.
                scene_.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;
                // First entry: the map opens, and CheckUnlock leads through CheckSubTutorial and
                // CheckNewArea back to this state. The second entry then takes the else branch.
                scene_.AreaSelectUi.Open();
                scene_.FadeIn();

                // 初回起動
                Fsm.SendEvent((int)StateEvent.CheckUnlock);
            }
            else
            {
                // イベント登録
                scene_.AreaSelectUi.SelectedAreaEvent += OnSelected_Area;
                // Handlers are bound only when the map is already open and are removed in Exit.
                // Input is therefore handled only while this state is active.
                scene_.AreaSelectUi.SelectedQuestEvent += OnSelected_Quest;
                scene_.ButtonEventBinderTitle.onclick_delegater_ += OnSelected_BackButton;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Exit()
        {
            // イベント解除
            scene_.AreaSelectUi.SelectedAreaEvent -= OnSelected_Area;
            scene_.AreaSelectUi.SelectedQuestEvent -= OnSelected_Quest;
            // The back button binder is shared with DungeonSelect, so leaving it bound would make
            // one tap fire in both states.
            scene_.ButtonEventBinderTitle.onclick_delegater_ -= OnSelected_BackButton;
        }

        /// <summary>
        /// エリアの選択ボタンが押された
        /// <param name="world_area_data">選択されたデータ情報</param>
        /// </summary>
        private void OnSelected_Area(WorldAreaTable.WorldAreaData world_area_data)
        {
            // タップソウンド
            scene_.PlaySE(CpSoundEnum.kTapSoundId);
            // The selection is stored and the state changes only when the ship movement reports
            // completion.
            scene_.AreaSelectUi.MoveShip(world_area_data.WorldAreaId, () =>
            {
                scene_.SelectedWorldAreaData = world_area_data;
                // Saved so that the next InitializeAreaSelect passes this area to SetUp through
                // GetLastSelectedWorldAreaId.
                scene_.SaveLastSelectedWorldAreaId(world_area_data.WorldAreaId);

                // ダンジョン選択へ遷移
                Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
            });
        }

        /// <summary>
        /// クエスト選択ボタンが押された
        /// </summary>
        private void OnSelected_Quest()
        {
            // クエストヘ遷移
            Fsm.SendEvent((int)StateEvent.Finished);
        }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        private void OnSelected_BackButton(GameObject back_button)
        {
            // クエストヘ遷移
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 到達ステート：ダンジョンセレクト
    /// </summary>
    protected class DungeonSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Kept so that Exit and the UI handlers reach the same scene that Enter resolved.
        /// </summary>
        private QuestDimensionScene scene_;

        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            scene_ = Owner as QuestDimensionScene;

            // The title shows the name of the area chosen on the map or through the skip.
            scene_.ChangeTitlePanel(scene_.SelectedWorldAreaData.AreaName);

            // 解放演出の開始
            if (scene_.DungeonSelectUi.IsOpened == false)
            {
                // First entry: the unlock check starts only after the fade-in completes, and the
                // flow then returns here through CheckNewDungeon.
                scene_.DungeonSelectUi.Open();
                scene_.FadeIn(() =>
                {
                    Fsm.SendEvent((int)StateEvent.CheckUnlock);
                });
            }
            else
            {
                // Runs on every entry after the first, including the returns from the detail and
                // stamina scenes.
                scene_.DungeonSelectUi.UnlockCondition();

                // UIイベント設定
                scene_.DungeonSelectUi.SelectedDungeonEvent += OnSelected_Dungeon;
                scene_.DungeonSelectUi.SelectedStaminaRecoveryEvent += OnSelected_StaminaRecovery;
                // The shared back button is bound here and removed in Exit, matching AreaSelect.
                scene_.ButtonEventBinderTitle.onclick_delegater_ += OnSelected_BackButton;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Exit()
        {
            // イベント解除
            scene_.DungeonSelectUi.SelectedDungeonEvent -= OnSelected_Dungeon;
            scene_.DungeonSelectUi.SelectedStaminaRecoveryEvent -= OnSelected_StaminaRecovery;
            scene_.ButtonEventBinderTitle.onclick_delegater_ -= OnSelected_BackButton;
        }

        /// <summary>
        /// ダンジョンの選択ボタンが押された
        /// </summary>
        /// <param name="world_dungeon_data">選択されたデータ情報</param>
        private void OnSelected_Dungeon(WorldDungeonTable.WorldDungeonData world_dungeon_data)
        {
            // タップソウンド
            scene_.PlaySE(CpSoundEnum.kTapSoundId);

            // DungeonDetail reads this selection when it pushes the detail scene.
            scene_.SelectedWorldDungeonData = world_dungeon_data;

            // ダンジョン詳細へ遷移
            Fsm.SendEvent((int)StateEvent.DungeonDetail);
        }

        /// <summary>
        /// スタミナ回復が押された
        /// </summary>
        private void OnSelected_StaminaRecovery()
        {
            // タップソウンド
            scene_.PlaySE(CpSoundEnum.kTapSoundId);

            // スタミナ回復へ遷移
            Fsm.SendEvent((int)StateEvent.StaminaRecovery);
        }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        private void OnSelected_BackButton(GameObject back_button)
        {
            // エリアセレクトに戻る
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 到達ステート：初期化
    /// </summary>
    protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Runs first in every session of this scene, creates both UIs hidden, and moves on to
            // CheckOpen.
            var scene = Owner as QuestDimensionScene;

            // スタートパラメータ
            var start_param = scene.StartParameter as SceneStartInfo;
            // A missing parameter, or one of another type, is replaced by an empty SceneStartInfo,
            // which requests no skip.
            scene.SceneStartParam = (start_param == null) ? new SceneStartInfo() : start_param;
            // Cleared so that the same start parameter is not read again later.
            scene.StartParameter = null;

            // エリアセレクトの初期化・非表示
            scene.AreaSelectUi = UnityEngine.Object.Instantiate(Resources.Load<QuestDimensionAreaSelect>(kAreaSelectPrefabPath));
            // Both UIs are created and parented at the start, and they stay closed until a state
            // opens them. The IsOpened checks in the select states depend on this.
            scene.Canvas.AddUI(scene.AreaSelectUi.gameObject);
            scene.AreaSelectUi.Close();

            // ダンジョンセレクトの初期化・非表示
            scene.DungeonSelectUi = UnityEngine.Object.Instantiate(Resources.Load<QuestDimensionDungeonSelect>(kDungeonSelectPrefabPath));
            scene.Canvas.AddUI(scene.DungeonSelectUi.gameObject);
            scene.DungeonSelectUi.Close();

            // Creates the title panel that the select states later open and rename through
            // ChangeTitlePanel.
            scene.InstantiateTitlePanel();

            // Finished leads to CheckOpen.
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 到達ステート：エリア選択初期化
    /// </summary>
    protected class InitializeAreaSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            // The title panel is opened only if it is not already open.
            if (scene.SceneTitleBinderScript.IsOpened == false)
            {
                scene.SceneTitleBinderScript.Open();
            }

            // The arguments to SetUp are the selectable areas, the IDs of cleared areas, the IDs
            // of the newest areas, and the last chosen area. Finished is sent only when the UI
            // calls back.
            scene.AreaSelectUi.SetUp(
                scene.SelectableWorldAreaDataList,
                scene.GetMasterData().FilterClearedWordAreaList(scene.SelectableWorldAreaDataList).Select(area_data => area_data.WorldAreaId).ToList(),
                scene.GetMasterData().FilterNewestWorldAreaDataList(scene.SelectableWorldAreaDataList).Select(area_data => area_data.WorldAreaId).ToList(),
                scene.GetLastSelectedWorldAreaId(),
                () =>
    {
        // Prepares the animation and moves the map and ship to the last new area.
        // StartNewAreaAnimation in CheckNewArea plays it after the popup.
        if (scene.NewWorldAreaDataList.Count > 0)
        {
            scene.AreaSelectUi.ReadyNewAreaAnimation(scene.NewWorldAreaDataList);
            // Last() is safe here because the count check above guarantees at least one element.
            scene.AreaSelectUi.MoveMap(scene.NewWorldAreaDataList.Last().WorldAreaId);
            scene.AreaSelectUi.MoveShip(scene.NewWorldAreaDataList.Last().WorldAreaId);
        }

        Fsm.SendEvent((int)StateEvent.Finished);
    }
            );
        }
    }

    /// <summary>
    /// 到達ステート：ダンジョンセレクト初期化
    /// </summary>
    protected class InitializeDungeonSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Also read by GetIsMeetsCondisions, so Enter must set it before that helper runs.
        /// </summary>
        private QuestDimensionScene scene_;

        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            scene_ = Owner as QuestDimensionScene;

            // The title panel is opened only if it is not already open.
            if (scene_.SceneTitleBinderScript.IsOpened == false)
            {
                scene_.SceneTitleBinderScript.Open();
            }

            var unlock_animation_world_dungeon_id_list = new List<int>();

            // For each dungeon: if its conditions are unmet, its ID is removed from the stored
            // unlocks. If they are met and the ID is not stored, it is added to the animation
            // list. Example: with 101 met and stored, 102 unmet, and 103 met but not stored, 102
            // is removed and the list is [103].
            scene_.SelectableWorldDungeonDataList.ForEach(data =>
            {
                if (!GetIsMeetsCondisions(data.WorldDungeonId)) // 解放条件が満たされないダンジョンの場合
                {
                    // Removing the ID means that once the dungeon unlocks later, it shows up as
                    // new and plays the animation.
                    scene_.RemoveUnlockedWorldDungeonId(data.WorldDungeonId);
                }
                else if (scene_.IsUnlockedWorldDungeonId(data.WorldDungeonId) == false) // 解放条件が満たされており、且つ開放済みリストにIDがなければ開放アニメーションリストに追加
                {
                    unlock_animation_world_dungeon_id_list.Add(data.WorldDungeonId);
                }
            });

            scene_.DungeonSelectUi.SetUp(
                scene_.SelectedWorldAreaData,
                scene_.SelectableWorldDungeonDataList,
                scene_.GetMasterData().FilterClearedWordDungeonList(scene_.SelectableWorldDungeonDataList).Select(dungeon_data => dungeon_data.WorldDungeonId).ToList(),
                scene_.EnemyPickupDataList,
                scene_.DungeonConditionDataDic,
                unlock_animation_world_dungeon_id_list,
                scene_.GetGameMain().UserInfo.StaminaInfo);

            // Recorded only after SetUp has received the list, so each newly met dungeon is
            // animated once and then stays stored.
            scene_.AddUnlockedWorldDungeonId(unlock_animation_world_dungeon_id_list); // 開放アニメーションしないとしても記憶

            // Finished leads to CheckSkipToDungeonDetail.
            Fsm.SendEvent((int)StateEvent.Finished);
        }

        /// <summary>解放条件を満たしているかチェック</summary>
        private bool GetIsMeetsCondisions(int world_dungeon_id)
        {
            // A dungeon with no entry in the dictionary has no conditions and counts as unlocked.
            if (scene_.DungeonConditionDataDic.ContainsKey(world_dungeon_id) == false)
            {
                return true;
            }

            var condition_list = scene_.DungeonConditionDataDic[world_dungeon_id];
            foreach (var condition in condition_list)
            {
                // One condition with is_challenge equal to 0 is enough to fail. An empty condition
                // list passes.
                if (condition.is_challenge == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// 到達ステート：クエストデータ取得
    /// </summary>
    protected class GetAreaSelectData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Fills the area lists that InitializeAreaSelect, CheckSkipToArea and CheckNewArea
            // read.
            var scene = Owner as QuestDimensionScene;
            var master = scene.GetMasterData();

            scene.SelectableWorldAreaDataList = master.GetSelectableWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE.DIMENSION, CpMasterData.kEventWorldId);
            // An area counts as new only if its flag exists and is false. For example, with
            // UNLOCK_NEW_AREA_12 stored as false, area 12 is new until CheckNewArea sets the flag
            // to true. A missing flag excludes the area.
            scene.NewWorldAreaDataList = scene.SelectableWorldAreaDataList
                .Where(area_data =>
                {
                    var is_finished = false;
                    if (CpGameEventFlagAccessor.TryGetFlag(string.Format(scene.kUnlockNewAreaKey, area_data.WorldAreaId), out is_finished) == false)
                    {
                        return false;
                    }
                    return (is_finished == false);
                })
            .ToList();

            // Finished leads to InitializeAreaSelect.
            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }

    /// <summary>
    /// 遷移ステート：ダンジョンセレクトデータ取得
    /// </summary>
    protected class GetDungeonSelectData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// Kept for the request helpers and Exit, which run after Enter has returned.
        /// </summary>
        private QuestDimensionScene scene_;

        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            scene_ = Owner as QuestDimensionScene;
            var master = scene_.GetMasterData();

            // Hidden in Exit, which runs on both the Finished and the Error transition.
            scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

            // Both the area ID and its ViewType come from SelectedWorldAreaData, so a selection
            // must exist before this state is entered.
            scene_.SelectableWorldDungeonDataList = master.GetSelectableWorldDungeonDataList(scene_.SelectedWorldAreaData.WorldAreaId, scene_.SelectedWorldAreaData.ViewType);
            // Applies the same flag rule as for areas, using UNLOCK_NEW_QUEST_{id}. A missing flag
            // excludes the dungeon.
            scene_.NewWorldDungeonDataList = scene_.SelectableWorldDungeonDataList
                .Where(dungeon_data =>
                {
                    var is_finished = false;
                    if (CpGameEventFlagAccessor.TryGetFlag(string.Format(scene_.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), out is_finished) == false)
                    {
                        return false;
                    }
                    return (is_finished == false);
                })
            .ToList();

            // 出現する敵が所持しているピックアップアイテムデータの取得
            GetEnemyPickupData(() =>
            {
                // クエストダンジョンの解放条件データの取得
                GetQuestDungeonConditions(() =>
                    {
                        // Finished is sent only after both requests succeed, one after the other.
                        // A failure in either one sends Error instead.
                        Fsm.SendEvent((int)StateEvent.Finished);
                    });
            });
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Exit()
        {
            // Hides the overlay that Enter showed.
            scene_.GetCommonLoading().Hide();
        }

        /// <summary>
        /// 出現する敵が所持しているピックアップアイテムデータの取得
        /// </summary>
        private void GetEnemyPickupData(Action success_callback)
        {
            GenericClient<GetEnemyPickupDataRequest, GetEnemyPickupDataResponse>.DoRequest(
                request =>
                {
                    request.argType = 3;
                    request.targetId = scene_.SelectedWorldAreaData.WorldAreaId;
                },
                response =>
                {
                    // A non-zero result shows the server's detail text. Error is sent when OK is
                    // pressed, and success_callback is never called.
                    if (response.result != 0)
                    {
                        scene_.ShowCommonPopS1Btn(response.detail, () =>
                        {
                            Fsm.SendEvent((int)StateEvent.Error);
                        }, "ＯＫ");
                    }
                    else
                    {
                        // InitializeDungeonSelect passes this list on to the dungeon UI.
                        scene_.EnemyPickupDataList = response.enemyPickupList;
                        success_callback();
                    }
                },
                true);
        }

        /// <summary>
        /// クエストダンジョンの解放条件データの取得
        /// </summary>
        private void GetQuestDungeonConditions(Action success_callback)
        {
            GenericClient<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>.DoRequest(
                request =>
                {
                    request.world_area_id = scene_.SelectedWorldAreaData.WorldAreaId;
                },
                response =>
                {
                    // A non-zero result shows the server's detail text. Error is sent when OK is
                    // pressed, and success_callback is never called.
                    if (response.result != 0)
                    {
                        scene_.ShowCommonPopS1Btn(response.detail, () =>
                        {
                            Fsm.SendEvent((int)StateEvent.Error);
                        }, "ＯＫ");
                    }
                    else
                    {
                        // Rebuilt on each load, so conditions from a previously selected area are
                        // not carried over.
                        scene_.DungeonConditionDataDic = new Dictionary<int, List<DungeonCondition>>();
                        foreach (var data in response.dungeonConditionsList)
                        {
                            // Groups the conditions by dungeon. The first occurrence of an ID
                            // collects all of its entries with FindAll, and later occurrences are
                            // skipped. For example, (201,a), (202,b), (201,c) becomes {201: [a,
                            // c], 202: [b]}.
                            if (scene_.DungeonConditionDataDic.ContainsKey(data.world_dungeon_id))
                            {
                                continue;
                            }
                            scene_.DungeonConditionDataDic.Add(data.world_dungeon_id, response.dungeonConditionsList.FindAll(_data => _data.world_dungeon_id == data.world_dungeon_id));
                        }
                        // Runs only after the dictionary has been fully built.
                        success_callback();
                    }
                },
                true);
        }
    }

    /// <summary>
    /// 遷移ステート：ダンジョン詳細
    /// </summary>
    protected class DungeonDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Pushes the detail scene on top of this one. This state waits until the detail scene
            // reports a cancel.
            var scene = Owner as QuestDimensionScene;

            // The detail scene receives only the selected dungeon's ID.
            scene.PushScene("QuestDetail", new CpQuestDetailScene.SceneParameter()
            {
                SelectedDungeonId = scene.SelectedWorldDungeonData.WorldDungeonId,
                CancelCallback = (result) =>
                {
                    // The callback's result is ignored, and the flow always returns to
                    // DungeonSelect.
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            },
            false);
        }
    }

    /// <summary>
    /// 遷移ステート：ダンジョンセレクト終了
    /// </summary>
    protected class CloseDungeonSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Reached from the back button in DungeonSelect. It closes only the list, so the map
            // underneath stays open.
            var scene = Owner as QuestDimensionScene;

            scene.PlaySE(CpSoundEnum.kCancelSoundId);

            scene.DungeonSelectUi.Close();
            // AreaSelect finds the map open and rebinds its handlers without repeating the unlock
            // checks.
            Fsm.SendEvent((int)StateEvent.ToAreaSelect);
        }
    }

    /// <summary>
    /// 遷移ステート（スキップ用）クエスト画面へ
    /// </summary>
    protected class BackQuest : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Leaves this scene for the Quest scene, from either the back button or the quest
            // button on the map.
            var scene = Owner as QuestDimensionScene;

            scene.PlaySE(CpSoundEnum.kCancelSoundId);
            // The Quest scene is started only after the fade-out has finished, with no start
            // parameter.
            scene.FadeOut(() =>
            {
                scene.StartScene("Quest", null);
            });

        }
    }

    /// <summary>
    /// 遷移ステート：エリアセレクトストーリー
    /// </summary>
    protected class CheckSubTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            // When the flag is already set, the tutorial has been shown, and the flow moves
            // straight on to CheckNewArea.
            if (CpGameEventFlagAccessor.GetFlag(scene.kEventFlagSearchKey))
            {
                Fsm.SendEvent((int)StateEvent.Finished);
                return;
            }

            // The flag is set locally before saving, so the save request includes it.
            CpGameEventFlagAccessor.SetFlag(scene.kEventFlagSearchKey, true);

            // The tutorial popup appears only after the server accepts the flag, and SaveEventFlg
            // retries until it does.
            scene.SaveEventFlg(() =>
            {
                scene.ShowTutorialPopup(scene.kPopupSearchKey, () =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            });
        }
    }

    /// <summary>
    /// Shows the new-area popup once, marks those areas as seen, and starts the animation that
    /// InitializeAreaSelect prepared.
    /// </summary>
    protected class CheckNewArea : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            // With no new areas, control returns to AreaSelect at once.
            if (scene.NewWorldAreaDataList.Count <= 0)
            {
                // 開封クエストがないので抜けます
                Fsm.SendEvent((int)StateEvent.Finished);
                return;
            }

            // 新規エリア開放演出対象リストからエリア名リストの取得
            var new_area_name = new StringBuilder();
            // Sets the flag for each new area and builds a list of names with one per line, for
            // example "A\nB\n".
            scene.NewWorldAreaDataList.ForEach(area_data =>
            {
                CpGameEventFlagAccessor.SetFlag(string.Format(scene.kUnlockNewAreaKey, area_data.WorldAreaId), true);
                new_area_name.AppendFormat("{0}\n", area_data.AreaName);
            });

            // The flags are saved before the popup, so the areas no longer count as new the next
            // time this scene loads.
            scene.SaveEventFlg(() =>
            {
                // The names are inserted at the {0} placeholder of the COMMON_23025 text.
                scene.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_area_name), () =>
                {
                    scene.AreaSelectUi.StartNewAreaAnimation();
                    // Emptied after the animation starts, so later checks of NewWorldAreaDataList
                    // in this scene find nothing pending.
                    scene.NewWorldAreaDataList.Clear();
                    Fsm.SendEvent((int)StateEvent.Finished);

                }, "ＯＫ");
            });
        }
    }

    /// <summary>
    /// Shows the new-dungeon popup and marks those dungeons as seen. The unlock animation list was
    /// already passed to the UI in InitializeDungeonSelect.
    /// </summary>
    protected class CheckNewDungeon : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            var scene = Owner as QuestDimensionScene;

            // With no new dungeons, control returns to DungeonSelect at once.
            if (scene.NewWorldDungeonDataList.Count <= 0)
            {
                Fsm.SendEvent((int)StateEvent.Finished);
                return;
            }

            // 新規ダンジョン開放演出対象リストからダンジョン名リストの取得
            var new_dungeon_name = new StringBuilder();
            // Sets the flag for each new dungeon and builds a list of names with one per line, for
            // the popup.
            scene.NewWorldDungeonDataList.ForEach(dungeon_data =>
            {
                CpGameEventFlagAccessor.SetFlag(string.Format(scene.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), true);
                new_dungeon_name.AppendFormat("{0}\n", dungeon_data.WorldDungeonName);
            });

            // The flags are saved before the popup. The next GetDungeonSelectData reads them as
            // true, so these dungeons stop counting as new.
            scene.SaveEventFlg(() =>
            {
                scene.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_dungeon_name), () =>
                {
                    // Finished leads back to DungeonSelect. The list remains open, so the second
                    // entry binds the handlers.
                    Fsm.SendEvent((int)StateEvent.Finished);
                }, "ＯＫ");
            });

        }
    }

    /// <summary>
    /// 遷移ステート：終了
    /// </summary>
    protected class SceneDestroy : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
        }
    }

    /// <summary>
    /// 遷移ステート：スタミナ回復
    /// </summary>
    protected class StaminaRecovery : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// 開始
        /// </summary>
        public override void Enter()
        {
            // Pushes the recovery scene and waits for it to finish. The dungeon list stays open
            // underneath.
            var scene = Owner as QuestDimensionScene;

            var param = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
            // Finished returns to DungeonSelect, whose UI is still open, so its handlers are
            // rebound.
            param.CompleteCallback = () =>
            {
                // ダンジョンセレクトへ遷移
                Fsm.SendEvent((int)StateEvent.Finished);
            };

            scene.PushScene("RecoveryMedicineUse", param, false);
        }
    }

    #endregion
}
}

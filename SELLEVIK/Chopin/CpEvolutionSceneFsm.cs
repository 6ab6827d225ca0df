/*
 * Drives a screen that raises one equipment's limit-break rank, as a state machine whose nested
 * state classes share the data and UI held on the scene. The user picks a base equipment from a
 * sorted and filtered list, or arrives with one already chosen, then checks the cost on a confirm
 * panel. A server request performs the limit break. On success the local gil, gem and item stocks
 * are reduced, the equipment is replaced with the server's copy, and an animated effect leads into
 * a before-and-after result window. Execute must clone BaseEquip into BeforeBaseEquip before the
 * request, because success overwrites BaseEquip and Result reads both. Each state subscribes its
 * UI handlers on Enter or after a fade and removes them on Exit, so only the current state reacts
 * to input.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SELLEVIK;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Network;


namespace SELLEVIK.Chopin {
  /// <summary>
  /// 進化画面FSM
  /// </summary>
  public class CpEvolutionSceneFsm : CpSceneBaseWith3DModel, ICpCharacterModelBuilderListener {
    /// <summary>
    /// パラメータ定義
    /// </summary>
    [SerializeField]
    private CpEvolutionSelectBaseEquip base_select_base_ = null;
    /// <summary>
    /// Prefab templates. Each state instantiates a copy of one of these into the matching runtime
    /// field the first time it needs it, and reuses that copy on later visits.
    /// </summary>
    [SerializeField]
    private CpEvolutionConfirm confirm_base_ = null;
    [SerializeField]
    private CpEvolutionResult result_ui_base_ = null;
    [SerializeField]
    private CpMateriaWindow materia_popup_base_ = null;
    [SerializeField]
    private CpEvolutionEffectSkip effect_skip_base_ = null;
    [SerializeField]
    private GameObject evolution_result_effect_base_ = null;

    /// <summary>
    /// パラメータ定義
    /// </summary>
    private CpEvolutionSelectBaseEquip base_select_ = null;
    /// <summary>
    /// Runtime copy of the confirm panel. It stays null until ConfirmInit first runs; Confirm and
    /// SelectEquip both check it before use.
    /// </summary>
    private CpEvolutionConfirm confirm_ = null;
    /// <summary>
    /// Read by ResultEvolution for the effect model's thumbnail and element, and cleared to null
    /// when that state's result window closes.
    /// </summary>
    private CpEquipmentStatusInfo before_evolution_equip_ = null;
    /// <summary>
    /// Equipment being limit-broken. It is set by a second tap in the list or from the start
    /// parameter, replaced with the server's copy after success, and cleared when the user picks a
    /// different base.
    /// </summary>
    private CpEquipmentStatusInfo base_equip_ = null;
    /// <summary>
    /// Snapshot of BaseEquip cloned in Execute.Enter before the request is sent, so the result
    /// screen can show the pre-break values next to the new ones.
    /// </summary>
    private CpEquipmentStatusInfo before_base_equip_ = null;
    /// <summary>
    /// SelectEquip.Enter resets this to "FINISHED" on every visit.
    /// </summary>
    private string back_event_name_for_sort = "FINISHED";
    private CpEvolutionResult result_ui_ = null;
    private CpMateriaWindow materia_popup_ = null;
    private CpEvolutionEffectSkip effect_skip_ = null;
    /// <summary>
    /// Created in SetupEnvironment. AddMaterial and RemoveMaterial assume it already exists.
    /// </summary>
    private List<int> list_select_ = null;
    /// <summary>
    /// Empty means "return to the selection list". Otherwise BackSelectEquip matches it against
    /// fixed names to reopen a CharacterSet sub-screen.
    /// </summary>
    private string back_scene_name = string.Empty;
    /// <summary>
    /// Category chosen on the confirm panel; MateriaPopup reads it to decide which material list to
    /// show.
    /// </summary>
    private EnumDefine.ASSET_CATEGORY selected_materia_type_;
    /// <summary>
    /// One-shot callback stored by ReloadEquipment. The builder listener methods invoke it once and
    /// then clear it.
    /// </summary>
    private Action character_equip_canged = null;
    private int select_base_index_ = -1;

    /// <summary>
    /// パロメータアクセサ
    /// </summary>
    public CpEquipmentStatusInfo BaseEquip {
      get { return base_equip_; }
      set { base_equip_=value; }
    }

    public CpEquipmentStatusInfo BeforeEvolutionEquip {
      get { return before_evolution_equip_; }
      set { before_evolution_equip_ = value; }
    }

    public CpEquipmentStatusInfo BeforeBaseEquip {
      get { return before_base_equip_; }
      set { before_base_equip_ = value; }
    }

    public CpMateriaWindow MateriaPopupUIBase {
      get { return materia_popup_base_; }
    }

    public CpMateriaWindow MateriaPopupUI {
      get { return materia_popup_; }
      set { materia_popup_ = value; }
    }

    public CpEvolutionSelectBaseEquip SelectBaseEquipBase {
      get { return base_select_base_; }
    }

    public CpEvolutionSelectBaseEquip SelectBaseEquip {
      get { return base_select_; }
      set { base_select_ = value; }
    }

    /// <summary>
    /// Reads and writes the evolution sort settings in the game's local data, and the setter saves
    /// on every assignment. Only a whole assignment reaches SaveLocalData; changing a member of the
    /// returned object, as OnClickUpdown does, changes the data without going through the setter.
    /// </summary>
    public SortAndFilterInfo SortInfo {
      get { return GetGameMain().LocalData.SortEv; }
      set { GetGameMain().LocalData.SortEv = value; GetGameMain().SaveLocalData(); }
    }

    public CpEvolutionConfirm ConfirmBase {
      get { return confirm_base_; }
    }
    public CpEvolutionConfirm ConfirmUI {
      get { return confirm_; }
      set { confirm_ = value; }
    }

    public CpEvolutionResult ResultUIBase {
      get { return result_ui_base_; }
    }
    public CpEvolutionResult ResultUI {
      get { return result_ui_; }
      set { result_ui_ = value; }
    }

    public CpEvolutionEffectSkip EffectSkipUIBase {
      get { return effect_skip_base_; }
    }
    public CpEvolutionEffectSkip EffectSkipUI {
      get { return effect_skip_; }
      set { effect_skip_ = value; }
    }

    public GameObject EvolutionSuccessEffectBase {
      get { return evolution_result_effect_base_; }
    }

    /// <summary>
    /// 全ての選択を解除する
    /// </summary>
    public void AllUnSelectMaterials() {
    }

    public string BackEventNameForSort {
      get { return back_event_name_for_sort; }
      set { back_event_name_for_sort=value; }
    }
    public string BackSceneName {
      get { return back_scene_name; }
      set { back_scene_name = value; }
    }

    /// <summary>
    /// 環境設定をします
    /// </summary>
    /// <returns>環境設定ができたらtrue, それ以外はfalse</returns>
    public override bool SetupEnvironment () {
      // Base setup runs first so the scene's shared environment exists before this scene adds its
      // own state.
      base.SetupEnvironment ();

      // The material selection list starts empty each time the environment is set up.
      list_select_ = new List<int> ();

      // Places the scene root 500 units along z, relative to its parent.
      base.transform.localPosition = new Vector3 (0f, 0f, 500f);

      // This override has no failure path and always reports success.
      return true;
    }

    public void OnDisable() {
    }

    /// <summary>
    /// List.Add accepts duplicates, so the same index can be recorded more than once.
    /// </summary>
    public void AddMaterial(int equip_index) {
      list_select_.Add(equip_index);
    }

    public void RemoveMaterial(int equip_index) {
      // List.Remove drops only the first matching entry and does nothing when the index is absent.
      list_select_.Remove(equip_index);
    }

    public int SelectBaseIndex {
      get { return select_base_index_; }
      set { select_base_index_ = value; }
    }

    public EnumDefine.ASSET_CATEGORY SelectedMateriaType {
      get { return selected_materia_type_; }
      set { selected_materia_type_ = value; }
    }

    #region Interface Implement

    /// <summary>
    /// 状態遷移表の初期化処理をします
    /// </summary>
    protected override void InitStateTableImpl_ () {
      // Initialize leaves either to SelectEquip or, when started with an equipment already chosen,
      // straight to ConfirmInit (see below). The same event id leads to different states depending
      // on which state is current when it is sent.
      state_machine_.AddTransition<Initialize, SelectEquip> ((int)StateEvent.GOTO_SELECT_EQUIP);
      state_machine_.AddTransition<SelectEquip, SortPopup> ((int)StateEvent.GOTO_SORT_POPUP);
      state_machine_.AddTransition<SelectEquip, ConfirmInit> ((int)StateEvent.GOTO_CONFIRM);
      // ConfirmInit sends Finished as soon as it enters, so it acts as a one-step pass-through
      // that guarantees ConfirmUI exists before Confirm uses it.
      state_machine_.AddTransition<ConfirmInit, Confirm> ((int)StateEvent.Finished);
      state_machine_.AddTransition<Initialize, ConfirmInit>((int)StateEvent.GOTO_CONFIRM);
      state_machine_.AddTransition<SelectEquip, Tutorial>((int)StateEvent.GOTO_TUTORIAL);
      state_machine_.AddTransition<Tutorial, SelectEquip>((int)StateEvent.Finished);
      state_machine_.AddTransition<SelectEquip, Help>((int)StateEvent.HELP);
      state_machine_.AddTransition<Help, SelectEquip>((int)StateEvent.Finished);

      // Backing out of Confirm goes through BackSelectEquip, which picks between the list and
      // another scene based on BackSceneName.
      state_machine_.AddTransition<Confirm, BackSelectEquip> ((int)StateEvent.GOTO_EXIT);
      state_machine_.AddTransition<BackSelectEquip, SelectEquip>((int)StateEvent.GOTO_SELECT_EQUIP);

      // From Confirm, the OK button leads to Execute, and the material button leads to
      // MateriaPopup, which returns to Confirm on Finished.
      state_machine_.AddTransition<Confirm, Execute> ((int)StateEvent.GOTO_EXEC_LIMITBREAK);
      state_machine_.AddTransition<Confirm, MateriaPopup> ((int)StateEvent.GOTO_MATERIA_POPUP);
      state_machine_.AddTransition<MateriaPopup, Confirm> ((int)StateEvent.Finished);

      state_machine_.AddTransition<SortPopup, SelectEquip> ((int)StateEvent.Finished);

      // Finished is sent only after a successful response. ErrorFinished follows a server
      // rejection and sends the user back to the list.
      state_machine_.AddTransition<Execute, Result> ((int)StateEvent.Finished);
      state_machine_.AddTransition<Execute, SelectEquip>((int)StateEvent.ErrorFinished);

      // After a result the user either changes base (GOTO_EXIT) or continues with the same
      // equipment (GOTO_CONFIRM back through ConfirmInit).
      state_machine_.AddTransition<Result, BackSelectEquip>((int)StateEvent.GOTO_EXIT);
      state_machine_.AddTransition<Result, ConfirmInit>((int)StateEvent.GOTO_CONFIRM);

      state_machine_.AddTransition<SelectEquip, ExitScene> ((int)StateEvent.GOTO_EXIT);

      // Every run of the machine begins in Initialize.
      state_machine_.SetStartState<Initialize> ();
    }

    /// <summary>
    /// キャンバスの遠近感を取得設定をします
    /// </summary>
    /// <returns>キャンバスの遠近感</returns>
    protected override float GetCanvasDepth () {
      // Fixed canvas depth for this scene.
      return 5.0f;
    }
    #endregion

    /// <summary>
    /// Requests a rebuild of the current character's model on the container's first builder,
    /// passing this scene as the listener so the completion arrives in the methods below. Calling
    /// it again before the build finishes replaces the stored callback, so only the latest one
    /// runs.
    /// </summary>
    public void ReloadEquipment(Action callback) {
      character_equip_canged = callback;

      CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
      List<CpModelBuilder> builder_list = container.ListContainer;
      // Index 0 requires the container to hold at least one builder; an empty list throws
      // ArgumentOutOfRangeException.
      CpModelBuilder target_builder = builder_list[0];
      target_builder.RequestReload(container.CreateModelBuildInfo(GetGameMain().UserInfo.CurrentCharacter), target_builder, this);
    }

    /// <summary>
    /// Success and failure are handled the same way: the stored callback runs once and is cleared,
    /// so a later build that did not come through ReloadEquipment triggers nothing.
    /// </summary>
    public void OnComplete_CharacterModelBuild(object user_data) {
      if (character_equip_canged != null) {
        character_equip_canged();
      }
      character_equip_canged = null;
    }

    public void OnFaild_CharacterModelBuild(object user_data) {
      if (character_equip_canged != null) {
        character_equip_canged();
      }
      character_equip_canged = null;
    }

    /// <summary>
    /// Stateクラス定義
    /// </summary>
    protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;
      /// <summary>
      /// Hides the canvas, creates the selection list closed, and loads five sound effects. Only
      /// after the loading callback does the state choose where to go, so no UI is shown or usable
      /// before the audio is ready.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;
        // Re-enabled in CompleteSeLoad once the audio queue has finished loading.
        scene.Canvas.CanvasEnable = false;
        scene.GetHeader().SetInputGuard(false);
        scene.InstantiateTitlePanel();

        if (scene.SelectBaseEquip==null) {
          // The list is created closed; SelectEquip opens it after the fade.
          scene.SelectBaseEquip=UnityEngine.Object.Instantiate (scene.SelectBaseEquipBase.gameObject).GetComponent<CpEvolutionSelectBaseEquip> ();
          scene.Canvas.AddUI (scene.SelectBaseEquip.gameObject);
          scene.SelectBaseEquip.Closed ();
        }

        scene.SceneTitleBinderScript.Closed ();

        // LoadAudio takes the whole queue and calls CompleteSeLoad once afterwards.
        Queue<string> queue = new Queue<string>();
        queue.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId1));
        queue.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId2));
        queue.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId3));
        queue.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId4));
        queue.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId5));
        scene.LoadAudio(queue, CompleteSeLoad);
      }

      private void CompleteSeLoad() {
        scene.Canvas.CanvasEnable = true;

        // A blacksmith SceneParam means the caller already chose the equipment, so the list is
        // skipped and its back_scene_name is kept for BackSelectEquip. Any other start parameter,
        // including null, opens the list.
        if (scene.StartParameter is CpBlacksmithMenuSceneFsm.SceneParam) {
          CpBlacksmithMenuSceneFsm.SceneParam param = (CpBlacksmithMenuSceneFsm.SceneParam)scene.StartParameter;

          scene.BaseEquip = param.equip;

          scene.BackSceneName = param.back_scene_name;

          Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
        } else {
          Fsm.SendEvent((int)StateEvent.GOTO_SELECT_EQUIP);
        }
      }

      public override void Exit () {
      }

      private void RelayoutSliderView () {

      }
    }

    protected class SelectEquip : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      /// <summary>
      /// Closes a leftover confirm panel, rebuilds the filtered list, and opens the UI. Input
      /// handlers are bound only once the fade-in finishes, or are left unbound when the tutorial
      /// has not been seen yet.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;
        scene.AllUnSelectMaterials();

        // When the user comes back from Confirm through BackSelectEquip, the confirm panel is
        // still open, so it is closed here with a cancel sound.
        if (scene.ConfirmUI != null) {
          if (scene.ConfirmUI.IsOpened) {
            scene.ConfirmUI.Close();
            scene.PlaySE(CpSoundEnum.kCancelSoundId);
          }
        }

        // Repeats Initialize's guard so the list exists whichever path led here.
        if (scene.SelectBaseEquip==null) {
          scene.SelectBaseEquip=UnityEngine.Object.Instantiate (scene.SelectBaseEquipBase.gameObject).GetComponent<CpEvolutionSelectBaseEquip> ();
          scene.Canvas.AddUI (scene.SelectBaseEquip.gameObject);
          scene.SelectBaseEquip.Closed ();
        }

        scene.ChangeTitlePanel("ベース装備品選択");

        UpdateList();
        scene.BackEventNameForSort="FINISHED";

        // Clears the highlighted cell, so the next tap only selects and a second tap on the same
        // cell confirms (see OnChoicedEquip).
        scene.SelectBaseEquip.Select(null);
        scene.Wait(0.0f, ()=>{
          if (!scene.SelectBaseEquip.IsOpened) {
            scene.SelectBaseEquip.Open ();
          }
          if (!scene.SceneTitleBinderScript.IsOpened) {
            scene.SceneTitleBinderScript.Open ();
          }
        });

        // Indexes 0 to 2 require the effect model to have at least three animators.
        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          scene.Wait(0.0f, ()=>{
            scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
            scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("SelectMenu");
            scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
          });
        }

        scene.FadeIn(()=>{
          // Before the tutorial flag is set, the state leaves for Tutorial without binding
          // handlers. Tutorial returns Finished, which re-enters SelectEquip, and by then the flag
          // is set, so the handlers get bound.
          if (!CpGameEventFlagAccessor.GetFlag(TUTORIAL_KEY)) {
            Fsm.SendEvent((int)StateEvent.GOTO_TUTORIAL);
            return;
          }
          scene.GetFooter().AllButtonEnable = true;
          scene.GetHeader().SetInputGuard(false);
          AddEvent();
        });
      }

      /// <summary>
      /// Pushes the saved sort keys to the UI, then sorts and filters the whole equipment
      /// container. It drops equipment already at maximum rank and ITEM or INVALID kinds, and
      /// refreshes each remaining entry's material check against the item stock. `list` is a
      /// deferred query, so the Where filter runs once for the foreach and again for ToList; both
      /// passes yield the same objects, so the check results carry through.
      /// </summary>
      private void UpdateList() {
        scene.SelectBaseEquip.SetSortType(scene.SortInfo.SortType);
        scene.SelectBaseEquip.SetOrderType(scene.SortInfo.OrderType);
        List<CpEquipmentStatusInfo> info_list = ExecSortAndFilter(scene.GetGameMain().UserInfo.EquipmentContainer.List);
        scene.SetUpEquipType(ref info_list);
        var list = info_list.Where(x => !x.IsLimitBrakeRankMax && x.EquipmentKind != EnumDefine.EQUIPMENT_KIND.ITEM && x.EquipmentKind != EnumDefine.EQUIPMENT_KIND.INVALID);

        foreach (var item in list) {
          item.CheckMaterialsForLimitbreak(scene.GetGameMain().UserInfo.ItemContainer);
        }

        // The total equipment count and the maximum are passed alongside the filtered list, so the
        // UI can show possession against the cap rather than the filtered size.
        scene.SelectBaseEquip.SetUp (list.ToList(), scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount, scene.GetGameMain().UserInfo.MaxEquipmentCount);
      }

      public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_list)
      {
        // The utility works on key records. Each result is mapped back to its equipment by
        // matching UniqueId to UserEquipmentId, which keeps the utility's order: results [B, A]
        // give [equipB, equipA]. Find returns null when no entry matches, so this relies on every
        // UniqueId coming from equipment_list.
        List<SortAndFilterKeyInfo> result = SortAndFilterUtil.ExecSortAndFilter(scene.SortInfo, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(equipment_list, scene.GetGameMain().UserInfo));

        List<CpEquipmentStatusInfo> sort_filter_list = new List<CpEquipmentStatusInfo>();

        result.ForEach(key_info =>
        {
          sort_filter_list.Add(equipment_list.Find(item_info => item_info.UserEquipmentId == key_info.UniqueId));
        });

        return sort_filter_list;
      }

      private void OnChoicedEquip (CpEquipmentStatusInfo status) {
        // Two-step choice. Tapping the already highlighted equipment adopts it as BaseEquip and
        // moves to confirm; tapping any other one only highlights it.
        if (scene.SelectBaseEquip.CurrentSelected(status)) {
          scene.PlaySE(CpSoundEnum.kOkSoundId);
          scene.BaseEquip = status;
          scene.SelectBaseEquip.Close();
          Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
        } else {
          scene.PlaySE(CpSoundEnum.kOkSoundId);
          scene.SelectBaseEquip.Select(status);
        }
      }

      private void OnLongTapCell (CpEquipmentStatusInfo status) {
        // Long taps are ignored while the equipment scene is open. Otherwise handlers are removed
        // while the detail shows, and ClosedDetailUI restores them.
        if (!CpMyEquipmentSceneFsm.Opened) {
          ClearEvent();
          scene.ShowEquipmentDetail(status, ClosedDetailUI, false);
        }
      }

      private void ClosedDetailUI () {
        scene.SelectBaseEquip.ReLayout();
        AddEvent();
      }

      private void OnClickSort () {
        scene.PlaySE(CpSoundEnum.kOkSoundId);
        Fsm.SendEvent ((int)StateEvent.GOTO_SORT_POPUP);
      }

      private void OnClickUpdown () {
        scene.PlaySE(CpSoundEnum.kTapSoundId);
        // Flips the order and rebuilds at once: ASC becomes DESC, and any other value becomes ASC.
        scene.SortInfo.OrderType = scene.SortInfo.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC ? SortAndFilterInfo.ORDER_TYPE.DESC : SortAndFilterInfo.ORDER_TYPE.ASC;
        UpdateList();
      }

      private void OnClickBackScene (GameObject item) {
        scene.SelectBaseEquip.Close();
        // From SelectEquip, GOTO_EXIT leads to ExitScene, which leaves this scene entirely.
        Fsm.SendEvent ((int)StateEvent.GOTO_EXIT);
      }

      private void OnClickHelp() {
        Fsm.SendEvent((int)StateEvent.HELP);
      }
      /// <summary>
      /// Must stay paired with ClearEvent. It runs both after the fade-in and after a detail popup
      /// closes, and a second += without a matching -= would make every handler fire twice.
      /// </summary>
      private void AddEvent () {
        scene.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;
        scene.SelectBaseEquip.ChoicedEvent += OnChoicedEquip;
        scene.SelectBaseEquip.SortBtnEvent += OnClickSort;
        scene.SelectBaseEquip.UpdownBtnEvent += OnClickUpdown;
        scene.SelectBaseEquip.OnLongTapEvent += OnLongTapCell;
        scene.SelectBaseEquip.HelpEvent += OnClickHelp;
      }

      private void ClearEvent () {
        scene.SelectBaseEquip.ChoicedEvent -= OnChoicedEquip;
        scene.SelectBaseEquip.OnLongTapEvent -= OnLongTapCell;
        scene.SelectBaseEquip.SortBtnEvent -= OnClickSort;
        scene.SelectBaseEquip.UpdownBtnEvent -= OnClickUpdown;
        scene.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;
        scene.SelectBaseEquip.HelpEvent -= OnClickHelp;
      }

      /// <summary>
      /// Removing the handlers here keeps list taps from driving the machine while another state is
      /// current.
      /// </summary>
      public override void Exit () {
        ClearEvent();
      }
    }

    protected class SortPopup : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      /// <summary>
      /// Offers only the listed sort and filter types. UI input stays disabled from the moment the
      /// SortAndFilter scene is pushed until that scene reports it has initialised, so the list
      /// underneath cannot be tapped in between.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;

        List<SortAndFilterInfo.SORT_TYPE> enable_sort_type = new List<SortAndFilterInfo.SORT_TYPE>() { SortAndFilterInfo.SORT_TYPE.GET_DATE , SortAndFilterInfo.SORT_TYPE.EQUIPPED, SortAndFilterInfo.SORT_TYPE.LEVEL,
            SortAndFilterInfo.SORT_TYPE.RARITY , SortAndFilterInfo.SORT_TYPE.IL, SortAndFilterInfo.SORT_TYPE.HP ,
            SortAndFilterInfo.SORT_TYPE.STR , SortAndFilterInfo.SORT_TYPE.INT , SortAndFilterInfo.SORT_TYPE.VIT,
            SortAndFilterInfo.SORT_TYPE.MND , SortAndFilterInfo.SORT_TYPE.AGI , SortAndFilterInfo.SORT_TYPE.HIT,
            SortAndFilterInfo.SORT_TYPE.DODGE , SortAndFilterInfo.SORT_TYPE.CRI ,
            SortAndFilterInfo.SORT_TYPE.FIRE , SortAndFilterInfo.SORT_TYPE.WIND , SortAndFilterInfo.SORT_TYPE.THUNDER ,
            SortAndFilterInfo.SORT_TYPE.ICE , SortAndFilterInfo.SORT_TYPE.LIGHT , SortAndFilterInfo.SORT_TYPE.DARK };

        List<SortAndFilterInfo.FILTER_TYPE> enable_filter_type = new List<SortAndFilterInfo.FILTER_TYPE>() { SortAndFilterInfo.FILTER_TYPE.JOB, SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION,
            SortAndFilterInfo.FILTER_TYPE.ELEMENT };

        scene.GetSceneRenderer().EventSystem.enabled = false;
        SortAndFilterScene.SceneStartParameter param = new SortAndFilterScene.SceneStartParameter
        {
          SortAndFilterInfo = scene.SortInfo, EnableSortList = enable_sort_type, EnableFilterList = enable_filter_type,
          InitializedCallback = () =>
          {
            scene.GetSceneRenderer().EventSystem.enabled = true;
          }
            ,
          CompleteCallback = OnComplete
        };
        scene.PushScene("SortAndFilter", param);
      }

      private void OnComplete(bool is_success, SortAndFilterInfo info)
      {
        // A cancelled popup leaves the settings unchanged. Assigning through SortInfo saves them,
        // and either way Finished returns to SelectEquip, whose Enter rebuilds the list with the
        // current settings.
        if (is_success)
        {
          scene.SortInfo = info;
        }
        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }

    protected class ConfirmInit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      /// <summary>
      /// Creates the confirm panel once and leaves it closed, so Confirm's IsOpened check sets it
      /// up fresh, then moves straight on.
      /// </summary>
      public override void Enter () {
        CpEvolutionSceneFsm scene = Owner as CpEvolutionSceneFsm;

        if (scene.ConfirmUI==null) {
          scene.ConfirmUI=UnityEngine.Object.Instantiate (scene.ConfirmBase.gameObject).GetComponent<CpEvolutionConfirm> ();
          scene.Canvas.AddUI (scene.ConfirmUI.gameObject);
          scene.ConfirmUI.Closed ();
        }

        Fsm.SendEvent((int)StateEvent.Finished);
      }
    }

    protected class Confirm : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      /// <summary>
      /// Shows the cost panel for the next rank and binds its handlers.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;

        scene.ChangeTitlePanel("限界突破確認");

        if (!scene.SceneTitleBinderScript.IsOpened) {
          scene.SceneTitleBinderScript.Open();
        }

        // The panel is set up only when closed. Coming back from MateriaPopup, the panel is still
        // open, so the same contents stay. The table row is keyed by rarity, element and the next
        // rank: an equipment at rank 2 shows the row for rank 3.
        if (!scene.ConfirmUI.IsOpened) {
          var data = EquipmentLimitbreakTablePeer.GetByRarityAndElement (scene.BaseEquip.EquipmentData.RarityId, scene.BaseEquip.Element, scene.BaseEquip.LimitBreakRank.Value+1);
          scene.ConfirmUI.SetUp(scene.BaseEquip, scene.GetGameMain().UserInfo, data);
          scene.ConfirmUI.Open();
        }

        AddEvent();
        scene.GetFooter().AllButtonEnable = true;

        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("SelectMenu");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
        }

        // The fade-in has no completion callback, so handlers are bound before it finishes.
        scene.FadeIn(null, false);
      }

      private void HandleOnClickMateriaListEvent(EnumDefine.ASSET_CATEGORY t) {
        scene.PlaySE(CpSoundEnum.kOkSoundId);
        scene.SelectedMateriaType = t;
        Fsm.SendEvent((int)StateEvent.GOTO_MATERIA_POPUP);
      }

      /// <summary>
      /// Builds an item record with a count of 0, only to show the material's details; it is
      /// ignored while the equipment scene is open.
      /// </summary>
      private void HandleOnLongTapMateriaEvent(EnumDefine.ASSET_CATEGORY type, int id) {
        if (!CpMyEquipmentSceneFsm.Opened) {
          ItemStatusInfo info = new ItemStatusInfo(id, 0, type);
          scene.ShowMaterialDetail(info, null, false);
        }
      }

      /// <summary>
      /// Tapping the base thumbnail behaves like the back button.
      /// </summary>
      private void HandleOnClickBaseThumImageEvent() {
        OnClickCancel();
      }

      private void HandleOnClickOkLimitebreakEvent() {
        ExecuteLimitbreak();
      }

      private void ExecuteLimitbreak() {
        // Closing the panel here means a later GOTO_CONFIRM from Result finds it closed and sets
        // it up again for the new rank.
        scene.ConfirmUI.Close();
        scene.PlaySE(CpSoundEnum.kOkSoundId);
        Fsm.SendEvent((int)StateEvent.GOTO_EXEC_LIMITBREAK);
      }

      private void OnClickBackScene (GameObject item) {
        OnClickCancel();
      }

      private void OnClickCancel() {
        Fsm.SendEvent ((int)StateEvent.GOTO_EXIT);
      }

      /// <summary>
      /// Confirm is re-entered after MateriaPopup and binds again in Enter, so clearing here keeps
      /// exactly one subscription per handler.
      /// </summary>
      public override void Exit () {
        ClearEvent();
      }

      private void AddEvent () {
        scene.ConfirmUI.OnClickOkLimitbreakEvent += HandleOnClickOkLimitebreakEvent;
        scene.ConfirmUI.OnLongTapMateriaEvent += HandleOnLongTapMateriaEvent;
        scene.ConfirmUI.OnClickMateriaListEvent += HandleOnClickMateriaListEvent;
        scene.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;
      }

      private void ClearEvent() {
        scene.ConfirmUI.OnClickOkLimitbreakEvent -= HandleOnClickOkLimitebreakEvent;
        scene.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;
        scene.ConfirmUI.OnClickMateriaListEvent -= HandleOnClickMateriaListEvent;
        scene.ConfirmUI.OnLongTapMateriaEvent -= HandleOnLongTapMateriaEvent;
      }
    }

    protected class BackSelectEquip : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene_;

      /// <summary>
      /// An empty BackSceneName returns straight to the list with no fade. Any other name fades out
      /// first, then opens CharacterSet with the flag that matches its suffix. An unknown name
      /// still falls back to the list, after the fade.
      /// </summary>
      public override void Enter() {
        scene_ = Owner as CpEvolutionSceneFsm;

        if (string.IsNullOrEmpty(scene_.BackSceneName)) {
          Fsm.SendEvent((int)StateEvent.GOTO_SELECT_EQUIP);
        } else {
          scene_.FadeOut(() => {
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (scene_.BackSceneName == "CharacterSet#EquipmentChange") {
              param.Add(CpCharacterSetSceneFsm.kEquipmentSceneDirectCallKey, true);
              scene_.StartScene("CharacterSet", param);
            } else if (scene_.BackSceneName == "CharacterSet#Auxiliary") {
              param.Add(CpCharacterSetSceneFsm.kAuxiliaryEquipmentSceneDirectCallKey, true);
              scene_.StartScene("CharacterSet", param);
            } else if (scene_.BackSceneName == "CharacterSet#Avatar") {
              param.Add(CpCharacterSetSceneFsm.kAvatarEquipmentSceneDirectCallKey, true);
              scene_.StartScene("CharacterSet", param);
            } else if (scene_.BackSceneName == "CharacterSet#Closet") {
              param.Add(CpCharacterSetSceneFsm.kClosetSceneDirectCallKey, true);
              scene_.StartScene("CharacterSet", param);
            } else {
              Fsm.SendEvent((int)StateEvent.GOTO_SELECT_EQUIP);
            }
          }
          , false
          );
        }
      }
    }

    protected class Execute : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene_;
      private CpCommonPopS1Btn common_dialog_;

      /// <summary>
      /// The error dialog is created once per state instance and reused on retries.
      /// </summary>
      public override void Enter () {
        scene_ = Owner as CpEvolutionSceneFsm;

        if (common_dialog_ == null) {
          common_dialog_ = GameObject.Instantiate<CpCommonPopS1Btn>(scene_.GetCommonPopS1Btn());
          scene_.AddForeGroundCanvas(common_dialog_);
          common_dialog_.Closed();
        }

        // The clone is taken before the request because a successful response replaces BaseEquip,
        // and Result needs the old values.
        scene_.BeforeBaseEquip = scene_.BaseEquip.Clone();

        EvolutionRequest();
      }

      private void EvolutionRequest() {
        scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

        // The only data sent is the base equipment's user id.
        GenericClient<ExecuteLimitbreakRequest, ExecuteLimitbreakResponse>.DoRequest(request => {
          request.baseUeid = scene_.BaseEquip.UserEquipmentId;
        }, OnCompleteRequest, true);
      }

      /// <summary>
      /// A null response means a network failure; a nonzero result carries a server message in
      /// detail. Both open a single-button dialog; OK resends the request after a network failure
      /// and returns to the select list after a server rejection.
      /// </summary>
      private void OnCompleteRequest(ExecuteLimitbreakResponse res) {
        // Loading is hidden first so the dialog or the next state is not covered by it.
        scene_.GetCommonLoading().Hide();

        if (res == null) {
          common_dialog_.SetUp (scene_.GetNetworkErrMsg (null), "ＯＫ");
          common_dialog_.OnClickOkEvent += HandleOnClickOkRetryEvent;
          common_dialog_.Open ();
        } else if (res.result != 0) {
          common_dialog_.SetUp(res.detail, "ＯＫ");
          common_dialog_.OnClickOkEvent += HandleOnClickOkErrorEvent;
          common_dialog_.Open();
        } else {
          // Runs while BaseEquip still holds the old equipment, because it looks up the cost row
          // from the current rank plus one. Moving it after the replacement below would charge the
          // following rank's cost.
          ExecuteLimitbreak();

          scene_.BaseEquip = new CpEquipmentStatusInfo().ImportReflection(res.equipment);
          scene_.GetGameMain().UserInfo.EquipmentContainer.AddEquipment(scene_.BaseEquip);
          // Gil is overwritten with the server's value after the local deduction, so for gil the
          // server figure is what remains.
          scene_.GetGameMain().UserInfo.UserGil.Value = res.gil;
          Fsm.SendEvent((int)StateEvent.Finished);
        }
      }

      private void HandleOnClickOkRetryEvent() {
        // The handler is removed before the request is retried, so a second failure subscribes it
        // only once.
        common_dialog_.OnClickOkEvent -= HandleOnClickOkRetryEvent;
        common_dialog_.Close();
        EvolutionRequest();
      }

      private void HandleOnClickOkErrorEvent() {
        common_dialog_.OnClickOkEvent -= HandleOnClickOkErrorEvent;
        common_dialog_.Close();
        // ErrorFinished leads back to SelectEquip.
        Fsm.SendEvent((int)StateEvent.ErrorFinished);
      }

      /// <summary>
      /// Deducts the next rank's cost from the locally held stock. It returns false, without
      /// deducting anything, when no cost row exists or gil is below NeedPoint; NeedPoint is only
      /// compared here, never subtracted.
      /// </summary>
      private bool ExecuteLimitbreak() {
        var limitbreak = EquipmentLimitbreakTablePeer.GetByRarityAndElement(scene_.BaseEquip.EquipmentData.RarityId, scene_.BaseEquip.Element, scene_.BaseEquip.LimitBreakRank.Value + 1);

        if (limitbreak == null) {
          return false;
        }

        if (scene_.GetGameMain().UserInfo.UserGil.Value < limitbreak.NeedPoint) {
          return false;
        }

        var is_ok = true;

        int[] idnexes = { limitbreak.AssetId1, limitbreak.AssetId2, limitbreak.AssetId3, limitbreak.AssetId4, limitbreak.AssetId5 };
        int[] types = { limitbreak.AssetCategoryId1, limitbreak.AssetCategoryId2, limitbreak.AssetCategoryId3, limitbreak.AssetCategoryId4, limitbreak.AssetCategoryId5 };
        int[] nums = { limitbreak.AssetNumber1, limitbreak.AssetNumber2, limitbreak.AssetNumber3, limitbreak.AssetNumber4, limitbreak.AssetNumber5 };

        // The five cost slots are paid in order, and once one falls short the rest are skipped,
        // but earlier slots stay paid. Example: slot 1 needs 3 materia from 5 (leaving 2) and slot
        // 2 needs 10 gems from 4. is_ok becomes false, slots 3 to 5 are skipped, the method
        // returns false, and the 3 materia stay deducted.
        for (int i = 0; i < idnexes.Length; i++) {
          if (is_ok) MinusEvoItem(types[i], idnexes[i], nums[i], ref is_ok);
        }

        if (!is_ok) {
          return false;
        }

        return true;
      }
      /// <summary>
      /// Category 0 marks an empty slot and is skipped. Categories other than the four below deduct
      /// nothing and leave is_ok unchanged. A slot fails only when the held count is below the
      /// required number.
      /// </summary>
      private void MinusEvoItem(int item_type, int item_id, int item_num, ref bool is_ok_) {
        long item_count = 0;
        int require_count = item_num;

        if (item_type == 0) return;

        switch ((EnumDefine.ASSET_CATEGORY)item_type) {
          case EnumDefine.ASSET_CATEGORY.GEM:
            item_count = scene_.GetGameMain().UserInfo.UserGem.Value;
            if (item_count >= require_count) {
              scene_.GetGameMain().UserInfo.UserGem.Value -= require_count;
            } else {
              is_ok_ = false;
            }
            break;
          case EnumDefine.ASSET_CATEGORY.GIL:
            item_count = scene_.GetGameMain().UserInfo.UserGil.Value;
            if (item_count >= require_count) {
              scene_.GetGameMain().UserInfo.UserGil.Value -= require_count;
            } else {
              is_ok_ = false;
            }
            break;
          case EnumDefine.ASSET_CATEGORY.MATERIA:
            item_count = scene_.GetGameMain().UserInfo.ItemContainer.CountByItemId(item_id, EnumDefine.ASSET_CATEGORY.MATERIA);
            if (item_count >= require_count) {
              scene_.GetGameMain().UserInfo.ItemContainer.SubtractItemCount(item_id, EnumDefine.ASSET_CATEGORY.MATERIA, require_count);
            } else {
              is_ok_ = false;
            }
            break;
          case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
            item_count = scene_.GetGameMain().UserInfo.ItemContainer.CountByItemId(item_id, EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE);
            if (item_count >= require_count) {
              scene_.GetGameMain().UserInfo.ItemContainer.SubtractItemCount(item_id, EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE, require_count);
            } else {
              is_ok_ = false;
            }
            break;
        }

      }
    }

    protected class ExitScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      /// <summary>
      /// Removes the back-key callback, then fades out, closes the list, releases the canvas and
      /// pops this scene, in that order, inside the fade callback.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;
        scene.SetOnPressBackKeyCallback(null, false);
        scene.PlaySE(CpSoundEnum.kCancelSoundId);
        scene.SceneTitleBinderScript.Close();

        scene.FadeOut(
          () => {
            scene.SelectBaseEquip.Close();
            scene.ReleaseCanvas();
            scene.PopScene();
          }
          ,
          false
        );
      }

      public override void Exit () {
      }
    }

    protected class Result : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      private bool is_effect_anim_ = false;
      private bool gauge_up_begin_ = false;
      private float bgm_vol;
      /// <summary>
      /// Prepares the result window closed behind a skippable effect, dims the BGM and starts the
      /// effect animation. Update or OnClickSkip later opens the window.
      /// </summary>
      public override void Enter () {
        scene = Owner as CpEvolutionSceneFsm;

        if(scene.EffectSkipUI == null) {
          scene.EffectSkipUI = GameObject.Instantiate (scene.EffectSkipUIBase.gameObject).GetComponent<CpEvolutionEffectSkip>();
          scene.AddForeGroundCanvas(scene.EffectSkipUI);
        }
        // Removing the handler before adding it leaves exactly one subscription, even though the
        // skip UI persists across visits.
        scene.EffectSkipUI.OnClickEvent -= OnClickSkip;
        scene.EffectSkipUI.OnClickEvent += OnClickSkip;
        scene.EffectSkipUI.SetUp();

        if (scene.ResultUI==null) {
          scene.ResultUI=UnityEngine.Object.Instantiate (scene.ResultUIBase.gameObject).GetComponent<CpEvolutionResult> ();
          scene.AddForeGroundCanvas (scene.ResultUI);
        }

        // Both sides are shown with experience filled to the maximum. The new side is a clone, so
        // filling it does not change BaseEquip itself.
        scene.BeforeBaseEquip.Exp.Value = scene.BeforeBaseEquip.MaxExp;
        var info = scene.BaseEquip.Clone();
        info.Exp.Value = info.MaxExp;
        scene.ResultUI.SetUp(scene.BeforeBaseEquip, info);
        scene.ResultUI.Closed();
        // Closing the window and pressing continue run the same handler. Exit removes all three
        // subscriptions.
        scene.ResultUI.OnClickCloseEvent += OnClickContinue;
        scene.ResultUI.OnBaseChangeEvent += OnClickBaseChange;
        scene.ResultUI.OnContinueEvent += OnClickContinue;

        scene.EffectSkipUI.Open();
        scene.FadeIn(null, false);

        string thum_uri = scene.BaseEquip.ThumbnailPath;

        scene.GetGameMain().BlacksmithEffectModel.SetAttr(scene.BaseEquip.Element);

        // The thumbnail loads asynchronously and is applied only when the result is a Material; a
        // failed load leaves the effect model's texture unchanged.
        scene.GetResourceManager().LoadAsync<Material>(thum_uri, null,
          (object resource, object user_data) => {
            Material mat = resource as Material;
            if (mat != null) {
              scene.GetGameMain().BlacksmithEffectModel.SetThumbnailTexture(mat);
            }
          }
        ,
                   (uri, user_data) => {
                   }
          );

        // Header, footer and title are hidden during the effect and reopened in the fade-out
        // callbacks of both buttons.
        scene.GetHeader().Close();
        scene.GetFooter().Close();
        scene.SceneTitleBinderScript.SetActive(false);

        // Lowers the volume to 20 percent, for example 0.8 to 0.16. The value read here is what
        // the skip or the end of the animation restores.
        bgm_vol = scene.GetAudioManager().GetVolume(0x80000000);
        scene.GetAudioManager().SetVolume(bgm_vol * 0.2f, 0x80000000);

        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          // The bool is reset before the effect starts so Update's trigger advances the animation
          // afresh on each visit.
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetBool("MoveEndTrriger", false);
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetBool("MoveEndTrriger", false);
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetBool("MoveEndTrriger", false);

          scene.GetGameMain().BlacksmithEffectModel.SetLottery(1);
          scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(1);
          scene.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(1, "EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("EffectStart");
        }

        // is_effect_anim_ ensures the result window opens only once, either from Update or from
        // the skip. gauge_up_begin_ ensures the Move_Pow trigger fires only once.
        is_effect_anim_ = true;
        gauge_up_begin_ = false;
      }

      /// <summary>
      /// Clearing the flag first stops Update from opening the result a second time when the
      /// animators reach the End state this call starts.
      /// </summary>
      private void OnClickSkip() {
        is_effect_anim_ = false;
        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("End");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("End");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("End");
        }
        scene.GetAudioManager().SetVolume(bgm_vol, 0x80000000);

        scene.EffectSkipUI.Close();
        scene.ResultUI.Open(() => { scene.ResultUI.OpenStar(); });
      }

      /// <summary>
      /// Two checks each frame. The first time animator 0 is in Move_Pow, all three get
      /// MoveEndTrriger once. When animator 0 has played End through at least once (normalizedTime
      /// of 1 or more) and the effect is still marked running, the volume is restored and the
      /// result window opens.
      /// </summary>
      public override void Update () {
        if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("Move_Pow") &&
          !gauge_up_begin_) {
          gauge_up_begin_ = true;
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetTrigger("MoveEndTrriger");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetTrigger("MoveEndTrriger");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetTrigger("MoveEndTrriger");
        }

        if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("End")) {
          if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && is_effect_anim_) {
            is_effect_anim_ = false;
            scene.GetAudioManager().SetVolume(bgm_vol, 0x80000000);

            scene.EffectSkipUI.Close();
            scene.ResultUI.Open(() => { scene.ResultUI.OpenStar(); });
          }
        }
      }
      /// <summary>
      /// Drops both equipment references and leaves through GOTO_EXIT, which BackSelectEquip turns
      /// into the list or the CharacterSet return.
      /// </summary>
      private void OnClickBaseChange() {
        scene.PlaySE(CpSoundEnum.kOkSoundId);

        scene.BeforeBaseEquip = null;
        scene.BaseEquip = null;
        scene.ResultUI.Close();

        scene.FadeOut(
          ()=>
          {
            scene.GetHeader().Open();
            scene.GetFooter().Open();
            scene.SceneTitleBinderScript.SetActive(true);
            Fsm.SendEvent((int)StateEvent.GOTO_EXIT);
          }
          ,
          false
        );
      }

      /// <summary>
      /// Keeps the server's copy in BaseEquip for another round. At maximum rank there is nothing
      /// left to break, so GOTO_EXIT is sent; otherwise GOTO_CONFIRM leads through ConfirmInit to a
      /// freshly set-up Confirm.
      /// </summary>
      private void OnClickContinue() {
        scene.PlaySE(CpSoundEnum.kOkSoundId);

        scene.BeforeBaseEquip = null;
        scene.ResultUI.Close();

        scene.FadeOut(
          () => {
            scene.GetHeader().Open();
            scene.GetFooter().Open();
            scene.SceneTitleBinderScript.SetActive(true);
            Fsm.SendEvent(scene.BaseEquip.IsLimitBrakeRankMax ? (int)StateEvent.GOTO_EXIT : (int)StateEvent.GOTO_CONFIRM);
          }
          ,
          false
        );
      }

      public override void Exit() {
        // ResultUI can be null only if Enter never created it, so the check keeps Exit from
        // throwing.
        if (scene.ResultUI != null) {
          scene.ResultUI.OnClickCloseEvent -= OnClickContinue;
          scene.ResultUI.OnBaseChangeEvent -= OnClickBaseChange;
          scene.ResultUI.OnContinueEvent -= OnClickContinue;
        }
      }

    }

    protected class ResultEvolution : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      private bool is_effect_anim_ = false;
      private bool gauge_up_begin_ = false;
      private int before_limit_brea;
      private float bgm_vol;
      GameObject eff_ = null;

      /// <summary>
      /// Like Result, but experience is filled by the level curve at the maximum level, and the
      /// effect uses BeforeEvolutionEquip's element and thumbnail. When the effect finishes, the
      /// new equipment appears in a detail popup with an added success effect.
      /// </summary>
      public override void Enter() {
        scene = Owner as CpEvolutionSceneFsm;

        if (scene.EffectSkipUI == null) {
          scene.EffectSkipUI = GameObject.Instantiate(scene.EffectSkipUIBase.gameObject).GetComponent<CpEvolutionEffectSkip>();
          scene.AddForeGroundCanvas(scene.EffectSkipUI);
        }
        scene.EffectSkipUI.OnClickEvent -= OnClickSkip;
        scene.EffectSkipUI.OnClickEvent += OnClickSkip;
        scene.EffectSkipUI.SetUp();

        scene.BeforeBaseEquip.Exp.Value = scene.BeforeBaseEquip.GetExpByLevel(scene.BeforeBaseEquip.MaxLevel);
        var info = scene.BaseEquip.Clone();
        info.Exp.Value = info.GetExpByLevel(info.MaxLevel);

        // The rank before this step, clamped at zero: rank 3 gives 2, and rank 0 gives -1, which
        // becomes 0.
        before_limit_brea = scene.BaseEquip.LimitBreakRank.Value - 1;
        if(before_limit_brea < 0) {
          before_limit_brea = 0;
        }

        scene.EffectSkipUI.Open();
        scene.FadeIn(null, false);

        string thum_uri = scene.BeforeEvolutionEquip.ThumbnailPath;

        scene.GetGameMain().BlacksmithEffectModel.SetAttr(scene.BeforeEvolutionEquip.Element);
        // Only the first sprite's texture is used; a null or empty result leaves the effect
        // model's texture unchanged.
        scene.LoadSprite(thum_uri,
          (Sprite[] sprites) => {
            if (sprites != null && sprites.Length > 0) {
              scene.GetGameMain().BlacksmithEffectModel.SetThumbnailTexture(sprites[0].texture);
            }
          }
        );

        scene.GetHeader().Close();
        scene.GetFooter().Close();
        scene.SceneTitleBinderScript.Close();

        bgm_vol = scene.GetAudioManager().GetVolume(0x80000000);
        scene.GetAudioManager().SetVolume(bgm_vol * 0.2f, 0x80000000);

        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetBool("MoveEndTrriger", false);
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetBool("MoveEndTrriger", false);
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetBool("MoveEndTrriger", false);

          scene.GetGameMain().BlacksmithEffectModel.SetLottery(1);
          scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(1);
          scene.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(1, "EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("EffectStart");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("EffectStart");
        }

        is_effect_anim_ = true;
        gauge_up_begin_ = false;
      }

      private void OnClickSkip() {
        is_effect_anim_ = false;
        if (scene.GetGameMain().BlacksmithEffectModel != null) {
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("End");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("End");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("End");
        }
        scene.GetAudioManager().SetVolume(bgm_vol, 0x80000000);

        scene.EffectSkipUI.Close();
        ViewResultWindow();
      }

      private void ViewResultWindow() {
        // The result is an equipment detail popup with a fixed title. Closing it runs
        // OnClickBaseChange, and OpenedResult receives the popup once it is open.
        scene.ShowEquipmentDetail(scene.BaseEquip, OnClickBaseChange, false, true, null, "進化合成結果", OpenedResult);
      }

      private void OpenedResult(CpEquipmentStatusDetailPopup popup) {
        // The effect is parented into the popup's content with worldPositionStays false, so it
        // takes the popup's layout. Exit destroys it.
        eff_ = GameObject.Instantiate(scene.EvolutionSuccessEffectBase);
        eff_.GetComponent<RectTransform>().SetParent(popup.ContentRect, false);
      }

      /// <summary>
      /// Same two-phase animation tracking as Result.Update, ending in the detail popup instead of
      /// the result window.
      /// </summary>
      public override void Update() {
        if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("Move_Pow") &&
          !gauge_up_begin_) {
          gauge_up_begin_ = true;
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetTrigger("MoveEndTrriger");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetTrigger("MoveEndTrriger");
          scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetTrigger("MoveEndTrriger");
        }

        if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("End")) {
          if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && is_effect_anim_) {
            is_effect_anim_ = false;
            scene.GetAudioManager().SetVolume(bgm_vol, 0x80000000);

            scene.EffectSkipUI.Close();
            ViewResultWindow();
          }
        }
      }

      private void OnClickBaseChange() {
        // Clears all three equipment references before fading out, then sends Finished once the
        // header, footer and title are back.
        scene.BeforeBaseEquip = null;
        scene.BaseEquip = null;
        scene.BeforeEvolutionEquip = null;

        scene.FadeOut(
          () => {
            scene.GetHeader().Open();
            scene.GetFooter().Open();
            scene.SceneTitleBinderScript.Open();
            Fsm.SendEvent((int)StateEvent.Finished);
          }
          ,
          false
        );
      }

      public override void Exit() {
        if(eff_ != null) {
          GameObject.Destroy(eff_);
          eff_ = null;
        }
      }
    }

    /// <summary>
    /// 素材選択
    /// </summary>
    protected class MateriaPopup : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;

      public override void Enter () {
        // Shows the material list for the category chosen on the confirm panel. Closing it returns
        // Finished to Confirm, whose panel is still open and therefore keeps its contents.
        scene = Owner as CpEvolutionSceneFsm;
        scene.ShowMaterialList(OnCloseMateria, scene.SelectedMateriaType, false);
      }

      private void OnCloseMateria() {
        Fsm.SendEvent ((int)StateEvent.Finished);
      }

      public override void Exit () {
      }
    }

    protected class Tutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
      private CpEvolutionSceneFsm scene;
      private CpCommonPopS1Btn c_dialog;
      /// <summary>
      /// Blocks the footer and shows the tutorial popup once. After the popup the flag is set and
      /// saved to the server, retrying through a dialog until the save succeeds, and only then
      /// returns to SelectEquip.
      /// </summary>
      public override void Enter() {
        scene = Owner as CpEvolutionSceneFsm;

        if (c_dialog == null) {
          c_dialog = UnityEngine.Object.Instantiate<CpCommonPopS1Btn>(scene.GetCommonPopS1Btn());
          scene.AddForeGroundCanvas(c_dialog);
          c_dialog.Closed();
        }

        var flag = CpGameEventFlagAccessor.GetFlag(TUTORIAL_KEY);

        scene.GetFooter().AllButtonEnable = false;

        // If the flag is already set, the state returns immediately with the footer re-enabled.
        if (!flag) {
          scene.ShowTutorialPopup(TUTORIAL_KEY, OnCompletePopup, false);
        } else {
          Next();
        }
      }

      private void OnCompletePopup() {
        scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

        // The flag is set locally before the save request, so the retry below only resends it.
        CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);
        scene.RequestEventFlgSave(OnCompleteSave);
      }

      private void Next() {
        scene.GetFooter().AllButtonEnable = true;

        Fsm.SendEvent((int)StateEvent.Finished);
      }

      /// <summary>
      /// On failure the server message is shown, and pressing OK retries the save. There is no way
      /// out of this loop other than a successful save.
      /// </summary>
      private void OnCompleteSave(bool success, string result_message) {
        scene.GetCommonLoading().Hide();
        if (success) {
          Next();
        } else {
          c_dialog.SetUp(result_message, "ＯＫ");
          c_dialog.OnClickOkEvent += OnClickCommonOk;
          c_dialog.Open();
        }
      }

      private void OnClickCommonOk() {
        // The handler is removed before retrying, so repeated failures keep a single subscription.
        c_dialog.OnClickOkEvent -= OnClickCommonOk;
        c_dialog.Close();

        scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
        scene.RequestEventFlgSave(OnCompleteSave);
      }

      public override void Exit() {
      }
    }

    protected class Help : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {

      public override void Enter() {
        var scene = Owner as CpEvolutionSceneFsm;
        // Opens the help entry, and Finished on close returns to SelectEquip, whose Enter binds
        // the list handlers again.
        scene.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_EVOLUTION_54, () => { Fsm.SendEvent((int)StateEvent.Finished); }, false);
      }
    }
    
    /// <summary>
    /// Shared by SelectEquip, which decides whether to divert to Tutorial, and by Tutorial, which
    /// sets it.
    /// </summary>
    private static string TUTORIAL_KEY = "TUTORIAL_LIMITBREAK_000";

    /// <summary>
    /// Cast to int for AddTransition and SendEvent. A transition is keyed by current state plus
    /// event, so, for example, Finished means something different in each state.
    /// </summary>
    private enum StateEvent : int {
      Finished = 0,
      GOTO_SELECT_EQUIP = 1,
      GOTO_SORT_POPUP = 2,
      GOTO_CONFIRM = 3,
      GOTO_EXEC_LIMITBREAK = 4,
      GOTO_EXEC_EVOLUTION = 5,
      GOTO_MATERIA_POPUP = 6,
      GOTO_TUTORIAL = 7,
      HELP = 8,
      ErrorFinished = 9,
      GOTO_EXIT = -100
    }
  }
}

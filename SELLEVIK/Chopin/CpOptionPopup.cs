/*
 * Drives an options popup: SetUp copies the passed configuration into public properties, puts each
 * slider and toggle group into the matching state, and wires listeners. Later user input runs the
 * private handlers, which update those properties and raise the matching public event. Each
 * toggle's value comes from its GameObject name, taken after the last underscore as a number or as
 * "On"/"Off". The current_*_toggle_ fields hold the toggle last known to be on, so a handler can
 * tell a real change from a repeat. SetUp must run before any input, because the handlers use the
 * server list and those fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {

/// <summary>
/// Settings popup built on CpApplicationPopupUIBase. Callers read the properties or subscribe to
/// the events; the popup does not store settings itself.
/// </summary>
public class CpOptionPopup : CpApplicationPopupUIBase
{
  [TooltipAttribute("BGM音量")]
  [SerializeField]
  private Slider bgm_volume_slider_;

  [TooltipAttribute("SE音量")]
  [SerializeField]
  private Slider se_volume_slider_;

  [TooltipAttribute("画質のレベル変更")]
  [SerializeField]
  private ToggleGroup graphic_level_toggle_group_;

  [TooltipAttribute("エフェクトON/OFF")]
  [SerializeField]
  private ToggleGroup graphic_effect_toggle_group_;

  [TooltipAttribute("グローエフェクトON/OFF")]
  [SerializeField]
  private ToggleGroup glow_effect_toggle_group_;

  [TooltipAttribute("プッシュ通知切り替え")]
  [SerializeField]
  private ToggleGroup push_notification_toggle_group_;

  [TooltipAttribute("バトルUI切り替え")]
  [SerializeField]
  private ToggleGroup battle_ui_toggle_group_;

  [TooltipAttribute("テレポフレンド制限")]
  [SerializeField]
  private ToggleGroup friend_only_terepo_toggle_group_;

  [TooltipAttribute("ダイレクトチャットフレンド制限")]
  [SerializeField]
  private ToggleGroup friend_only_direct_chat_toggle_group_;

  [TooltipAttribute("ギルド招待フレンド制限")]
  [SerializeField]
  private ToggleGroup friend_only_invite_guild_toggle_group_;

  [TooltipAttribute("パーティ招待フレンド制限")]
  [SerializeField]
  private ToggleGroup friend_only_invite_party_toggle_group_;

  [TooltipAttribute("ワールド選択枠")]
  [SerializeField]
  private GameObject world_rect_;

  [TooltipAttribute("ワールド選択タイトル")]
  [SerializeField]
  private GameObject world_title_;

  [TooltipAttribute("ワールド選択")]
  [SerializeField]
  private ToggleGroup world_toggle_group_;

  [TooltipAttribute("ワールド選択 行1")]
  [SerializeField]
  private GameObject world_toggle_row_1_;

  [TooltipAttribute("ワールド選択 行2")]
  [SerializeField]
  private GameObject world_toggle_row_2_;

  [TooltipAttribute("OKボタン")]
  [SerializeField]
  private Button ok_btn_;

  [TooltipAttribute("閉じるボタン")]
  [SerializeField]
  private Button close_btn_;

  [TooltipAttribute("グローエフェクト使えない端末の表示")]
  [SerializeField]
  private GameObject glow_effect_no_use_;

  /// <summary>
  /// Set in SetUp and in OnValueChanged_GraphicLevelToggle; the handler raises its event only when
  /// the group's active toggle differs from this one.
  /// </summary>
  private Toggle current_graphic_level_toggle_;

  private Toggle current_effect_toggle_;

  private Toggle current_glow_effect_toggle_;

  private Toggle current_battle_ui_toggle_;

  private Toggle current_push_notification_toggle_;

  private Toggle current_world_toggle_;

  private Toggle current_friend_only_terepo_toggle_;

  private Toggle current_friend_only_direct_chat_toggle_;

  private Toggle current_friend_only_invite_guild_toggle_;

  private Toggle current_friend_only_invite_party_toggle_;

  /// <summary>
  /// Assigned only in SetUp; GetPhotonServerData filters it with LINQ, so it must be non-null
  /// before any world toggle is looked up.
  /// </summary>
  private System.Collections.Generic.List<PhotonServerData> photon_server_list_;

  /// <summary>
  /// Index boundary in the combined world toggle array: indices 0–5 count as row 1 and 6 and up as
  /// row 2. This matches the rows only when row 1 holds exactly six toggles.
  /// </summary>
  private readonly int kWorldToggleRowMax = 6;

  public CpOptionPopup() {
  }

  /// <summary>
  /// Raised by the OK button with no payload; subscribers read the properties for the chosen
  /// values.
  /// </summary>
  public event System.Action OnOkEvent;

  public event System.Action OnClosedEvent;

  /// <summary>
  /// Carries the slider's new value; raised on every slider change, so a drag can raise it many
  /// times.
  /// </summary>
  public event System.Action<float> OnBgmVolumeChangedEvent;

  public event System.Action<float> OnSeVolumeChangedEvent;

  /// <summary>
  /// Carries the number parsed from the selected toggle's name suffix.
  /// </summary>
  public event System.Action<int> OnGraphicLevelChangedEvent;

  public event System.Action<bool> OnGraphicEffectChangedEvent;

  public event System.Action<bool> OnGlowEffectChangedEvent;

  public event System.Action<int> OnBattleUiChangedEvent;

  public event System.Action<bool> OnPushNotificationChangedEvent;

  /// <summary>
  /// Carries the server number parsed from the selected world toggle's name.
  /// </summary>
  public event System.Action<int> OnWorldChangedEvent;

  /// <summary>
  /// Unlike the other toggle events, the four friend-only events are raised whenever any toggle in
  /// their group turns on, even if the value did not change.
  /// </summary>
  public event System.Action<bool> OnFriendOnlyTerepoEvent;

  public event System.Action<bool> OnFriendOnlyDirectChatEvent;

  public event System.Action<bool> OnFriendOnlyInviteGuildEvent;

  public event System.Action<bool> OnFriendOnlyInvitePartyEvent;

  // プロパティ
  public float BgmVolume { get; private set; }
  public float SeVolume { get; private set; }
  /// <summary>
  /// All properties are first filled by SetUp, then overwritten by the handlers as the user changes
  /// controls.
  /// </summary>
  public int GraphicLevel { get; private set; }
  public int BattleUiType { get; private set; }
  public bool IsEffectOn { get; private set; }
  public bool IsGlowEffectOn { get; private set; }
  public bool IsPushNotification { get; private set; }
  public int PhotonServerNo { get; private set; }
  public bool IsFriendOnlyTerepo { get; private set; }
  public bool IsFriendOnlyDirectChat { get; private set; }
  public bool IsFriendOnlyInviteGuild { get; private set; }
  public bool IsFriendOnlyInviteParty { get; private set; }

  /// <summary>
  /// このポップアップの初期化
  /// </summary>
  public void SetUp(CpGameConfiguration config_data, int graphic_level, SetUpArgument argument, System.Collections.Generic.List<PhotonServerData> photon_server_list, int photon_server_no)
  {
    // Volumes, graphic options and battle UI come from config_data; push and friend-only settings
    // come from argument.
    this.BgmVolume = config_data.BgmVolume;
    this.SeVolume = config_data.SeVolume;
    this.GraphicLevel = graphic_level;
    this.IsEffectOn = config_data.IsEffectOn;
    this.IsGlowEffectOn = config_data.IsGlowEffectOn;
    // The enum is cast to int so it can be compared with the numeric suffix of battle UI toggle
    // names.
    this.BattleUiType = (int)config_data.BattleUiType;
    this.IsPushNotification = argument.PushNoticeOn;
    this.IsFriendOnlyTerepo = argument.FriendOnlyTerepoOn;
    this.IsFriendOnlyDirectChat = argument.FriendOnlyDirectChatOn;
    this.IsFriendOnlyInviteGuild = argument.FriendOnlyInviteGuild;
    this.IsFriendOnlyInviteParty = argument.FriendOnlyInviteParty;

    // Both values must be set here, before SetupPhotonServerToggle runs, because that method reads
    // them.
    this.PhotonServerNo = photon_server_no;
    this.photon_server_list_ = photon_server_list;

    // UI設定
    bgm_volume_slider_.value = BgmVolume;
    // Clearing first means a second SetUp call does not stack a second copy of the handler.
    bgm_volume_slider_.onValueChanged.RemoveAllListeners();
    bgm_volume_slider_.onValueChanged.AddListener(OnValueChanged_BgmSlider);

    se_volume_slider_.value = SeVolume;
    se_volume_slider_.onValueChanged.RemoveAllListeners();
    se_volume_slider_.onValueChanged.AddListener(OnValueChanged_SeSlider);

    // 画質はトグル
    Toggle[] graphic_toggle_array = graphic_level_toggle_group_.GetComponentsInChildren<Toggle>(true);
    foreach(Toggle toggle in graphic_toggle_array)
    {
      toggle.onValueChanged.RemoveAllListeners();
      toggle.onValueChanged.AddListener(OnValueChanged_GraphicLevelToggle);
      // Example: a toggle named "Level_2" gives "2", parsed to 2. A suffix that is not a number
      // makes int.Parse throw.
      int num = int.Parse(GetLastString(toggle.gameObject.name));
      // 一致するトグルを ON にする
      toggle.isOn = (num == GraphicLevel);

      // 現在のトグルを控えておく
      if (toggle.isOn) current_graphic_level_toggle_ = toggle;
    }

    // エフェクトON/OFFトグル
    Toggle[] effect_toggle_array = graphic_effect_toggle_group_.GetComponentsInChildren<Toggle>(true);
    foreach(Toggle toggle in effect_toggle_array)
    {
      toggle.onValueChanged.RemoveAllListeners();
      toggle.onValueChanged.AddListener(OnValueChanged_GraphicEffectToggle);
      // Only the suffixes "On" and "Off" set a state; any other name keeps its current isOn.
      string name = GetLastString(toggle.gameObject.name);
      switch (name)
      {
      case "On":
        toggle.isOn = IsEffectOn;
        break;
      case "Off":
        toggle.isOn = !IsEffectOn;
        break;
      }

      // 現在のトグルを控えておく
      if (toggle.isOn) current_effect_toggle_ = toggle;
    }

    // Graphicsshaderが対応していて、グロー表示もOK端末
    // 端末（GRAPHICSDEVICELEVEL制限）で表示切り替え
    if (ShaderUtility.CheckPostGlowShaderSupportDevice()
      && RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.POST_GLOW))
    {
      Toggle[] glow_effect_toggle_array = glow_effect_toggle_group_.GetComponentsInChildren<Toggle>(true);
      foreach (Toggle toggle in glow_effect_toggle_array)
      {
        // This runs once per toggle, so the notice is hidden only if the group has at least one
        // toggle.
        glow_effect_no_use_.SetActive(false);
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged_GlowEffectToggle);
        string name = GetLastString(toggle.gameObject.name);
        switch (name)
        {
          case "On":
            toggle.isOn = IsGlowEffectOn;
            break;
          case "Off":
            toggle.isOn = !IsGlowEffectOn;
            break;
        }

        // Stays null if neither On nor Off ends up selected.
        if (toggle.isOn) current_glow_effect_toggle_ = toggle;
      }
    }
    else
    {
      glow_effect_no_use_.SetActive(true);
    }    

    // バトルトグル
    Toggle[] battle_ui_toggle_array = battle_ui_toggle_group_.GetComponentsInChildren<Toggle>(true);
    foreach (Toggle toggle in battle_ui_toggle_array)
    {
      toggle.onValueChanged.RemoveAllListeners();
      toggle.onValueChanged.AddListener(OnValueChanged_BattleUiTypeToggle);
      // Same numeric-suffix rule as graphic level; the toggle is on only when its number equals
      // the cast BattleUiType.
      int num = int.Parse(GetLastString(toggle.gameObject.name));
      // 一致するトグルを ON にする
      toggle.isOn = (num == BattleUiType);

      // 現在のトグルを控えておく
      if (toggle.isOn) current_battle_ui_toggle_ = toggle;
    }

    // プッシュ通知切り替え
    Toggle[] push_notification_toggle_array = push_notification_toggle_group_.GetComponentsInChildren<Toggle>(true);
    foreach (Toggle toggle in push_notification_toggle_array)
    {
      toggle.onValueChanged.RemoveAllListeners();
      toggle.onValueChanged.AddListener(OnValueChanged_PushNotificationToggle);
      string name = GetLastString(toggle.gameObject.name);
      switch (name)
      {
        case "On":
          toggle.isOn = IsPushNotification;
          break;
        case "Off":
          toggle.isOn = !IsPushNotification;
          break;
      }

      // 現在のトグルを控えておく
      if (toggle.isOn) current_push_notification_toggle_ = toggle;
    }

    // テレポフレンド制限
    if (friend_only_terepo_toggle_group_ != null) {
      Toggle[] friend_only_terepo_toggle_array = friend_only_terepo_toggle_group_.GetComponentsInChildren<Toggle>(true);
      foreach (Toggle toggle in friend_only_terepo_toggle_array)
      {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged_FriendOnlyTerepo);
        string name = GetLastString(toggle.gameObject.name);
        switch (name)
        {
        case "On":
          toggle.isOn = IsFriendOnlyTerepo;
          break;
        case "Off":
          toggle.isOn = !IsFriendOnlyTerepo;
          break;
        }
  
        // 現在のトグルを控えておく
        if (toggle.isOn) current_friend_only_terepo_toggle_ = toggle;
      }
    }
    
    // ダイレクトチャットフレンド制限
    if (friend_only_direct_chat_toggle_group_ != null) {
      Toggle[] friend_only_direct_chat_toggle_array = friend_only_direct_chat_toggle_group_.GetComponentsInChildren<Toggle>(true);
      foreach (Toggle toggle in friend_only_direct_chat_toggle_array)
      {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged_FriendOnlyDirectChat);
        string name = GetLastString(toggle.gameObject.name);
        switch (name)
        {
        case "On":
          toggle.isOn = IsFriendOnlyDirectChat;
          break;
        case "Off":
          toggle.isOn = !IsFriendOnlyDirectChat;
          break;
        }
  
        // 現在のトグルを控えておく
        if (toggle.isOn) current_friend_only_direct_chat_toggle_ = toggle;
      }      
    }
    
    // ギルド招待フレンド制限
    if (friend_only_invite_guild_toggle_group_ != null) {
      Toggle[] friend_only_invite_guild_toggle_array = friend_only_invite_guild_toggle_group_.GetComponentsInChildren<Toggle>(true);
      foreach (Toggle toggle in friend_only_invite_guild_toggle_array)
      {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged_FriendOnlyInviteGuild);
        string name = GetLastString(toggle.gameObject.name);
        switch (name)
        {
        case "On":
          toggle.isOn = IsFriendOnlyInviteGuild;
          break;
        case "Off":
          toggle.isOn = !IsFriendOnlyInviteGuild;
          break;
        }
  
        // 現在のトグルを控えておく
        if (toggle.isOn) current_friend_only_invite_guild_toggle_ = toggle;
      }      
    }

    // パーティ招待フレンド制限
    if (friend_only_invite_party_toggle_group_ != null) {
      Toggle[] friend_only_invite_party_toggle_array = friend_only_invite_party_toggle_group_.GetComponentsInChildren<Toggle>(true);
      foreach (Toggle toggle in friend_only_invite_party_toggle_array)
      {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged_FriendOnlyInviteParty);
        string name = GetLastString(toggle.gameObject.name);
        switch (name)
        {
        case "On":
          toggle.isOn = IsFriendOnlyInviteParty;
          break;
        case "Off":
          toggle.isOn = !IsFriendOnlyInviteParty;
          break;
        }
  
        // 現在のトグルを控えておく
        if (toggle.isOn) current_friend_only_invite_party_toggle_ = toggle;
      }      
    }    

    // ワールドトグル
    Toggle[] world_toggle_row_1_array = world_toggle_row_1_.GetComponentsInChildren<Toggle>(true);
    Toggle[] world_toggle_row_2_array = world_toggle_row_2_.GetComponentsInChildren<Toggle>(true);
    // Row 1 toggles come first, then row 2. SetupPhotonServerToggle relies on this order when it
    // decides which row an index belongs to.
    Toggle[] world_toggle_array = new Toggle[world_toggle_row_1_array.Length + world_toggle_row_2_array.Length];
    world_toggle_row_1_array.CopyTo(world_toggle_array, 0);
    world_toggle_row_2_array.CopyTo(world_toggle_array, world_toggle_row_1_array.Length);
    SetupPhotonServerToggle(world_toggle_array);

    // OKボタンは固定で存在するのでイベントの後付け
    ok_btn_.onClick.RemoveAllListeners();
    ok_btn_.onClick.AddListener(OnClick_OkBtn);

    // 閉じるボタンも固定で存在するのでイベントの後付け
    close_btn_.onClick.RemoveAllListeners();
    close_btn_.onClick.AddListener(OnClick_CloseBtn);
  }

  /// <summary>
  /// For each world toggle, parses a server number from its name and looks it up in
  /// photon_server_list_. Toggles with a matching server are shown and wired; the rest are hidden.
  /// It then decides whether the world section and each row should be visible.
  /// </summary>
  private void SetupPhotonServerToggle(Toggle[] world_toggle_array)
  {
    int world_toggle_max = world_toggle_array.Length;
    bool used_row_1 = false;
    bool used_row_2 = false;

    int used_count = 0;
    for (int i = 0; i < world_toggle_max; i++)
    {
      Toggle toggle = world_toggle_array[i];
      // Example: "World_3" looks up the server whose no is 3; if none exists, the toggle is
      // hidden.
      int num = int.Parse(GetLastString(toggle.gameObject.name));
      PhotonServerData data = GetPhotonServerData(num);
      if (data != null)
      {
        // Listeners are added here without clearing first, unlike the other groups.
        toggle.onValueChanged.AddListener(OnValueChanged_WorldToggle);

        toggle.gameObject.SetActive(true);
        used_count++;
        // Example: with six toggles per row, a visible toggle at index 7 marks row 2 as used.
        if (i < kWorldToggleRowMax) used_row_1 = true;
        else used_row_2 = true;

        // 一致するトグルを ON にする
        if (data.no == PhotonServerNo)
        {
          toggle.isOn = true;
        }
        else
        {
          toggle.isOn = false;
        }

        // 現在のトグルを控えておく
        if (toggle.isOn) current_world_toggle_ = toggle;
      }
      else
      {
        toggle.gameObject.SetActive(false);
      }
    }

    // With zero or one matching server, the whole world selection (frame, title, group and both
    // rows) is hidden. Example: servers 1 and 2 both in row 1 leaves row 1 shown and row 2 hidden.
    if (used_count <= 1)
    {
      world_rect_.gameObject.SetActive(false);
      world_title_.gameObject.SetActive(false);
      world_toggle_group_.gameObject.SetActive(false);
      world_toggle_row_1_.gameObject.SetActive(false);
      world_toggle_row_2_.gameObject.SetActive(false);
    }
    else
    {
      world_toggle_row_1_.gameObject.SetActive(used_row_1);
      world_toggle_row_2_.gameObject.SetActive(used_row_2);
    }
  }

  /// <summary>
  /// Stores the slider value and forwards it unchanged; no range check is done here.
  /// </summary>
  private void OnValueChanged_BgmSlider(float value)
  {
    this.BgmVolume = value;
    if (OnBgmVolumeChangedEvent != null) OnBgmVolumeChangedEvent(BgmVolume);
  }

  /// <summary>
  /// Same pattern as the BGM slider, for sound effect volume.
  /// </summary>
  private void OnValueChanged_SeSlider(float value)
  {
    this.SeVolume = value;
    if (OnSeVolumeChangedEvent != null) OnSeVolumeChangedEvent(SeVolume);
  }
  
  /// <summary>
  /// In a toggle group, switching raises false on the old toggle and true on the new one, so false
  /// is ignored. The selected toggle is read from the group, because the callback carries no
  /// sender.
  /// </summary>
  private void OnValueChanged_GraphicLevelToggle(bool value)
  {
    if (value)
    {
      Toggle active_toggle = graphic_level_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        // Comparing with the stored toggle keeps a repeated on-callback from raising the event
        // twice.
        if (current_graphic_level_toggle_ != active_toggle)
        {
          current_graphic_level_toggle_ = active_toggle;
          // The level is parsed again from the name suffix, using the same rule as SetUp.
          this.GraphicLevel = int.Parse(GetLastString(active_toggle.gameObject.name));
          if (OnGraphicLevelChangedEvent != null) OnGraphicLevelChangedEvent(GraphicLevel);
        }
      }
    }
  }

  private void OnValueChanged_GraphicEffectToggle(bool value)
  {
    if (value)
    {
      Toggle active_toggle = graphic_effect_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_effect_toggle_ != active_toggle)
        {
          current_effect_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          // If the suffix is neither "On" nor "Off", IsEffectOn keeps its old value but the event
          // is still raised with it.
          switch (name)
          {
          case "On":
            IsEffectOn = true;
            break;
          case "Off":
            IsEffectOn = false;
            break;
          }
          if (OnGraphicEffectChangedEvent != null)
          {
            OnGraphicEffectChangedEvent(IsEffectOn);
          }
        }
      }
    }
  }

  private void OnValueChanged_GlowEffectToggle(bool value)
  {
    if (value)
    {
      // Only reachable when SetUp wired the glow toggles, which needs both device checks to pass.
      Toggle active_toggle = glow_effect_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_glow_effect_toggle_ != active_toggle)
        {
          current_glow_effect_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsGlowEffectOn = true;
            break;
          case "Off":
            IsGlowEffectOn = false;
            break;
          }
          if (OnGlowEffectChangedEvent != null) OnGlowEffectChangedEvent(IsGlowEffectOn);
        }
      }
    }
  }

  private void OnValueChanged_BattleUiTypeToggle(bool value)
  {
    if (value)
    {
      Toggle active_toggle = battle_ui_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_battle_ui_toggle_ != active_toggle)
        {
          current_battle_ui_toggle_ = active_toggle;
          // Stored as the parsed int; callers must map it back to their battle UI type.
          this.BattleUiType = int.Parse(GetLastString(active_toggle.gameObject.name));
          if (OnBattleUiChangedEvent != null) OnBattleUiChangedEvent(BattleUiType);
        }
      }
    }
  }

  private void OnValueChanged_PushNotificationToggle(bool value)
  {
    if (value)
    {
      // Same selection pattern as the other on/off groups, applied to push notification.
      Toggle active_toggle = push_notification_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_push_notification_toggle_ != active_toggle)
        {
          current_push_notification_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsPushNotification = true;
            break;
          case "Off":
            IsPushNotification = false;
            break;
          }
          if (OnPushNotificationChangedEvent != null) OnPushNotificationChangedEvent(IsPushNotification);
        }
      }
    }
  }

  private void OnValueChanged_WorldToggle(bool value)
  {
    if (value)
    {
      Toggle active_toggle = world_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_world_toggle_ != active_toggle)
        {
          current_world_toggle_ = active_toggle;
          // Uses the name suffix rather than PhotonServerData.no. The two agree because a toggle
          // is shown and wired only when a server with that number was found.
          this.PhotonServerNo = int.Parse(GetLastString(active_toggle.gameObject.name));

          // 変更されたので通知
          if (OnWorldChangedEvent != null) OnWorldChangedEvent(this.PhotonServerNo);
        }
      }
    }
  }
  
  /// <summary>
  /// The property changes only for a new selection, but the event below runs on every
  /// on-transition, including when no active toggle is found.
  /// </summary>
  private void OnValueChanged_FriendOnlyTerepo(bool value)
  {
    if (value)
    {
      Toggle active_toggle = friend_only_terepo_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_friend_only_terepo_toggle_ != active_toggle)
        {
          current_friend_only_terepo_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsFriendOnlyTerepo = true;
            break;
          case "Off":
            IsFriendOnlyTerepo = false;
            break;
          }
        }
      }
      // Runs outside the change check, so reselecting or a repeated callback still raises the
      // current value.
      if (OnFriendOnlyTerepoEvent != null) OnFriendOnlyTerepoEvent(IsFriendOnlyTerepo);
    }
  }

  /// <summary>
  /// Same structure as the teleport handler: the event is raised on every on-transition, changed or
  /// not.
  /// </summary>
  private void OnValueChanged_FriendOnlyDirectChat(bool value)
  {
    if (value)
    {
      Toggle active_toggle = friend_only_direct_chat_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_friend_only_direct_chat_toggle_ != active_toggle)
        {
          current_friend_only_direct_chat_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsFriendOnlyDirectChat = true;
            break;
          case "Off":
            IsFriendOnlyDirectChat = false;
            break;
          }
        }
      }
      if (OnFriendOnlyDirectChatEvent != null) OnFriendOnlyDirectChatEvent(IsFriendOnlyDirectChat);
    }
  }
  
  /// <summary>
  /// Same structure as the teleport handler, for the guild invite restriction.
  /// </summary>
  private void OnValueChanged_FriendOnlyInviteGuild(bool value)
  {
    if (value)
    {
      Toggle active_toggle = friend_only_invite_guild_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_friend_only_invite_guild_toggle_ != active_toggle)
        {
          current_friend_only_invite_guild_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsFriendOnlyInviteGuild = true;
            break;
          case "Off":
            IsFriendOnlyInviteGuild = false;
            break;
          }
        }
      }
      if (OnFriendOnlyInviteGuildEvent != null) OnFriendOnlyInviteGuildEvent(IsFriendOnlyInviteGuild);
    }
  }

  /// <summary>
  /// Same structure as the teleport handler, for the party invite restriction.
  /// </summary>
  private void OnValueChanged_FriendOnlyInviteParty(bool value)
  {
    if (value)
    {
      Toggle active_toggle = friend_only_invite_party_toggle_group_.ActiveToggles().FirstOrDefault();
      if (active_toggle != null)
      {
        if (current_friend_only_invite_party_toggle_ != active_toggle)
        {
          current_friend_only_invite_party_toggle_ = active_toggle;
          string name = GetLastString(active_toggle.gameObject.name);
          switch (name)
          {
          case "On":
            IsFriendOnlyInviteParty = true;
            break;
          case "Off":
            IsFriendOnlyInviteParty = false;
            break;
          }
        }
      }
      if (OnFriendOnlyInvitePartyEvent != null) OnFriendOnlyInvitePartyEvent(IsFriendOnlyInviteParty);
    }
  }

  /// <summary>
  /// Only raises the event; applying or saving the settings is left to subscribers.
  /// </summary>
  private void OnClick_OkBtn()
  {
    if (OnOkEvent != null) OnOkEvent();
  }

  /// <summary>
  /// Only raises the close event; the properties keep whatever values the user chose.
  /// </summary>
  private void OnClick_CloseBtn()
  {
    if (OnClosedEvent != null) OnClosedEvent();
  }

  /// <summary>
  /// Returns the text after the last underscore. "Effect_On" gives "On". A name with no underscore
  /// gives LastIndexOf -1, plus 1 is 0, so the whole name is returned. A name ending in an
  /// underscore gives an empty string.
  /// </summary>
  private string GetLastString(string str)
  {
    return str.Substring(str.LastIndexOf("_") + 1);
  }

  /// <summary>
  /// Returns the first server whose no equals server_num, or null if none does. With duplicate
  /// numbers the earliest entry wins. The query is enumerated twice, once by Count and once by
  /// First.
  /// </summary>
  private PhotonServerData GetPhotonServerData(int server_num)
  {
    var items = photon_server_list_.Where(n => n.no == server_num);
    if (items.Count() < 1)return null;
    return items.First();
  }

  /// <summary>
  /// Carries the push and friend-only settings that SetUp does not take from CpGameConfiguration;
  /// only SetUp reads it.
  /// </summary>
  public class SetUpArgument
  {
    public bool PushNoticeOn { get; set; }
    public bool FriendOnlyTerepoOn { get; set; }
    public bool FriendOnlyDirectChatOn { get; set; }
    public bool FriendOnlyInviteGuild { get; set; }
    public bool FriendOnlyInviteParty { get; set; }
  }
}

}

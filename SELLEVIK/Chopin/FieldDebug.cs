/*
 * Spawns and drives extra characters and effects in a running field scene through public handlers.
 * OnCreate and OnMarch instantiate the scene's CharacterBase with equipment ids from set_list_,
 * which Start fills, place them in alternating rows around a placement object and keep them in
 * object_pool_. OnStateChange later gives those pooled characters random animator states.
 * OnNextQuest disconnects Photon and reconnects into another dungeon's field. OnExecADV runs an
 * adventure scene, and SaveCameraParam and ReturnCameraParam keep the main camera as it was. The
 * field scene FSM and the placement root are found lazily and cached.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// LateUpdate writes CpProfiler.ElapseTimeMilli into info_text_ each frame.
  /// </summary>
  public class FieldDebug : MonoBehaviour
  {
    [SerializeField]
    private Text info_text_;

    /// <summary>
    /// Six equipment ids for one character; sub_weapon_ is written into ShieldEquipmentId.
    /// </summary>
    class EquipmentSet
    {
      public int head_;
      public int armor_;
      public int gauntlet_;
      public int boots_;
      public int main_weapon_;
      public int sub_weapon_;

      public EquipmentSet(int h, int a, int g, int b, int m, int s)
      {
        head_ = h;
        armor_ = a;
        gauntlet_ = g;
        boots_ = b;
        main_weapon_ = m;
        sub_weapon_ = s;
      }
    };

    private CpFieldSceneFsm field_scene_;
    private GameObject root_object_;
    /// <summary>
    /// Holds every character spawned by OnCreate and OnMarch so that OnStateChange can reach them.
    /// </summary>
    private List<CpCharacterController> object_pool_ = new List<CpCharacterController>(20);

    private List<EquipmentSet> set_list_ = new List<EquipmentSet>();

    private Vector3 backup_cam_position = Vector3.zero;
    private Vector3 backup_cam_lposition = Vector3.zero;
    private Quaternion backup_cam_rotation = Quaternion.identity;
    /// <summary>
    /// Main camera culling mask, saved by SaveCameraParam and put back by ReturnCameraParam.
    /// </summary>
    int culling_mask;

    /// <summary>
    /// Fills set_list_ with 19 fixed equipment sets. OnCreate spawns one character per set and
    /// OnMarch uses the first three, so both depend on Start having run.
    /// </summary>
    void Start()
    {
      set_list_.Add(new EquipmentSet(4321,4322,4323,4324,4358,4361));
      set_list_.Add(new EquipmentSet(4325,4326,4327,4328,4353,4362));
      set_list_.Add(new EquipmentSet(4329,4330,4331,4332,4354,4363));
      set_list_.Add(new EquipmentSet(4333,4334,4335,4336,4355,551));
      set_list_.Add(new EquipmentSet(4337,4338,4339,4340,4356,554));
      set_list_.Add(new EquipmentSet(4341,4342,4343,4344,4357,2449));
      set_list_.Add(new EquipmentSet(4345,4346,4347,4348,4359,3533));
      set_list_.Add(new EquipmentSet(4349,4350,4351,4352,4360,3536));
      set_list_.Add(new EquipmentSet(321,322,323,324,1205,3630));
      set_list_.Add(new EquipmentSet(1960,1961,1962,1963,1213,3635));
      set_list_.Add(new EquipmentSet(2152,2153,2154,2155,1345,4234));
      set_list_.Add(new EquipmentSet(2320,2321,2322,2323,1387,4242));
      set_list_.Add(new EquipmentSet(3129,3130,3131,3132,1783,4294));
      set_list_.Add(new EquipmentSet(3493,3494,3495,3496,1793,4295));
      set_list_.Add(new EquipmentSet(3501,3502,3503,3504,2694,4296));
      set_list_.Add(new EquipmentSet(3497,3498,3499,3500,2783,4389));
      set_list_.Add(new EquipmentSet(4035,4036,4037,4038,2831,1598));
      set_list_.Add(new EquipmentSet(4199,4200,4201,4202,3050,1581));
      set_list_.Add(new EquipmentSet(4247,4248,4249,4250,3087,1449));
    }

    void LateUpdate()
    {
      info_text_.text = CpProfiler.ElapseTimeMilli.ToString();
    }

    /// <summary>
    /// Finds the scene FSM on first use and caches it; ?? tests only the plain C# reference, so
    /// once the field is set it is not looked up again.
    /// </summary>
    CpFieldSceneFsm FieldSceneFsm()
    {
      return field_scene_ ?? (field_scene_ = FindObjectOfType<CpFieldSceneFsm>());
    }

    /// <summary>
    /// Caches the object found by its hierarchy path in the same way; the path lookup runs again
    /// only while the cached value is null.
    /// </summary>
    GameObject RootObject()
    {
      return root_object_ ?? (root_object_ = GameObject.Find("Field/Objects/mychara/PlaceData"));
    }

    /// <summary>
    /// Spawns one character per equipment set and writes its equipment ids after Setup(false).
    /// </summary>
    public void OnCreate()
    {
      int counter = 0;
      for (int i = 0; i < set_list_.Count; i++)
      {
        GameObject o = Instantiate(FieldSceneFsm().CharacterBase);

        CpCharacterController fcc = o.GetComponent<CpCharacterController>();
        fcc.Setup(false);
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.HeadEquipmentId = set_list_[i].head_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.ArmorEquipmentId = set_list_[i].armor_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.GauntletEquipmentId = set_list_[i].gauntlet_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.BootsEquipmentId = set_list_[i].boots_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.MainWeaponEquipmentId = set_list_[i].main_weapon_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.ShieldEquipmentId = set_list_[i].sub_weapon_;

        // Even indexes raise counter and go that many units forward of the root, and odd ones go
        // the same distance back: i = 0, 1, 2, 3 give +1, -1, +2, -2 along z.
        if ((i % 2) == 0)
        {
          ++counter;
          o.transform.position = RootObject().transform.position + Vector3.forward * (1.0f * counter);
        }
        else
        {
          o.transform.position = RootObject().transform.position + Vector3.back * (1.0f * counter);
        }
        object_pool_.Add(o.GetComponent<CpCharacterController>());
      }
    }

    /// <summary>
    /// Random.Range(int, int) excludes the upper bound, so each animator gets a State from 0 to 6.
    /// The player's own character and every pooled character draw separately, and then trace
    /// symbols are spawned.
    /// </summary>
    public void OnStateChange()
    {
      FieldSceneFsm().GetPhotonNetworkManager().my_chara_.AI.Animator.SetInteger("State", UnityEngine.Random.Range(0, 7));
      object_pool_.ForEach(data => data.AI.Animator.SetInteger("State", UnityEngine.Random.Range(0, 7)));

      OnCreateTraceSymbol();
    }

    /// <summary>
    /// Spawns and places characters as OnCreate does, limited to the first three equipment sets: 1
    /// forward, 1 back, 2 forward.
    /// </summary>
    public void OnMarch()
    {
      int counter = 0;
      for (int i = 0; i < 3; i++)
      {
        GameObject o = Instantiate(FieldSceneFsm().CharacterBase);

        CpCharacterController fcc = o.GetComponent<CpCharacterController>();
        fcc.Setup(false);
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.HeadEquipmentId = set_list_[i].head_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.ArmorEquipmentId = set_list_[i].armor_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.GauntletEquipmentId = set_list_[i].gauntlet_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.BootsEquipmentId = set_list_[i].boots_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.MainWeaponEquipmentId = set_list_[i].main_weapon_;
        fcc.SharedData.save_data_photon_.EquipmentIdInfo.ShieldEquipmentId = set_list_[i].sub_weapon_;

        if ((i % 2) == 0)
        {
          ++counter;
          o.transform.position = RootObject().transform.position + Vector3.forward * (1.0f * counter);
        }
        else
        {
          o.transform.position = RootObject().transform.position + Vector3.back * (1.0f * counter);
        }
        object_pool_.Add(o.GetComponent<CpCharacterController>());
      }
    }

    /// <summary>
    /// Does nothing while Photon is disconnected or a battle is running. Otherwise it searches for
    /// the enemy symbol nearest the camera target among those whose party holds the first
    /// victory-condition enemy still above zero.
    /// </summary>
    public void OnFastJoin()
    {
      if (PhotonNetwork.networkingPeer.State == ClientState.Disconnected)
      {
        return;
      }

      if (FieldSceneFsm().is_battle_)
      {
        return;
      }

      CpFieldEnemyManager enemy_manager = FieldSceneFsm().FieldManager.FieldEnemyManager;
      CpSymbolModelContainer container = enemy_manager.SymbolModelContainer;

      float dist = 10000f;
      Vector3 target_pos = Vector3.zero;
      int vcorder = -1;
      GameObject target_symbol = null;
      GameObject target_symbol2 = null;
      CpFieldSymbolAI target_ai = null;

      // vcorder becomes the key of the first VictoryConditionsEnemyData entry whose value is above
      // 0, and stays -1 when there is none.
      for (int i = 0; i < FieldSceneFsm().VictoryConditionsEnemyData.Count; i++)
      {
        if (FieldSceneFsm().VictoryConditionsEnemyData.ElementAt(i).Value > 0)
        {
          vcorder = FieldSceneFsm().VictoryConditionsEnemyData.ElementAt(i).Key;
          break;
        }
      }

      //一番カメラに近いエネミーを見つける
      for (int i = 0; i < enemy_manager.EnemySymbolDataList.Count; i++)
      {
        bool con = false;
        GameObject symbol = container.GetModel(i);
        if (symbol == null)
        {
          continue;
        }

        CpFieldEnemyManager.EnemyPartyData party_data = null;
        // A symbol qualifies when some party shares its spawn locator id and lists vcorder in
        // chara_list_; the search stops at the first such party.
        for (int j = 0; j < FieldSceneFsm().FieldManager.FieldEnemyManager.EnemyPartyList.Count; j++)
        {
          party_data = FieldSceneFsm().FieldManager.FieldEnemyManager.EnemyPartyList[j];

          if (enemy_manager.EnemySymbolDataList[i].spawn_id_ == party_data.spawn_locator_id_)
          {
            for (int k = 0; k < party_data.chara_list_.Count; k++)
            {
              if (vcorder == party_data.chara_list_[k])
              {
                con = true;
                break;
              }
            }
          }
          if (con)
          {
            break;
          }
        }

        if (con)
        {
          // A missing camera target ends the whole search at the first qualifying symbol.
          if (FieldSceneFsm().CameraTarget == null || symbol == null)
          {
            return;
          }

          float distance = Vector3.Distance(FieldSceneFsm().CameraTarget.transform.position, symbol.transform.position);
          // target_symbol and dist change only for an active symbol whose alpha is below 1.
          // target_symbol2 and target_pos follow any qualifying symbol closer than the current
          // best.
          if (dist > distance)
          {
            CpFieldSymbolAI script = symbol.GetComponent<CpSymbolData>().AiComponent;
            if (symbol.activeSelf && script.AlphaValueSetUpper.AlphaValue < 1)
            {
              target_symbol = symbol;
              dist = distance;
              target_ai = script;
            }

            target_symbol2 = symbol;
            target_pos = symbol.transform.position;
          }
        }
      }


      if (target_symbol2 == null && target_symbol == null)
      {
        return;
      }
    }

    /// <summary>
    /// Marks the Photon manager as teleporting, disconnects, and points BattleSceneInfo at the
    /// dungeon returned by FindDungeonId. It then pushes the ConnectPhoton scene, whose end
    /// callback starts the Field scene as a non-tutorial run.
    /// </summary>
    public void OnNextQuest()
    {
      CpFieldSceneFsm.SceneStartParameter start_data = new CpFieldSceneFsm.SceneStartParameter();
      start_data.is_tutorial_ = false;
      start_data.tutorial_id_ = -1;

      FieldSceneFsm().GetPhotonNetworkManager().IsTelepo = true;
      PhotonNetwork.Disconnect();

      CpGameMain game_main = FieldSceneFsm().GetGameMain();

      WorldTable.WorldData next_world_data;
      WorldAreaTable.WorldAreaData next_world_area_data;
      WorldDungeonTable.WorldDungeonData next_world_dungeon_data;
      FieldSceneFsm().GetGameMain().MasterData.FindDungeonId(10, true, out next_world_data, out next_world_area_data, out next_world_dungeon_data);

      // _battle_info_ takes the current world, area and dungeon references before game_main's
      // BattleSceneInfo is switched to the next dungeon.
      CpBattleSceneInfo _battle_info_ = new CpBattleSceneInfo(FieldSceneFsm().GetGameMain().MasterData);
      _battle_info_.WorldData = game_main.BattleSceneInfo.WorldData;
      _battle_info_.WorldAreaData = game_main.BattleSceneInfo.WorldAreaData;
      _battle_info_.WorldDungeonData = game_main.BattleSceneInfo.WorldDungeonData;
      
      game_main.BattleSceneInfo.WorldData = next_world_data;
      game_main.BattleSceneInfo.WorldAreaData = next_world_area_data;
      game_main.BattleSceneInfo.WorldDungeonData = next_world_dungeon_data;

      CpConnectPhotonSceneFsm.CpConnectPhotonParamater param = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
      // The connect scene gets the next dungeon's field map asset id as a string, along with the
      // current user name.
      param.MapAssetID = next_world_dungeon_data.FieldMapAssetId.ToString();
      param.UserName = game_main.UserInfo.UserName.Value;
      // The callback ignores flg and starts "Field" with start_data under key 0.
      param.EndCallback = (int flg) =>
      {
        CpGameMain _game_main = FieldSceneFsm().GetGameMain();
        _game_main.StartScene("Field", new Dictionary<int, object>() { { 0, start_data } });
      };

      FieldSceneFsm().GetGameMain().PushScene("ConnectPhoton", param);
    }

    /// <summary>
    /// For each of three fixed entries, creates a gimmick at a random enemy locator, passing the
    /// whole key-value pair to CreateGimmick. Random.Range(1, 8) gives locator ids from 1 to 7.
    /// </summary>
    public void OnCreateTraceSymbol()
    {
      
      Dictionary<int, string> list = new Dictionary<int, string>()
      {
          { 4597652, "Tester A" },
          { 4597515, "Tester B" },
          { 4530788, "Tester C" },
      };

      foreach (var kvp in list)
      {
        int s = UnityEngine.Random.Range(1, 8);
        Transform locator = FieldSceneFsm().FieldManager.FieldEnemyManager.GetLocator(s);
        FieldSceneFsm().FieldGimmickManager.CreateGimmick(
            2,
            0,
            kvp,
            0,
            s,
            locator.position,
            locator.rotation
          );
      }
    }


    /// <summary>
    /// Saves the camera and disables field input before pushing the adventure scene; OnFinish_Adv,
    /// passed as the Action under key 1, undoes both.
    /// </summary>
    public void OnExecADV()
    {
      SaveCameraParam();

      FieldSceneFsm().FieldInputLayer.SetActive(false);

      // Key 0 of the scene parameters holds this dictionary, whose own key 0 is the adventure
      // script path.
      Dictionary<int, object> adv_info = new Dictionary<int, object>()
      {
          { 0, "event01_03/adv" },
      };

      Dictionary<int, object> param = new Dictionary<int, object>()
      {
        { 0, adv_info },
        { 1, new Action(OnFinish_Adv) }
      };

      FieldSceneFsm().GetGameMain().PushScene("AdventureMain", param);
    }

    /// <summary>
    /// Pops the top scene only if it is the adventure scene, so any other scene on top is left in
    /// place.
    /// </summary>
    private void OnFinish_Adv()
    {
      if (FieldSceneFsm().GetGameMain().TopScene is CpAdventureSceneFsm)
      {
          FieldSceneFsm().GetGameMain().PopScene();
      }

      FieldSceneFsm().FieldInputLayer.SetActive(true);
      ReturnCameraParam();

      FieldSceneFsm().GetHeader().Open();
      FieldSceneFsm().GetFooter().Open();
    }
    
    /// <summary>
    /// Hides the UI camera and makes the third-person camera's rigidbody kinematic so physics stops
    /// moving it. It then stores the main camera's pose and culling mask.
    /// </summary>
    private void SaveCameraParam()
    {
      FieldSceneFsm().UICamera.gameObject.SetActive(false);
      FieldSceneFsm().ThirdpersonCamera.rb_.isKinematic = true;

      backup_cam_position = Camera.main.transform.position;
      backup_cam_lposition = Camera.main.transform.localPosition;
      backup_cam_rotation = Camera.main.transform.rotation;

      culling_mask = Camera.main.cullingMask;
    }

    /// <summary>
    /// Restores the stored pose and culling mask and makes the rigidbody non-kinematic again. Clear
    /// flags and projection are not restored from saved values; they are set to Skybox and
    /// perspective.
    /// </summary>
    private void ReturnCameraParam()
    {
      Camera.main.transform.position = backup_cam_position;
      Camera.main.transform.localPosition = backup_cam_lposition;
      Camera.main.transform.rotation = backup_cam_rotation;

      FieldSceneFsm().ThirdpersonCamera.rb_.isKinematic = false;

      Camera.main.clearFlags = CameraClearFlags.Skybox;
      Camera.main.orthographic = false;
      Camera.main.cullingMask = culling_mask;
      FieldSceneFsm().UICamera.gameObject.SetActive(true);
    }
  }
}

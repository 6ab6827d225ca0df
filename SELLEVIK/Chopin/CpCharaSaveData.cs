/*
 * Holds a character's data in memory while the game runs. It covers fractional stat sums, avatar
 * appearance, a per-battle reward tally, and the context of the battle being entered, which looks
 * up dungeon, map, skydome and reward rows in master data. The main save format builds its job
 * status through reactive job IDs: setting MainJobId or SubJobId swaps in a job from JobContainer
 * and recomputes JobStatus. JSON-import helpers fill the sub-objects. A Photon-only subclass
 * collapses the visible gear of each slot into master equipment IDs. A closet container builds
 * numbered slots from a count and then fills them from a list.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UniRx;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクターの素数値を小数対応で管理するクラス
    /// </summary>
    public class CharacterStatusDouble
    {
        /// <summary>
        /// Starts every stat at the CharacterStatus initial constants, so a new instance can be
        /// used as a base total before any Add calls.
        /// </summary>
        public CharacterStatusDouble()
        {
            Hp          = CharacterStatus.kInitialHp;
            Str         = CharacterStatus.kInitialStr;
            Int         = CharacterStatus.kInitialInt;
            Vit         = CharacterStatus.kInitialVit;
            Mnd         = CharacterStatus.kInitialMnd;
            Agi         = CharacterStatus.kInitialAgi;
            Hit         = CharacterStatus.kInitialHit;
            Dodge       = CharacterStatus.kInitialDodge;
            Cri         = CharacterStatus.kInitialCri;
            ResistFire      = CharacterStatus.kInitialResistFire;
            ResistThunder   = CharacterStatus.kInitialResistThunder;
            ResistIce       = CharacterStatus.kInitialResistIce;
            ResistWind      = CharacterStatus.kInitialResistWind;
            ResistLight     = CharacterStatus.kInitialResistLight;
            ResistDark      = CharacterStatus.kInitialResistDark;
        }

        /// <summary>
        /// Widens each integer stat of the given CharacterStatus to double, so that fractional
        /// bonuses can build up without being cut off at each step.
        /// </summary>
        public CharacterStatusDouble(CharacterStatus cs)
        {
            Hp          = cs.Hp;
            Str         = cs.Str;
            Int         = cs.Int;
            Vit         = cs.Vit;
            Mnd         = cs.Mnd;
            Agi         = cs.Agi;
            Hit         = cs.Hit;
            Dodge       = cs.Dodge;
            Cri         = cs.Cri;
            ResistFire          = cs.ResistFire;
            ResistThunder       = cs.ResistThunder;
            ResistIce           = cs.ResistIce;
            ResistWind          = cs.ResistWind;
            ResistLight         = cs.ResistLight;
            ResistDark          = cs.ResistDark;
        }

        public double Hp { get; set; }

        public double Str { get; set; }

        public double Int { get; set; }

        public double Vit { get; set; }

        public double Mnd { get; set; }

        public double Agi { get; set; }

        public double Hit { get; set; }

        public double Dodge { get; set; }

        public double Cri { get; set; }

        public double ResistFire { get; set; }

        public double ResistThunder { get; set; }

        public double ResistIce { get; set; }

        public double ResistWind { get; set; }

        public double ResistLight { get; set; }

        public double ResistDark { get; set; }

        /// <summary>
        /// Plain sum of all fifteen stats, including the six resistances, each with equal weight;
        /// for example Hp 100, Str 10 and every other stat 0 gives 110.
        /// </summary>
        public double TotalPower
        {
            get {
                return Hp + Str + Int + Vit + Mnd + Agi + Hit + Dodge + Cri +
                    ResistFire + ResistThunder + ResistIce + ResistWind + ResistLight + ResistDark;
            }
        }

        /// <summary>
        /// Every member is a double auto-property, so the memberwise copy is a fully separate value
        /// that Add and Subtract can change without touching the source.
        /// </summary>
        public CharacterStatusDouble Clone()
        {
            return (CharacterStatusDouble)MemberwiseClone();
        }

        /// <summary>
        /// Returns a new instance and leaves both operands unchanged, so calls can be chained, as
        /// in a.Add(b).Add(c). For example, Str 10.5 plus Str 2.25 gives 12.75 in the result, while
        /// this and rhs keep their values.
        /// </summary>
        public CharacterStatusDouble Add(CharacterStatusDouble rhs)
        {
            var cs = Clone();
            cs.Agi += rhs.Agi;
            cs.Cri += rhs.Cri;
            cs.Dodge += rhs.Dodge;
            cs.Hit += rhs.Hit;
            cs.Hp += rhs.Hp;
            cs.Int += rhs.Int;
            cs.Mnd += rhs.Mnd;
            cs.Str += rhs.Str;
            cs.Vit += rhs.Vit;
            cs.ResistFire += rhs.ResistFire;
            cs.ResistThunder += rhs.ResistThunder;
            cs.ResistIce += rhs.ResistIce;
            cs.ResistWind += rhs.ResistWind;
            cs.ResistLight += rhs.ResistLight;
            cs.ResistDark += rhs.ResistDark;
            return cs;
        }

        /// <summary>
        /// Mirror of Add: returns this minus rhs, stat by stat, in a new instance. Results can go
        /// negative, for example Vit 3 minus Vit 5 is -2, because nothing here clamps them.
        /// </summary>
        public CharacterStatusDouble Subtract(CharacterStatusDouble rhs)
        {
            var cs = Clone();
            cs.Agi -= rhs.Agi;
            cs.Cri -= rhs.Cri;
            cs.Dodge -= rhs.Dodge;
            cs.Hit -= rhs.Hit;
            cs.Hp -= rhs.Hp;
            cs.Int -= rhs.Int;
            cs.Mnd -= rhs.Mnd;
            cs.Str -= rhs.Str;
            cs.Vit -= rhs.Vit;
            cs.ResistFire -= rhs.ResistFire;
            cs.ResistThunder -= rhs.ResistThunder;
            cs.ResistIce -= rhs.ResistIce;
            cs.ResistWind -= rhs.ResistWind;
            cs.ResistLight -= rhs.ResistLight;
            cs.ResistDark -= rhs.ResistDark;
            return cs;
        }

        /// <summary>
        /// Each cast truncates toward zero rather than rounding, so 12.99 becomes 12 and -1.5
        /// becomes -1. Convert only after the additions are done, or the fractions are lost early.
        /// </summary>
        public CharacterStatus ToInt()
        {
            return new CharacterStatus
            {
                Agi         = (int)Agi,
                Cri         = (int)Cri,
                Dodge       = (int)Dodge,
                Hit         = (int)Hit,
                Hp          = (int)Hp,
                Int         = (int)Int,
                Mnd         = (int)Mnd,
                Str         = (int)Str,
                Vit         = (int)Vit,
                ResistFire          = (int)ResistFire,
                ResistThunder       = (int)ResistThunder,
                ResistIce           = (int)ResistIce,
                ResistWind          = (int)ResistWind,
                ResistLight         = (int)ResistLight,
                ResistDark          = (int)ResistDark,
            };
        }
    };

    /// <summary>
    /// 見た目情報
    /// </summary>
    public class CpAvatarInfo : CpSaveData
    {
        /// 種族
        [CpSerializeField(0, "t")] int		tribe_;

        /// 性別
        [CpSerializeField(1, "g")] int 		gender_;

        /// 髪種類
        [CpSerializeField(2, "h")] int		hair_type_;

        /// 瞳種類
        [CpSerializeField(3, "e")] int		eye_type_;

        /// 肌色
        [CpSerializeField(4, "sp")] int	    surface_palette_;

        /// 髪色
        [CpSerializeField(5, "hp")] int		hair_palette_;

        /// 瞳色
        [CpSerializeField(6, "ep")] int		eye_palette_;

        /// <summary>
        /// 未設定
        /// </summary>
        public const int kNotSetting = -1;

        /// <summary>
        /// Every appearance field starts as kNotSetting (-1), so a fresh instance can be told apart
        /// from one filled by Import or by JSON.
        /// </summary>
        public CpAvatarInfo()
        {
            tribe_ = gender_ = hair_type_ = eye_type_ = surface_palette_ = hair_palette_ = eye_palette_ = kNotSetting;
        }

        public int Tribe
        {
            get { return tribe_; }
            set { tribe_ = value; }
        }

        public int Gender
        {
            get { return gender_; }
            set { gender_ = value; }
        }

        public int HairType
        {
            get { return hair_type_; }
            set { hair_type_ = value; }
        }

        public int EyeType
        {
            get { return eye_type_; }
            set { eye_type_ = value; }
        }

        public int SurfacePalette
        {
            get { return surface_palette_; }
            set { surface_palette_ = value; }
        }

        public int HairPalette
        {
            get { return hair_palette_; }
            set { hair_palette_ = value; }
        }

        public int EyePalette
        {
            get { return eye_palette_; }
            set { eye_palette_ = value; }
        }

        /// <summary>
        /// プロパティをコピー
        /// </summary>
        /// <param name="rhs">right</param>
        public void Import(CpAvatarInfo rhs)
        {
            // Copies all seven appearance values from another avatar into this instance's fields,
            // reading them through the source's public properties.
            tribe_				= rhs.Tribe;
            gender_				= rhs.Gender;
            hair_type_			= rhs.HairType;
            eye_type_			= rhs.EyeType;
            surface_palette_	= rhs.SurfacePalette;
            hair_palette_		= rhs.HairPalette;
            eye_palette_		= rhs.EyePalette;
        }

        /// <summary>
        /// Loads a tribe preset row. The field names differ: TribeId goes to tribe, SexType to
        /// gender and SurfPalette to surface palette.
        /// </summary>
        public void Import(TribePresetTable.TribePresetData rhs)
        {
            tribe_				= rhs.TribeId;
            gender_				= rhs.SexType;
            hair_type_			= rhs.HairType;
            eye_type_			= rhs.EyeType;
            surface_palette_	= rhs.SurfPalette;
            hair_palette_		= rhs.HairPalette;
            eye_palette_		= rhs.EyePalette;
        }

        /// <summary>
        /// Same as Import; it exists only so callers can use either name.
        /// </summary>
        public void Copy(CpAvatarInfo rhs)
        {
            Import(rhs);
        }

        public void Copy(TribePresetTable.TribePresetData rhs)
        {
            Import(rhs);
        }

        /// <summary>
        /// Compares the seven fields in order and returns false at the first mismatch. This is an
        /// overload taking CpAvatarInfo, not an override of object.Equals, so hashing and
        /// object-typed comparisons keep reference semantics.
        /// </summary>
        public bool Equals(CpAvatarInfo rhs)
        {
            if (tribe_	!= rhs.Tribe)				return false;
            if (gender_	!= rhs.Gender)				return false;
            if (hair_type_ != rhs.HairType)			    return false;
            if (eye_type_ != rhs.EyeType)			    return false;
            if (surface_palette_ != rhs.SurfacePalette)	return false;
            if (hair_palette_ != rhs.HairPalette)		return false;
            if (eye_palette_ != rhs.EyePalette)		    return false;
            return true;
        }
    }

    /// <summary>
    /// クエストの報酬情報
    /// </summary>
    public class CpBattleResultInfo
    {
        /// <summary>
        /// Reserves room for kReservedItemListCount (10) item IDs up front. More items still fit,
        /// because List grows past its capacity as needed.
        /// </summary>
        public CpBattleResultInfo()
        {
            list_item_ = new List<Int32>();
            list_item_.Capacity = kReservedItemListCount;
        }

        /// <summary>
        /// ギル
        /// </summary>
        public int Gil { get; set; }

        /// <summary>
        /// ユーザー経験値
        /// </summary>
        public int UserExp { get; set; }

        /// <summary>
        /// ジョブ経験値
        /// </summary>
        public int JobExp { get; set; }

        /// <summary>
        /// アイテムリスト
        /// </summary>
        public List<Int32> ItemList
        {
            get
            {
                return list_item_;
            }
        }

        /// <summary>
        /// Zeroes the counters and clears the existing list instead of replacing it, so a reference
        /// taken earlier from ItemList still sees the emptied list.
        /// </summary>
        public void Reset()
        {
            Gil = 0;
            UserExp = 0;
            JobExp = 0;
            list_item_.Clear();
        }



        /// <summary>
        /// バトルシーン済みのリストには足りないので拡張しながら使う
        /// </summary>
        public const int kReservedItemListCount = 10;

        /// アイテムリスト
        private List<Int32> list_item_;
    }

    /// <summary>
    /// バトルシーン情報
    /// </summary>
    public partial class CpBattleSceneInfo
    {
        /// <summary>
        /// The master data passed here is kept and used by every later lookup (FieldMapData,
        /// MapData, SkydomeData, RewardData). The world, area and dungeon rows start as
        /// default-constructed objects until the caller assigns the selected ones.
        /// </summary>
        public CpBattleSceneInfo(CpMasterData master_data)
        {
            master_data_ = master_data;
            WorldData = new WorldTable.WorldData();
            WorldAreaData = new WorldAreaTable.WorldAreaData();
            WorldDungeonData = new WorldDungeonTable.WorldDungeonData();
            RaidInfo = new RaidInfo();
        }

        /// <summary>
        /// クエスト情報を設定
        /// </summary>
        /// <param name="quest_info_response"></param>
        /// <param name="user_info"></param>
        public void SetQuestInfoResponse(
            GetQuestInfoResponse quest_info_response,
            CpUserInfo user_info
            )
        {
            // Keeps the response and replaces RaidInfo with a new one built from its raidList, so
            // raid state from an earlier quest does not carry over.
            QuestInfoResponse = quest_info_response;
            RaidInfo = new RaidInfo().ImportReflection(quest_info_response.raidList, user_info);
        }

        /// <summary>
        /// GetQuestInfoResponse
        /// </summary>
        public GetQuestInfoResponse QuestInfoResponse { get; private set; }

        /// <summary>
        /// 選択したパーティーのWebAPI登録ユーザーID
        /// </summary>
        public int UserFinderID { get; set; }

        /// <summary>
        /// ユーザーが選択した募集データ
        /// </summary>
        public ContentFinderSceneFsm.UserSelectData SelectData { get; set; }

        /// <summary>
        /// ワールド情報
        /// </summary>
        public WorldTable.WorldData WorldData { get; set; }

        /// <summary>
        /// ワールドエリア情報
        /// </summary>
        public WorldAreaTable.WorldAreaData WorldAreaData { get; set; }

        /// <summary>
        /// ダンジョン情報
        /// </summary>
        public WorldDungeonTable.WorldDungeonData WorldDungeonData { get; set; }

        /// <summary>
        /// オートモードのページ指定
        /// </summary>
        public EnumDefine.QUEST_AUTO_MODE AutoModeFlag { get; set; }

        /// <summary>
        /// バトルセッション
        /// </summary>
        public string BattleSessionId
        {
            get { return battle_session_; }
            set { battle_session_ = value; }
        }


        /// <summary>
        /// 中断からの再開か
        /// </summary>
        public bool IsResume
        {
            get { return is_resume_; }
            set { is_resume_ = value; }
        }

        /// <summary>
        /// イベントか
        /// </summary>
        public bool IsEvent
        {
            get { return is_event_; }
            set { is_event_ = value; }
        }

        /// <summary>
        /// クリア後か
        /// </summary>
        public bool IsClear
        {
            get { return is_clear_; }
            set { is_clear_ = value; }
        }

        /// <summary>
        /// ソロでバトルに参加しているか
        /// </summary>
        public bool IsSoloMode { get; set; }

        /// <summary>
        /// マルチの時にフィールド準備完了しているか
        /// </summary>
        public bool IsFieldJoined
        {
            get { return is_field_joined_; }
            set { is_field_joined_ = value; }
        }

        public List<string> DirtyRoomList
        {
            get { return dirty_room_list_; }
            set { dirty_room_list_ = value; }
        }

        /// <summary>
        /// PhotonView
        /// </summary>
        public PhotonView PhotonView
        {
            get { return photonview_; }
            set { photonview_ = value; }
        }

        /// <summary>
        /// レイド情報達成報酬情報
        /// </summary>
        public RaidInfo RaidInfo { get; set; }

        /// <summary>
        /// クエストのオブジェクトが設定されているか
        /// </summary>
        public bool IsValidQuestData
        {
            // The world check uses >= 0 while the area and dungeon checks use > 0, so world ID 0
            // counts as set but area or dungeon ID 0 does not.
            get {return (WorldData.WorldId >= 0) && 
                        (WorldAreaData.WorldAreaId > 0) &&
                        (WorldDungeonData.WorldDungeonId > 0);}
        }

        /// <summary>
        /// フィールドに使用するMapAssetDataを返す
        /// </summary>
        /// <returns></returns>
        public MapAssetTable.MapAssetData FieldMapData()
        {
            // Finds the dungeon row with the current WorldDungeonId, then searches the map asset
            // table for that row's FieldMapAssetId. It returns at the first match found.
            foreach (var datum in master_data_.WorldDungeonTable.GetAllData)
            {
                if (WorldDungeonData.WorldDungeonId == datum.WorldDungeonId)
                {
                    foreach (var data in master_data_.MapAssetTable.GetAllData)
                    {
                        if (data.MapAssetId == datum.FieldMapAssetId)
                        {
                            return data;
                        }
                    }
                }
            }
            
            // When no dungeon or map row matches, the first map asset row is returned instead, so
            // the map asset table must have at least one entry.
            return master_data_.MapAssetTable.GetAllData[0];
        }

        /// <summary>
        /// フィールドに使用するMapAssetDataを返す
        /// </summary>
        /// <returns></returns>
        public MapAssetTable.MapAssetData MapData()
        {
            // Same two-step search as FieldMapData, but it follows the dungeon row's MapAssetId
            // instead of FieldMapAssetId.
            foreach (var datum in master_data_.WorldDungeonTable.GetAllData)
            {
                if (WorldDungeonData.WorldDungeonId == datum.WorldDungeonId)
                {
                    foreach (var data in master_data_.MapAssetTable.GetAllData)
                    {
                        if (data.MapAssetId == datum.MapAssetId)
                        {
                            return data;
                        }
                    }
                }
            }
            
            // Same fallback to the first map asset row when nothing matches.
            return master_data_.MapAssetTable.GetAllData[0];
        }

        /// <summary>
        /// フィールドに使用するSkydomeDataを返す
        /// </summary>
        /// <returns></returns>
        public SkydomeTable.SkydomeData SkydomeData(int id)
        {
            // Searches the skydome table by AssetId, not by a skydome ID. If nothing matches, it
            // falls back to the first row, so the table must not be empty.
            foreach (var data in master_data_.SkydomeTable.GetAllData)
            {
                if (id == data.AssetId)
                {
                    return data;
                }
            }
            
            return master_data_.SkydomeTable.GetAllData[0];
        }

        /// <summary>
        /// 報酬データ
        /// </summary>
        /// <returns></returns>
        public List<CpRewardData> RewardData(int id = -1)
        {
            // Pass -1 (the default) to use the current dungeon, or pass an explicit dungeon ID.
            // Reward type 2 is chosen when IsClear is set, otherwise type 1. For example, if
            // IsClear is true and the dungeon is 5, only rows with dungeon 5, type 2 and DeleteFlg
            // 0 are returned.
            var resultData = new List<CpRewardData>(16);
            var dungeonId = (id == -1) ? WorldDungeonData.WorldDungeonId : id;
            var type = (IsClear) ? 2 : 1;
            for (int i = 0; i < master_data_.WorldDungeonRewardTable.GetAllData.Count; i++)
            {
                var data = master_data_.WorldDungeonRewardTable.GetAllData[i];
                if ((data.WorldDungeonId == dungeonId) && (data.DeleteFlg == 0) && (data.WorldDungeonRewardType == type))
                {

                    // Each matching row becomes one reward entry with its category, asset and
                    // count, and the element is always RANDOM.
                    resultData.Add(new CpRewardData(
                        data.AssetCategoryId, 
                        data.AssetId, 
                        data.AssetNumber, 
                        EnumDefine.Element.RANDOM
                    ));
                }
            }

            return resultData;
        }

        /// <summary>
        /// レイド情報
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<int, int> RaidData()
        {
            // Looks up raid detail data by the current dungeon ID through the static table
            // accessor, and returns the pair (RaidId, RaidDetailId).
            var data = RaidDetailTablePeer.GetDataByArrivalWorldDungeonId(WorldDungeonData.WorldDungeonId);
            return new KeyValuePair<int, int>(data.RaidId, data.RaidDetailId);
        }

        bool is_resume_;
        bool is_event_;
        bool is_clear_;
        string battle_session_ = string.Empty;
        bool is_field_joined_;
        List<string> dirty_room_list_ = new List<string>();
        CpMasterData master_data_;
        PhotonView photonview_;
    }

    /// <summary>
    /// キャラクター情報(フォーマット)
    /// Note. 規格書P.22参照
    /// </summary>
    public class CpCharaSaveFormat : CpSaveData
    {
        /// <summary>
        /// 装備品無しの値
        /// </summary>
        public const ulong kNotUserEquipmentId = 0;

        /// <summary>
        /// アビリティのロック開放状態のサイズ
        /// </summary>
        public const int kAbilitySlotLimitSize = 6;

        /// <summary>
        /// Fields are created before the subscriptions because a UniRx ReactiveProperty pushes its
        /// current value (0) to a new subscriber at once. So both handlers run inside this
        /// constructor, and they read JobContainer. Avatar fields start at 1 and every equipment
        /// slot at kNotUserEquipmentId.
        /// </summary>
        public CpCharaSaveFormat(string name)
        {
            Name = name;
            MainJobId = new ReactiveProperty<int>(0);
            SubJobId = new ReactiveProperty<int>(0);
            MainJob = new JobInfo();
            SubJob = new JobInfo();
            AvatarInfo = new CpAvatarInfo
            {
                Tribe = 1, Gender = 1, HairType = 1, EyeType = 1, SurfacePalette = 1, HairPalette = 1, EyePalette = 1,
            };
            EquipmentInfo = new CpEquipmentInfo
            {
                HeadId = kNotUserEquipmentId,
                ArmorId = kNotUserEquipmentId,
                GauntletId = kNotUserEquipmentId,
                BootsId = kNotUserEquipmentId,
                MainWeaponId = kNotUserEquipmentId,
                ShieldId = kNotUserEquipmentId,
            };
            EquipmentLooksInfo = new CpEquipmentLooksInfo
            {
                HeadId = kNotUserEquipmentId,
                ArmorId = kNotUserEquipmentId,
                GauntletId = kNotUserEquipmentId,
                BootsId = kNotUserEquipmentId,
                MainWeaponId = kNotUserEquipmentId,
                ShieldId = kNotUserEquipmentId,
                IsInvisibleHead = false,
                IsInvisibleArmor = false,
                IsInvisibleGauntlet = false,
                IsInvisibleBoots = false,
            };
            JobContainer = new CharacterJobContainer();
            AbilityContainer = new CharacterAbilityContainer();
            CurrentFaithSetNo = new ReactiveProperty<int>(0);

            // Runs on subscribe and then on each change of the value. It swaps MainJob to the job
            // held by JobContainer for that ID and rebuilds JobStatus. Setting the same value
            // again does not trigger it, because ReactiveProperty only publishes distinct values.
            MainJobId.Subscribe((job_id) => {
                MainJob = JobContainer.GetJob(job_id);
                CalculationJobParameter();
            });

            // Same pattern for the sub job. Changing either ID alone recalculates the combined
            // main and sub job status.
            SubJobId.Subscribe((job_id) =>  {
                SubJob = JobContainer.GetJob(job_id);
                CalculationJobParameter();
            });
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="rhs"></param>
        public CpCharaSaveFormat(CpCharaSaveFormat rhs) : this(rhs.Name)
        {
            // Runs after this(rhs.Name) has built the default sub-objects, so values are copied
            // into those objects rather than by sharing rhs's references. The sub-weapon and
            // auxiliary lists are written by index, so the new lists must be at least as long as
            // rhs's.
            AvatarInfo.Import(rhs.AvatarInfo);

            var equipment = rhs.EquipmentInfo;
            EquipmentInfo.HeadId = equipment.HeadId;
            EquipmentInfo.ArmorId = equipment.ArmorId;
            EquipmentInfo.GauntletId = equipment.GauntletId;
            EquipmentInfo.BootsId = equipment.BootsId;
            EquipmentInfo.MainWeaponId = equipment.MainWeaponId;
            EquipmentInfo.ShieldId = equipment.ShieldId;
            for (int i = 0; i < equipment.SubWeaponInfoList.Count; ++i)
            {
                EquipmentInfo.SubWeaponInfoList[i] = new SubWeaponEquipmentInfo(equipment.SubWeaponInfoList[i]);
            }
            for (int i = 0; i < equipment.AuxiliaryEquipmentInfoList.Count; ++i)
            {
                EquipmentInfo.AuxiliaryEquipmentInfoList[i] = new AuxiliaryEquipmentInfo(equipment.AuxiliaryEquipmentInfoList[i]);
            }

            var looks = rhs.EquipmentLooksInfo;
            EquipmentLooksInfo.HeadId = looks.HeadId;
            EquipmentLooksInfo.ArmorId = looks.ArmorId;
            EquipmentLooksInfo.GauntletId = looks.GauntletId;
            EquipmentLooksInfo.BootsId = looks.BootsId;
            EquipmentLooksInfo.MainWeaponId = looks.MainWeaponId;
            EquipmentLooksInfo.ShieldId = looks.ShieldId;
            EquipmentLooksInfo.IsInvisibleHead = looks.IsInvisibleHead;
            EquipmentLooksInfo.IsInvisibleArmor = looks.IsInvisibleArmor;
            EquipmentLooksInfo.IsInvisibleGauntlet = looks.IsInvisibleGauntlet;
            EquipmentLooksInfo.IsInvisibleBoots = looks.IsInvisibleBoots;
            EquipmentLooksInfo.IsInvisibleMainWeapon = looks.IsInvisibleMainWeapon;
            EquipmentLooksInfo.IsInvisibleShield = looks.IsInvisibleShield;

            // JobContainer is cloned before the job IDs are set, so the subscription handlers
            // resolve jobs from this copy's container. JobStatus is copied last, which replaces
            // whatever those handlers just computed.
            Status = rhs.Status;
            JobContainer = rhs.JobContainer.Clone();
            AbilityContainer = rhs.AbilityContainer.Clone();
            MainJobId.Value = rhs.MainJobId.Value;
            SubJobId.Value = rhs.SubJobId.Value;
            JobStatus = rhs.JobStatus;
        }

        /// <summary>
        /// アカウント
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// メインジョブID
        /// </summary>
        public ReactiveProperty<int> MainJobId { get; private set; }

        /// <summary>
        /// サブジョブID
        /// </summary>
        public ReactiveProperty<int> SubJobId { get; private set; }

        /// <summary>
        /// メインジョブ
        /// </summary>
        public JobInfo MainJob { get; private set; }

        /// <summary>
        /// サブジョブ
        /// </summary>
        public JobInfo SubJob { get; private set; }

        /// <summary>
        /// 見た目情報
        /// </summary>
        public CpAvatarInfo AvatarInfo { get; private set; }

        /// <summary>
        /// 装備情報
        /// コードで使用するアドレスはこっち
        /// </summary>
        public CpEquipmentInfo EquipmentInfo { get; private set; }

        /// <summary>
        /// 見た目装備情報
        /// コードで使用しないのでサーバーに保存されていればOK
        /// </summary>
        public CpEquipmentLooksInfo EquipmentLooksInfo { get; private set; }

        /// <summary>
        /// アビリティ
        /// </summary>
        public CharacterAbilityContainer AbilityContainer { get; private set; }

        /// <summary>
        /// ジョブコンテナ
        /// </summary>
        public CharacterJobContainer JobContainer { get; private set; }

        /// <summary>
        /// 今の信仰セット
        /// </summary>
        public ReactiveProperty<int> CurrentFaithSetNo { get; set; }

        /// <summary>
        /// 素の素数値
        /// </summary>
        public CharacterStatus Status { get; set; }

        /// <summary>
        /// ジョブ補正素数値
        /// </summary>
        public CharacterStatus JobStatus { get; private set; }

        /// <summary>
        /// クローン生成処理
        /// </summary>
        public CpCharaSaveFormat Clone()
        {
            // A memberwise clone gives a shallow copy. The result shares the reactive properties,
            // containers and info objects with the original, and the subscriptions still update
            // the original, so use the copy constructor when you need a separate copy.
            return (CpCharaSaveFormat)MemberwiseClone();
        }

        /// <summary>
        /// ジョブ情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportCharacterJobInfo(Dictionary<string, object> json_dic)
        {
            // Reads the main job from "mj" and the sub job from "sj", and skips a missing key.
            // Assigning Value fires the subscriptions when the number changes, so MainJob, SubJob
            // and JobStatus are updated as a side effect. Convert.ToInt32 accepts the long or
            // double that the JSON parser produces.
            object _tmp;
            if (json_dic.TryGetValue("mj", out _tmp))
            {
                MainJobId.Value = Convert.ToInt32(_tmp);
            }
            if (json_dic.TryGetValue("sj", out _tmp))
            {
                SubJobId.Value = Convert.ToInt32(_tmp);
            }
        }

        /// <summary>
        /// キャラ情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportCharacterInfo(Dictionary<string, object> json_dic)
        {
            // Fills the avatar through the base class's reflection-based import, not through the
            // Import methods above.
            AvatarInfo.ImportAutoPrimitive(json_dic);
        }

        /// <summary>
        /// キャラ装備情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportCharacterEquipment(Dictionary<string, object> json_dic)
        {
            // The import methods from here on each pass the JSON straight to the matching
            // sub-object; this class itself checks nothing.
            EquipmentInfo.ImportFromJSON(json_dic);
        }

        /// <summary>
        /// ジョブ情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportJobContainer(Dictionary<string, object> json_dic)
        {
            JobContainer.ImportFromJSON(json_dic);
        }

        /// <summary>
        /// キャラアビリティのインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportCharacterAbility(Dictionary<string, object> json_dic)
        {
            AbilityContainer.ImportFromJSON(json_dic);
        }

        /// <summary>
        /// 見た目装備情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportAvatarEquipment(Dictionary<string, object> json_dic)
        {
            EquipmentLooksInfo.ImportFromJSON(json_dic);
        }

        /// <summary>
        /// 装飾アイテム情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportAuxiliaryEquipment(Dictionary<string, object> json_dic)
        {
            // Auxiliary equipment is stored in EquipmentInfo, not in a container of its own.
            EquipmentInfo.ImportAuxiliaryEquipment(json_dic);
        }
        
        /// <summary>
        /// 信仰情報のインポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public void ImportCharacterFaith(Dictionary<string, object> json_dic)
        {
            // Reads only "setno". If the key is missing, the current faith set number is left
            // unchanged.
            object _tmp;
            if (json_dic.TryGetValue("setno", out _tmp))
            {
                CurrentFaithSetNo.Value = Convert.ToInt32(_tmp);
            }
        }
        
        /// <summary>
        /// ジョブで使用する素数値を再計算
        /// </summary>
        public void CalculationJobParameter()
        {
            // With no main job (JobId 0 or less), JobStatus is a freshly built CharacterStatus,
            // and the sub job is ignored even if set.
            var status = new CharacterStatus();
            if (MainJob.JobId > 0)
            {
                status.Hp = 0;
                // Main job values are taken as they are, and the six resistances are not set here.
                status.Hp = MainJob.Hp;
                status.Str = MainJob.Str;
                status.Int = MainJob.Int;
                status.Vit = MainJob.Vit;
                status.Mnd = MainJob.Mnd;
                status.Agi = MainJob.Agi;
                status.Hit = MainJob.Hit;
                status.Dodge = MainJob.Dodge;
                status.Cri = MainJob.Cri;
                // The sub job adds values for the level from GetSubJobLevel, not its own level.
                // For example, main Str 20 plus a sub-job Str of 4 at that level gives a JobStatus
                // Str of 24.
                if (SubJob.JobId > 0)
                {
                    var lv = SubJob.GetSubJobLevel();
                    status.Hp += SubJob.GetHpByLevel(lv);
                    status.Str += SubJob.GetStrByLevel(lv);
                    status.Int += SubJob.GetIntByLevel(lv);
                    status.Vit += SubJob.GetVitByLevel(lv);
                    status.Mnd += SubJob.GetMndByLevel(lv);
                    status.Agi += SubJob.GetAgiByLevel(lv);
                    status.Hit += SubJob.GetHitByLevel(lv);
                    status.Dodge += SubJob.GetDodgeByLevel(lv);
                    status.Cri += SubJob.GetCriByLevel(lv);
                }
            }
            // JobStatus gets a new object here rather than an updated one, so a reference read
            // earlier keeps the old values.
            JobStatus = status;
        }
        
        /// <summary>
        /// 配布アイテムIdを使っているか
        /// </summary>
        /// <returns></returns>
        public bool IsContainsNormalEquipment(ulong user_equipment_id)
        {
            // Checks the real equipment slots; the true argument is passed through to
            // EquipmentInfo as it stands.
            return EquipmentInfo.IsContainsEquipment(user_equipment_id, true);
        }

        /// <summary>
        /// 配布アイテムIdを使っているか
        /// </summary>
        /// <returns></returns>
        public bool IsContainsAvatarEquipment(ulong user_equipment_id)
        {
            return EquipmentLooksInfo.IsContainsEquipment(user_equipment_id);
        }

        /// <summary>
        /// 装飾アイテムIdを使っているか
        /// </summary>
        /// <param name="user_equipment_id"></param>
        /// <returns></returns>
        public bool IsContainsAuxiliaryEquipment(ulong user_equipment_id)
        {
            return EquipmentInfo.IsContainsAuxiliaryEquipment(user_equipment_id);
        }
        
        /// <summary>
        /// 装備中かどうかを判断
        /// </summary>
        /// <param name="user_equipment_id"></param>
        /// <returns></returns>
        public bool IsContainsUserEquipmentId(ulong user_equipment_id)
        {
            // Checks the real gear, then the appearance gear, then the auxiliary slots, and
            // returns true at the first hit. This is the check to use when an item must not be in
            // use anywhere on the character.
            if (IsContainsNormalEquipment(user_equipment_id))
            {
                return true;
            }
            
            if (IsContainsAvatarEquipment(user_equipment_id))
            {
                return true;
            }
        
            if (IsContainsAuxiliaryEquipment(user_equipment_id))
            {
                return true;
            }
            
            return false;
        }
    }

    /// <summary>
    /// キャラクター情報(Photon同期用)
    /// Note. Photonでオブジェクトを渡せないためにこの型を生成
    /// </summary>
    public class CpCharaSaveFormatForPhoton : CpCharaSaveFormat
    {
        /// <summary>
        /// Builds default data and then the Photon-only objects. EquipmentIdInfo, Party and Guild
        /// are not created by the base class, so Initialize must run in both constructors.
        /// </summary>
        public CpCharaSaveFormatForPhoton(string name) : base(name)
        {
            Initialize();
        }

        // Photon同期用にEquipmentを整形したオブジェクトを生成
        public CpCharaSaveFormatForPhoton(CpCharaSaveFormat rhs, CpEquipmentContainer equipment_container) : base(rhs)
        {
            // Runs after the base copy constructor. Each slot resolves to one master equipment ID
            // in this order: 0 if the slot is hidden; otherwise the appearance item; otherwise the
            // real item; otherwise 0. GetEquipment turns a user equipment ID into its master
            // entry.
            Initialize();
            EquipmentIdInfo.HeadEquipmentId = 0;
            // A hidden slot sends 0 even when real gear is equipped, so other players see the slot
            // as empty.
            if (!rhs.EquipmentLooksInfo.IsInvisibleHead)
            {
                if (rhs.EquipmentLooksInfo.HeadId != 0)
                {
                    EquipmentIdInfo.HeadEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.HeadId).EquipmentId;
                }else if (rhs.EquipmentInfo.HeadId != 0)
                {
                    EquipmentIdInfo.HeadEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.HeadId).EquipmentId;
                }
            }

            EquipmentIdInfo.ArmorEquipmentId = 0;
            if (!rhs.EquipmentLooksInfo.IsInvisibleArmor)
            {
                if (rhs.EquipmentLooksInfo.ArmorId != 0)
                {
                    EquipmentIdInfo.ArmorEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.ArmorId).EquipmentId;
                }else if (rhs.EquipmentInfo.ArmorId != 0)
                {
                    EquipmentIdInfo.ArmorEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.ArmorId).EquipmentId;
                }
            }

            EquipmentIdInfo.GauntletEquipmentId = 0;
            if (!rhs.EquipmentLooksInfo.IsInvisibleGauntlet)
            {
                if (rhs.EquipmentLooksInfo.GauntletId != 0)
                {
                    EquipmentIdInfo.GauntletEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.GauntletId).EquipmentId;
                }
                else if (rhs.EquipmentInfo.GauntletId != 0)
                {
                    EquipmentIdInfo.GauntletEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.GauntletId).EquipmentId;
                }
            }
            
            EquipmentIdInfo.BootsEquipmentId = 0;
            if (!rhs.EquipmentLooksInfo.IsInvisibleBoots)
            {
                if (rhs.EquipmentLooksInfo.BootsId != 0)
                {
                    EquipmentIdInfo.BootsEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.BootsId).EquipmentId;
                }else if (rhs.EquipmentInfo.BootsId != 0)
                {
                    EquipmentIdInfo.BootsEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.BootsId).EquipmentId;
                }
            }
            
            // The main weapon follows the same order, using the IsInvisibleMainWeapon flag from
            // the appearance data.
            EquipmentIdInfo.MainWeaponEquipmentId = 0;
            if (!rhs.EquipmentLooksInfo.IsInvisibleMainWeapon)
            {
                if (rhs.EquipmentLooksInfo.MainWeaponId != 0)
                {
                    EquipmentIdInfo.MainWeaponEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.MainWeaponId).EquipmentId;
                }
                else if (rhs.EquipmentInfo.MainWeaponId != 0)
                {
                    EquipmentIdInfo.MainWeaponEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.MainWeaponId).EquipmentId;
                }
            }
            
            // The shield from the appearance data is used as it stands. The real shield is sent
            // only when there is no appearance main weapon, or when that weapon allows a shield
            // (IsEquipableShield). Otherwise the value stays 0.
            EquipmentIdInfo.ShieldEquipmentId = 0;
            if (!rhs.EquipmentLooksInfo.IsInvisibleShield)
            {
                // 見た目
                if (rhs.EquipmentLooksInfo.ShieldId != 0)
                {
                    EquipmentIdInfo.ShieldEquipmentId = equipment_container.GetEquipment(rhs.EquipmentLooksInfo.ShieldId).EquipmentId;
                }
                // 装飾
                else if (rhs.EquipmentInfo.ShieldId != 0)
                {
                    // 武器2種持ちではない場合
                    if (rhs.EquipmentLooksInfo.MainWeaponId == 0 || CpEquipmentBuilder.Instance.IsEquipableShield(rhs.EquipmentLooksInfo.MainWeaponId, false))
                    {
                        EquipmentIdInfo.ShieldEquipmentId = equipment_container.GetEquipment(rhs.EquipmentInfo.ShieldId).EquipmentId;
                    }
                }
            }
        }

        /// <summary>
        /// ギルド
        /// </summary>
        public CpGroupInfo Guild { get; set; }

        /// <summary>
        /// パーティー
        /// </summary>
        public CpGroupInfo Party { get; set; }

        /// <summary>
        /// IDプロパティ
        /// </summary>
        public long UserId
        {
            get { return user_id_; }
            set { user_id_ = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialize()
        {
            // Creates the objects that hold Photon-specific state, none of which the base class
            // copies or creates.
            EquipmentIdInfo = new CpEquipmentIdInfo();
            Party = new CpGroupInfo();
            Guild = new CpGroupInfo();
        }

        public CpEquipmentIdInfo EquipmentIdInfo { get; private set; }

        /// <summary>
        /// 入団しているいないかの判定
        /// </summary>
        public bool JoinedBeginnerGuild()
        {
            // True only when the guild's group ID equals CpDefine.BEGINNER_USER_GROUP.
            return Guild.user_group_id == CpDefine.BEGINNER_USER_GROUP;
        }
        long user_id_;
    }

    /// <summary>
    /// ユーザーが持つ装備登録枠情報
    /// </summary>
    public class CpClosetContainer : CpSaveData
    {
        public CpClosetContainer()
        {
            List = new List<CpClosetInfo>();
        }

        /// <summary>
        /// 情報
        /// </summary>
        public List<CpClosetInfo> List { get; private set; }

        /// <summary>
        /// Json で インポート
        /// </summary>
        /// <param name="json_dic"></param>
        [CpLuaIgnoreBind]
        public override void ImportFromJSON(Dictionary<string, object> json_dic)
        {
            // "max_closet_count" is required, and reading it through the indexer throws if the key
            // is missing. The slots are rebuilt from scratch on every import, so earlier contents
            // are dropped.
            var maxClosetCount = Convert.ToInt32(json_dic["max_closet_count"]);
            List.Clear();
            List.Capacity = maxClosetCount;
            for (int i = 0; i < maxClosetCount; ++i)
            {
                // Set numbers start at 1: a count of 3 creates slots 1, 2 and 3. GetClosetInfo
                // depends on this numbering.
                List.Add(new CpClosetInfo(i + 1));
            }

            object _tmp;
            // The "list" key is optional. Without it the slots stay as freshly created. Only
            // entries that carry "setno" are applied, each to the slot with that number.
            if (json_dic.TryGetValue("list", out _tmp))
            {
                var _struct = (List<object>) _tmp;
                _struct.ForEach((item) =>
                {
                    var data = (Dictionary<string, object>) item;
                    if (data.TryGetValue("setno", out _tmp))
                    {
                        // The set number from JSON must fall within 1 to max_closet_count, because
                        // Find returns null when no slot has that number.
                        var closetInfo = GetClosetInfo(Convert.ToInt32(_tmp));
                        closetInfo.ImportFromJSON(data);
                    }
                });
            }
        }

        /// <summary>
        /// クローゼット情報を取得
        /// </summary>
        /// <param name="set_no"></param>
        /// <returns></returns>
        public CpClosetInfo GetClosetInfo(int set_no)
        {
            // Linear search that returns the first slot with that SetNo, or null if none matches.
            return List.Find((info) => info.SetNo == set_no);
        }

        /// <summary>
        /// 指定の装備がクローゼットで登録されているのか
        /// </summary>
        /// <param name="user_equipment_id"></param>
        /// <returns></returns>
        public bool IsUseInCloset(ulong user_equipment_id)
        {
            if (user_equipment_id < 0)
            {
                return false;
            }
        
            // Returns true as soon as any slot lists the item, so one closet entry is enough to
            // count the equipment as in use.
            foreach (var closetInfo in List)
            {
                if (closetInfo.IsContainsUserEquipmentId(user_equipment_id))
                {
                    return true;
                }
            }
            return false;            
        }
    }
}

/*
 * Merges the command-ability and passive-ability parameter masters into one flat list of
 * AbilityStatusData rows, so callers can read level-based ability parameters from a single table
 * whichever kind of ability they belong to. The two-argument constructor walks every command row
 * first and then every passive row. It wraps each row in an AbilityStatusData through the matching
 * converting constructor and appends it with AddData. Each row records its origin in
 * AssetCategory, and only that origin's field group is copied while the other group keeps its
 * defaults. AllData and GetAllData both hand out the same live list, so any change made through
 * either is seen by every holder of the table.
 */
namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 能力レベル別パラメータテーブル
  /// </summary>
  public class AbilityStatusTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AbilityStatusTable()
    {
      // The list must exist before any constructor body runs, because the two-argument constructor
      // chains here with : this() and then appends into it; an instance built with this
      // constructor alone starts empty and is filled only through AddData.
      AllData = new System.Collections.Generic.List<AbilityStatusData>();
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="command_status_table">コアビリティパラメータ_m</param>
    /// <param name="passive_status_table">パッシブスキルパラメータ_m</param>
    public AbilityStatusTable(AbilityCommandStatusTable command_status_table, AbilityPassiveStatusTable passive_status_table) : this()
    {
      // Command rows are appended first and passive rows after, so the list holds all command rows
      // in source order followed by all passive rows. Nothing merges or removes duplicates, so an
      // id shared by a command row and a passive row gives two entries that differ only in
      // AssetCategory. Both tables must be non-null, because GetAllData is read on them directly
      // and a null table throws NullReferenceException before anything is added.
      command_status_table.GetAllData.ForEach(
        command_status_data =>
        {
          // Each command status row becomes one new AbilityStatusData whose properties are
          // assigned from the row at construction time, so later changes to the row's properties
          // do not show up in this list.
          AddData(new AbilityStatusData(command_status_data));
        });

      // Passive rows are converted the same way, one entry per row; an empty passive table adds
      // nothing and leaves only the command rows.
      passive_status_table.GetAllData.ForEach(
        passive_status_data =>
        {
          // Overload resolution picks the passive constructor here from the row's type, which is
          // what sets PASSIVE_ABILITY and fills the passive field group instead of the command
          // one.
          AddData(new AbilityStatusData(passive_status_data));
        });
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AbilityStatusData> AllData { get; private set; }
    /// <summary>
    /// Returns the very list held in AllData, not a copy, so adding, removing or sorting through it
    /// changes the table for every caller.
    /// </summary>
    public System.Collections.Generic.List<AbilityStatusData> GetAllData { get { return AllData; } }

    /// <summary> データ追加 </summary>
    public void AddData(AbilityStatusData item)
    {
      // Appends as given, with no null check and no test for an existing AbilityStatusId, so
      // callers that need unique ids must enforce that themselves.
      AllData.Add(item);
    }

    /// <summary>
    /// 能力レベル別パラメータテーブルデータ
    /// </summary>
    public class AbilityStatusData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AbilityStatusData()
      {
        // INVALID marks a row not built from either master. Both converting constructors chain
        // here first and then overwrite it, so INVALID survives only on rows made directly with
        // this parameterless constructor.
        AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
        // Description starts as an empty string rather than null. The converting constructors then
        // overwrite it with the master's value as given.
        Description = string.Empty;
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="comannd_status_data">マスターデータ</param>
      public AbilityStatusData(AbilityCommandStatusTable.AbilityCommandStatusData comannd_status_data) : this()
      {
        // 個別
        AbilityStatusId = comannd_status_data.AbilityCommandStatusId;
        // AbilityStatusId above keeps the status row's own key, while AbilityId takes the command
        // ability id stored in that row, so the two fields hold different ids.
        AbilityId = comannd_status_data.AbilityCommandId;
        // COMMAND_ABILITY tells readers which field group holds data. For this category the UseTp
        // through LimitUsageTimes triples are filled, and every passive field, including
        // CalculationMethod and AbilityCommandId, stays at 0.
        AssetCategory = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
        Description = comannd_status_data.Description;

        // 共通
        UseTpMin = comannd_status_data.UseTpMin;
        // Each parameter is copied as a Min, Max and RiseGroup triple exactly as the master holds
        // it. There is no check that Min is at most Max and no clamping, so a reversed or negative
        // range passes through unchanged.
        UseTpMax = comannd_status_data.UseTpMax;
        UseTpRiseGroup = comannd_status_data.UseTpRiseGroup;

        // Cast and recast times are held as double while their rise groups are int; the values are
        // stored as given, with no unit conversion.
        CastTimeMin = comannd_status_data.CastTimeMin;
        CastTimeMax = comannd_status_data.CastTimeMax;
        CastTimeRiseGroup = comannd_status_data.CastTimeRiseGroup;

        RecastTimeMin = comannd_status_data.RecastTimeMin;
        RecastTimeMax = comannd_status_data.RecastTimeMax;
        RecastTimeRiseGroup = comannd_status_data.RecastTimeRiseGroup;

        // DamageLimitbreak is held entirely as int, unlike the rate fields that follow, whose Min
        // and Max are double.
        DamageLimitbreakMin = comannd_status_data.DamageLimitbreakMin;
        DamageLimitbreakMax = comannd_status_data.DamageLimitbreakMax;
        DamageLimitbreakRiseGroup = comannd_status_data.DamageLimitbreakRiseGroup;

        AbilityRateMin = comannd_status_data.AbilityRateMin;
        AbilityRateMax = comannd_status_data.AbilityRateMax;
        AbilityRateRiseGroup = comannd_status_data.AbilityRateRiseGroup;

        ElementRateMin = comannd_status_data.ElementRateMin;
        ElementRateMax = comannd_status_data.ElementRateMax;
        ElementRateRiseGroup = comannd_status_data.ElementRateRiseGroup;

        HateRateMin = comannd_status_data.HateRateMin;
        HateRateMax = comannd_status_data.HateRateMax;
        HateRateRiseGroup = comannd_status_data.HateRateRiseGroup;

        EventProbabilityMin = comannd_status_data.EventProbabilityMin;
        EventProbabilityMax = comannd_status_data.EventProbabilityMax;
        EventProbabilityRiseGroup = comannd_status_data.EventProbabilityRiseGroup;

        // LimitUsageTimes Min and Max are held as float, unlike the double used by the other
        // ranged fields, so whatever the master supplies is stored with float precision.
        LimitUsageTimesMin = comannd_status_data.LimitUsageTimesMin;
        LimitUsageTimesMax = comannd_status_data.LimitUsageTimesMax;
        LimitUsageTimesRiseGroup = comannd_status_data.LimitUsageTimesRiseGroup;
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="passive_status_data">マスターデータ</param>
      public AbilityStatusData(AbilityPassiveStatusTable.AbilityPassiveStatusData passive_status_data) : this()
      {
        // 個別
        AbilityStatusId = passive_status_data.AbilityPassiveStatusId;
        AbilityId = passive_status_data.AbilityPassiveId;
        // PASSIVE_ABILITY marks rows in which only the passive group is filled: CalculationMethod,
        // the Hp through Cmd triples and AbilityCommandId. The command triples from UseTp to
        // LimitUsageTimes keep their default of 0 for these rows.
        AssetCategory = EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY;
        Description = passive_status_data.Description;
        // CalculationMethod is copied unchecked, so values other than the 0 and 1 described on the
        // property are stored unchanged. Command rows leave it at 0, which reads the same as the
        // value described for adding.
        CalculationMethod = passive_status_data.CalculationMethod;

        // 共通
        HpMin = passive_status_data.HpMin;
        HpMax = passive_status_data.HpMax;
        HpRiseGroup = passive_status_data.HpRiseGroup;

        // The TP range is held as int while the other passive stat ranges are double; the rise
        // group is int for every stat.
        TpMin = passive_status_data.TpMin;
        TpMax = passive_status_data.TpMax;
        TpRiseGroup = passive_status_data.TpRiseGroup;

        // The stat triples from Str to Cmd follow the same Min, Max, RiseGroup pattern with no
        // range validation, so any pair in the master is taken as given.
        StrMin = passive_status_data.StrMin;
        StrMax = passive_status_data.StrMax;
        StrRiseGroup = passive_status_data.StrRiseGroup;

        IntMin = passive_status_data.IntMin;
        IntMax = passive_status_data.IntMax;
        IntRiseGroup = passive_status_data.IntRiseGroup;

        VitMin = passive_status_data.VitMin;
        VitMax = passive_status_data.VitMax;
        VitRiseGroup = passive_status_data.VitRiseGroup;

        MndMin = passive_status_data.MndMin;
        MndMax = passive_status_data.MndMax;
        MndRiseGroup = passive_status_data.MndRiseGroup;

        AgiMin = passive_status_data.AgiMin;
        AgiMax = passive_status_data.AgiMax;
        AgiRiseGroup = passive_status_data.AgiRiseGroup;

        HitMin = passive_status_data.HitMin;
        HitMax = passive_status_data.HitMax;
        HitRiseGroup = passive_status_data.HitRiseGroup;

        DodgeMin = passive_status_data.DodgeMin;
        DodgeMax = passive_status_data.DodgeMax;
        DodgeRiseGroup = passive_status_data.DodgeRiseGroup;

        CriMin = passive_status_data.CriMin;
        CriMax = passive_status_data.CriMax;
        CriRiseGroup = passive_status_data.CriRiseGroup;

        CmdMin = passive_status_data.CmdMin;
        CmdMax = passive_status_data.CmdMax;
        CmdRiseGroup = passive_status_data.CmdRiseGroup;

        // AbilityCommandId is copied only from passive rows, so in any row built from a command
        // master it reads 0.
        AbilityCommandId = passive_status_data.AbilityCommandId;
      }

      /// <summary> 能力レベル別パラメータID </summary>
      public int AbilityStatusId { get; internal set; }
      /// <summary> 能力ID </summary>
      public int AbilityId { get; internal set; }
      /// <summary> アセットカテゴリ </summary>
      public EnumDefine.ASSET_CATEGORY AssetCategory { get; private set; }
      /// <summary> 説明 </summary>
      public string Description { get; private set; }
      /// <summary> 必要TP最小値 </summary>
      public int UseTpMin { get; private set; }
      /// <summary> 必要TP最大値 </summary>
      public int UseTpMax { get; private set; }
      /// <summary> UpearUpで加算される必要TP </summary>
      public int UseTpRiseGroup { get; private set; }
      /// <summary> 詠唱時間最小値 </summary>
      public double CastTimeMin { get; private set; }
      /// <summary> 詠唱時間最大値 </summary>
      public double CastTimeMax { get; private set; }
      /// <summary> UpearUpで加算される詠唱時間 </summary>
      public int CastTimeRiseGroup { get; private set; }
      /// <summary> 再詠唱時間最小値 </summary>
      public double RecastTimeMin { get; private set; }
      /// <summary> 再詠唱時間最大値 </summary>
      public double RecastTimeMax { get; private set; }
      /// <summary> UpearUpで加算される再詠唱時間 </summary>
      public int RecastTimeRiseGroup { get; private set; }
      /// <summary> 追加LB最小値 </summary>
      public int DamageLimitbreakMin { get; private set; }
      /// <summary> 追加LB最大値 </summary>
      public int DamageLimitbreakMax { get; private set; }
      /// <summary> UpearUpで加算される追加LB </summary>
      public int DamageLimitbreakRiseGroup { get; private set; }
      /// <summary> 威力最小値 </summary>
      public double AbilityRateMin { get; private set; }
      /// <summary> 威力最大値 </summary>
      public double AbilityRateMax { get; private set; }
      /// <summary> UpearUpで加算される威力 </summary>
      public int AbilityRateRiseGroup { get; private set; }
      /// <summary> 属性威力最小値 </summary>
      public double ElementRateMin { get; private set; }
      /// <summary> 属性威力最大値 </summary>
      public double ElementRateMax { get; private set; }
      /// <summary> UpearUpで加算される属性威力値 </summary>
      public int ElementRateRiseGroup { get; private set; }
      /// <summary> 敵対心最小値 </summary>
      public double HateRateMin { get; private set; }
      /// <summary> 敵対心最大値 </summary>
      public double HateRateMax { get; private set; }
      /// <summary> UpearUpで加算される敵対心 </summary>
      public int HateRateRiseGroup { get; private set; }
      /// <summary> ステータス変化率、確率最小値 </summary>
      public double EventProbabilityMin { get; private set; }
      /// <summary> ステータス変化率、確率最大値 </summary>
      public double EventProbabilityMax { get; private set; }
      /// <summary> UpearUpで加算されるステータス変化率 </summary>
      public int EventProbabilityRiseGroup { get; private set; }
      /// <summary> 使用回数最小値 </summary>
      public float LimitUsageTimesMin { get; private set; }
      /// <summary> 使用回数最大値 </summary>
      public float LimitUsageTimesMax { get; private set; }
      /// <summary> UpearUpで加算される使用回数 </summary>
      public int LimitUsageTimesRiseGroup { get; private set; }

      //
      // 下記パッシブのデータ
      //

      /// <summary> 加算方法(0:加算、1：乗算) </summary>
      public int CalculationMethod { get; private set; }
      /// <summary> HP最小値 </summary>
      public double HpMin { get; private set; }
      /// <summary> HP最大値 </summary>
      public double HpMax { get; private set; }
      /// <summary> UpearUpで加算されるHP </summary>
      public int HpRiseGroup { get; private set; }
      /// <summary> TP最小値 </summary>
      public int TpMin { get; private set; }
      /// <summary> TP最大値 </summary>
      public int TpMax { get; private set; }
      /// <summary> UpearUpで加算されるTP </summary>
      public int TpRiseGroup { get; private set; }
      /// <summary> 筋力最小値 </summary>
      public double StrMin { get; private set; }
      /// <summary> 筋力最大値 </summary>
      public double StrMax { get; private set; }
      /// <summary> UpearUpで加算される筋力 </summary>
      public int StrRiseGroup { get; private set; }
      /// <summary> 知力最小値 </summary>
      public double IntMin { get; private set; }
      /// <summary> 知力最大値 </summary>
      public double IntMax { get; private set; }
      /// <summary> UpearUpで加算される知力 </summary>
      public int IntRiseGroup { get; private set; }
      /// <summary> 体力最小値 </summary>
      public double VitMin { get; private set; }
      /// <summary> 体力最大値 </summary>
      public double VitMax { get; private set; }
      /// <summary> UpearUpで加算される体力 </summary>
      public int VitRiseGroup { get; private set; }
      /// <summary> 精神最小値 </summary>
      public double MndMin { get; private set; }
      /// <summary> 精神最大値 </summary>
      public double MndMax { get; private set; }
      /// <summary> UpearUpで加算される精神 </summary>
      public int MndRiseGroup { get; private set; }
      /// <summary> 敏捷最小値 </summary>
      public double AgiMin { get; private set; }
      /// <summary> 敏捷最大値 </summary>
      public double AgiMax { get; private set; }
      /// <summary> UpearUpで加算される敏捷 </summary>
      public int AgiRiseGroup { get; private set; }
      /// <summary> 命中最小値 </summary>
      public double HitMin { get; private set; }
      /// <summary> 命中最大値 </summary>
      public double HitMax { get; private set; }
      /// <summary> UpearUpで加算される命中 </summary>
      public int HitRiseGroup { get; private set; }
      /// <summary> 回避最小値 </summary>
      public double DodgeMin { get; private set; }
      /// <summary> 回避最大値 </summary>
      public double DodgeMax { get; private set; }
      /// <summary> UpearUpで加算される回避 </summary>
      public int DodgeRiseGroup { get; private set; }
      /// <summary> クリティカル最小値 </summary>
      public double CriMin { get; private set; }
      /// <summary> クリティカル最大値 </summary>
      public double CriMax { get; private set; }
      /// <summary> UpearUpで加算されるクリティカル </summary>
      public int CriRiseGroup { get; private set; }
      /// <summary> 指揮最小値 </summary>
      public double CmdMin { get; private set; }
      /// <summary> 指揮最大値 </summary>
      public double CmdMax { get; private set; }
      /// <summary> UpearUpで加算される指揮 </summary>
      public int CmdRiseGroup { get; private set; }

      /// <summary> パッシブをインストールできるコマンド能力ID </summary>
      public int AbilityCommandId { get; private set; }
        public int Level { get; private set; }
        public int UseTp { get; private set; }
        public int HateRate { get; private set; }
        public int Count { get; private set; }
        public int DeleteFlg { get; private set; }
        public int ResistPoison { get; private set; }
        public int ResistBlind { get; private set; }
        public int ResistSlow { get; private set; }
        public int ResistParalysis { get; private set; }
        public int ResistSilence { get; private set; }
        public int ResistMute { get; private set; }
        public int ResistConfusion { get; private set; }
        public int ResistSleep { get; private set; }
        public int ResistPetrification { get; private set; }
        public int ResistStun { get; private set; }
        public double Hp { get; private set; }
        public double Tp { get; private set; }
        public double Str { get; private set; }
        public double Int { get; private set; }
        public double Vit { get; private set; }
        public double Mnd { get; private set; }
        public double Agi { get; private set; }
        public double Hit { get; private set; }
        public double Dodge { get; private set; }
        public double Cri { get; private set; }
        public double AbilityRate { get; private set; }
        public double ElementRate { get; private set; }
        public double Incidence { get; private set; }
        public double ElementFire { get; private set; }
        public double ElementIce { get; private set; }
        public double ElementWind { get; private set; }
        public double ElementThunder { get; private set; }
        public double ElementLight { get; private set; }
        public double ElementDark { get; private set; }
        public long CreateTime { get; private set; }
        public long UpdateTime { get; private set; }
        public long DeleteTime { get; private set; }
        public string CreateUserId { get; private set; }
        public string UpdateUserId { get; private set; }
        public string DeleteUserId { get; private set; }
    }
  }
}

/*
 * Converts between an ability's experience and its fractional level using a piecewise curve of
 * rise points. It also derives the ability's numeric status and action list for a level, and fills
 * numeric placeholders in description text. Both conversions first sort the rise point list by
 * experience, then find the segment that holds the input and pass that segment's bounds to
 * CpEasingCalculator. The overloads that take a table row, or a rarity and kind, fetch that list
 * through the table peers. Status values and ailment effects scale with level through
 * RisePatternTablePeer.CalculateRiseValue, and FormatDescription writes values from a given status
 * into $KEY|TYPE$ tokens using one of three truncating formats.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// 特技ユーティリティ。
    /// </summary>
    public static class AbilityUtil {
        /// <summary>
        /// 授かり男前値で特技のレートが変更される時の端数。
        /// </summary>
        private static readonly double decimal_digit = System.Math.Pow(10, 5);

        /// <summary>
        /// 経験値（昇順）比較。
        /// </summary>
        /// <param name="x">比較元の上昇ロジックデータ。</param>
        /// <param name="y">比較先の上昇ロジックデータ。</param>
        /// <returns>
        /// x &lt; y なら、負の値を返す。
        /// x = y なら、 0を返す。
        /// x &gt; y なら、正の値を返す。
        /// </returns>
        static System.Comparison<AbilityRiseLevelTable.AbilityRiseLevelData> AbilityRiseLevelDataComparison
            = delegate(AbilityRiseLevelTable.AbilityRiseLevelData x, AbilityRiseLevelTable.AbilityRiseLevelData y)
        {
            // Orders rise points by PointExperience, ascending; List.Sort uses only the sign of
            // the difference, so points with equal experience compare as 0 and their relative
            // order is not fixed.
            return x.PointExperience - y.PointExperience;
        };

        /// <summary>
        /// 経験値から計算に使う最低値を算出する。
        /// </summary>
        /// <param name="rise_data_list">上昇ロジックデータ一覧。</param>
        /// <param name="exp">算出対象の経験値。</param>
        /// <param name="reference_exp">算出対象の経験値以下の上昇ロジックデータの経験値。</param>
        /// <param name="reference_level">算出対象の経験値以下の上昇ロジックデータのレベル。</param>
        /// <returns>計算に使う上昇ロジックデータ。</returns>
        public static AbilityRiseLevelTable.AbilityRiseLevelData GetRangeDataByExp(List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list, double exp, out double reference_exp, out double reference_level) {
            {
                // y = ax + bの形にするために昇順にソート
                rise_data_list.Sort(AbilityRiseLevelDataComparison);
            }

            // The search starts from the initial experience and level, so the first segment runs
            // from that start point to the first rise point in the sorted list.
            reference_exp = AbilityInfo.kInitialExp;
            reference_level = AbilityInfoBase.kInitialLevel;

            AbilityRiseLevelTable.AbilityRiseLevelData range_data
                = new AbilityRiseLevelTable.AbilityRiseLevelData();
            // Walks the points in ascending order and stops at the first one whose PointExperience
            // is at or above exp, provided the previous point is at or below it. Example with
            // points (exp 100, level 10) and (exp 300, level 20) and exp 150: the first point
            // fails because 150 > 100 and becomes the reference, and the second matches, so (300,
            // 20) is returned with reference (100, 10).
            foreach (AbilityRiseLevelTable.AbilityRiseLevelData per_data in rise_data_list) {
                if ((reference_exp <= exp) && (exp <= per_data.PointExperience)) {
                    range_data = per_data;
                    break;
                }

                // Each point that does not bound exp becomes the lower end of the next segment, so
                // on return the out values hold the point just below the matched one.
                reference_exp = per_data.PointExperience;
                reference_level = per_data.PointLevel;
            }

            // If no point bounds exp, for example when exp is above every point or the list is
            // empty, the freshly constructed data is returned and the out values hold the last
            // point or the initial values.
            return range_data;
        }

        /// <summary>
        /// レベルから計算に使う最低値を算出する。
        /// </summary>
        /// <param name="rise_data_list">上昇ロジックデータ一覧。</param>
        /// <param name="level">算出対象のレベル。</param>
        /// <param name="reference_exp">算出対象のレベル以下の上昇ロジックデータの経験値。</param>
        /// <param name="reference_level">算出対象のレベル以下の上昇ロジックデータのレベル。</param>
        /// <returns>計算に使う上昇ロジックデータ。</returns>
        public static AbilityRiseLevelTable.AbilityRiseLevelData GetRangeDataByLevel(List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list, double level, out double reference_exp, out double reference_level) {
            {
                // y = ax + bの形にするために昇順にソート
                rise_data_list.Sort(AbilityRiseLevelDataComparison);
            }

            // Same search as GetRangeDataByExp but keyed on level; the list is still sorted by
            // experience, so the match relies on PointLevel rising in the same order as
            // PointExperience.
            reference_exp = AbilityInfo.kInitialExp;
            reference_level = AbilityInfoBase.kInitialLevel;

            AbilityRiseLevelTable.AbilityRiseLevelData range_data
                = new AbilityRiseLevelTable.AbilityRiseLevelData();
            foreach (AbilityRiseLevelTable.AbilityRiseLevelData per_data in rise_data_list) {
                // Matches the first point whose PointLevel is at or above level while the previous
                // point's level is at or below it; with points (100, 10) and (300, 20), level 12.5
                // returns (300, 20) with reference (100, 10).
                if ((reference_level <= level) && (level <= per_data.PointLevel)) {
                    range_data = per_data;
                    break;
                }

                reference_exp = per_data.PointExperience;
                reference_level = per_data.PointLevel;
            }

            // When no point bounds the level, the freshly constructed data comes back, and the out
            // values hold the last point visited or the initial values.
            return range_data;
        }

        /// <summary>
        /// レベルを算出する。
        /// </summary>
        /// <param name="rise_data_list">上昇ロジックデータ一覧。</param>
        /// <param name="exp">経験値。</param>
        /// <param name="max_level">最大のレベル。</param>
        /// <returns>レベル。</returns>
        public static double CalculateLevel(List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list, double exp, double max_level) {
            // Zero or negative experience returns level 0 at once, without touching or sorting the
            // list.
            if (exp <= 0.0) {
                return 0.0;
            }

            double level
                = 0.0;

            double reference_exp
                = 0.0;
            double reference_level
                = 0.0;
            AbilityRiseLevelTable.AbilityRiseLevelData range_data
                = GetRangeDataByExp(rise_data_list, exp, out reference_exp, out reference_level);
            // The easing curve receives the progress into the segment, the segment's experience
            // width, and the segment's start and end levels. With reference (100, 10), point (300,
            // 20) and exp 150 it gets 50, 200, 10 and 20; the point's EasingType picks the curve
            // shape.
            level = CpEasingCalculator.Calculate(
                (CpEasingCalculator.EasingType)range_data.EasingType,
                exp - reference_exp,
                range_data.PointExperience - reference_exp,
                reference_level,
                range_data.PointLevel);
            // Caps the result at max_level, so experience past the top returns max_level; for
            // example, a computed 15.3 with max_level 15 returns 15.
            return ((max_level > level) ? level : max_level);
        }

        /// <summary>
        /// レベルを算出する。
        /// </summary>
        /// <param name="ability_level_data">特技レベルデータ。</param>
        /// <param name="exp">経験値。</param>
        /// <returns>レベル。</returns>
        public static double CalculateLevel(AbilityLevelTable.AbilityLevelData ability_level_data, double exp) {
            // Resolves the rise point list from the row's LevelGroup and uses the row's MaxLevel
            // as the cap.
            return CalculateLevel(
                AbilityRiseLevelTablePeer.GetListByLevelGroup(ability_level_data.LevelGroup),
                exp, ability_level_data.MaxLevel);
        }

        /// <summary>
        /// レベルを算出する。
        /// </summary>
        /// <param name="rise_data_list">上昇ロジックデータ一覧。</param>
        /// <param name="exp">経験値。</param>
        /// <param name="max_level">最大のレベル。</param>
        /// <param name="levelup_exp">次のレベルまでの経験値。</param>
        /// <param name="exp_on_level"> 現在のレベルになってからの累積経験値。</param>
        /// <param name="levelup_exp_on_level"> 現在のレベルから次のレベルに上がるのに必要な経験値。</param>
        /// <returns>レベル。</returns>
        public static double CalculateLevel(List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list, double exp, int max_level, out double levelup_exp, out double exp_on_level, out double levelup_exp_on_level) {

            // All out values start at 0 and stay 0 when the level has reached the cap.
            double level = 0.0;
            levelup_exp = 0;
            exp_on_level = 0;
            levelup_exp_on_level = 0;

            // The int max_level widens to double for the capped overload.
            level = CalculateLevel(rise_data_list, exp, max_level);

            //最大レベル以上であればここで処理終了
            if (level >= max_level) {
                return level;
            }

            //整数部を抽出して次のレベルまでに必要な経験値を取り出す
            levelup_exp = CalculateExperience(rise_data_list, System.Math.Floor(level) + 1);

            //現レベルになってからの累積経験値を取り出す
            double min_exp = CalculateExperience(rise_data_list, System.Math.Floor(level));
            // Level thresholds use the integer part of the level. For level 12.4, the experience
            // at level 13 is the next threshold and the experience at level 12 is subtracted here,
            // so exp_on_level is the amount gained since reaching 12. Below level 1 the lower
            // threshold is 0, because CalculateExperience returns 0 for level 0.
            exp_on_level = exp - min_exp;

            //現レベルから次レベルに上がるまでの必要経験値
            levelup_exp_on_level = levelup_exp - min_exp;

            // Returns the fractional level, not its floor.
            return level;
        }

        /// <summary>
        /// レベルを算出する。
        /// </summary>
        /// <param name="ability_level_data">特技レベルデータ。</param>
        /// <param name="exp">経験値。</param>
        /// <param name="levelup_exp">次のレベルまでの経験値。</param>
        /// <param name="exp_on_level"> 現在のレベルになってからの累積経験値。</param>
        /// <param name="levelup_exp_on_level"> 現在のレベルから次のレベルに上がるのに必要な経験値。</param>
        /// <returns>レベル。</returns>
        public static double CalculateLevel(AbilityLevelTable.AbilityLevelData ability_level_data, int exp, out double levelup_exp, out double exp_on_level, out double levelup_exp_on_level) {
            // The int experience widens to double; the row supplies both the rise point list and
            // the level cap.
            return CalculateLevel(
                AbilityRiseLevelTablePeer.GetListByLevelGroup(ability_level_data.LevelGroup),
                exp, ability_level_data.MaxLevel, out levelup_exp, out exp_on_level, out levelup_exp_on_level);
        }

        /// <summary>
        /// レベルを算出する。
        /// </summary>
        /// <param name="rarity_id">レアリティID。</param>
        /// <param name="ability_kind">特技種別。</param>
        /// <param name="exp">経験値。</param>
        /// <param name="levelup_exp">次のレベルまでの経験値。</param>
        /// <param name="exp_on_level"> 現在のレベルになってからの累積経験値。</param>
        /// <param name="levelup_exp_on_level"> 現在のレベルから次のレベルに上がるのに必要な経験値。</param>
        /// <returns>レベル。</returns>
        public static double CalculateLevel(int rarity_id, int ability_kind, double exp, out double levelup_exp, out double exp_on_level, out double levelup_exp_on_level) {
            // Finds the level row by rarity and ability kind, and that row's LevelGroup then
            // selects the rise point list.
            AbilityLevelTable.AbilityLevelData ability_level_data
                = AbilityLevelTablePeer.GetAbilityLevelData(rarity_id, ability_kind);
            List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list
                = AbilityRiseLevelTablePeer.GetListByLevelGroup(ability_level_data.LevelGroup);
            return CalculateLevel(rise_data_list, exp, ability_level_data.MaxLevel, out levelup_exp, out exp_on_level, out levelup_exp_on_level);
        }

        /// <summary>
        /// 経験値を算出する。
        /// </summary>
        /// <param name="rise_data_list">上昇ロジックデータ一覧。</param>
        /// <param name="level">レベル。</param>
        /// <returns>経験値。</returns>
        public static double CalculateExperience(List<AbilityRiseLevelTable.AbilityRiseLevelData> rise_data_list, double level) {
            // Zero or negative level returns 0 experience before any list lookup; the lower
            // threshold for levels below 1 depends on this.
            if (level <= 0.0) {
                return 0.0;
            }

            double reference_exp
                = 0.0;
            double reference_level
                = 0.0;
            AbilityRiseLevelTable.AbilityRiseLevelData range_data
                = GetRangeDataByLevel(rise_data_list, level, out reference_exp, out reference_level);
            // Unlike CalculateLevel, this passes the absolute level to InverseCalculate along with
            // the segment's experience width and level bounds, and adds the result to the
            // segment's starting experience.
            double exp = reference_exp + CpEasingCalculator.InverseCalculate(
                (CpEasingCalculator.EasingType)range_data.EasingType,
                level,
                range_data.PointExperience - reference_exp,
                reference_level,
                range_data.PointLevel);

            // Floors at 5 decimal places (decimal_digit is 10^5), so 123.4567891 becomes
            // 123.45678.
            exp = System.Math.Floor(exp * decimal_digit) / decimal_digit;
            return exp;
        }

        /// <summary>
        /// 経験値を算出する。
        /// </summary>
        /// <param name="ability_level_data">特技レベルデータ。</param>
        /// <param name="level">レベル。</param>
        /// <returns>経験値。</returns>
        public static double CalculateExperience(AbilityLevelTable.AbilityLevelData ability_level_data, double level) {
            // Looks up the rise point list by the row's LevelGroup; no MaxLevel cap applies in
            // this direction.
            return CalculateExperience(
                AbilityRiseLevelTablePeer.GetListByLevelGroup(ability_level_data.LevelGroup),
                level);
        }

        /// <summary>
        /// レベルから特技ステータスを算出する。
        /// </summary>
        /// <param name="ability_status_data">特技ステータスデータ。</param>
        /// <param name="level">レベル。</param>
        /// <returns>特技情報数値データ。</returns>
        public static AbilityInfoBase.AbilityStatus CalculateAbilityStatus(AbilityStatusTable.AbilityStatusData ability_status_data, int level) {
            // Every status field is computed the same way: CalculateRiseValue takes the level, the
            // field's rise group, and that field's min and max from the status row.
            return new AbilityInfoBase.AbilityStatus() {
                UseTp = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.UseTpRiseGroup,
                    ability_status_data.UseTpMin,
                    ability_status_data.UseTpMax),
                CastTime = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.CastTimeRiseGroup,
                    ability_status_data.CastTimeMin,
                    ability_status_data.CastTimeMax),
                RecastTime = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.RecastTimeRiseGroup,
                    ability_status_data.RecastTimeMin,
                    ability_status_data.RecastTimeMax),
                DamageLimitbreak = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.DamageLimitbreakRiseGroup,
                    ability_status_data.DamageLimitbreakMin,
                    ability_status_data.DamageLimitbreakMax),
                AbilityRate = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.AbilityRateRiseGroup,
                    ability_status_data.AbilityRateMin,
                    ability_status_data.AbilityRateMax),
                ElementRate = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.ElementRateRiseGroup,
                    ability_status_data.ElementRateMin,
                    ability_status_data.ElementRateMax),
                HateRate = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.HateRateRiseGroup,
                    ability_status_data.HateRateMin,
                    ability_status_data.HateRateMax),
                LimitUsageTimes = RisePatternTablePeer.CalculateRiseValue(
                        level,
                        ability_status_data.LimitUsageTimesRiseGroup,
                        ability_status_data.LimitUsageTimesMin,
                        ability_status_data.LimitUsageTimesMax),
                Hp = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.HpRiseGroup,
                    ability_status_data.HpMin,
                    ability_status_data.HpMax),
                Tp = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.TpRiseGroup,
                    ability_status_data.TpMin,
                    ability_status_data.TpMax),
                Str = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.StrRiseGroup,
                    ability_status_data.StrMin,
                    ability_status_data.StrMax),
                Int = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.IntRiseGroup,
                    ability_status_data.IntMin,
                    ability_status_data.IntMax),
                Vit = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.VitRiseGroup,
                    ability_status_data.VitMin,
                    ability_status_data.VitMax),
                Mnd = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.MndRiseGroup,
                    ability_status_data.MndMin,
                    ability_status_data.MndMax),
                Agi = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.AgiRiseGroup,
                    ability_status_data.AgiMin,
                    ability_status_data.AgiMax),
                Hit = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.HitRiseGroup,
                    ability_status_data.HitMin,
                    ability_status_data.HitMax),
                Dodge = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.DodgeRiseGroup,
                    ability_status_data.DodgeMin,
                    ability_status_data.DodgeMax),
                Cri = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.CriRiseGroup,
                    ability_status_data.CriMin,
                    ability_status_data.CriMax),
                Cmd = RisePatternTablePeer.CalculateRiseValue(
                    level,
                    ability_status_data.CmdRiseGroup,
                    ability_status_data.CmdMin,
                    ability_status_data.CmdMax)
            };
        }

        /// <summary>
        /// 特技行動情報リストを算出する。
        /// </summary>
        /// <param name="action_group">行動グループ。</param>
        /// <param name="target_type">対象タイプ。</param>
        /// <param name="level">特技のレベル。</param>
        /// <returns>特技行動情報リスト。</returns>
        public static List<AbilityInfoBase.AbilityAction> CalculateAbilityActionList(int action_group, int target_type, int level) {
            // One AbilityAction is produced per entry of the action group, in the order the group
            // list returns them.
            List<AbilityInfoBase.AbilityAction> action_info_list
                = new List<AbilityInfoBase.AbilityAction>();

            List<AbilityActionGroupTable.AbilityActionGroupData> action_group_data_list
                = AbilityActionGroupTablePeer.GetListByAbilityGroup(action_group);
            for (int i = 0, data_count = action_group_data_list.Count; i < data_count; i ++) {
                // Each group entry names an action row by AbilityActionId, and that row supplies
                // the type, target kind and ailment id.
                AbilityActionTable.AbilityActionData action_data
                    = AbilityActionTablePeer.GetByPrimaryKey(action_group_data_list[i].AbilityActionId);

                AbilityInfoBase.AbilityAction action_info = new AbilityInfoBase.AbilityAction();

                action_info.ActionType = action_data.ActionType;
                action_info.ActionTarget = action_data.ActionTarget;
                action_info.StatusAilmentId = action_data.StatusAilmentId;

                // The target name depends on the action's target kind. REF_ABILITY_TARGET takes
                // the name from the ability's own target_type row, the other three kinds use fixed
                // text entries, and any other kind leaves TargetTypeName at its default.
                switch((EnumDefine.ABILITY_ACTION_TARGET)action_info.ActionTarget) {
                    case EnumDefine.ABILITY_ACTION_TARGET.REF_ABILITY_TARGET:
                        action_info.TargetTypeName
                            = AbilityTargetTypeTablePeer.GetByPrimaryKey(target_type).Name;
                        break;
                    case EnumDefine.ABILITY_ACTION_TARGET.PLAYER:
                        action_info.TargetTypeName
                            = TextTablePeer.GetText(TextTablePeer.KEY.GAME_40006);
                        break;
                    case EnumDefine.ABILITY_ACTION_TARGET.PLAYER_ALL:
                        action_info.TargetTypeName
                            = TextTablePeer.GetText(TextTablePeer.KEY.GAME_40007);
                        break;
                    case EnumDefine.ABILITY_ACTION_TARGET.ENEMY_ALL:
                        action_info.TargetTypeName
                            = TextTablePeer.GetText(TextTablePeer.KEY.GAME_40008);
                        break;
                }

                // Ailment details are filled in only for a positive StatusAilmentId; zero or
                // negative ids leave those fields at their defaults.
                if (action_info.StatusAilmentId > 0) {
                    StatusAilmentTable.StatusAilmentData status_ailment_data
                        = CpAilmentTableAccessor.GetStatusAilmentData(action_info.StatusAilmentId);
                    action_info.StatusAilmentGroupId = status_ailment_data.StatusAilmentGroupId;
                    action_info.Name = status_ailment_data.Name;
                    action_info.Description = status_ailment_data.Description;
                    // Effect value and duration scale with the ability's level through their rise
                    // groups, just like the ability status fields.
                    action_info.EffectValue = RisePatternTablePeer.CalculateRiseValue(
                        level,
                        status_ailment_data.ValueRiseGroup,
                        status_ailment_data.ValueMin,
                        status_ailment_data.ValueMax);
                    action_info.EffectTime = RisePatternTablePeer.CalculateRiseValue(
                        level,
                        status_ailment_data.TimeRiseGroup,
                        status_ailment_data.TimeMin,
                        status_ailment_data.TimeMax);
                    action_info.OverlapCalculate = status_ailment_data.OverlapCalculate;
                    // The ailment's group row supplies the type, icon and calculation settings
                    // shared across the group.
                    StatusAilmentGroupTable.StatusAilmentGroupData status_ailment_group_data
                        = CpAilmentTableAccessor.GetStatusAilmentGroupData(action_info.StatusAilmentGroupId);
                    action_info.StatusAilmentType = (EnumDefine.ABILITY_STATUS_AILMENT_TYPE)status_ailment_group_data.Type;
                    // An IconShow of 1 shows the icon; any other value hides it.
                    action_info.IsIconShow = (status_ailment_group_data.IconShow == 1) ? true : false;
                    action_info.IconPath = status_ailment_group_data.IconPath;
                    action_info.BaseCalculate = status_ailment_group_data.BaseCalculate;
                    action_info.ValueDisplay = status_ailment_group_data.ValueDisplay;
                }

                action_info_list.Add(action_info);
            }

            return action_info_list;
        }

        /// <summary>
        /// 経験値を最大まで注入した特技情報を作成する。
        /// </summary>
        /// <param name="ability_id">特技ID。</param>
        /// <param name="asset_category">アセット区分。</param>
        /// <returns>特技情報。</returns>
        public static AbilityInfo CreateLevelMaxAbilityInfo(int ability_id, EnumDefine.ASSET_CATEGORY asset_category) {
            // The info is created at the initial experience so that its level data and MaxLevel
            // are available, then its Exp is replaced with the experience for MaxLevel; the int
            // cast drops any fraction left by CalculateExperience.
            AbilityInfo ability_info
                = new AbilityInfo(ability_id, asset_category, AbilityInfo.kInitialExp);
            ability_info.Exp = (int)CalculateExperience(ability_info.AbilityLevelData, ability_info.MaxLevel);
            return ability_info;
        }

        /// <summary>
        /// 経験値を指定したレベルまで注入した特技情報を作成する。
        /// </summary>
        /// <param name="ability_id">特技ID。</param>
        /// <param name="asset_category">アセット区分。</param>
        /// <param name="level">注入するレベル。</param>
        /// <returns>特技情報。</returns>
        public static AbilityInfo CreateLevelAbilityInfo(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, int level) {
            AbilityInfo ability_info
                = new AbilityInfo(ability_id, asset_category, AbilityInfo.kInitialExp);

            // A requested level at or below the starting level returns the info unchanged, still
            // at the initial experience.
            if (level <= ability_info.Level) {
                return ability_info;
            }

            // Levels up to MaxLevel get their computed experience, and higher requests are clamped
            // to MaxLevelExp; the long cast drops any fraction.
            ability_info.Exp = (long)((level <= ability_info.MaxLevel) ?
                CalculateExperience(ability_info.AbilityLevelData, level) : ability_info.MaxLevelExp);
            return ability_info;
        }

        /// <summary>
        /// [$文字列$]を特技ステータスの数値で置き換える。
        /// </summary>
        /// <param name="description">説明文。</param>
        /// <param name="status">特技ステータス。</param>
        /// <returns>説明文。</returns>
        public static string FormatDescription(string description, AbilityInfoBase.AbilityStatus status) {
            // Tokens are $-delimited runs of word characters and '|', such as $STR|TYPE2$; a lone
            // $, or a pair enclosing spaces, stays as plain text.
            System.Text.RegularExpressions.MatchCollection matches
                = System.Text.RegularExpressions.Regex.Matches(description, @"\$[\w\|]+\$");

            foreach (object match in matches) {
                // Replace swaps every occurrence of the token at once, so a repeated token is
                // already gone by the time its later matches come up, and those passes change
                // nothing.
                string key_string = match.ToString();
                // The dollar signs are stripped before lookup; for example, $STR|TYPE2$ with Str
                // 12.7 becomes 12.
                description = description.Replace(
                    key_string,
                    GetStatusValueString(
                        key_string.Substring(1, key_string.Length - 2),
                        status));
            }

            return description;
        }

        /// <summary>
        /// 特技ステータスの数値を表示用の文字列にして返す。
        /// </summary>
        /// <param name="key">数値を判定するキー。</param>
        /// <param name="status">特技ステータス。</param>
        /// <returns>キーで判定してステータスから取得した数値の表示用の値。</returns>
        private static string GetStatusValueString(string key, AbilityInfoBase.AbilityStatus status) {
           
            string result_str = string.Empty;
            double base_status = 0;
            
            string type = string.Empty; 

            string key_status = string.Empty;


            // The part before the first '|' names the status and the part after it picks the
            // format; any further parts are ignored, and a key without '|' keeps the default
            // format.
            string[] key_arr = key.Split('|');

            if (key_arr.Length >= 2) {
                key_status = key_arr[0];
                type = key_arr[1];
            } else {
                key_status = key;  
            }

            // Only these names map to a status field; any other name leaves base_status at 0, so
            // the token is replaced by 0.
            switch(key_status) {
                case "HP":
                    base_status = status.Hp;
                    break;
                case "TP":
                    base_status = status.Tp;
                    break;
                case "STR":
                    base_status = status.Str;
                    break;
                case "INT":
                    base_status = status.Int;
                    break;
                case "VIT":
                    base_status = status.Vit;
                    break;
                case "MND":
                    base_status = status.Mnd;
                    break;
                case "AGI":
                    base_status = status.Agi;
                    break;
                case "HIT":
                    base_status = status.Hit;
                    break;
                case "DODGE":
                    base_status = status.Dodge;
                    break;
                case "CRI":
                    base_status = status.Cri;
                    break;
                case "CMD":
                    base_status = status.Cmd;
                    break;
                case "LIMIT":
                    base_status = status.DamageLimitbreak;
                    break;
                case "USE_LIMIT":
                    base_status = status.LimitUsageTimes;
                    break;
            }

            // TYPE1 and any unknown or missing type give three truncated decimals, TYPE2 gives the
            // whole part, and TYPE3 gives a percentage with one truncated decimal.
            switch (type) {
                case "TYPE1" :
                    result_str = RoundThree(base_status);
                    break;
                case "TYPE2" :
                    result_str = RoundDown(base_status);
                    break;
                case "TYPE3" :
                    result_str = RoundDownToProportion(base_status);
                    break;
                default :
                    result_str = RoundThree(base_status);
                    break;
            }

            return result_str;

        }

        /// <summary>
        /// 小数点以下を切り捨てた文字列にして返す。
        /// </summary>
        /// <param name="value">対象の値。</param>
        /// <returns>小数点以下を切り捨てた文字列。</returns>
        public static string RoundThree(double value) {
            // Truncates toward zero at 3 decimals: 1.23456 gives 1.234 and -1.23456 gives -1.234.
            return ToRoundDown(value, 3).ToString();
        }

        /// <summary>
        /// 小数点以下を切り捨てた文字列にして返す。
        /// </summary>
        /// <param name="value">対象の値。</param>
        /// <returns>小数点以下を切り捨てた文字列。</returns>
        public static string RoundDown(double value) {
            // The int cast truncates toward zero, so 12.7 gives 12 and -12.7 gives -12.
            return ((int)value).ToString();
        }

        /// <summary>
        /// 百分率にして小数点以下を切り捨てた文字列にして返す。
        /// </summary>
        /// <param name="value">対象の値。</param>
        /// <returns>小数点以下を切り捨てた文字列。</returns>
        public static string RoundDownToProportion(double value) {
            // Scales to percent before truncating to one decimal: 0.12345 becomes 12.345 and then
            // 12.3.
            return ToRoundDown(value * 100f, 1).ToString();
        }

        /// <summary>
        /// 小数点以下を切り捨てた値にして返す。
        /// </summary>
        /// <param name="value">対象の値。</param>
        /// <param name="digits">有効桁数。</param>
        /// <returns>少数を切り捨てた値。</returns>
        public static double ToRoundDown(double value, int digits) {
            // multi is 10 raised to digits, for example 1000 for 3 digits.
            double multi = System.Math.Pow(10, digits);

            // Positive values are floored and all others are ceiled, which truncates toward zero
            // either way: 2.71828 with 3 digits gives floor(2718.28) / 1000 = 2.718.
            return value > 0
                ? System.Math.Floor(value * multi) / multi
                : System.Math.Ceiling(value * multi) / multi;
        }
    }
}

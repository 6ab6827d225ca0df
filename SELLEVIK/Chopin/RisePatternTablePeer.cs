/*
 * Reads parameter-growth patterns from the master data and turns them into a level-dependent value
 * between a minimum and a maximum. Rows sharing a RiseGroup form a piecewise curve: each row's
 * PointLevel ends a segment and its ParamRate is the fraction of the min-to-max range reached
 * there. CalculateRiseValue sorts a group's rows, finds the segment holding the level, and passes
 * that segment's start and end to CpEasingCalculator with the row's EasingType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 防衛軍パターンマスターTablePeer.
    /// </summary>
    public static class RisePatternTablePeer
    {
        /// <summary>
        /// Mater取得.
        /// </summary>
        public static RisePatternTable GetTable()
        {
            return MasterDataPeer.GetMasterData().RisePatternTable;
        }

        /// <summary>
        /// 防衛軍パターンマスター取得.
        /// </summary>
        /// <param name="id">防衛軍パターンID.</param>
        public static RisePatternTable.RisePatternData GetByPrimaryKey(int id)
        {
            // Never returns null: an id with no match yields a newly constructed RisePatternData
            // instead.
            return GetTable().GetAllData.Find(data => data.RisePatternId == id) ?? new RisePatternTable.RisePatternData();
        }

        /// <summary>
        /// 防衛軍パターンマスター取得.
        /// </summary>
        /// <param name="rise_group">パラメータ上昇グループ.</param>
        public static List<RisePatternTable.RisePatternData> GetListByRiseGroup(int rise_group)
        {
            return GetTable().GetAllData.FindAll(data => data.RiseGroup == rise_group);
        }

        /// <summary>
        /// パラメータ上昇値の算出.
        /// </summary>
        /// <param name="current_level"> 現在のレベル.</param>
        /// <param name="rise_group">パラメータ上昇グループ.</param>
        /// <param name="min_value">成長前の値</param>
        /// <param name="max_value">成長後の値</param>
        /// <returns>パラメータ上昇値</returns>
        public static double CalculateRiseValue(int current_level, int rise_group, double min_value, double max_value)
        {
            // Non-positive levels or groups yield 0, not min_value.
            if (current_level <= 0 || rise_group <= 0)
            {
                return 0;
            }

            // When both ends are equal the table is not read and min_value is returned as is.
            if (Math.Abs(min_value - max_value) < double.Epsilon)
            {
                return min_value;
            }

            var list = GetListByRiseGroup(rise_group);
            // 昇順にする
            list.Sort((x, y) => x.PointLevel - y.PointLevel);

            var difference_point = max_value - min_value;
            var offset_point_level = 1;
            var offset_param_value = min_value;
            var prev_pattern_data = new RisePatternTable.RisePatternData();
            // Stops at the first row, in ascending PointLevel, whose PointLevel is at or above
            // current_level; each skipped row moves the segment start to its level and value.
            // Example: min 100, max 200, rows (10, 0.5) and (20, 1.0), level 15: the first row is
            // skipped, giving start level 10 and value 150; the second ends the loop, giving
            // current 5, total 10, begin 150, end 200.
            foreach (var pattern_data in list)
            {
                prev_pattern_data = pattern_data;
                if (offset_point_level <= current_level && pattern_data.PointLevel >= current_level)
                {
                    break;
                }

                offset_point_level = prev_pattern_data.PointLevel;
                offset_param_value = (difference_point) * prev_pattern_data.ParamRate + min_value;
            }

            var current = current_level - offset_point_level;
            // If current_level is above every PointLevel, the last row is both start and end, so
            // total is 0 and begin equals end.
            var total = prev_pattern_data.PointLevel - offset_point_level;

            var begin = offset_param_value;
            var end = (difference_point) * prev_pattern_data.ParamRate + min_value;

            return CpEasingCalculator.Calculate((CpEasingCalculator.EasingType)prev_pattern_data.EasingType, current, total, begin, end);
        }
    }
}

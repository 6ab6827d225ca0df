/*
 * Data for trading equipment in for other equipment. Each EquipmentExchangeItem describes one
 * offer with its stock, period and ability status ids, and its require_list holds
 * Map129_require_list entries that each give a route, a rarity and how many items of that rarity
 * must be handed in. EquipmentExchangeResult describes the piece received, with its level, limit
 * breaks, blessing stat bonuses and ability ids. require_list is created empty with each item, so
 * it is never null on a new instance.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>交換に必要な装備情報</summary>
    public class Map129_require_list
    {
        /** 入手経路 */
        public int get_route;
        /** 交換必要装備品レアリティ */
        public int require_equipment_rarity_id;
        /** 交換必要装備品数 */
        public int require_number;
    }

    /// <summary>交換可能な装備情報</summary>
    public class EquipmentExchangeItem
    {
        /** 装備交換ID */
        public int equipment_exchange_id;
        /** 装備ASSET.ID */
        public int equipment_id;
        /** 交換可能期限 */
        public long replaceable_period;
        /** 交換可能在庫数 */
        public int stock_quantity;
        /** アビリティステータスID(スロット1〜5) */
        public int ability_status_id1;
        /// <summary>
        /// The slots are separate fields rather than an array, so code that walks slots 1 to 5 has
        /// to name each field in turn.
        /// </summary>
        public int ability_status_id2;
        public int ability_status_id3;
        public int ability_status_id4;
        public int ability_status_id5;
        /** 交換に必要な装備欄 */
        public List<Map129_require_list> require_list = new List<Map129_require_list>();
    }

    /// <summary>交換結果情報</summary>
    public class EquipmentExchangeResult
    {
        /** 現アカウント内ユニークID */
        public ulong ueid;
        /** 装備ID */
        public int ei;
        /** 装備レベル */
        public int el;
        /** 現レベルにおける、次レベルまでに必要な経験値 */
        public int exp;
        /** 最大ソケット数 */
        public int es;
        /** 鍛冶回数カウンタ */
        public int f;
        /** 限界突破回数 */
        public int lb;
        /** 精霊の祝福種別 */
        public int ph;
        /** 精霊の祝福でのステータス上昇値：STR */
        public int ps;
        /** 精霊の祝福でのステータス上昇値：INT */
        public int pi;
        /** 精霊の祝福でのステータス上昇値：VIT */
        public int pv;
        /** 精霊の祝福でのステータス上昇値：MND */
        public int pm;
        /** 精霊の祝福でのステータス上昇値：AGI */
        public int pa;
        /** 精霊の祝福でのステータス上昇値：HIT */
        public int pt;
        /** 精霊の祝福でのステータス上昇値：DOD */
        public int pd;
        /** 精霊の祝福でのステータス上昇値：CRI */
        public int pc;
        /** 精霊の祝福で追加される特殊効果グループのID */
        public int gr;
        /** 所持装備のユーザー装備ID */
        public ulong ci;
        /** 入手日時 */
        public long ts;
        /** アビリティステータスID(スロット1〜5) */
        public int a1;
        /// <summary>
        /// Like the offer's ability_status_id fields, a1 to a5 are five separate slot fields, so
        /// any loop over the slots must name each one.
        /// </summary>
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        /** 新規フラグ　new:1 */
        public bool is_new;
    }
}

/*
 * Holds static references to five equipment-related tables, which are assigned from outside
 * through properties, and defines an enum of equipment kinds. Two lookups scan the equipment table
 * and the equipment-kind table for the first row with a matching id. When no row matches they
 * return a new empty row, so a caller never gets null from them. The tables have to be assigned
 * before any lookup runs.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpEquipTableAccessor
    {
        private static EquipmentTable equip_table_ = null;
        private static EquipmentKindTable equip_kind_table_ = null;
        private static EquipmentLimitbreakTable equip_limitbreak_table_ = null;
		private static EquipmentAbilityLotTable equipment_ability_lot_table_ = null;
		private static JobEquipmentTable job_equipment_table_ = null;

		/// <summary>
		/// Values count up from None = 0 in declaration order, so Hat is 1, AvatorHat is 24,
		/// AvatorArmor is 27 and Max is 28.
		/// </summary>
		public enum Kind
		{
			None = 0,
			Hat,
			Crown,
			Helmet,
			Armor,
			Accessories,
			Shiled,
			HandToHand,
			Dagger,
			Sword,
			GreatSword,
			Axe,
			GreatAxe,
			Scythe,
			Polearm,
			Katana,
			GreatKatana,
			Staff,
			GreatStaff,
			Archery,
			Marksmanship,
			Throwing,
			StringedInstrument,
			WindInstrument,
			AvatorHat, // アバター：フェイスマスク
			AvatorCrown, // アバター：ヘアピース
			AvatorHelmet, // アバター：ボディスーツ
			AvatorArmor, // アバター：アーマー
			Max
		}


		/// <summary>
		/// Linear scan where the first match wins; on a miss it returns a new empty row.
		/// </summary>
		public static EquipmentTable.EquipmentData GetEquipmentInfoAtEquipmentId(int equipment_id)
        {
            foreach (EquipmentTable.EquipmentData d in equip_table_.GetAllData)
            {
                if (equipment_id == d.EquipmentId)
                {
                    return d;
                }
            }
            return new EquipmentTable.EquipmentData();
        }

        /// <summary>
        /// Same scheme keyed by EquipmentKindId: the first match wins and a miss gives an empty
        /// row.
        /// </summary>
        public static EquipmentKindTable.EquipmentKindData GetEquipmentKindInfoAtEquipKindId(int equip_kind_id)
        {
            foreach (EquipmentKindTable.EquipmentKindData d in equip_kind_table_.GetAllData)
            {
                if (equip_kind_id == d.EquipmentKindId)
                {
                    return d;
                }
            }
            return new EquipmentKindTable.EquipmentKindData();
        }

        public static EquipmentTable EquipTable
        {
            get
            {
                return equip_table_;
            }
            set
            {
                equip_table_ = value;
            }
        }
        public static EquipmentKindTable EquipKindTable
        {
            get
            {
                return equip_kind_table_;
            }
            set
            {
                equip_kind_table_ = value;
            }
        }
        public static EquipmentLimitbreakTable EquipmentLimitbreakTable
        {
            get
            {
                return equip_limitbreak_table_;
            }
            set
            {
                equip_limitbreak_table_ = value;
            }
        }
		public static EquipmentAbilityLotTable EquipmentAbilityLotTable
		{
			get {
				return equipment_ability_lot_table_;
			}
			set {
				equipment_ability_lot_table_ = value;
			}
		}
		public static JobEquipmentTable JobEquipmentTable
		{
			get {
				return job_equipment_table_;
			}
			set {
				job_equipment_table_ = value;
			}
		}
    }
}

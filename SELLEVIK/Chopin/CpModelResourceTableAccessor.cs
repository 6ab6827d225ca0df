/*
 * Holds six model resource tables in static fields shared by all callers: tribe, tribe hair and
 * equipment tables, each in a general and a field variant. Every table is null until a caller
 * assigns it through its setter, so readers must run after that setup or check for null. Setters
 * just replace the reference with no validation, and assigning null clears a table.
 */
namespace SELLEVIK.Chopin {
    public class CpModelResourceTableAccessor {
        public static ModelTribeTable ModelTribeTable {
            get { return model_tribe_table_; }
            set { model_tribe_table_ = value; }
        }
        public static ModelTribeHairTable ModelTribeHairTable {
            get { return model_tribe_hair_table_; }
            set { model_tribe_hair_table_ = value; }
        }
        public static ModelEquipmentTable ModelEquipmentTable {
            get { return model_equipment_table_; }
            set { model_equipment_table_ = value; }
        }
        public static ModelFieldTribeTable ModelFieldTribeTable {
            get { return model_field_tribe_table_; }
            set { model_field_tribe_table_ = value; }
        }
        public static ModelFieldTribeHairTable ModelFieldTribeHairTable {
            get { return model_field_tribe_hair_table_; }
            set { model_field_tribe_hair_table_ = value; }
        }
        public static ModelFieldEquipmentTable ModelFieldEquipmentTable {
            get { return model_field_equipment_table_; }
            set { model_field_equipment_table_ = value; }
        }


        /// <summary>
        /// The explicit null initializers equal the default for static reference fields and mark
        /// the unset state the getters report.
        /// </summary>
        private static ModelTribeTable model_tribe_table_ = null;
        private static ModelTribeHairTable model_tribe_hair_table_ = null;
        private static ModelEquipmentTable model_equipment_table_ = null;
        private static ModelFieldTribeTable model_field_tribe_table_ = null;
        private static ModelFieldTribeHairTable model_field_tribe_hair_table_ = null;
        private static ModelFieldEquipmentTable model_field_equipment_table_ = null;
    }
}

/*
 * Represents one present-box entry: an item of some type, its count, a receive deadline and a
 * received flag, plus equipment details when the item is equipment. It is built either from
 * explicit values or from a response object whose public fields are read by name through
 * reflection. The name, thumbnail and days left are derived on demand from the item type and the
 * item master tables. Equipment entries can also produce a CpEquipmentStatusInfo that carries
 * their experience, limit break count and ability ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
    public class CpPresentBoxInfo
    {
        // オブジェクトのパラメータ
        private int present_box_id_;
        private string title_;
        private EnumDefine.ITEM_TYPE item_type_;
        private int item_id_;
        private int item_num_;
        /// <summary>
        /// The deadline and current_date_ are compared and subtracted directly, so both must use
        /// the same time unit; AtDay divides their gap by 86400.
        /// </summary>
        private long receive_limit_date_time_;
        private bool  is_received_;
        private int exp_;
        /// <summary>
        /// Import fills this only for equipment, keeping the positive ids from slots a1 to a5.
        /// </summary>
        private List<int> equipment_ability_status_ids_;
        private int equipment_limit_break_count_;
        private long current_date_;

        /// <summary>
        /// Lazy cache behind EquipmentStatusInfo.
        /// </summary>
        [NonSerialized] private CpEquipmentStatusInfo equipment_info_;

        public CpPresentBoxInfo()
        {
            this.is_received_ = false;
            equipment_ability_status_ids_ = new List<int>();
        }

        public CpPresentBoxInfo(object res, long current_date)
        {
            // Import runs first; entries built from a response always start as not received.
            Import(res);
            this.current_date_ = current_date;
            this.is_received_ = false;
        }

        public CpPresentBoxInfo(int present_box_id_, string title, EnumDefine.ITEM_TYPE item_type, int item_id, int item_num, long receive_limit_date_time, bool is_received, long current_date, int exp = 0, List<int> equipment_ability_status_ids = null, int equipment_limit_break_count=0)
        {
            this.present_box_id_  = present_box_id_;
            this.current_date_    = current_date;
            this.title_           = title;
            this.item_id_         = item_id;
            this.item_type_       = item_type;
            this.item_num_        = item_num;
            this.receive_limit_date_time_ = receive_limit_date_time;
            this.is_received_ = is_received;
            this.exp_ = exp;
            this.equipment_ability_status_ids_ = equipment_ability_status_ids;
            this.equipment_limit_break_count_  = equipment_limit_break_count;
        }

        public int PresentBoxId {
            get { return present_box_id_;}
        }

        public string Title {
            get { return title_; }
        }

        public EnumDefine.ITEM_TYPE ItemType {
            get{ return item_type_; }
        }

        public int ItemId {
            get{ return item_id_; }
        }

        public string ItemName {
            get { return GetItemName(); }
        }

        public int ItemCount {
            get{ return item_num_; }
        }

        public long ReceiveLimitDateTime {
                get { return receive_limit_date_time_; }
        }

        public long CurrentTime {
                    get { return current_date_; }
        }

        public int AtDay {
            get {
                // Past the deadline reports 0 days rather than a negative count.
                if(current_date_ > receive_limit_date_time_) {
                    return 0;
                }

                // The long subtraction and division happen before the float conversion, so the
                // fraction is already dropped; a gap of 200000 gives 2.
                float day = (receive_limit_date_time_ - current_date_) / 86400;
                return (int)Mathf.Floor(day);

            }
        }

        public bool IsReceived {
            get{ return is_received_; }
            set { is_received_ = value; }
        }
            
        public CpEquipmentStatusInfo EquipmentStatusInfo {
            get {
                // Non-equipment entries have no status info.
                if(item_type_ != EnumDefine.ITEM_TYPE.EQUIP) {
                    return null;
                }

                // Built once without this entry's abilities, exp or limit break, then reused;
                // GetEquipmentPresent builds a fresh instance with the entry's real values.
                if(equipment_info_ == null) {
                    equipment_info_ = new CpEquipmentStatusInfo(item_id_, -1 , new List<int>());
                    equipment_info_.RecalculateAllParameter();
                }

                return equipment_info_;
            }
        }                     

        public string ThumbnailPath{
            get {
                // Stays empty for item types that no branch assigns (crystal, extra equipment,
                // gil) and for equipment missing from its table.
                string thumbnail_path = string.Empty;

                if(item_type_ == EnumDefine.ITEM_TYPE.CRYSTAL) {
                }

                if(item_type_ == EnumDefine.ITEM_TYPE.EQUIP) {
                    EquipmentTable.EquipmentData data = EquipmentTablePeer.GetByPk(ItemId);
                    if(data != null) {
                        thumbnail_path = data.ThumbSmallPath;
                    }
                }

                if(item_type_ == EnumDefine.ITEM_TYPE.EQUIPMENT_EXT) {
                }

                if(item_type_ == EnumDefine.ITEM_TYPE.GIL) {

                }

                if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA) {
                    thumbnail_path = ImagePath.GetMateriaImagePath(ItemId);
                }

                if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION) {
                    thumbnail_path = EquipmentEvolutionItemTablePeer.GetByPk(ItemId).ThumbPath;
                }
                
                if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE) {
                    thumbnail_path = ItemExchangeMaterialTablePeer.GetByPk(ItemId).ThumbPath;
                }

                if(item_type_ == EnumDefine.ITEM_TYPE.GACHA_TICKET) {
                    thumbnail_path = ImagePath.GetGachaTicketImagePath(ItemId);
                }

                return thumbnail_path;
            }
        }


        //-[ ItemType で name 取得を切り替える ]--------------------------
        private string GetItemName()
        {
            // Each item type reads its name from its own master table; equipment missing from the
            // table gives an empty name.
            if(item_type_ == EnumDefine.ITEM_TYPE.EQUIP) {
                EquipmentTable.EquipmentData data = EquipmentTablePeer.GetByPk(item_id_);
                if(data == null) {
                    return string.Empty;
                }
                return data.Name;
            }

            if(item_type_ == EnumDefine.ITEM_TYPE.CRYSTAL) {
                // Currency types show the count plus a unit, e.g. 500 gil gives "500ギル".
                return item_num_ + "ジェム";
            }

            if(item_type_ == EnumDefine.ITEM_TYPE.GIL) {
                return item_num_ + "ギル";
            }
                                   
            if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA) {
                string name = MaterialTablePeer.GetByPk(item_id_).MaterialName;

                if(item_num_ > 1){ // 1以上の時はアイテム数を表示させておきます
                    return name + "×" + item_num_;
                }

                return name;
            }

            if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION) {
                string name = EquipmentEvolutionItemTablePeer.GetByPk(item_id_).EvolutionItemName;

                if(item_num_ > 1) { // 1以上の時はアイテム数を表示させておきます
                    return name + "×" + item_num_;
                }

                return name;
            }

            if(item_type_ == EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE) {
                string name = ItemExchangeMaterialTablePeer.GetByPk(item_id_).ExchangeMaterialName;

                if(item_num_ > 1) { // 1以上の時はアイテム数を表示させておきます
                    return name + "×" + item_num_;
                }

                return name;
            }

            if(item_type_ == EnumDefine.ITEM_TYPE.GACHA_TICKET) {
                string name = GachaTicketTablePeer.GetByPk(item_id_).Name;

                if(item_num_ > 1){ // 1以上の時はアイテム数を表示させておきます
                    return name + "×" + item_num_;
                }

                return name;
            }


            // Any item type not handled above shows a dash.
            return "-";
        }

        private object GetFieldValue(Type t, object o, string s)
        {
            // Type.GetField with only a name finds public fields, so the response type must expose
            // these values as public fields, not properties.
            System.Reflection.FieldInfo fi = t.GetField(s);
            return fi.GetValue(o);
        }

        // res を import する
        private void Import(object o)
        {
            System.Type t = o.GetType();
            // The field names are the response's own keys: acid gives the item type, and the item
            // id comes from aid or from the nested equipment's ei.
            present_box_id_       = Convert.ToInt32(GetFieldValue(t, o, "user_present_box_id"));
            title_                = Convert.ToString(GetFieldValue(t, o, "message"));
            // The (int) unboxing needs the value to be a boxed int exactly, unlike the Convert
            // calls around it.
            item_type_            = (EnumDefine.ITEM_TYPE)(int)GetFieldValue(t, o, "acid");
            item_num_             = Convert.ToInt32(GetFieldValue(t, o, "num"));
            // The deadline passes through Convert.ToInt32 before it is widened to long.
            receive_limit_date_time_ = Convert.ToInt32(GetFieldValue(t, o, "receive_limit_date_time"));

            if(item_type_ == EnumDefine.ITEM_TYPE.EQUIP) {
                object equipment = GetFieldValue(t, o, "equipment");
                System.Type equipment_type = equipment.GetType();
                
                // Equipment takes its id, experience and limit break count from the nested
                // equipment object.
                item_id_ = Convert.ToInt32(GetFieldValue(equipment_type,equipment,"ei"));
                exp_ = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "e"));
                equipment_limit_break_count_  = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "lb"));

                equipment_ability_status_ids_ = new List<int>();

                // Ability slots a1 to a5 are read in order, and zero or negative values are
                // skipped, e.g. 12, 0, 7, 0, 0 gives [12, 7].
                int ability_status_id = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "a1"));
                if(0 < ability_status_id) {
                    equipment_ability_status_ids_.Add(ability_status_id);
                }
                ability_status_id = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "a2"));
                if(0 < ability_status_id) {
                    equipment_ability_status_ids_.Add(ability_status_id);
                }
                ability_status_id = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "a3"));
                if(0 < ability_status_id) {
                    equipment_ability_status_ids_.Add(ability_status_id);
                }
                ability_status_id = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "a4"));
                if(0 < ability_status_id) {
                    equipment_ability_status_ids_.Add(ability_status_id);
                }
                ability_status_id = Convert.ToInt32(GetFieldValue(equipment_type, equipment, "a5"));
                if(0 < ability_status_id) {
                    equipment_ability_status_ids_.Add(ability_status_id);
                }
            }
            else {
                // Other item types read their id from aid and leave the equipment fields
                // untouched.
                item_id_ = Convert.ToInt32(GetFieldValue(t, o, "aid"));
            }


        }


        //-[ 装備の情報を取得する ]-----------------------------------------------

        public CpEquipmentStatusInfo GetEquipmentPresent()
        {
            if(item_type_ != EnumDefine.ITEM_TYPE.EQUIP) {
                return null;
            }

            // Builds a new instance on every call, then sets limit break and experience before
            // RecalculateAllParameter so that the computed status reflects them.
            CpEquipmentStatusInfo ce = new CpEquipmentStatusInfo(item_id_, -1, equipment_ability_status_ids_);
            ce.LimitBreakRank.Value = this.equipment_limit_break_count_;
            ce.Exp.Value = this.exp_;
            ce.RecalculateAllParameter();


            return ce;
        }

    }


}

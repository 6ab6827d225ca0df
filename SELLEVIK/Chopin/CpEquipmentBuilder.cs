/*
 * Central helper for equipping and unequipping items, checking hand-slot compatibility and
 * fetching attach-point transforms from Lua. Equip and remove calls look up the item's status in
 * the user's equipment container, update its IsEquiped flag, and write the new id back through a
 * caller-supplied setter. Compatibility checks read the master equipment table, treating
 * EquipmentKind and ModelType bits as hand rules. The transform getters share one Lua sandbox and
 * one pair of argument/return arrays, so SetupLuaEnvironment must run before them. GameMain must
 * also be assigned before any method that looks up a user equipment id.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備品情報を元に、目的の処理へと仕分けをする。
    /// </summary>
    public class CpEquipmentBuilder
    {
        /// <summary>
        /// Single shared instance, built on the first read of Instance. Its GameMain and Lua
        /// environment still have to be set up separately.
        /// </summary>
        private static CpEquipmentBuilder instance_ = null;
        public static CpEquipmentBuilder Instance 
        {
            get 
            {
                if( null == instance_ )
                {
                    instance_ = new CpEquipmentBuilder();
                }
                return instance_;
            }
        }

        /// <summary>
        /// 装備品を装備し、戻り値に装備成功かどうかを返す。
        /// </summary>
        /// <param name="chara_index">装備するキャラのインデックス番号</param>
        /// <param name="equip_user_equipment_id">装備されるアイテムのユーザー装備品IDデータ</param>
        /// <param name="now_equip_user_equipment_id">すでに装備されているアイテムのユーザー装備品IDデータ</param>
        /// <param name="SetEquip">イベントコールバック</param>
        /// <param name="list_model_refresh">モデル更新キューリスト</param>
        /// <param name="isSimulation">シュミレーションかどうか</param>
        public bool ChangeEquipment( int chara_index, UInt64 equip_user_equipment_id, UInt64 now_equip_user_equipment_id, Action<UInt64> SetEquip, CpCharacterModelContainer.EquipChangeQueue list_model_refresh = null , bool isSimulation = false ) 
        {
            // A null setter is the only case that returns false, and it returns before any flag is
            // touched.
            if( null == SetEquip) {
                return false;
            }

            CpEquipmentStatusInfo equip = null;
            if ( 0 <= equip_user_equipment_id )
            {
                equip = GetEquipmentStatusInfo(equip_user_equipment_id);

            }
            // The currently equipped item is looked up without a zero check, so
            // now_equip_user_equipment_id must resolve to a real entry in the container.
            CpEquipmentStatusInfo now_equip = GetEquipmentStatusInfo(now_equip_user_equipment_id);

            // The old item is released before the setter runs, and even in simulation mode, so a
            // simulated swap still clears its IsEquiped flag.
            if (now_equip.IsEquiped)
            {
                now_equip.IsEquiped = false;
            }
            // The setter is the only place the new id reaches the character's data. It runs in
            // both simulation and real modes.
            SetEquip(equip_user_equipment_id);

            // Only a real change marks the new item as equipped and queues the character for a
            // model refresh. A simulation only writes the id through the setter.
            if (!isSimulation) {
                if (0 <= equip_user_equipment_id)
                {
                    equip.IsEquiped = true;
                }
                if (null != list_model_refresh)
                {
                    // The queue receives the character index, not the item id, so the model is
                    // rebuilt per character.
                    list_model_refresh.Add(chara_index);
                }
            }

            return true;
        }
        /// <summary>
        /// 指定のキャラから装備情報を削除している。
        /// </summary>
        /// <param name="equip_chara">装備しているキャラ</param>
        /// <param name="user_equipment_id">削除する装備ユーザーユニークID</param>
        /// <param name="is_equiping">装備中かどうか</param>
        public void StealEquipment(CpCharaSaveFormat equip_chara, UInt64 user_equipment_id, bool is_equiping = true)
        {
            // Fixed slots are checked in order: head, armor, gauntlet, boots, shield, main weapon.
            // Only the first matching slot is zeroed. For example, if HeadId and ArmorId both held
            // 42, stealing 42 clears HeadId alone.
            if (equip_chara.EquipmentInfo.HeadId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.HeadId = 0;
            }
            else if (equip_chara.EquipmentInfo.ArmorId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.ArmorId = 0;
            }
            else if (equip_chara.EquipmentInfo.GauntletId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.GauntletId = 0;
            }
            else if (equip_chara.EquipmentInfo.BootsId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.BootsId = 0;
            }
            else if (equip_chara.EquipmentInfo.ShieldId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.ShieldId = 0;
            }
            else if (equip_chara.EquipmentInfo.MainWeaponId == user_equipment_id)
            {
                equip_chara.EquipmentInfo.MainWeaponId = 0;
            }
            else
            {
                // When no fixed slot matches, sub weapons are searched before auxiliary equipment.
                // completed_find stops the second search once the first one has removed the id.
                bool completed_find = false;

                if (equip_chara.EquipmentInfo.IsContainsSubWeapon(user_equipment_id))
                {
                    equip_chara.EquipmentInfo.RemoveSubWeapon(user_equipment_id);
                    completed_find = true;
                }

                if (!completed_find && equip_chara.EquipmentInfo.IsContainsAuxiliaryEquipment(user_equipment_id))
                {
                    equip_chara.EquipmentInfo.RemoveAuxiliaryEquipment(user_equipment_id);
                    completed_find = true;
                }

                if (!completed_find && is_equiping)
                {
					//最後に装備したものが外れるわけではないので赤印を削除する処理をここでしない
                }
            }
		}
        /// <summary>
        /// シールドを装備できるかどうかを取得する
        /// </summary>
        /// <param name="rhs_user_equipment_id">右手に装備しようとしているユーザー装備品IDデータ</param>
        /// <param name="not_check">check is null returned.</param>
        /// <returns></returns>
        public bool IsEquipableShield(UInt64 rhs_user_equipment_id, bool not_check = true)
        {
            // With the default not_check of true, an empty right hand (id 0) answers false without
            // a lookup. Passing false sends id 0 on to the container lookup.
            if (not_check)
            {
                if (rhs_user_equipment_id == 0)
                {
                    return false;
                }
            }

            return IsEquipableShieldImpl_(GetEquipmentStatusInfo(rhs_user_equipment_id));
        }

        /// <summary>
        /// シールドが装備できるかを取得する。
        /// </summary>
        public bool IsEquipableShieldImpl_( CpEquipmentStatusInfo esi )
        {
            // A shield is allowed only when the right-hand item's EquipmentKind is 2 and bit 1 of
            // its ModelType is set. Any other kind returns false.
            EquipmentTable.EquipmentData data = esi.EquipmentData;
            if( 2 == data.EquipmentKind )
            { 
                return Chopin.Core.CpUtility.CheckBitFlag( data.ModelType, 1 );
            }
            return false;
        }
        /// <summary>
        /// グリップが装備できるかどうかを取得する
        /// </summary>
        /// <param name="rhs_user_equipment_id">右手に装備しようとしているユーザー装備品IDデータ</param>
        /// <returns></returns>
        public bool IsEquipableGrip(UInt64 rhs_user_equipment_id)
        {
            if( 0 == rhs_user_equipment_id){
                return false;
            }
            return IsEquipableGripImpl_(GetEquipmentStatusInfo(rhs_user_equipment_id));

        }

        /// <summary>
        /// にぎにぎが装備できるかを取得する。
        /// </summary>
        private bool IsEquipableGripImpl_( CpEquipmentStatusInfo esi )
        {
            // Same rule as the shield check, but it tests bit 2 of ModelType.
            EquipmentTable.EquipmentData data = esi.EquipmentData;
            if( 2 == data.EquipmentKind )
            { 
                return Chopin.Core.CpUtility.CheckBitFlag( data.ModelType, 2 );
            }
            return false;
        }

        /// <summary>
        /// 双剣のタメを許可するかどうかを返す。
        /// </summary>
        /// <param name="rhs_user_equipment_id">左手に装備しようとしているユーザー装備品IDデータ</param>
        /// <returns></returns>
        public bool IsEquipableTwinSword(UInt64 rhs_user_equipment_id)
        {
            if ( 0 == rhs_user_equipment_id )
            {
            	return false;
            }

            return IsEquipableTwinSwordImpl_(GetEquipmentStatusInfo(rhs_user_equipment_id));
        }

		/// <summary>
		/// 双剣タメが装備できるかを取得する。
		/// </summary>
		private bool IsEquipableTwinSwordImpl_( CpEquipmentStatusInfo esi ) 
		{
			// Same rule as the shield check, but it tests bit 4 of ModelType.
			EquipmentTable.EquipmentData data = esi.EquipmentData;
			if( 2 == data.EquipmentKind )
			{ 
				return Chopin.Core.CpUtility.CheckBitFlag( data.ModelType, 4 );
			}

			return false;
		}

		/// <summary>
		/// 以下の条件で左手武器を強制的に解除すべきかどうかを返す。
		/// ・右手が0で左手が設定していれば。より左手が不正な値であれば。
		/// ・右手は盾だが左手には持てない武器が装備されていれば。
		/// ・右手は両刀でないが左手に双剣専用装備がある場合。
		/// </summary>
		/// <param name="rhs_user_equipment_id">右手に装備しようとしているユーザー装備品IDデータ</param>
		/// <param name="lhs_user_equipment_id">左手に装備されているユーザー装備品IDデータ</param>
		/// <returns></returns>
		public bool IsRemoveLeftHandWeapon(UInt64 rhs_user_equipment_id, UInt64 lhs_user_equipment_id)
		{
		    // An empty right hand forces removal even when the left hand is also empty, because
		    // this check comes before the left-hand zero check.
		    if( 0 == rhs_user_equipment_id )
            {
                return true;    // 右手武器がない状態で左手に盾を装備できない。
            }

            // With a right-hand item present and nothing in the left hand, there is nothing to
            // remove.
            if( 0 == lhs_user_equipment_id )
            {
                return false;   //左手に武器を装備していないので、きっと解除できる。
            }

		    CpEquipmentStatusInfo rhs_equip_info = GetEquipmentStatusInfo(rhs_user_equipment_id);
		    CpEquipmentStatusInfo lhs_equip_info = GetEquipmentStatusInfo(lhs_user_equipment_id );

            // The right-hand item's ModelType bits decide what it allows. The left-hand item is
            // classified by its master-table ModelType through IsShieldAtEquipmentId.
            if( !IsEquipableShieldImpl_( rhs_equip_info )
             &&  IsShieldAtEquipmentId ( lhs_equip_info.EquipmentId ))
            {
                return true;    // 右手武器に盾を装備できない武器が成っている状態で左手に盾を装備している場合は外す。
            }

            // This check is reached only when the shield rule did not already force removal.
            if( !IsEquipableGripImpl_( rhs_equip_info )
             &&  IsGripAtEquipmentId ( lhs_equip_info.EquipmentId ))
            {
                return true;    // 右手武器ににぎにぎを装備できない武器が成っている状態で左手ににぎにぎを装備している場合は外す。
            }
            return false;
		}

        /// <summary>
        /// マイソロ武器かどうか
        /// </summary>
        /// <param name="user_quipment_id"></param>
        /// <returns></returns>
        public bool IsMythicWeapon(UInt64 user_quipment_id)
        {
            if (user_quipment_id == 0)
            {
                return false;
            }

            CpEquipmentStatusInfo equip = GetEquipmentStatusInfo(user_quipment_id);
            // The rarity comparison is the whole test. Id 0 short-circuits to false above without
            // a container lookup.
            return (equip.RarityId == (int)EnumDefine.RARITY.MW);//7:マイソロ限定
        }

        /// <summary>
		/// 装備品を外し、戻り値に外しに成功したかどうかを返す。
		/// </summary>
		/// <param name="chara_index">装備するキャラのインデックス番号</param>
		/// <param name="now_user_equipment_id">すでに装備されているアイテムのユーザー装備品IDデータ</param>
		/// <param name="SetEquip">イベントコールバック</param>
        public bool RemoveEquipment(int chara_index, UInt64 now_user_equipment_id, Action<UInt64> SetEquip, bool isSimulation = false)
		{
            // In simulation mode, or for an empty slot (id 0), no status entry is read or changed.
            if (!isSimulation)
            {
                if (now_user_equipment_id != 0)
                {
                    CpEquipmentStatusInfo now_equip = GetEquipmentStatusInfo(now_user_equipment_id);
                    now_equip.IsEquiped = false;
                }
            }

		    if( null != SetEquip )
            {
                // The setter is always given 0 to clear the slot. The method reports success
                // whether or not a setter was supplied.
                SetEquip( 0 );
            }
		    return true;
		}
		
		/// <summary>
		/// 指定キャラの装備をはずす
		/// </summary>
		/// <param name="chara_index"></param>
		/// <param name="chara_info"></param>
		public void RemoveAllEquipent(int chara_index, CpCharaSaveFormat chara_info)
		{
			//メイン武器
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.MainWeaponId, (user_equipment_id) =>
			{
				// RemoveEquipment runs for 16 slots: the main weapon, four sub weapons, shield,
				// head, armor, gauntlet and boots, and then the six look slots. Each lambda writes
				// the 0 it receives back into the same slot it read, always in non-simulation
				// mode.
				chara_info.EquipmentInfo.MainWeaponId = user_equipment_id;
			}, false);

			//サブ武器1
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.SubWeapon1Id, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id;
			}, false);

			//サブ武器2
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.SubWeapon2Id, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id;
			}, false);

			//サブ武器3
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.SubWeapon3Id, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id;
			}, false);

			//サブ武器4
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.SubWeapon4Id, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id;
			}, false);

			//盾
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.ShieldId, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.ShieldId = user_equipment_id;
			}, false);
			
			//頭
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.HeadId, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.HeadId = user_equipment_id;
			}, false);

			//体
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.ArmorId, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.ArmorId = user_equipment_id;
			}, false);

			//腕
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.GauntletId, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.GauntletId = user_equipment_id;
			}, false);

			//足
			RemoveEquipment(chara_index, chara_info.EquipmentInfo.BootsId, (user_equipment_id) =>
			{
				chara_info.EquipmentInfo.BootsId = user_equipment_id;
			}, false);

			//見た目頭
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.HeadId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.HeadId = user_equipment_id;
			}, false);

			//見た目体
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.ArmorId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.ArmorId = user_equipment_id;
			}, false);

			//見た目腕
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.GauntletId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.GauntletId = user_equipment_id;
			}, false);

			//見た目足
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.BootsId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.BootsId = user_equipment_id;
			}, false);

			//見た目メイン
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.MainWeaponId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.MainWeaponId = user_equipment_id;
			}, false);

			//見た目盾
			RemoveEquipment(chara_index, chara_info.EquipmentLooksInfo.ShieldId, (user_equipment_id) =>
			{
				chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id;
			}, false);
        }
        /// <summary>
        /// 指定の装備ユニークIDデータが盾かどうかを取得する。
        /// </summary>
        /// <param name="user_equipment_id">装備品ユーザーユニークIDデータ</param>
        /// <returns></returns>
        public bool IsShield(UInt64 user_equipment_id)
        {
            if ( 0 == user_equipment_id )
            {
                return false;
            }
            
            // Resolves the user item to its master-table id, then classifies that id. Id 0 is
            // rejected first so no lookup happens.
            return IsShieldAtEquipmentId(GetEquipmentStatusInfo(user_equipment_id).EquipmentId);
        }
        /// <summary>
        /// 指定の装備テーブルIDデータが盾かどうかを取得する。
        /// </summary>
        /// <param name="equip_id">装備品マスターテーブルIDデータ</param>
        /// <returns></returns>
        public bool IsShieldAtEquipmentId( int equip_id )
        {
            // Invalid master ids return false without reading the table.
            if (CpEquipmentIdInfo.IsValidEquipmentId(equip_id))
            {
                EquipmentTable.EquipmentData equip = EquipmentTablePeer.GetByPk(equip_id);
                int EQUIPMENT_KIND_SHIELD = 1;
                // Here the whole ModelType value must equal 1. The hand-compatibility checks
                // instead test single bits of ModelType.
                return equip.ModelType == EQUIPMENT_KIND_SHIELD;
            }
            return false;
        }

        /// <summary>
        /// 指定の装備ユニークIDデータがにぎにぎかどうかを取得する。
        /// </summary>
        /// <param name="user_equipment_id">装備品ユーザーユニークIDデータ</param>
        /// <returns></returns>
        public bool IsGrip(UInt64 user_equipment_id)
        {
            if (0 == user_equipment_id)
            {
                return false;
            }

            return IsGripAtEquipmentId(GetEquipmentStatusInfo(user_equipment_id).EquipmentId);
        }
        /// <summary>
        /// 指定の装備テーブルIDデータがにぎにぎかどうかを取得する。
        /// </summary>
        /// <param name="equip_id">装備品マスターテーブルIDデータ</param>
        /// <returns></returns>
        public bool IsGripAtEquipmentId(int equip_id)
        {
            if ( CpEquipmentIdInfo.IsValidEquipmentId(equip_id) )
            {
                EquipmentTable.EquipmentData equip = EquipmentTablePeer.GetByPk(equip_id);
                int EQUIPMENT_KIND_GRIP = 2;
                // A grip is identified by ModelType equal to exactly 2, not by a set bit.
                return equip.ModelType == EQUIPMENT_KIND_GRIP;
            }
            return false;
        }
		/// <summary>
		/// 指定の装備マスターテーブルIDの装備品オプションフラグを確認し
		/// 腕のオプションパーツを表示する必要があるかどうかを取得する。
		/// </summary>
		/// <returns>
		/// 表示する場合はtrueを返し、非表示にする場合はfalseを返す。
		/// </returns>
		/// <param name="equip_id">装備マスターテーブルIDデータ</param>
		public bool IsNeedShowGauntletOptionPartsAtEquipmentId(int equip_id)
        {
			if ( CpEquipmentIdInfo.IsValidEquipmentId(equip_id) )
            {
                EquipmentTable.EquipmentData equip = EquipmentTablePeer.GetByPk(equip_id);

                int EQUIPMENT_KIND_SUB = 1;
                // Only items of EquipmentKind 1 are considered. For those, bit 128 of ModelType
                // turns the gauntlet option parts on.
                if (equip.EquipmentKind == EQUIPMENT_KIND_SUB)
                {
					return Chopin.Core.CpUtility.CheckBitFlag(equip.ModelType, 128);
                }
            }
            return false;
        }
		/// <summary>
		/// 指定の装備マスターテーブルIDの装備品オプションフラグを確認し
		/// 足のオプションパーツを表示する必要があるかどうかを取得する。
		/// </summary>
		/// <returns>
		/// 表示する場合はtrueを返し、非表示にする場合はfalseを返す。
		/// </returns>
		/// <param name="equip_id">装備マスターテーブルIDデータ</param>
		public bool IsNeedShowBootsOptionPartsAtEquipmentId(int equip_id)
        {
			if (CpEquipmentIdInfo.IsValidEquipmentId(equip_id))
            {
                EquipmentTable.EquipmentData equip = EquipmentTablePeer.GetByPk(equip_id);

                int EQUIPMENT_KIND_SUB = 1;
                if (equip.EquipmentKind == EQUIPMENT_KIND_SUB)
                {
					// Same rule as the gauntlet check, but bit 256 of ModelType turns the boots
					// option parts on.
					return Chopin.Core.CpUtility.CheckBitFlag(equip.ModelType, 256);
                }
            }
			return false;
        }

		private CpEquipmentBuilder.EquipmentTransform ParseEquipmentTransformFromLuaResult() {
			CpEquipmentBuilder.EquipmentTransform lt = new CpEquipmentBuilder.EquipmentTransform();

			// Expects at least nine numeric values in returned_, in the order position x, y, z,
			// then rotation x, y, z in degrees, then scale x, y, z. For example, {0,1,0, 0,90,0,
			// 1,1,1} gives a position one unit up, a 90° yaw and unit scale.
			float pos_x = (float)Convert.ToDouble(returned_[0]);
			float pos_y = (float)Convert.ToDouble(returned_[1]);
			float pos_z = (float)Convert.ToDouble(returned_[2]);
			
			float rot_x = (float)Convert.ToDouble(returned_[3]);
			float rot_y = (float)Convert.ToDouble(returned_[4]);
			float rot_z = (float)Convert.ToDouble(returned_[5]);
			
			float scale_x = (float)Convert.ToDouble(returned_[6]);
			float scale_y = (float)Convert.ToDouble(returned_[7]);
			float scale_z = (float)Convert.ToDouble(returned_[8]);
			
			lt.Position	= new Vector3(pos_x, pos_y, pos_z);
			// The Lua side supplies Euler angles, which are turned into a quaternion here.
			lt.Rotation	= Quaternion.Euler(new Vector3(rot_x, rot_y, rot_z));
			lt.Scale    = new Vector3(scale_x, scale_y, scale_z);
			
			return lt;
		}

		private CpEquipmentBuilder.EquipmentTransform CallLuaEquipmentTransform(string func_name) {
			// Both failure paths, a missing sandbox or a failed call, yield a default transform:
			// zero position, identity rotation and unit scale.
			if(lua_sandbox_ != null) {
				if(lua_sandbox_.CallLuaFunction(func_name, returned_, arguments_)) {
					return ParseEquipmentTransformFromLuaResult();	//　ここでquickリターン
				}
				// Only a failed call is logged. A missing sandbox falls through silently.
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}


			//　ここまでくるのはlua_sandboxが無い、または関数呼び出し失敗時
			return new CpEquipmentBuilder.EquipmentTransform();
		}
		
		/// <summary>
		/// 左手武器位置の座標、回転、スケール値取得する。
		/// 左手武器位置は左手に装備差さる絶対位置
		/// </summary>
		/// <param name="attach_point">取得したいオブジェクト名(通常武器：持ち手左手L、ヤリ：右手肩_L01、シールド：左腕アタッチ2_L</param>
		/// <param name="equip_kind">装備タイプ</param>
		public EquipmentTransform GetLeftWeaponTransformAtAttachPoint(int attach_point, int equip_kind) {
			// The arguments go into the shared arguments_ array, so SetupLuaEnvironment must have
			// allocated it first. Slots not written here keep values from earlier calls.
			arguments_[0] = attach_point;
			arguments_[1] = equip_kind;
			return CallLuaEquipmentTransform("GetLeftWeaponAttachPointTransform");
		}
	
		/// <summary>
		/// 右手武器位置の座標、回転、スケール値取得する。
		/// 右手武器位置は右手に装備差さる絶対位置
		/// </summary>
		/// <param name="attach_point">取得したいオブジェクト名(通常武器：持ち手右手Rヤリ：右手肩_R01、シールド：右腕アタッチ2_R</param>
		/// <param name="equip_kind">装備タイプ</param>
		public EquipmentTransform GetRightWeaponTransformAtAttachPoint(int attach_point, int equip_kind) {
			arguments_[0] = attach_point;
			arguments_[1] = equip_kind;
			return CallLuaEquipmentTransform("GetRightWeaponAttachPointTransform");
		}
	
		/// <summary>
		/// シールドの位置の座標、回転、スケール値取得する。
		/// シールドは左手に装備差さる絶対位置
		/// </summary>
		public EquipmentTransform GetShiledTransform() {
			// This call writes no arguments, so the Lua function receives whatever arguments_
			// already holds.
			return CallLuaEquipmentTransform("GetShiledAttachPointTransform");
		}

		/// <summary>
		/// 装備位置ごと相対位置を取得する。
		/// </summary>
		/// <param name="equipment_position">装備位置</param>
		/// <param name="attach_point">取得したいオブジェクト</param>
		public EquipmentTransform GetTransformAtAttachPointWithKindId(int equipment_position, int attach_point) {
			// Slot 0 holds the equipment position and slot 1 the attach point. This is the reverse
			// of the left-hand and right-hand getters, which put the attach point first.
			arguments_[0] = equipment_position;
			arguments_[1] = attach_point;
			return CallLuaEquipmentTransform("GetEquipmentAttachPointTransform");
		}
		
		//　部位によらず指定ボーンを取得する
		/// <summary>
		/// 装備形態「抱える」系の場合の武器位置を表示している。
		/// 取得する位置は指定ボーン
		/// </summary>
		/// <param name="attach_point">取得位置ボーン</param>
		public EquipmentTransform GetBearArmsAttachPosition(int attach_point) {
			// Only slot 0 is set. Slot 1 keeps whatever the previous call left there.
			arguments_[0] = attach_point;
			return CallLuaEquipmentTransform("GetBearArmsAttachPosition");
		}
		
		//　部位によらず指定ボーンのロケータ名を取得する
		/// <summary>
		/// 装備形態「抱える」系の場合の武器ロケータを表示している。
		/// 取得する位置は指定ボーン
		/// </summary>
		/// <param name="attach_point">取得位置ボーン</param>
		public string GetBearArmsAttachPositionLocatorName(int attach_point) {
			arguments_[0] = attach_point;
			// Unlike the transform getters, a failed call here is not logged, and the result falls
			// back to string.Empty.
			if(lua_sandbox_ != null) {
				if(lua_sandbox_.CallLuaFunction("GetBearArmsAttachPositionLocatorName", returned_, arguments_)) {
					return Convert.ToString(returned_[0]);
				}
			}
			return string.Empty;
		}

		/// <summary>
        /// 装備形態「抱える」系の表示位置ボーンIdリストを取得する
		/// </summary>
		public List<int> GetBearArmsAttachPositionList() {
			if(lua_sandbox_ != null) {
				if(lua_sandbox_.CallLuaFunction("GetBearArmsAttachPositionList", returned_, arguments_)) {
					List<int> list = new List<int>();
					// The Lua result must come back as an object array in returned_[0]. Each
					// element is converted with Convert.ToInt32.
					object[] lResults = returned_[0] as object[];
					for (int ii = 0; ii < lResults.Length; ii++)
					{
						list.Add(Convert.ToInt32(lResults[ii]));
					}
					return list;
				}
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
			// A missing sandbox or a failed call yields a new empty list, never null.
			return new List<int>(0); 	// empty オブジェクト
		}

		/// <summary>
		/// フィールド表示の頭装備の位置の値を取得する。
		/// フィールド表示の装備品はフィールド表示用のLuaから取得する。
		/// </summary>
		/// <param name="tribe_id">部族ID</param>
		/// <param name="gender_id">性別ID</param>
		/// <returns>フィールド表示の装備品で指定した位置の値から取得したトランスフォーム済みの装備品位置</returns>
		public EquipmentTransform GetFiledHeadTransformAtTtibeGenderType(int tribe_id, int gender_id) {
			// Tribe and gender fill the first two argument slots for the field head transform
			// lookup.
			arguments_[0] = tribe_id;
			arguments_[1] = gender_id;
			return CallLuaEquipmentTransform("GetFiledHeadTransformPoint");
		}

		/// <summary>
		/// デフォルトの防具を取得する
		/// </summary>
		public int GetDefaultArmorId() {
			return default_common_armor_id_;
		}

		/// <summary>
		/// デフォルトの手袋を取得する
		/// </summary>
		public int GetDefaultGauntletId() {
			return default_common_gauntlet_id_;
		}

		/// <summary>
		/// デフォルトの靴を取得する
		/// </summary>
		public int GetDefaultBootsId() {
			return default_common_boots_id_;
		}

		/// <summary>
		/// デフォルトの武器Idを取得する
		/// </summary>
		public int GetDefaultWeaponId() {
			return default_common_weapon_id_;
		}

        /// <summary>
        /// Master-table ids returned by the default getters. They are fixed at construction, and no
        /// shown code changes them.
        /// </summary>
        int default_common_armor_id_ = 1;
        int default_common_gauntlet_id_ = 5;
        int default_common_boots_id_ = 6;
        int default_common_weapon_id_ = 3;

        /*
		 * setup methods
		 */
		public void SetupLuaEnvironment() {
			CpScriptEngine se = GetScriptEngine();
			
			// A fresh sandbox is requested for this helper rather than one shared with other
			// scripts.
			lua_sandbox_ = se.GetNewSandbox(); // モデル個別の設定を行うため
			
			// If the Lua file fails to load, setup stops before the argument arrays exist, so
			// arguments_ and returned_ stay null.
			if(lua_sandbox_.DoFile("Equipment/equipment_util.lua", null)==false) {	// 実行場所はResource/Lua/以下
				se.LogError(lua_sandbox_.LastErrorMessage);
				return;
			}
			
			// Both arrays hold kArgsLimitArrayCount (16) slots and are reused for every Lua call
			// made by this instance.
			arguments_ = new object[kArgsLimitArrayCount];
			returned_  = new object[kArgsLimitArrayCount];
			
			//　このユーティリティインスタンスたち用の環境を構築する
			if(lua_sandbox_.CallLuaFunction("SetupEquipmentUtilityEnvironment", returned_, arguments_)==false) {	
				// The environment-setup call gets the freshly allocated, empty arrays. On failure
				// the arrays remain allocated but the environment may be incomplete.
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				return;
			}
		}
		
		/*  getter/setter  */
		public object[] LuaArguments {
			// Returns the live shared array, not a copy, so writes through this property affect
			// the next Lua call.
			get {
				return arguments_;
			}
		}
		
		public object[] LuaReturned {
			get {
				return returned_;
			}
		}
		
		public CpGameMain GameMain {
			set {
				// Must be set before any method that resolves a user equipment id, since
				// GetEquipmentStatusInfo reads UserInfo from it.
				game_main_ = value;
			}
		}
		
		/// <summary>
		/// Holds a local transform. A new instance starts at zero position, identity rotation and
		/// unit scale, which is also what failed Lua calls return.
		/// </summary>
		public class EquipmentTransform {
			Vector3	position_ = Vector3.zero;
			Quaternion rotation_ = Quaternion.identity;
			Vector3	scale_ = Vector3.one;
			
			/*  constructor  */
			public EquipmentTransform() {}
			
			/*  getter/setter  */
			public UnityEngine.Vector3 Position {
				get {
					return position_;
				}
				set {
					position_ = value;
				}
			}
			
			public UnityEngine.Quaternion Rotation {
				get {
					return rotation_;
				}
				set {
					rotation_ = value;
				}
			}
			
			public UnityEngine.Vector3 Scale {
				get {
					return scale_;
				}
				set {
					scale_ = value;
				}
			}
		}
		
		/*　private properties  */
		SELLEVIK.Chopin.Script.CpScriptEngine script_engine_ = null;
		/// <summary>
		/// Set only by SetupLuaEnvironment. While it is null, every Lua getter returns its default
		/// value.
		/// </summary>
		SELLEVIK.Chopin.Script.CpLuaSandbox lua_sandbox_ = null;
		
		//　引数全部乗せはやり方としてよくないと思われるが
		//　今回は個別に書くより作業量が少ないと判断、
		
		static readonly int kArgsLimitArrayCount = 16;
		
		/// <summary>
		/// Shared argument and result buffers for every Lua call. Each call overwrites returned_,
		/// so read its results before making the next call.
		/// </summary>
		object[] arguments_ = null; 
		object[] returned_ = null;
		
		/// <summary>
		/// Back-reference used only through GetGameMain to reach the user's equipment container.
		/// </summary>
		CpGameMain game_main_ = null;

        /// <summary>
        /// 全部族で共通してる部族ID
        /// </summary>
        static readonly int kShareTribeId = 0;

        /// <summary>
        /// キャラクターの装備アイテムから目的のアイテムと装備の可不可の判断
		/// </summary>
		/// <param name="equipment_id"></param>
		/// <param name="equipment_prefab_id"></param>
		/// <param name="tribe"></param>
		/// <param name="gender"></param>
		/// <returns></returns>
        public static IEnumerable<ModelEquipmentTable.ModelEquipmentData> GetEquipmentModelList(int equipment_id, int equipment_prefab_id, int tribe, int gender)
        {
            // Searches every row of the model equipment table for entries matching the prefab id.
            return GetModelList(CpModelResourceTableAccessor.ModelEquipmentTable.GetAllData, equipment_id, equipment_prefab_id, tribe, gender);
        }

        private static IEnumerable<ModelEquipmentTable.ModelEquipmentData> GetModelList(List<ModelEquipmentTable.ModelEquipmentData> target_table_data, int equipment_id, int equipment_prefab_id, int tribe, int gender)
        {
            //指定した種族の物があるか
            var datasByTribeAndEquipmentPrefabId =
                from      x in target_table_data
                where     x.EquipmentPrefabId == equipment_prefab_id
                where     EquipmentTablePeer.CheckEquipped(equipment_id, tribe, gender)
                where     x.DeleteFlg == 0
                select    x;
            // The CheckEquipped condition does not depend on the row x, so it keeps or drops every
            // prefab match at once. Count() runs the query here, and returning it makes the caller
            // run it again.
            if (datasByTribeAndEquipmentPrefabId.Count() > 0)
            {
                return datasByTribeAndEquipmentPrefabId;
            }

            //共通指定の物で指定を作る
            var datasByAnyTribeAndEquipmentPrefabId =
                from      x in target_table_data
                where     x.EquipmentPrefabId == equipment_prefab_id
                where     EquipmentTablePeer.CheckEquipped(equipment_id, kShareTribeId, gender)
                where     x.DeleteFlg == 0
                select    x;
            // Retried with the shared tribe id 0, keeping the gender. This result is returned even
            // if it is empty.
            return datasByAnyTribeAndEquipmentPrefabId;
        }
        /// <summary>
        /// フィールドに置きたいModelが見つからない場合は指定種族、性別を無視する。
		/// </summary>
		/// <param name="equipment_prefab_id"></param>
		/// <param name="tribe"></param>
		/// <param name="gender"></param>
		/// <returns></returns>
        public static IEnumerable<ModelEquipmentTable.ModelEquipmentData> GetFieldModelList(int equipment_prefab_id, int tribe, int gender)
        {
            // Ignores tribe and gender: only the prefab id and DeleteFlg == 0 filter the rows.
            List<ModelEquipmentTable.ModelEquipmentData> target_table_data = CpModelResourceTableAccessor.ModelEquipmentTable.GetAllData;

            var datasByEquipmentPrefabId =
                from      x in target_table_data
                where     x.EquipmentPrefabId == equipment_prefab_id
                where     x.DeleteFlg == 0
                select    x;

            // Every branch below returns rows with the same prefab id and DeleteFlg filter, so the
            // result is that set, or an empty sequence when none match.
            if (datasByEquipmentPrefabId.Count() > 0)
            {
                var datas = from x in datasByEquipmentPrefabId select x;
                if (datas.Count() > 0)
                {
                    return datas;
                }
                else
                {
                    return datasByEquipmentPrefabId;
                }
            }

            //指定の装備品がない場合は除外設定を無視し、指定の装備品を参照する
			var result_datas =
                from      x in target_table_data
                where     x.EquipmentPrefabId == equipment_prefab_id
                where     x.DeleteFlg == 0
                select    x;
            // Re-selects the same rows. Count() enumerates the table once more before returning.
            var temp_datas = from x in result_datas select x;
            if (temp_datas.Count() > 0)
            {
                return temp_datas;
            }
            return result_datas;
        }

        public uint CalcEquipmentEstimationValue(CpEquipmentStatusInfo esi)
        {
			// Sums the nine status values and the rarity id. For example, Hp 10, Str 5, all other
			// stats 0 and RarityId 3 give 18.
			int estimation_value = 0;

			estimation_value += esi.Status.Hp;
			estimation_value += esi.Status.Str;
			estimation_value += esi.Status.Int;
			estimation_value += esi.Status.Vit;
			estimation_value += esi.Status.Mnd;
			estimation_value += esi.Status.Agi;
			estimation_value += esi.Status.Hit;
			estimation_value += esi.Status.Dodge;
			estimation_value += esi.Status.Cri;
			estimation_value += esi.RarityId;

			// A negative sum makes Convert.ToUInt32 throw OverflowException rather than wrap.
			return Convert.ToUInt32( estimation_value );
		}

        private void ClearLuaArgment()
        {
            // Sets all 16 argument slots to null. It needs arguments_ to be allocated first.
            for (int ii = 0; ii < kArgsLimitArrayCount; ++ii)
            {
                arguments_[ii] = null;
            }
        }

        private CpGameMain GetGameMain()
        {
            return game_main_;
        }

        private CpEquipmentStatusInfo GetEquipmentStatusInfo(UInt64 user_equipment_id)
        {
            // Resolves a user equipment id through GameMain's user info. game_main_ must already
            // be set.
            return GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
        }

        private CpScriptEngine GetScriptEngine() 
        {
			// The engine is searched for in the scene once and then cached. If none is found the
			// lookup repeats on the next call.
			if( null == script_engine_ ) 
			{
				script_engine_ = GameObject.FindObjectOfType<CpScriptEngine>();
            }
            return script_engine_;
        }


    };
}

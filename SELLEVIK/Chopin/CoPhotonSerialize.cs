/*
 * Converts several game data types to and from byte arrays so Photon can carry them over the
 * network. Register gives each type to PhotonPeer with a one-byte type code and a
 * serializer/deserializer pair, and Photon then calls that pair whenever an instance is sent or
 * received. Each serializer packs values one after another into a MemoryStream through
 * CpInazumaMsgPack. The matching deserializer unpacks them in exactly the same order into a newly
 * built object. Values are identified only by their position, so both halves of a pair must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Photon;
using ExitGames.Client.Photon;
using UniRx;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Holds no fields; the only state involved is Photon's type table, which Register fills.
	/// </summary>
	internal static class CoPhotonSerialize
	{
		/// <summary>
		/// Must run before any of these types is sent or received, because Photon can only handle a
		/// type once it is registered. The codes 84, 70, 66, 79 and 83 must be distinct and the
		/// same on every client, since the receiver chooses the deserializer by the code it reads.
		/// </summary>
		internal static void Register()
		{
			// CpCharaSaveFormat is registered with a pair that carries no data: every instance
			// goes out as the same eight bytes and comes back as a fresh object with an empty
			// name.
			PhotonPeer.RegisterType(typeof(CpCharaSaveFormat), 84, SerializeFieldUserCharaDataType_old, DeserializeFieldUserCharaDataType_old);
			PhotonPeer.RegisterType(typeof(CpFieldManager.FieldParticipant), 70, SerializeFieldParticipantType, DeserializeFieldParticipantType);
			PhotonPeer.RegisterType(typeof(CpFieldManager.BattleInfo), 66, SerializeFieldBattleInfoType, DeserializeFieldBattleInfoType);
			PhotonPeer.RegisterType(typeof(CpCharaSaveFormatForPhoton), 79, SerializeFieldUserCharaDataType, DeserializeFieldUserCharaDataType);
			
			PhotonPeer.RegisterType(typeof(CpBattleCharaParameter), 83, SerializeBattleCharaParameter, DeserializeBattleCharaParameter);
		}


		#region SerializeMethod
		//キャラデータ
		private static byte[] SerializeFieldUserCharaDataType(object customobject)
		{
			// Photon passes the value as object. The as-cast gives null for any other type, and in
			// that case the method returns null instead of bytes.
			var data = customobject as CpCharaSaveFormatForPhoton;
			if (data == null)
			{
				return null;
			}

			// Write order: name, seven avatar ints, five equipment ids, the sub-weapon list, the
			// accessory slot list, the accessory id list, then id, total experience and experience
			// for the main job and then the sub job. DeserializeFieldUserCharaDataType reads in
			// this same order.
			var stream = new System.IO.MemoryStream();

			//名前
			CpInazumaMsgPack.Pack(data.Name, stream);
			//アバター
			CpInazumaMsgPack.Pack(data.AvatarInfo.Tribe, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.Gender, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.HairType, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.EyeType, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.SurfacePalette, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.HairPalette, stream);
			CpInazumaMsgPack.Pack(data.AvatarInfo.EyePalette, stream);
			//装備
			CpInazumaMsgPack.Pack(data.EquipmentIdInfo.HeadEquipmentId, stream);
			CpInazumaMsgPack.Pack(data.EquipmentIdInfo.ArmorEquipmentId, stream);
			CpInazumaMsgPack.Pack(data.EquipmentIdInfo.GauntletEquipmentId, stream);
			CpInazumaMsgPack.Pack(data.EquipmentIdInfo.BootsEquipmentId, stream);
			CpInazumaMsgPack.Pack(data.EquipmentIdInfo.MainWeaponEquipmentId, stream);
			CpInazumaMsgPack.Pack(data.EquipmentInfo.SubWeaponInfoList, stream);
			//アクセサリー
			var auxiliary_slot_id_list = new List<int>();
			var auxiliary_user_equipment_id_list = new List<ulong>();
			data.EquipmentInfo.AuxiliaryEquipmentInfoList.ForEach(item =>
			{
				auxiliary_slot_id_list.Add(item.SlotId);
				auxiliary_user_equipment_id_list.Add(item.UserEquipmentId);
			});
			CpInazumaMsgPack.Pack(auxiliary_slot_id_list, stream);
			CpInazumaMsgPack.Pack(auxiliary_user_equipment_id_list, stream);

			//ジョブ
			CpInazumaMsgPack.Pack(data.MainJob.JobId, stream);
			// JobExpTotal is read through .Value, so only the number is packed and the wrapper
			// object is not.
			CpInazumaMsgPack.Pack(data.MainJob.JobExpTotal.Value, stream);
			CpInazumaMsgPack.Pack(data.MainJob.JobExp, stream);
			CpInazumaMsgPack.Pack(data.SubJob.JobId, stream);
			CpInazumaMsgPack.Pack(data.SubJob.JobExpTotal.Value, stream);
			CpInazumaMsgPack.Pack(data.SubJob.JobExp, stream);

			// ToArray copies only the bytes actually written, not the stream's unused buffer
			// capacity.
			return stream.ToArray();
		}

		//フィールドパーティ
		private static byte[] SerializeFieldParticipantType(object customobject)
		{
			var data = customobject as CpFieldManager.FieldParticipant;
			if (data == null)
			{
				return null;
			}

			// Writes player id and enemy id, then 25 stat values from parameter_: nine personal,
			// six element resists and ten status resists. This matches the first 25 entries of
			// SerializeBattleCharaParameter, but without weapons or abilities.
			var stream = new System.IO.MemoryStream();
			
			CpInazumaMsgPack.Pack(data.playerid_, stream);
			CpInazumaMsgPack.Pack(data.enemyid_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.hp_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.str_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.int_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.vit_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.mnd_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.agi_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.hit_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.dodge_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.PersonalData.cri_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_fire_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_ice_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_wind_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_thunder_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_light_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.ElementResist.resist_dark_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_poison_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_blind_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_slow_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_paralysis_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_silence_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_mute_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_confusion_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_sleep_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_petrification_, stream);
			CpInazumaMsgPack.Pack(data.parameter_.StatusStateResist.resist_stun_, stream);

			return stream.ToArray();
		}


		//フィールドイベントインフォ
		private static byte[] SerializeFieldBattleInfoType(object customobject)
		{
			// This serializer uses a direct cast instead of as. A non-null object of another type
			// therefore throws InvalidCastException rather than yielding null.
			var data = (CpFieldManager.BattleInfo)customobject;
			if (data == null)
			{
				return null;
			}

			var stream = new System.IO.MemoryStream();

			CpInazumaMsgPack.Pack(data.enemy_id_, stream);
			// player_list_ is packed as one list value, and the deserializer reads it back as
			// List<int>.
			CpInazumaMsgPack.Pack(data.player_list_, stream);

			return stream.ToArray();
		}

		//２つめキャラデータ
		private static object DeserializeFieldUserCharaDataType(byte[] bytes)
		{
			// Reads values in the order SerializeFieldUserCharaDataType wrote them; if one value
			// is skipped or reordered, every later value lands in the wrong field. The name comes
			// first because the constructor needs it.
			var stream = new MemoryStream(bytes);

			string name = CpInazumaMsgPack.Unpack<string>(stream);

			CpCharaSaveFormatForPhoton data = new CpCharaSaveFormatForPhoton(name);
			data.AvatarInfo.Tribe 				= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.Gender 				= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.HairType 			= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.EyeType 			= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.SurfacePalette		= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.HairPalette			= CpInazumaMsgPack.Unpack<int>(stream);
			data.AvatarInfo.EyePalette			= CpInazumaMsgPack.Unpack<int>(stream);
			//装備
			data.EquipmentIdInfo.HeadEquipmentId 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.EquipmentIdInfo.ArmorEquipmentId 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.EquipmentIdInfo.GauntletEquipmentId 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.EquipmentIdInfo.BootsEquipmentId 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.EquipmentIdInfo.MainWeaponEquipmentId	= CpInazumaMsgPack.Unpack<int>(stream);
			// The sub-weapon list is unpacked as List<object>, and each item goes through
			// Convert.ToUInt64, which accepts whatever numeric type the unpacker produced. Slots
			// are numbered from 1: a two-item list calls SetSubWeapon(1, first) and then
			// SetSubWeapon(2, second).
			var weapon_info_list = CpInazumaMsgPack.Unpack<List<object>>(stream);
			for (int i = 1; i <= weapon_info_list.Count; i++)
			{
				data.EquipmentInfo.SetSubWeapon(i, Convert.ToUInt64(weapon_info_list[i - 1]));
			}
			//アクセサリー
			var slot_id_list = CpInazumaMsgPack.Unpack<List<int>>(stream);
			var user_equipment_id_list = CpInazumaMsgPack.Unpack<List<ulong>>(stream);
			// Pairs only as many entries as the shorter list holds. With 3 slot ids and 2
			// equipment ids, two accessories are set and the third slot id is ignored.
			var auxiliary_count = Math.Min(slot_id_list.Count, user_equipment_id_list.Count);
			for (int i = 0; i < auxiliary_count; ++i)
			{
				data.EquipmentInfo.SetAuxiliaryEquipment(slot_id_list[i], user_equipment_id_list[i]);
			}

			var main_job_id = CpInazumaMsgPack.Unpack<int>(stream);
			var main_job_exp_total = CpInazumaMsgPack.Unpack<int>(stream);
			// This value must still be read so that the sub job values after it start at the right
			// stream position.
			var main_job_exp = CpInazumaMsgPack.Unpack<int>(stream);
			// The handler is attached before MainJobId.Value is assigned, so that the assignment
			// on the following line can reach it. The handler stores the decoded total experience
			// on MainJob and marks the job available.
			data.MainJobId.Subscribe(job_id =>
				{
					data.MainJob.JobExpTotal.Value = main_job_exp_total;
					data.MainJob.SetAvailable(true);
				});
			data.MainJobId.Value = main_job_id;
			
			var sub_job_id = CpInazumaMsgPack.Unpack<int>(stream);
			var sub_job_exp_total = CpInazumaMsgPack.Unpack<int>(stream);
			var sub_job_exp = CpInazumaMsgPack.Unpack<int>(stream);
			// Same pattern as the main job: subscribe first, then assign the decoded sub job id.
			data.SubJobId.Subscribe(job_id =>
				{
					data.SubJob.JobExpTotal.Value = sub_job_exp_total;
					data.SubJob.SetAvailable(true);
				});
			data.SubJobId.Value = sub_job_id;

			return data;
		}

		private static object DeserializeFieldParticipantType(byte[] bytes)
		{
			var stream = new MemoryStream(bytes);

			// parameter_ is created before any assignment because all 25 stats are written into
			// its PersonalData, ElementResist and StatusStateResist members.
			CpFieldManager.FieldParticipant data = new CpFieldManager.FieldParticipant();
			data.parameter_ = new CpBattleCharaParameter();

			// Order here is player id, enemy id, then the stats exactly as
			// SerializeFieldParticipantType wrote them.
			data.playerid_ 					= CpInazumaMsgPack.Unpack<int>(stream);
			data.enemyid_ 					= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.hp_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.str_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.int_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.vit_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.mnd_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.agi_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.hit_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.dodge_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.PersonalData.cri_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_fire_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_ice_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_wind_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_thunder_	= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_light_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.ElementResist.resist_dark_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_poison_			= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_blind_			= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_slow_			= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_paralysis_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_silence_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_mute_			= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_confusion_		= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_sleep_			= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_petrification_	= CpInazumaMsgPack.Unpack<int>(stream);
			data.parameter_.StatusStateResist.resist_stun_			= CpInazumaMsgPack.Unpack<int>(stream);
			return data;
		}

		//フィールド用トライブイベントインフォ
		private static object DeserializeFieldBattleInfoType(byte[] bytes)
		{
			var stream = new MemoryStream(bytes);

			CpFieldManager.BattleInfo data = new CpFieldManager.BattleInfo();

			data.enemy_id_ 					= CpInazumaMsgPack.Unpack<int>(stream);
			// Each decoded id is appended to player_list_ of the new object, so that list must
			// already exist once BattleInfo is constructed. An empty list leaves player_list_ as
			// the constructor created it.
			var player_list					= CpInazumaMsgPack.Unpack<List<int>>(stream);
			for(int i = 0; i < player_list.Count; ++i)
			{
				data.player_list_.Add(player_list[i]);
			}
			return data;
		}
		#endregion SerializeMethod

		#region DeserializeMethod
		/// <summary>
		/// Ignores its argument and returns eight bytes. All of them are zero, since a new byte
		/// array starts zeroed, and the deserializer below never reads them.
		/// </summary>
		private static byte[] SerializeFieldUserCharaDataType_old(object customobject)
		{

			return new byte[8];
		}

		/// <summary>
		/// Ignores the bytes and returns a new CpCharaSaveFormat with an empty-string name, so
		/// nothing of the sender's object arrives.
		/// </summary>
		private static object DeserializeFieldUserCharaDataType_old(byte[] bytes)
		{
			return new CpCharaSaveFormat(string.Empty);
		}

		private static byte[] SerializeBattleCharaParameter(object customobject)
		{
			// Same null rule as the other serializers: any other type gives null instead of bytes.
			var data = customobject as CpBattleCharaParameter;
			if (data == null)
			{
				return null;
			}

			// Layout: 25 stats in the same order SerializeFieldParticipantType uses, then the
			// weapon kind of slots 0 and 1, then six ability entries.
			var stream = new System.IO.MemoryStream();

			//パーソナルデータ
			CpInazumaMsgPack.Pack(data.PersonalData.hp_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.str_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.int_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.vit_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.mnd_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.agi_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.hit_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.dodge_, stream);
			CpInazumaMsgPack.Pack(data.PersonalData.cri_, stream);
			//属性データ
			CpInazumaMsgPack.Pack(data.ElementResist.resist_fire_, stream);
			CpInazumaMsgPack.Pack(data.ElementResist.resist_ice_, stream);
			CpInazumaMsgPack.Pack(data.ElementResist.resist_wind_, stream);
			CpInazumaMsgPack.Pack(data.ElementResist.resist_thunder_, stream);
			CpInazumaMsgPack.Pack(data.ElementResist.resist_light_, stream);
			CpInazumaMsgPack.Pack(data.ElementResist.resist_dark_, stream);
			//状態異常データ
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_poison_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_blind_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_slow_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_paralysis_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_silence_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_mute_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_confusion_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_sleep_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_petrification_, stream);
			CpInazumaMsgPack.Pack(data.StatusStateResist.resist_stun_, stream);
			//ウェポン
			CpInazumaMsgPack.Pack(data.Get_Weapon(0).kind_, stream);
			CpInazumaMsgPack.Pack(data.Get_Weapon(1).kind_, stream);
			//ability
			var skill_list_cnt	= data.AbilityIDList.Count;
			var skill_index		= 0;
			for(; skill_index < skill_list_cnt; skill_index++)
			{
				CpInazumaMsgPack.Pack(data.AbilityIDList[skill_index], stream);
			}
			for(; skill_index < 6; skill_index++)
			{
				CpInazumaMsgPack.Pack(-1, stream);
			}
			
			return stream.ToArray();
		}

		private static object DeserializeBattleCharaParameter(byte[] bytes)
		{
			// Reads fields in SerializeBattleCharaParameter's order into a fresh
			// CpBattleCharaParameter.
			var stream = new MemoryStream(bytes);

			CpBattleCharaParameter data = new CpBattleCharaParameter();

			//パーソナルデータ
			data.PersonalData.hp_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.str_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.int_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.vit_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.mnd_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.agi_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.hit_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.dodge_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.PersonalData.cri_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			//属性データ
			data.ElementResist.resist_fire_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.ElementResist.resist_ice_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.ElementResist.resist_wind_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.ElementResist.resist_thunder_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.ElementResist.resist_light_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.ElementResist.resist_dark_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			//状態異常データ
			data.StatusStateResist.resist_poison_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_blind_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_slow_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_paralysis_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_silence_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_mute_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_confusion_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_sleep_ 		= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_petrification_= CpInazumaMsgPack.Unpack<int>(stream);
			data.StatusStateResist.resist_stun_			= CpInazumaMsgPack.Unpack<int>(stream);
			//ウェポン
			data.Get_Weapon(0).kind_ 	= CpInazumaMsgPack.Unpack<int>(stream);
			data.Get_Weapon(1).kind_		= CpInazumaMsgPack.Unpack<int>(stream);
			//ability
			for(var list_index = 0; list_index < 6; list_index++)
			{
				// The writer pads the list with a plain -1, which is not an ability record.
				if (stream.ReadByte() == 0xFF)
				{
					continue;
				}
				// A first byte other than 0xFF belongs to a record. The position therefore steps
				// back one byte so that the whole AbilityData unpacks from its start. This depends
				// on the padding -1 being packed as the single byte 0xFF; otherwise every later
				// entry would be read from a misaligned position.
				stream.Seek(-1, SeekOrigin.Current);
				var ability_data	= CpInazumaMsgPack.Unpack<CpBattleCharaParameter.AbilityData>(stream);
				// A record whose AbilityID is -1 is also left out. As a result AbilityIDList holds
				// only real abilities, between zero and six of them.
				if (ability_data.AbilityID != -1)
				{
					data.AbilityIDList.Add(ability_data);
				}
			}

			// The returned object has stats and weapon kinds set; the list holds only the
			// abilities that passed both checks.
			return data;
		}
		#endregion DeserializeMethod

	}
}

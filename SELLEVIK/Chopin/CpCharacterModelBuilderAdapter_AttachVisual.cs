/*
 * Shows or hides hair, ear, beard, hair skin and tail models according to the equipped head and
 * armor pieces. Execute runs SetHeadVisual, then SetArmorVisual, then notifies the listener with
 * the given user_data. Each method starts with every part visible. Only when the slot holds a
 * valid equipment id whose table row has EquipmentKind 1 does it replace those defaults with bit
 * flag tests on that row's ModelType. Otherwise all the listed parts are switched on, so removing
 * a piece brings them back.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_AttachVisual : CpCharacterModelBuilderAdapter
	{
		public CpCharacterModelBuilderAdapter_AttachVisual(CpModelBuilder builder)
		: base(builder)
		{
		}

		public override void Execute(System.Object user_data, ICpCharacterModelBuilderAdapterListener listener)
		{
			SetHeadVisual();
			SetArmorVisual();

			if (null != listener)
			{
				listener.OnComplete_CharacterModelBuilderAdapter(user_data);
			}
		}

		private void SetHeadVisual()
		{
			bool is_visual_hair_front = true;
			bool is_visual_hair_top = true;
			bool is_visual_hair_rear = true;
			bool is_visual_ears = true;
			bool is_visual_rabbit_ears = true;
			bool is_visual_beard = true;

			if (CpEquipmentIdInfo.IsValidEquipmentId(Builder.EquipmentIdInfo.HeadEquipmentId))
			{
				EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(Builder.EquipmentIdInfo.HeadEquipmentId);
				if(1 == equipment_data.EquipmentKind)
				{
					is_visual_hair_front = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 1);
					is_visual_hair_top = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 2);
					is_visual_hair_rear = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 4);
					// Each mask is passed to CheckBitFlag as it stands. The ear mask 56 and the
					// rabbit ear mask 32 overlap, and both results come from the same ModelType
					// value.
					is_visual_ears = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 56);
					is_visual_beard = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 64);
					is_visual_rabbit_ears = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 32);
				}
			}

			// 毛：前
			foreach (Graphic.CpModel model_hair_front in Builder.HairFrontModelList)
			{
				model_hair_front.gameObject.SetActive(is_visual_hair_front);
			}

			// 毛：上
			foreach (Graphic.CpModel model_hair_top in Builder.HairTopModelList)
			{
				model_hair_top.gameObject.SetActive(is_visual_hair_top);
			}

			// 毛：後ろ
			foreach (Graphic.CpModel model_hair_rear in Builder.HairRearModelList)
			{
				model_hair_rear.gameObject.SetActive(is_visual_hair_rear);
			}

			// 猫耳
			foreach (Graphic.CpModel model_ears in Builder.EarModelList)
			{
				model_ears.gameObject.SetActive(is_visual_ears);
			}

			// 兎耳
			foreach (Graphic.CpModel model_rabbit_ears in Builder.RabbitEarModelList)
			{
				model_rabbit_ears.gameObject.SetActive(is_visual_rabbit_ears);
			}

			// 髭
			foreach (Graphic.CpModel model_beard in Builder.BeardModelList)
			{
				model_beard.gameObject.SetActive(is_visual_beard);
			}

			// スキン
			foreach (Graphic.CpModel skin in Builder.HairSkinModelList)
			{
				// The hair skin models follow the top hair flag rather than a flag of their own,
				// so they appear and disappear together with the top hair.
				skin.gameObject.SetActive(is_visual_hair_top);
			}
		}

		private void SetArmorVisual()
		{
			bool is_visual_tail = true;

			if (CpEquipmentIdInfo.IsValidEquipmentId(Builder.EquipmentIdInfo.ArmorEquipmentId))
			{
				EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(Builder.EquipmentIdInfo.ArmorEquipmentId);
				if(1 == equipment_data.EquipmentKind)
				{
					// Only the tail depends on the armor, and mask 512 of the armor row's
					// ModelType decides it.
					is_visual_tail = Core.CpUtility.CheckBitFlag(equipment_data.ModelType, 512);
				}
			}

			// 尻尾
			foreach (Graphic.CpModel tail in Builder.TailModelList)
			{
				tail.gameObject.SetActive(is_visual_tail);
			}
		}

	}
}

/*
 * Abstract holder of a model's name, ID, motion path, scale, and avatar and equipment info, with
 * Import overloads that copy from another instance or from a single part.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public abstract class CpModelBuildingInfomation
	{
		public string Name { get; set; }
		public int ID { get; set; }
		/// <summary>
		/// The base getter returns a new object on every read and the setter stores nothing, so
		/// Import through these members keeps state only where a subclass overrides them.
		/// </summary>
		public virtual CpAvatarInfo AvatarInfo
		{
			get { return new CpAvatarInfo(); }
			protected set { }
		}
		public virtual CpEquipmentIdInfo EquipmentIdInfo
		{
			get { return new CpEquipmentIdInfo(); }
			protected set { }
		}

		public string DesignedMotionPath { get; set; }
		public float ScaleRate { get; set; }

		public CpModelBuildingInfomation()
		{
			Name = string.Empty;
			DesignedMotionPath = string.Empty;
			ScaleRate = 1.0f;
		}

		/// <summary>
		/// Copies the name, avatar, equipment and motion path from rhs. ID and ScaleRate keep their
		/// current values.
		/// </summary>
		public virtual void Import( CpModelBuildingInfomation rhs )
		{
			Name = rhs.Name;
			AvatarInfo.Import(rhs.AvatarInfo);
			EquipmentIdInfo.Import(rhs.EquipmentIdInfo);
			DesignedMotionPath = rhs.DesignedMotionPath;
		}

		public void Import( CpAvatarInfo avatar )
		{
			AvatarInfo.Import(avatar);
		}

		public void Import( CpEquipmentIdInfo equip )
		{
			EquipmentIdInfo.Import(equip);
		}
	}
}

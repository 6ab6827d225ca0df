using System;
using System.Collections.Generic;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// One item the user owns: its id, master data, level from experience, limit break rank,
	/// plus points and abilities, and the status computed from them.
	/// </summary>
	public class CpEquipmentStatusInfo : CpSaveData
	{
		public static readonly double[] auxiliary_rarity_revise = { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };

		public ulong UserEquipmentId { get; set; }
		public int EquipmentId { get; set; }
		public int LimitBreakRank { get; set; }
		public int Exp { get; set; }
		public int Level { get; set; }
		public bool IsEquiped { get; set; }
		public bool IsFavorite { get; set; }
		public bool Favorite { get { return IsFavorite; } }
		public bool Deleted { get; set; }
		public int GetRoute { get; set; }
		public ulong GetTimestamp { get; set; }
		public int EquipmentCharaIndex { get; set; }
		public bool IsInCloset { get; set; }
		public bool IsInAvatar { get; set; }
		public bool IsInAuxiliary { get; set; }
		public bool IsCalculated { get; private set; }
		public CpEquipmentIntensificationPoint PlusPoint { get; private set; } = new CpEquipmentIntensificationPoint();
		public List<int> AbilityStatusIdList { get; private set; } = new List<int>();
		public CalculatedEquipmentStatus Status { get; private set; } = new CalculatedEquipmentStatus();

		public EquipmentTable.EquipmentData EquipmentData { get { return EquipmentTablePeer.GetByPk( EquipmentId ); } }

		public bool IsValid()
		{
			return UserEquipmentId != CpEquipmentInfoBase.kNotSetUserEquipmentId && EquipmentId > 0;
		}

		public void RecalculateAllParameter()
		{
			IsCalculated = true;
		}
	}
}

/*
 * Holds eight integer equipment bonuses (HP, MP, str, vit, int, agi, hit, weight) that scripts can
 * read and write through paired properties. A new instance starts with every bonus at zero. Import
 * copies the values from another instance in one step.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass("ChopinEquipPlus")]
	public class CpChopinEquipPlus
	{
		int plus_hp_;
		int plus_mp_;
		int plus_str_;
		int plus_vit_;
		int plus_int_;
		int plus_agi_;
		int plus_hit_;
		int plus_weight_;

		public CpChopinEquipPlus()
		{
			this.plus_hp_  = 0;
			this.plus_mp_  = 0;
			this.plus_str_ = 0;
			this.plus_vit_ = 0;
			this.plus_int_ = 0;
			this.plus_agi_ = 0;
			this.plus_hit_ = 0;
			this.plus_weight_ = 0;
		}

		public int PlusHP
		{
			get{ return plus_hp_; }
			set{ plus_hp_ = value; }
		}

		public int PlusMP
		{
			get{ return plus_mp_; }
			set{ plus_mp_ = value; }
		}

		public int PlusStr
		{
			get{ return plus_str_; }
			set{ plus_str_ = value; }
		}

		public int PlusVit
		{
			get{ return plus_vit_; }
			set{ plus_vit_ = value; }
		}

		public int PlusInt
		{
			get{ return plus_int_; }
			set{ plus_int_ = value; }
		}

		public int PlusAgi
		{
			get{ return plus_agi_; }
			set{ plus_agi_ = value; }
		}

		public int PlusHit
		{
			get{ return plus_hit_; }
			set{ plus_hit_ = value; }
		}

		public int PlusWeight
		{
			get{ return plus_weight_; }
			set{ plus_weight_ = value; }
		}

		/// <summary>
		/// Kept out of script binding by CpLuaIgnoreBind; overwrites every bonus here with rhs's
		/// values, so the two match but stay separate objects, and a null rhs throws
		/// NullReferenceException.
		/// </summary>
		[CpLuaIgnoreBind]
		public void Import(CpChopinEquipPlus rhs)
		{
			plus_hp_  = rhs.PlusHP;
			plus_mp_  = rhs.PlusMP;
			plus_str_ = rhs.PlusStr;
			plus_vit_ = rhs.PlusVit;
			plus_int_ = rhs.PlusInt;
			plus_agi_ = rhs.PlusAgi;
			plus_hit_ = rhs.PlusHit;
			plus_weight_ = rhs.PlusWeight;
		}
	}
}

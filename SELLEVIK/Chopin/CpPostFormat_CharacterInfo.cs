/*
 * Holds a snapshot of a character's look: tribe, gender, hair and eye types and three palette
 * values. All seven are copied from a CpAvatarInfo when the object is built, and afterwards they
 * can only be read through getters. Every field carries a CpSerializeField attribute with its own
 * tag.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterInfo
	{
		[CpSerializeField(tag = 0, c = "t")]
		private int tribe_ = 0;
		[CpSerializeField(tag = 1, c = "g")]
		private int gender_ = 0;
		[CpSerializeField(tag = 2, c = "h")]
		private int hair_type_ = 0;
		[CpSerializeField(tag = 3, c = "e")]
		private int eye_type_ = 0;
		[CpSerializeField(tag = 4, c = "sp")]
		private int surface_palette_ = 0;
		[CpSerializeField(tag = 5, c = "hp")]
		private int hair_palette_ = 0;
		[CpSerializeField(tag = 6, c = "ep")]
		private int eye_palette_ = 0;
		
		private CpPostFormat_CharacterInfo(){ }
		
		/// <summary>
		/// Copies all seven values at once as ints, so later changes to info do not reach this
		/// object.
		/// </summary>
		public CpPostFormat_CharacterInfo( CpAvatarInfo info ){
			tribe_ = info.Tribe;
			gender_ = info.Gender;
			hair_type_ = info.HairType;
			eye_type_ = info.EyeType;
			surface_palette_ = info.SurfacePalette;
			hair_palette_ = info.HairPalette;
			eye_palette_ = info.EyePalette;
		}
		
		public int Tribe		{ get{ return tribe_;}			}
		public int Gender		{ get{ return gender_;}			}
		public int HairType		{ get{ return hair_type_;}			}
		public int EyeType		{ get{ return eye_type_;}			}
		public int SurfacePalette { get{ return surface_palette_;}	}
		public int HairPalette	{ get{ return hair_palette_;}		}
		public int EyePalette	{ get{ return eye_palette_;}		}
	}
}

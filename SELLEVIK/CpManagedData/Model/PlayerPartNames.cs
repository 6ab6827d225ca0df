/*
 * Holds fixed lists of name fragments for the shield, weapon, headgear, armor, body and shadow
 * groups of player model parts. The HeadGear, Armor and Body entries are mostly codes wrapped in
 * underscores, and Body also lists three longer full names. Each getter returns the shared array,
 * so writing into it changes the list for every caller.
 */
namespace CpManagedData.Model
{
	public static class PlayerPartNames
	{
        private static readonly string[]    _modelNamesShield       = { "shield" };
        private static readonly string[]    _modelNamesWeapon       = { "weapon" };
        private static readonly string[]    _modelNamesHeadGear     = { "_cap_" };
        private static readonly string[]    _modelNamesArmor        = { "_bdy_", "_gnt_", "_hnd_", "_bot_", "_fot_" };
        private static readonly string[]    _modelNamesBody         = { "_bhd_", "_brw_", "_ear_", "_eye_", "_fac_", "_hed_", "Pa_com_bdy_com", "Pa_com_hnd_com", "Pa_com_fot_com" };
        private static readonly string[]    _modelNamesShadow       = { "shadow" };
		
		public static string[] Shield
		{
			get{ return _modelNamesShield; }
		}
		
		public static string[] Weapon
		{
			get{ return _modelNamesWeapon; }
		}
		
		public static string[] HeadGear
		{
			get{ return _modelNamesHeadGear; }
		}
		
		public static string[] Armor
		{
			get{ return _modelNamesArmor; }
		}
		
		public static string[] Body
		{
			get{ return _modelNamesBody; }
		}
		
        public static string[] Shadow
		{
            get{ return _modelNamesShadow; }
		}
	}
}

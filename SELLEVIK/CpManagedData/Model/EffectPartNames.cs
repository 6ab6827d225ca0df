/*
 * Holds fixed one-element lists of name fragments for effect-related model parts. The Effect entry
 * "Eff_" and the SystemEffect entry "eff_" differ only in the case of the first letter. Getters
 * return the shared arrays, not copies.
 */
namespace CpManagedData.Model
{
	public static class EffectPartNames
	{
        private static readonly string[]    _modelNamesEffect       = { "Eff_" };
        private static readonly string[]    _modelNamesAbility      = { "Ability_" };
        private static readonly string[]    _modelNamesAttackHit    = { "AttackHit" };
        private static readonly string[]    _modelNamesBMChant      = { "BM_Chant" };
        private static readonly string[]    _modelNamesSystemEffect = { "eff_" };
		
		public static string[] Effect
		{
			get{ return _modelNamesEffect; }
		}
		
		public static string[] Ability
		{
			get{ return _modelNamesAbility; }
		}
		
		public static string[] AttackHit
		{
			get{ return _modelNamesAttackHit; }
		}
		
		public static string[] BMChant
		{
			get{ return _modelNamesBMChant; }
		}

		public static string[] SystemEffect
		{
			get{ return _modelNamesSystemEffect; }
		}
	}
}

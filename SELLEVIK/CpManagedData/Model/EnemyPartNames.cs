/*
 * Holds fixed one-element lists of name fragments for enemy model parts, including the same
 * "shadow" entry that PlayerPartNames has. Getters return the shared arrays, not copies.
 */
namespace CpManagedData.Model
{
	public static class EnemyPartNames
	{
        private static readonly string[]    _modelNamesEN           = { "EN_" };
        private static readonly string[]    _modelNamesBS           = { "BS_" };
        private static readonly string[]    _modelNamesShadow       = { "shadow" };
		
		public static string[] EN
		{
			get{ return _modelNamesEN; }
		}
		
		public static string[] BS
		{
			get{ return _modelNamesBS; }
		}
		
		public static string[] Shadow
		{
            get{ return _modelNamesShadow; }
		}
	}
}

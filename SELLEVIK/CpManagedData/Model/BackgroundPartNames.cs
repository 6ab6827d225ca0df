/*
 * Holds fixed lists of name strings for the ground, sky and UV groups of a background model. Each
 * getter returns the shared array itself, not a copy.
 */
namespace CpManagedData.Model
{
	public static class BackgroundPartNames
	{
        private static readonly string[]	_modelNamesGround	= { "ground", "Ground" };
        private static readonly string[]    _modelNamesSky 		= { "sky", "Sky" };
		private static readonly string[]		_modelNamesUV		= { "UV", "UV1", "UV2" };
		
		public static string[] Ground
		{
			get{ return _modelNamesGround; }
		}
		
		public static string[] Sky
		{
			get{ return _modelNamesSky; }
		}
		
		public static string[] UV
		{
			get{ return _modelNamesUV; }
		}
	}
}

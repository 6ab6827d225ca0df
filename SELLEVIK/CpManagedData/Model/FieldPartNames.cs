/*
 * Holds fixed lists of name strings for field model parts. The sky and UV lists match
 * BackgroundPartNames, while Ground uses different words and there is an extra Assets list.
 * Getters return the shared arrays.
 */
namespace CpManagedData.Model
{
	public static class FieldPartNames
	{
        private static readonly string[]	_modelNamesGround		= { "cliff", "outfield" };
        private static readonly string[]    _modelNamesSky 			= { "sky", "Sky" };
		private static readonly string[]	_modelNamesUV			= { "UV", "UV1", "UV2" };
        private static readonly string[]    _modelNamesAssets       = { "assets" };
		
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
		
		public static string[] Assets
		{
			get{ return _modelNamesAssets; }
		}
	}
}

namespace SELLEVIK.Chopin.Script
{
	/// <summary>
	/// A Lua file loader: registered with CpLuaFileUtility.AddLoader, it serves the scripts that
	/// require and DoFile read.
	/// </summary>
	public interface ICpLuaFileLoader : UniLua.ILuaFileLoader
	{
	}
}

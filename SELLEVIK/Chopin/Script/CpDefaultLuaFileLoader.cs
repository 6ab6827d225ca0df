using System.IO;
using UniLua;

namespace SELLEVIK.Chopin.Script
{
	/// <summary>
	/// Luaファイルのロードを行うクラスです。
	/// </summary>
	public class CpDefaultLuaFileLoader : ICpLuaFileLoader, ILuaFileLoader
	{
		/// <summary>
		/// ファイルのルートディレクトリ
		/// </summary>
		private string dir_path_;

		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpDefaultLuaFileLoader( string dir_path )
		{
			// ディレクトリのフルパスを保存
			dir_path_ = dir_path ;
		}
		
		/// <summary>
		/// 指定したファイル名のストリームを返します。
		/// </summary>
		/// <param name="file_name">ファイル名</param>
		public Stream OpenFile( string file_name )
		{
			// The name is joined with "/" as given and not checked; FileMode.Open throws if the
			// file does not exist, so the caller closes the returned stream.
			return new FileStream(  string.Format( "{0}/{1}", dir_path_, file_name), FileMode.Open, FileAccess.Read ) ;
		}

		
		/// <summary>
		/// 指定したファイルが存在するかどうか返します。
		/// </summary>
		/// <param name="file_name">ファイルの名前</param>
		public bool Readable( string file_name )
		{
			return File.Exists( string.Format( "{0}/{1}", dir_path_, file_name ) ) ;
		}
	}
}

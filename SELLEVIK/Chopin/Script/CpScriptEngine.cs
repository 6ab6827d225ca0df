using System;
using System.IO;
using UnityEngine;
using UniLua;

namespace SELLEVIK.Chopin.Script
{
	/// <summary>
	/// スクリプトエンジンの挙動を操作するコンポーネントです。
	/// </summary>
	[AddComponentMenu("Chopin/基本/スクリプトエンジン")]
	public class CpScriptEngine : MonoBehaviour
	{
		/// <summary>
		/// メインスレッド
		/// </summary>
		private CpLua main_thread_ ;
		
		/// <summary>
		/// スレッドカウンタ
		/// </summary>
		private ulong thread_counter_ ;
		

		/// <summary>
		/// 	サンドボックスカウンタ 
		/// </summary>
		private ulong sandbox_counter_ ;
		
		/// <summary>
		/// 	メインスタックの最大サイズ
		/// </summary>
		[SerializeField]
		private int max_stack_size_ = 512 ;

		/// <summary>
		/// 	メインスタックの使用されているサイズ
		/// </summary>
		public int UsedMainStackSize{ get{ return main_thread_.UsedStackSize ; } }
		
		/// <summary>
		/// 	メインスタックの最大サイズ
		/// </summary>
		public int MaxMainStackSize{ get{ return main_thread_.MaxStackSize ; } }

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// スクリプトエンジン初期化
			main_thread_ = CpLua.Create() ;
			// Fails startup outright when the Lua stack cannot grow to max_stack_size_ slots.
			if( main_thread_.LuaState.CheckStack( max_stack_size_ ) == false )
			{
				throw new Exception( "Script engine exception : Not allocate stack." ) ;
			}
		}
		
		/// <summary>
		/// スクリプト実行に使用できるスレッドを取得します。
		/// </summary>
		public CpLua GetNewThread()
		{
			// Thread names come from a counter that only goes up, so each name is unique during
			// the lifetime of this component.
			CpLua current = main_thread_.CreateThread( thread_counter_.ToString() ) ;
			thread_counter_ += 1 ;
			return current ;
		}
		
		/// <summary>
		/// サンドボックススクリプト実行に使用できるスレッドを取得します。
		/// </summary>
		public CpLuaSandbox GetNewSandbox()
		{
			CpLuaSandbox sandbox ;
			sandbox = CpLuaSandbox.Create( main_thread_, sandbox_counter_.ToString() ) ;
			sandbox_counter_++ ;
			
			return sandbox ;
		}
		
		
		/// <summary>
		/// サンドボックスの内容を標準出力に出します。
		/// </summary>
		public void DumpSandbox( CpLuaSandbox sandbox )
		{
			//テーブルを参照してダンプ
			CpLuaSandboxManager.GetSandbox( sandbox.OwnerThread.LuaState, sandbox.Name );
			Log( CpLuaDebug.DumpTable( sandbox.OwnerThread.LuaState ) );
			sandbox.OwnerThread.LuaState.Pop( 1 );
		}
		
		/// <summary>
		/// スクリプト側からのログを受け取ります。
		/// </summary>
		/// <param name="log_text">ログの内容</param>
		public void Log( string log_text )
		{
			if(Debug.isDebugBuild)
			{
			}
		}
		
		/// <summary>
		/// スクリプト側からのエラーログを受け取ります。
		/// </summary>
		/// <param name="log_text">ログの内容</param>
		public void LogError( string log_text )
		{
			if(Debug.isDebugBuild)
			{
			}
		}
		
	}
}

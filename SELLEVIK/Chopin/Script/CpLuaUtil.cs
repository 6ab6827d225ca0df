using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UniLua;
using UnityEngine;
using ConditionalAttribute = System.Diagnostics.ConditionalAttribute;

namespace SELLEVIK.Chopin.Script
{
	#region Extensions

	[AttributeUsage( AttributeTargets.Method, AllowMultiple = false )]
	public sealed class CpLuaMultiReturnAttribute : Attribute
	{
		public CpLuaMultiReturnAttribute()
		{
		}
	}

	/// <summary>
	/// Lua에서 무시되는 함수 또는 프로퍼티를 선언합니다.
	/// </summary>
	[AttributeUsage( AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false )]
	public sealed class CpLuaIgnoreBindAttribute : Attribute
	{
		public CpLuaIgnoreBindAttribute()
		{
		}
	}

	/// <summary>
	/// Lua에 바인딩 해주는 모듈의 이름을 변경 할 때 사용합니다.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public sealed class CpLuaClassAttribute : Attribute
	{
		private string module_name_ = string.Empty;

		public CpLuaClassAttribute()
		{
		}

		public CpLuaClassAttribute( string module_name )
		{
			this.module_name_ = module_name;
		}

		public string ModuleName
		{
			get { return this.module_name_; }
		}
	}

	/// <summary>
	/// IL2CPP를 사용할려는 함수의 인자를 줄일 때 사용합니다.
	/// </summary>
	[AttributeUsage( AttributeTargets.Method, AllowMultiple = false )]
	public sealed class CpLuaDirectBindAttribute : Attribute
	{
		public CpLuaDirectBindAttribute()
		{
		}
	}

	public class CpLuaTable : Dictionary<string, object>
	{
		public CpLuaTable()
		{
		}
	}

	#endregion

	#region Managers

	#region Module Manager

	/// <summary>
	/// Lua 모듈 관리를 담당합니다.
	/// </summary>
	internal static class CpLuaModuleManager
	{
		#region Fields

		/// <summary>
		/// Lua 모듈 테이블입니다.
		/// </summary>
		private static Dictionary<string, ICpLuaModule> name_module_table_ = null;

		/// <summary>
		/// 원본 타입을 통해 Lua 모듈을 검출하는 테이블입니다.
		/// </summary>
		private static Dictionary<Type, ICpLuaModule> original_type_module_table_ = null;

		/// <summary>
		/// Module Resolver
		/// </summary>
		private static List<ICpLuaModuleResolver> module_resolver_list_ = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Module Manager의 기본 생성자입니다.
		/// </summary>
		static CpLuaModuleManager()
		{
			// Runs on first access to the class, so the assembly scan happens lazily before any
			// lookup.
			SetupLuaModule();
		}

		#endregion

		#region Public Methods

		public static void RegisterModuleResolver( ICpLuaModuleResolver resolver )
		{
			if ( module_resolver_list_.Contains( resolver ) )
			{
				// 이미 추가되어 있습니다.
				return;
			}

			// 리졸버 추가.
			module_resolver_list_.Add( resolver );
		}

		public static void UnregisterModuleResolver( ICpLuaModuleResolver resolver )
		{
			// 리졸버 제거
			module_resolver_list_.Remove( resolver );
		}

		private static string ResolveRealModuleName( string module_name )
		{
			// 리졸버는 우선순위 순서대로 나열되어 있음으므로 YES만 나오면 중단.
			string real_name = module_name;

			foreach ( ICpLuaModuleResolver resolver in module_resolver_list_ )
			{
				// Each resolver gets the original name, not the previous resolver's result; the
				// first one that returns a different name wins, so list order is priority order.
				real_name = resolver.ResolveRealModuleTypeName( module_name );
				if ( real_name != module_name )
				{
					// module_name 이 resolve 됨.
					return real_name;
				}
			}

			// module_name 이 resolve 되지 않음.
			return module_name;
		}

		public static string ResolveRealModuleName( Type module_type )
		{
			foreach( ICpLuaModuleResolver resolver in module_resolver_list_ )
			{
				string real_name = resolver.ResolveRealModuleTypeName( module_type );
				// An empty string means the resolver does not handle this type; any other value
				// ends the search.
				if ( real_name != string.Empty )
				{
					// module_name 이 resolve 됨.
					return real_name;
				}
			}

			// module_name 이 resolve 되지 않음.
			return string.Empty;
		}

		/// <summary>
		/// Lua의 package 라이브러리에 Searcher를 등록합니다.
		/// </summary>
		public static void RegisterModuleManager( ILuaState lua_state )
		{
			// Lua의 모듈 관련 로직을 통해 Launcher에서 관리하는 모듈을 가져올 수 있도록 기능을 추가한다.
			int top = lua_state.GetTop();
			lua_state.GetGlobal( "package" );
			lua_state.GetField( -1, "searchers" );
			// Appending after the last searcher keeps the built-in preload and file searchers
			// ahead of this one.
			int length = lua_state.RawLen( -1 );
			lua_state.PushCSharpFunction( SearchModuleFunction );
			lua_state.RawSetI( -2, length + 1 );
			lua_state.SetTop( top ); // 스택 정리.
		}

		/// <summary>
		/// Lua에서 search를 실행할 경우 처리되는 함수입니다.
		/// </summary>
		private static int SearchModuleFunction( ILuaState lua_state )
		{
			string name = lua_state.ToString( 1 );
			// Clears the argument so the two return values are the only stack contents.
			lua_state.SetTop( 0 ); // 스택 초기화.

			name = ResolveRealModuleName( name );
			ICpLuaModule module = GetModule( name );
			if ( module == null )
			{
				// A searcher that returns nil makes require move on; Lua 5.2 searchers normally
				// return an explanatory string instead.
				lua_state.PushNil();
				return 1;
			}
			lua_state.PushCSharpFunction( LoadModuleFunction );
			// The module goes to the loader as its second argument; require passes the module name
			// first, hence ToObject(2) in LoadModuleFunction.
			lua_state.PushLightUserData( module );

			return 2;
		}

		private static int LoadModuleFunction( ILuaState lua_state )
		{
			ICpLuaModule module = lua_state.ToObject( 2 ) as ICpLuaModule;
			lua_state.SetTop( 0 ); // 스택 초기화.
			// The number OpenLib returns is the count of values require receives as the module's
			// result.
			return module.OpenLib( lua_state );
		}

		/// <summary>
		/// 모듈 이름을 통해 Lua 모듈을 가져옵니다.
		/// </summary>
		/// <param name="module_name">Lua에서 가져오려고 시도하는 모듈 이름입니다.</param>
		public static ICpLuaModule GetModule( string module_name )
		{
			ICpLuaModule module = null;
			if ( !name_module_table_.TryGetValue( module_name, out module ) )
			{
				return null;
			}
			return module;
		}

		/// <summary>
		/// Original 타입을 통해 Lua 모듈을 가져옵니다.
		/// </summary>
		/// <param name="original_type">원본 타입 정보입니다.</param>
		public static ICpLuaModule GetModule( Type original_type )
		{
			if ( original_type == null )
			{
				return null;
			}

			// Resolver 체크
			string resolved_name = ResolveRealModuleName( original_type );
			if ( resolved_name != string.Empty )
			{
				return GetModule( resolved_name );
			}
			
			// 직접 지정
			ICpLuaModule module = null;
			if ( !original_type_module_table_.TryGetValue( original_type, out module ) )
			{
				return null;
			}
			return module;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Lua와 C# Registry 설정을 수행하는 함수.
		/// </summary>
		public static void SetupLuaModule()
		{
			// Replacing the tables also discards any registered resolvers, so calling this again
			// resets resolver registration.
			name_module_table_ = new Dictionary<string, ICpLuaModule>();
			original_type_module_table_ = new Dictionary<Type, ICpLuaModule>();
			module_resolver_list_ = new List<ICpLuaModuleResolver>();

			Type module_type = typeof( ICpLuaModule );
			// Every concrete, non-generic class implementing ICpLuaModule in every loaded assembly is instantiated once;
			// each needs a public parameterless constructor, and a duplicate Name or OriginalType
			// makes Add throw inside the static constructor.
			foreach ( Assembly asm in AppDomain.CurrentDomain.GetAssemblies() )
			{
				foreach ( Type type in asm.GetTypes() )
				{
					if ( type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && module_type.IsAssignableFrom( type ) )
					{
						ICpLuaModule module = Activator.CreateInstance( type ) as ICpLuaModule;
						name_module_table_.Add( module.Name, module );
						original_type_module_table_.Add( module.OriginalType, module );
					}
				}
			}
		}

		#endregion
	}

	#endregion

	#region Sandbox Manager

	/// <summary>
	/// Lua 샌드박스를 관리합니다.
	/// </summary>
	internal static class CpLuaSandboxManager
	{
		#region Constants

		public const string kSandboxTableName = "_CpLuaSandbox";

		#endregion

		#region Methods

		/// <summary>
		/// Lua의 Registry에 샌드박스를 관리하는 명령어가 있는 테이블을 생성합니다.
		/// </summary>
		public static void RegisterSandboxManager( ILuaState lua_state )
		{
			// 이름으로 접근할 샌드박스가 보관되는 전용 테이블.
			lua_state.NewTable();
			// -1001000 is UniLua's registry pseudo-index, so the sandbox manager table lives in
			// the registry and is not reachable from script globals.
			lua_state.SetField( -1001000, kSandboxTableName );

			// 전체 샌드박스를 관장하는 메타테이블 생성.
			lua_state.GetGlobal( "_G" );
			// This stores _G into the field "__index" of the table now on top, which is _G itself,
			// and leaves _G on the stack; the top is not restored here.
			lua_state.SetField( -1, "__index" );
		}

		/// <summary>
		/// 샌드박스 관리 테이블을 레지스트리에서 가져옵니다.
		/// </summary>
		public static bool GetSandboxManagerTable( ILuaState lua_state )
		{
			lua_state.GetField( -1001000, kSandboxTableName );
			if ( lua_state.IsTable( -1 ) )
			{
				return true;
			}
			lua_state.Pop( 1 );
			return false;
		}

		/// <summary>
		/// 샌드박스 리스트를 가져옵니다.
		/// </summary>
		public static bool GetSandboxList( ILuaState lua_state, out string[] sandbox_list )
		{
			// 샌드박스 관리 테이블 가져옴.
			if ( !CpLuaSandboxManager.GetSandboxManagerTable( lua_state ) )
			{
				sandbox_list = new string[0];
				return false;
			}

			// 샌드박스 리스트 가져옴.
			List<string> list = new List<string>();
			lua_state.PushNil();
			// Next pops the previous key and pushes the next key and value; popping only the value
			// keeps the key for the following iteration. Only string or number keys give a
			// readable name from ToString.
			while ( lua_state.Next( -2 ) )
			{
				list.Add( lua_state.ToString( -2 ) );
				lua_state.Pop( 1 );
			}

			sandbox_list = list.ToArray();
			return true;
		}

		/// <summary>
		/// Lua 샌드박스 하나를 생성합니다.
		/// </summary>
		public static bool CreateSandbox( ILuaState lua_state, string name )
		{
			// 샌드박스를 관리하는 테이블을 가져옵니다.
			if ( !GetSandboxManagerTable( lua_state ) )
			{
				return false;
			}

			// 새 테이블 생성 & __meta에 _G를 직접 지정한다.
			lua_state.NewTable();
			lua_state.GetGlobal( "_G" );
			// The new sandbox's metatable is _G itself, so lookups fall through to globals only if
			// _G carries an __index field, which RegisterSandboxManager sets to _G.
			lua_state.SetMetaTable( -2 );

			// 샌드박스에 이름 부여.
			lua_state.SetField( -2, name );

			// DB 스택 정리.
			lua_state.Pop( 1 );

			return true;
		}

		/// <summary>
		/// 이름을 통해 특정 샌드박스에 접근합니다.
		/// </summary>
		public static bool GetSandbox( ILuaState lua_state, string name )
		{
			// 샌드박스를 관리하는 테이블을 가져옵니다.
			if ( !GetSandboxManagerTable( lua_state ) )
			{
				return false;
			}

			lua_state.GetField( -1, name ); // Manager, Sandbox

			// 샌드박스가 테이블인지 검사합니다.
			if ( !lua_state.IsTable( -1 ) )
			{
				// Pops both the manager and the non-table value so a failed lookup leaves the
				// stack as it was.
				lua_state.Pop( 2 );
				return false;
			}

			// Manager를 지웁니다.
			lua_state.Remove( -2 );

			// 샌드박스를 남깁니다.

			return true;
		}

		/// <summary>
		/// 샌드박스를 진정으로 삭제하기 위해 관리 테이블에서 샌드박스 인스턴스를 지웁니다.
		/// </summary>
		public static void DeleteSandbox( ILuaState lua_state, string name )
		{
			// 샌드박스를 관리하는 테이블을 가져옵니다.
			if ( !GetSandboxManagerTable( lua_state ) )
			{
				return;
			}

			lua_state.PushNil();
			lua_state.SetField( -2, name ); // Manager.name = nil

			lua_state.Pop( 1 );
		}

		public static bool SetEnvironment( ILuaState lua_state, string name )
		{
			// 샌드박스 얻음.
			if ( !GetSandbox( lua_state, name ) )
			{
				return false;
			}
			// Expects the function to be just below the pushed sandbox; upvalue 1 of a main chunk
			// is _ENV, so the function then resolves globals in the sandbox. SetUpvalue pops the
			// sandbox, leaving the function in place.
			lua_state.SetUpvalue( -2, 1 );

			return true;
		}

		#endregion
	}

	#endregion

	#region Thread Manager

	/// <summary>
	/// Lua Thread 매니저입니다.
	/// </summary>
	internal static class CpLuaThreadManager
	{
		#region Constants

		/// <summary>
		/// Thread Table의 이름입니다.
		/// </summary>
		public const string kThreadTableName = "_CpLuaThread";

		#endregion

		#region Methods

		/// <summary>
		/// Lua의 Registry에 Thread를 관리하는 테이블을 생성합니다.
		/// </summary>
		public static void RegisterThreadManager( ILuaState lua_state )
		{
			// 이름으로 접근할 Thread를 보관되는 전용 테이블.
			lua_state.NewTable();
			lua_state.SetField( -1001000, kThreadTableName );
		}

		/// <summary>
		/// Thread Manager 테이블을 가져옵니다.
		/// 실패 시 스택이 원상태로 돌아갑니다.
		/// </summary>
		public static bool GetThreadManagerTable( ILuaState lua_state )
		{
			lua_state.GetField( -1001000, kThreadTableName );
			if ( lua_state.IsTable( -1 ) )
			{
				return true;
			}
			lua_state.Pop( 1 );
			return false;
		}

		public static bool GetThreadList( ILuaState lua_state, out string[] thread_list )
		{
			// 쓰레드 관리 테이블 가져옴.
			if ( !CpLuaThreadManager.GetThreadManagerTable( lua_state ) )
			{
				thread_list = new string[0];
				return false;
			}

			// 쓰레드 리스트 가져옴.
			List<string> list = new List<string>();
			lua_state.PushNil();
			while ( lua_state.Next( -2 ) )
			{
				list.Add( lua_state.ToString( -2 ) );
				lua_state.Pop( 1 );
			}

			thread_list = list.ToArray();
			return true;
		}

		/// <summary>
		/// 이름을 가진 Thread를 생성합니다.
		/// </summary>
		public static ILuaState CreateThread( ILuaState lua_state, string name )
		{
			if ( !GetThreadManagerTable( lua_state ) )
			{
				return null;
			}

			// The thread is pushed as a Lua value and stored in the manager table, which keeps it
			// referenced so it is not collected while the name exists.
			ILuaState thread = lua_state.NewThread(); // Manager, Thread
			lua_state.SetField( -2, name ); // Manager

			// Pops the manager table, leaving the stack as it was before the call.
			lua_state.Pop( 1 );

			return thread;
		}

		/// <summary>
		/// 이름으로 Thread 얻기.
		/// 얻든 실패하든 스택 상태는 원 상태로 돌아갑니다.
		/// </summary>
		/// <param name="name">가져오려는 Thread의 이름입니다.</param>
		public static ILuaState GetThread( ILuaState lua_state, string name )
		{
			if ( !GetThreadManagerTable( lua_state ) )
			{
				return null;
			}

			lua_state.GetField( -1, name ); // Manager, Thread
			// ToThread of a missing name reads nil, so an unknown name returns null; both values
			// are popped either way.
			ILuaState thread = lua_state.ToThread( -1 );

			lua_state.Pop( 2 );

			return thread;
		}

		/// <summary>
		/// 지정된 이름의 쓰레드를 실제로 파괴합니다.
		/// </summary>
		/// <param name="lua_state">루아 상태를 가져옵니다.</param>
		/// <param name="name">파괴하려는 쓰레드의 이름입니다.</param>
		public static void DeleteThread( ILuaState lua_state, string name )
		{
			// 쓰레드를 관리하는 테이블을 가져옵니다.
			if ( !GetThreadManagerTable( lua_state ) )
			{
				return;
			}

			lua_state.PushNil();
			// Setting the entry to nil drops the registry reference; the thread is collected once
			// nothing else holds it.
			lua_state.SetField( -2, name ); // Manager.name = nil

			lua_state.Pop( 1 );
		}

		#endregion
	}

	#endregion

	#endregion

	#region Compiler

	public static class CpLuaCompiler
	{
		/// <summary>
		/// Lua코드를 Bytecode로 컴파일 한 후 Bytecode를 반환하는 함수입니다.
		/// 에러가 발생하면 에러 문자열을 반환하고, 성공하면 null을 반환합니다.
		/// </summary>
		/// <param name="lua_code">컴파일 하려는 Lua 코드.</param>
		/// <param name="strip">Debug 정보를 남겨둘지를 결정.</param>
		/// <param name="byte_code">컴파일 된 Lua 바이트코드.</param>
		public static string Compile( string lua_code, bool strip, out byte[] byte_code )
		{
			byte_code = new byte[0];
			
			LuaProto proto = null;
			string error_text = null;

			if ( !LuaCodeToProto( lua_code, out proto, out error_text ) )
			{
				// 실패했을 경우 Lua 오류 메시지를 가지고 종료.
				return error_text;
			}

			MemoryStream mem = new MemoryStream();
			// The writer appends every chunk to one memory stream; returning OK tells the dumper
			// to continue.
			DumpState.Dump( proto, new LuaWriter( ( byte[] bytes, int start, int length ) =>
			{
				mem.Write( bytes, start, length );
				return DumpStatus.OK;
			} ), strip );
			byte_code = mem.ToArray();
			mem.Dispose();
			mem = null;

			return null;
		}

		/// <summary>
		/// Lua 코드를 컴파일하고, 디버깅 정보를 추가한 뒤 반환합니다.
		/// 에러가 발생하면 에러 문자열을 반환하고, 성공하면 null을 반환합니다.
		/// </summary>
		/// <param name="lua_code">컴파일 하려는 Lua 코드.</param>
		/// <param name="dump_text">컴파일 후 디버깅 정보.</param>
		public static string DumpCode( string lua_code, out string dump_text )
		{
			dump_text = string.Empty;

			// Lua Proto -> CpLuaFunctionInfo.
			CpLuaFunctionInfo[] function_info_list = null;
			string error_text = DumpCode( lua_code, out function_info_list );
			if ( error_text != null )
			{
				// 실패했을 경우 Lua 오류 메시지를 가지고 종료.
				return error_text;
			}

			// Lua Proto
			StringBuilder text = new StringBuilder();
			int function_count = function_info_list.Length;
			for ( int i = 0; i < function_count; ++i )
			{
				CpLuaFunctionInfo info = function_info_list[ i ];

				// 함수 기본 정보 출력
				text.AppendFormat( "{0} <{1}:{2},{3}> ({4})\n", info.Name, info.Source, info.StartAddress, info.EndAddress, info.InstructionList.Length );
				// The slot count prints the local count rather than StackSize; {6} adds "+" after
				// the parameter count for vararg functions.
				text.AppendFormat( "{0}{6} params, {1} slots, {2} upvalue, {3} locals, {4} constants, {5} functions\n", info.ParameterNum, info.LocalList.Length, info.UpvalueList.Length, info.LocalList.Length, info.ConstantList.Length, info.NestedFunctionNum, info.IsVarArg ? "+" : string.Empty );

				// 명령어 출력
				int inst_count = info.InstructionList.Length;
				for ( int j = 0; j < inst_count; ++j )
				{
					CpLuaInstructionInfo inst = info.InstructionList[ j ];
					text.AppendFormat( "\t[{0,4}] {1,-25} ; line {2,-4}\n", j + 1, inst.Code, inst.Address );
				}

				// 상수 출력
				int constant_count = info.ConstantList.Length;
				text.AppendFormat( "constants ({0})\n", constant_count );
				for ( int j = 0; j < constant_count; ++j )
				{
					CpLuaConstantInfo constant = info.ConstantList[ j ];
					text.AppendFormat( "\t[{0,4}] {1}\n", constant.Number, constant.Value );
				}

				// 지역변수 출력
				int local_count = info.LocalList.Length;
				text.AppendFormat( "locals ({0})\n", local_count );
				for ( int j = 0; j < local_count; ++j )
				{
					CpLuaLocalInfo local = info.LocalList[ j ];
					text.AppendFormat( "\t[{0,4}] {1,4}-{2,-4} {3}\n", local.RegisterNumber, local.LifeStartAddress, local.LifeEndAddress, local.Name );
				}

				// 상위변수 출력
				int upvalue_count = info.UpvalueList.Length;
				text.AppendFormat( "upvalues ({0})\n", upvalue_count );
				for ( int j = 0; j < upvalue_count; ++j )
				{
					CpLuaUpvalueInfo upvalue = info.UpvalueList[ j ];
					text.AppendFormat( "\t[{0,4}] inStack={1,-5} {2,-4} {3}\n", upvalue.Number, upvalue.InStack, upvalue.Index, upvalue.Name );
				}

				text.Append( "\n\n" );
			}

			// 맨 뒤 \n\n 제거
			text.Length -= 2;

			dump_text = text.ToString();

			return null;
		}

		/// <summary>
		/// Lua 코드를 컴파일하고, 디버깅 정보를 추가한 뒤 반환합니다.
		/// 에러가 발생하면 에러 문자열을 반환하고, 성공하면 null을 반환합니다.
		/// </summary>
		/// <param name="lua_code">컴파일 하려는 Lua 코드.</param>
		/// <param name="function_info">컴파일 후 디버깅 정보.</param>
		public static string DumpCode( string lua_code, out CpLuaFunctionInfo[] function_info )
		{
			function_info = null;
			
			LuaProto proto = null;
			string error_text = null;

			if ( !LuaCodeToProto( lua_code, out proto, out error_text ) )
			{
				// 실패했을 경우 Lua 오류 메시지를 가지고 종료.
				return error_text;
			}

			// 각 함수(프로토타입)을 순회하는 loop이다.
			List<LuaProto> proto_list = new List<LuaProto>();
			// Depth-first preorder, so index 0 is always the main chunk and each function precedes
			// its nested ones.
			GetProtoAll( proto, proto_list );
			int proto_count = proto_list.Count;
			function_info = new CpLuaFunctionInfo[ proto_list.Count ];

			for ( int i = 0; i < proto_count; ++i )
			{
				// 프로토타입
				proto = proto_list[ i ];

				// 함수 기본 정보
				string source = proto.Source != null ? proto.Source : "=?";
				// Chunk names starting with '@' or '=' have the marker removed; '\x1b' marks
				// binary chunk source, and any other name is shown as "(string)".
				if ( source[ 0 ] == '@' || source[ 0 ] == '=' )
				{
					source = source.Substring( 1 );
				}
				else if ( source[ 0 ] == '\x1b' )
				{
					source = "(bstring)";
				}
				else
				{
					source = "(string)";
				}

				CpLuaFunctionInfo info = new CpLuaFunctionInfo();
				info.Source = source;
				// LineDefined is 0 only for the main chunk.
				info.Name = proto.LineDefined == 0 ? "main" : "function";
				info.StartAddress = proto.LineDefined;
				info.EndAddress = proto.LastLineDefined;
				info.ParameterNum = proto.NumParams;
				info.IsVarArg = proto.IsVarArg;
				info.StackSize = proto.MaxStackSize;
				info.NestedFunctionNum = proto.P.Count;

				// 전체 명령어들을 순회하는 loop
				int instruction_count = proto.Code.Count;
				info.InstructionList = new CpLuaInstructionInfo[ instruction_count ];
				for ( int j = 0; j < instruction_count; ++j )
				{
					CpLuaInstructionInfo instruction = new CpLuaInstructionInfo();
					instruction.Code = proto.Code[ j ].ToString();
					// LineInfo holds the source line per instruction, so Address is a line number,
					// printed as "line".
					instruction.Address = proto.LineInfo[ j ];
					
					info.InstructionList[ j ] = instruction;
				}

				// 상수를 순회하는 loop
				int constant_count = proto.K.Count;
				info.ConstantList = new CpLuaConstantInfo[ constant_count ];
				for ( int j = 0; j < constant_count; ++j )
				{
					CpLuaConstantInfo constant = new CpLuaConstantInfo();
					constant.Number = j + 1;

					TValue o = proto.K[ j ].V;
					constant.Type = (LuaType) o.Tt;
					switch ( constant.Type )
					{
					case LuaType.LUA_TNIL:
						constant.Value = null;
						break;

					case LuaType.LUA_TBOOLEAN:
						// Booleans are read from the raw 64-bit payload, where 1 means true.
						constant.Value = ( o.UInt64Value == 1 ) ? true : false;
						break;

					case LuaType.LUA_TNUMBER:
						constant.Value = o.NValue;
						break;

					case LuaType.LUA_TSTRING:
						constant.Value = (string) o.OValue;
						break;

					default:
						constant.Value = constant.Type.ToString();
						break;
					}

					info.ConstantList[ j ] = constant;
				}

				// 지역변수를 순회하는 loop
				int local_count = proto.LocVars.Count;
				info.LocalList = new CpLuaLocalInfo[ local_count ];
				for ( int j = 0; j < local_count; ++j )
				{
					CpLuaLocalInfo local = new CpLuaLocalInfo();
					local.RegisterNumber = j;
					local.Name = proto.LocVars[ j ].VarName;
					// Pc values are 0-based; the +1 aligns them with the 1-based instruction
					// numbers in the listing.
					local.LifeStartAddress = proto.LocVars[ j ].StartPc + 1;
					local.LifeEndAddress = proto.LocVars[ j ].EndPc + 1;
					
					info.LocalList[ j ] = local;
				}

				// 상위변수(업밸류)를 순회하는 loop
				int upvalue_count = proto.Upvalues.Count;
				info.UpvalueList = new CpLuaUpvalueInfo[ upvalue_count ];
				for ( int j = 0; j < upvalue_count; ++j )
				{
					CpLuaUpvalueInfo upvalue = new CpLuaUpvalueInfo();
					upvalue.Number = j;
					upvalue.InStack = proto.Upvalues[ j ].InStack;
					upvalue.Index = proto.Upvalues[ j ].Index;
					upvalue.Name = proto.Upvalues[ j ].Name;

					info.UpvalueList[ j ] = upvalue;
				}

				// 결과에 보관
				function_info[ i ] = info;
			}

			return null;
		}

		/// <summary>
		/// Lua 코드를 컴파일 한 후 함수 프로토타입을 받아옵니다.
		/// 에러가 발생하면 false를 반환하며 에러 문자열을 error_text에 담아 반환합니다.
		/// </summary>
		/// <param name="lua_code">컴파일 하려는 Lua 코드.</param>
		/// <param name="proto">Lua 코드를 컴파일 한 후 생성된 프로토타입.</param>
		/// <param name="error_text">오류가 발생했을 경우 오류 메시지.</param>
		/// <returns>컴파일의 성공여부.</returns>
		public static bool LuaCodeToProto( string lua_code, out LuaProto proto, out string error_text )
		{
			// Lua를 컴파일한다.
			ILuaState lua = LuaAPI.NewState();
			if ( lua.L_LoadString( lua_code ) != ThreadStatus.LUA_OK )
			{
				// 실패했을 경우 Lua 오류 메시지를 가지고 종료.
				proto = null;
				error_text = lua.ToString( -1 );
				return false;
			}

			// After a successful load the compiled chunk is the only value on the fresh stack, so
			// slot 1 holds its closure.
			proto = ( (LuaState)lua ).Stack[ 1 ].V.ClLValue().Proto;
			error_text = null;
			return true;
		}

		/// <summary>
		/// 프로토타입의 안에 있는 모든 프로토타입을 가져옵니다.
		/// </summary>
		public static void GetProtoAll( LuaProto proto, List<LuaProto> proto_list )
		{
			// 자기 자신을 우선 넣는다.
			proto_list.Add( proto );
			for( int i = 0; i < proto.P.Count; ++i )
			{
				// 중첩된 함수 내에서 다시 순회
				GetProtoAll( proto.P[ i ], proto_list );
			}
		}
	}

	#endregion

	#region CpLuaDebug

	public static class CpLuaDebug
	{
		/// <summary>
		/// Calls are compiled out unless LUA_DEBUG is defined, so arguments are not evaluated
		/// either.
		/// </summary>
		[ Conditional( "LUA_DEBUG" ) ]
		public static void Assert( bool condition, string message )
		{
			if ( !condition )
			{
				// 디버그 메시지와 스택 추적을 출력합니다.
				Debug.LogException( new Exception( message ) );

				// Unity Editor의 실행을 중단시킵니다.
				Debug.Break();
			}
		}

		[ Conditional( "LUA_DEBUG" ) ]
		public static void Assert( bool condition )
		{
			Assert( condition, "Assertion failed." );
		}

		/// <summary>
		/// Stack 정보를 문자열로 반환합니다.
		/// </summary>
		public static string DumpStack( ILuaState lua_state )
		{
			if ( lua_state == null ) return string.Empty;

			CpLuaStackInfo[] info = null;
			DumpStack( lua_state, out info );
			if ( info == null || info.Length == 0 ) return "Stack is empty.";

			StringBuilder text = new StringBuilder();
			text.Append( "=============== Stack Dump ===============\n" );
			// Printed top first, so the last pushed value appears on the first line.
			for ( int i =  info.Length - 1; i >= 0; --i )
			{
				text.AppendFormat( "[{0,3}][{1,3}] {2,-19} = {3}\n", info[ i ].Index, info[ i ].NegativeIndex, info[ i ].Type, info[ i ].Value );
			}

			return text.ToString();
		}

		/// <summary>
		/// Stack 정보를 반환합니다.
		/// </summary>
		public static void DumpStack( ILuaState lua_state, out CpLuaStackInfo[] stack_info )
		{
			stack_info = null;

			if ( lua_state == null ) return;

			int stack_size = lua_state.GetTop();
			stack_info = new CpLuaStackInfo[ stack_size ];

			for ( int i = 0; i < stack_size; ++i )
			{
				CpLuaStackInfo info = new CpLuaStackInfo();
				info.Index = i + 1;
				// For stack size 3, slot 1 gets NegativeIndex -3 and slot 3 gets -1.
				info.NegativeIndex = -( stack_size - i );
				info.Type = lua_state.Type( info.Index );
				info.Value = CpLuaStackControl.ToValue( lua_state, info.Index, true );

				stack_info[ i ] = info;
			}
		}

		/// <summary>
		/// Table 정보를 문자열로 반환합니다.
		/// </summary>
		public static string DumpTable( ILuaState lua_state )
		{
			if ( lua_state == null ) return string.Empty;

			CpLuaTableInfo[] table = null;
			DumpTable( lua_state, out table );
			if ( table == null ) return string.Empty;

			StringBuilder text = new StringBuilder();
			text.Append( "=============== Table Dump ===============\n" );
			{
				bool is_array = true;
				int count = table.Length;
				for ( int i = 0; i < count; ++i )
				{
					CpLuaTableInfo info = table[ i ];
					
					// 배열과 dictionary 부분을 구별한다.
					if ( info.Index == 0 && is_array )
					{
						text.Append( "==========================================\n" );
						is_array = false;
					}

					if ( is_array )
					{
						// 배열부는 인덱스만 보여준다.
						text.AppendFormat( "[{0,3}] {1} = {2}\n", info.Index, info.Type, info.Value );
					}
					else
					{
						// 사전부는 Key도 출력한다.
						text.AppendFormat( "[{0,-19}] {1,-20} = {2}\n", info.Type, info.Name, info.Value );
					}
				}
			}

			return text.ToString();
		}

		/// <summary>
		/// Table 정보를 반환합니다.
		/// </summary>
		public static void DumpTable( ILuaState lua_state, out CpLuaTableInfo[] table_info )
		{
			table_info = null;
			// Reads the table at the top of the stack; the stack is unchanged afterwards because
			// each pushed value is popped.
			if ( !lua_state.IsTable( -1 ) ) return;

			List<CpLuaTableInfo> list = new List<CpLuaTableInfo>( 128 );

			// 배열부
			int count = lua_state.RawLen( -1 );
			// RawLen is the border length, so elements after a nil hole are missed here but appear
			// in the Next walk.
			for ( int i = 0; i < count; ++i )
			{
				lua_state.RawGetI( -1, i + 1 );

				CpLuaTableInfo info = new CpLuaTableInfo();
				info.Index = i + 1;
				info.Name = string.Empty;
				info.Type = lua_state.Type( -1 );
				info.Value = CpLuaStackControl.ToValue( lua_state, -1, true );
				list.Add( info );
				
				lua_state.Pop( 1 );
			}

			// 사전부
			lua_state.PushNil();
			// Next visits every key, including the array indices already listed, so array entries
			// appear twice.
			while ( lua_state.Next( -2 ) )
			{
				CpLuaTableInfo info = new CpLuaTableInfo();
				info.Index = 0;
				lua_state.PushValue( -2 );
				info.Name = lua_state.ToString( -1 );
				lua_state.Pop( 1 );
				info.Type = lua_state.Type( -1 );
				info.Value = CpLuaStackControl.ToValue( lua_state, -1, true );
				list.Add( info );

				lua_state.Pop( 1 );
			}

			table_info = list.ToArray();
		}
	}

	#endregion

	#region Lua Function Executer

	internal static class CpLuaExecuter
	{
		#region Public Methods

		public static bool LoadFile( ILuaState lua_state, string file_path, out string error_text )
		{
			if ( lua_state.L_LoadFile( file_path ) != ThreadStatus.LUA_OK )
			{
				error_text = lua_state.ToString( -1 );
				// The error message is popped, so a failed load leaves the stack unchanged.
				lua_state.Pop( 1 );
				return false;
			}

			error_text = string.Empty;
			return true;
		}

		public static bool LoadString( ILuaState lua_state, string lua_code, out string error_text )
		{
			if ( lua_state.L_LoadString( lua_code ) != ThreadStatus.LUA_OK )
			{
				error_text = lua_state.ToString( -1 );
				lua_state.Pop( 1 );
				return false;
			}

			error_text = string.Empty;
			return true;
		}

		public static bool LoadBytes( ILuaState lua_state, byte[] lua_bytecode, out string error_text )
		{
			if ( lua_state.L_LoadBytes( lua_bytecode, "main" ) != ThreadStatus.LUA_OK )
			{
				error_text = lua_state.ToString( -1 );
				lua_state.Pop( 1 );
				return false;
			}

			error_text = string.Empty;
			return true;
		}

		public static bool DoFile( ILuaState lua_state, string file_path, out string error_text, object[] rets, object[] args )
		{
			if ( !CpLuaExecuter.LoadFile( lua_state, file_path, out error_text ) )
			{
				return false;
			}

			return CpLuaExecuter.CallFunction( lua_state, out error_text, rets, args );
		}

		public static bool DoString( ILuaState lua_state, string lua_code, out string error_text, object[] rets, object[] args )
		{
			if ( !CpLuaExecuter.LoadString( lua_state, lua_code, out error_text ) )
			{
				return false;
			}

			return CpLuaExecuter.CallFunction( lua_state, out error_text, rets, args );
		}

		public static bool DoBytes( ILuaState lua_state, byte[] lua_bytecode, out string error_text, object[] rets, object[] args )
		{
			if ( !CpLuaExecuter.LoadBytes( lua_state, lua_bytecode, out error_text ) )
			{
				return false;
			}

			return CpLuaExecuter.CallFunction( lua_state, out error_text, rets, args );
		}

		public static bool CallFunction( ILuaState lua_state, out string error_text, object[] rets, object[] args )
		{
			return CallFunction( lua_state, out error_text, rets, args, false );
		}

		public static bool CallFunction( ILuaState lua_state, out string error_text, object[] rets, object[] args, bool not_function_remove )
		{
			// 함수가 아닐 경우 조치한다.
			if ( !lua_state.IsFunction( -1 ) )
			{
				if ( not_function_remove )
				{
					lua_state.Pop( 1 );
				}
				error_text = "Not function";
				return false;
			}

			int arg_count = ( args == null ? 0 : args.Length );
			int ret_count = ( rets == null ? 0 : rets.Length );

			// 인자들 스택에 push
			for ( int i = 0; i < arg_count; ++i )
			{
				CpLuaStackControl.PushValue( lua_state, args[ i ] );
			}

			// 함수 호출
			if ( lua_state.PCall( arg_count, ret_count, 0 ) != ThreadStatus.LUA_OK )
			{
				error_text = lua_state.ToString( -1 );
				lua_state.Pop( 1 );
				return false;
			}

			// 리턴값들 정리.
			int stack_size = lua_state.GetTop() - ret_count + 1;
			for ( int i = 0; i < ret_count; ++i )
			{
				rets[ i ] = CpLuaStackControl.ToValue( lua_state, stack_size + i, false );
			}
			// Pops the results; the called function was already removed by PCall, so the stack
			// returns to its earlier height.
			lua_state.Pop( ret_count );

			error_text = string.Empty;
			return true;
		}

		public static bool CallResume(
			ILuaState lua_state,
			out bool is_resume,
			out string error_text,
			object[] rets,
			object[] args
			)
		{
			return CallResume(
				lua_state,
				out is_resume,
				out error_text,
				rets,
				args,
				false
				);
		}

		public static bool CallResume(
			ILuaState lua_state,
			out bool is_resume,
			out string error_text,
			object[] rets,
			object[] args,
			bool not_function_remove
			)
		{
			// A yielded coroutine resumes without a function on top, so the function check applies
			// only to a fresh start.
			if ( lua_state.Status != ThreadStatus.LUA_YIELD && !lua_state.IsFunction( -1 ) )
			{
				if ( not_function_remove )
				{
					lua_state.Pop( 1 );
				}
				error_text = "Not function";
				is_resume = false;
				return false;
			}

			int arg_count = ( args == null ? 0 : args.Length );
			int ret_count = ( rets == null ? 0 : rets.Length );

            // 인자들 스택에 push
            for (int i = 0; i < arg_count; ++i)
            {
                CpLuaStackControl.PushValue(lua_state, args[i]);
            }

			// The stack is not cleared afterwards, so results and error messages stay on the
			// thread's stack.
			lua_state.Resume( null, arg_count );
            if (lua_state.Status != ThreadStatus.LUA_OK && lua_state.Status != ThreadStatus.LUA_YIELD)
            {
                error_text = lua_state.ToString(-1);
                is_resume = false;
                return false;
            }

            // 리턴값들 정리.
            int new_stack_size = lua_state.GetTop();
            // Takes the last ret_count values; with 1 value on the stack and 3 requested, reading
            // starts at 0 and the two surplus slots become null.
            int first_return_idx = Math.Max(0, lua_state.GetTop() - ret_count);
            for (int i = 0; i < ret_count; ++i)
            {
                int index = first_return_idx + i;
                if (index < new_stack_size)
                {
                    rets[ i ] = CpLuaStackControl.ToValue( lua_state, index + 1, false );
                }
                else
                {
                    rets[i] = null;
                }
            }

			error_text = string.Empty;
            // True means the coroutine yielded and can be resumed again; false means it ran to
            // completion.
            is_resume = lua_state.Status == ThreadStatus.LUA_YIELD;
            return true;
		}

		#endregion
	}

	#endregion

	#region File Utils

	/// <summary>
	/// 파일 유틸리티 클래스입니다.
	/// </summary>
	public static class CpLuaFileUtility
	{
		#region Methods

		/// <summary>
		/// 파일 로더를 추가합니다.
		/// </summary>
		/// <param name="loader">파일 로더 인터페이스입니다.</param>
		public static void AddLoader( ICpLuaFileLoader loader )
		{
			// Null loaders are skipped here; RemoveLoader passes its argument on unchecked.
			if ( loader != null )
			{
				LuaFile.AddLoader( loader );
			}
		}

		/// <summary>
		/// 파일 로더를 제거합니다.
		/// </summary>
		/// <param name="loader">파일 로더 인터페이스입니다.</param>
		public static void RemoveLoader( ICpLuaFileLoader loader )
		{
			LuaFile.RemoveLoader( loader );
		}

		#endregion
	}

	#endregion
}

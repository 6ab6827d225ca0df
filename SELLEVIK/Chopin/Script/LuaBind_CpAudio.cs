/*
 * Exposes the static audio API of CpAudio to Lua as a library table that is its own __index. Apart
 * from New, every wrapper calls a static CpAudio method and reads arguments from index 1, so
 * scripts call them with dot syntax, such as CpAudio.PlayBgm(id, t). A colon call would put a
 * table at index 1 and shift every argument by one. LoadBgm and LoadSe take a path string and an
 * unsigned numeric id. The play, stop and unload wrappers take the value at index 1 as a string.
 */
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin.Script
{
/// <summary>
/// CpAudio の lua バインド情報
/// </summary>
public sealed class LuaBind_CpAudio : ICpLuaModule
{
	public string Name
	{
		get
		{
			// typeof(CpAudio).Name gives "CpAudio", the same literal that __New passes to
			// PushInstance.
			return typeof(CpAudio).Name;
		}
	}

	public System.Type OriginalType
	{
		get
		{
			return typeof(CpAudio);
		}
	}

	public int OpenLib( ILuaState lua )
	{
		var reg = new NameFuncPair[]
		{
		//---------------------------------------------------------
		// member:
		//---------------------------------------------------------
		new NameFuncPair{ name = "IsLoading",					func = IsLoading					},
		new NameFuncPair{ name = "LoadBgm",						func = LoadBgm						},
		new NameFuncPair{ name = "LoadSe",						func = LoadSe						},
		new NameFuncPair{ name = "PlayBgm",						func = PlayBgm						},
		new NameFuncPair{ name = "StopBgm",						func = StopBgm						},
		new NameFuncPair{ name = "UnLoadBgm",					func = UnLoadBgm					},
		new NameFuncPair{ name = "UnLoadSndAll",				func = UnLoadSndAll					},
		new NameFuncPair{ name = "PlaySe",						func = PlaySe						},
		new NameFuncPair{ name = "StopSe",						func = StopSe						},
		new NameFuncPair{ name = "PlaySeCreate",				func = PlaySeCreate					},
		new NameFuncPair{ name = "UnLoadSe",					func = UnLoadSe						},
        new NameFuncPair{ name = "New",                         func = __New        		        },
		};

		lua.L_NewLib( reg );

		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		return 1;
	}

	/// <summary>
	/// Pushes a freshly constructed CpAudio as an instance. The wrappers below call static members
	/// and never read an instance from the stack.
	/// </summary>
	public static int __New( ILuaState lua )
	{
        CpLuaStackControl.PushInstance(lua, "CpAudio", new CpAudio());
		return 1;
	}

	//---------------------------------------------------------
	/// <summary>
	///  IsLoading <see cref="CpAudio.IsLoading"/>
	/// </summary>
	//---------------------------------------------------------
	private static int IsLoading( ILuaState lua )
	{
        // Any arguments are discarded, so the call works with or without a receiver. The pushed
        // boolean is the single result.
        lua.SetTop(0);
        var ret0 = CpAudio.IsLoading();

        /* 戻り値をプッシュ */
        lua.PushBoolean(ret0);

		return 1;
	}

	//---------------------------------------------------------
	/// <summary>
	///  LoadBgm <see cref="CpAudio.LoadBgm"/>
	/// </summary>
	//---------------------------------------------------------
	private static int LoadBgm( ILuaState lua )
	{
        // Index 1 is the asset path and index 2 the numeric id, read as unsigned.
        var path = lua.ToString(1);
        var id = lua.ToUnsigned(2);

        lua.SetTop(0);
        CpAudio.LoadBgm(path, id);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  LoadSe <see cref="CpAudio.LoadSe"/>
	/// </summary>
	//---------------------------------------------------------
	private static int LoadSe( ILuaState lua )
	{
        var path = lua.ToString(1);
        var id = lua.ToUnsigned(2);

        lua.SetTop(0);
        CpAudio.LoadSe(path, id);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  PlayBgm <see cref="CpAudio.PlayBgm"/>
	/// </summary>
	//---------------------------------------------------------
	private static int PlayBgm( ILuaState lua )
	{
        // This id is read as a string, so a Lua number is converted to its text form: 3 becomes
        // "3". If the time is missing, it reads as 0.
        var id = lua.ToString(1);
		float time = (float)lua.ToNumber(2);

        lua.SetTop(0);
        CpAudio.PlayBgm(id, time);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  StopBgm <see cref="CpAudio.StopBgm"/>
	/// </summary>
	//---------------------------------------------------------
	private static int StopBgm( ILuaState lua )
	{
        var id = lua.ToString(1);
		// Same layout as PlayBgm: the id string at index 1 and a time at index 2.
		float time = (float)lua.ToNumber(2);

        lua.SetTop(0);
        CpAudio.StopBgm(id, time);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  UnLoadBgm <see cref="CpAudio.UnLoadBgm"/>
	/// </summary>
	//---------------------------------------------------------
	private static int UnLoadBgm( ILuaState lua )
	{
        var id = lua.ToString(1);

        lua.SetTop(0);
        CpAudio.UnLoadBgm(id);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  UnLoadSndAll <see cref="CpAudio.UnLoadSndAll"/>
	/// </summary>
	//---------------------------------------------------------
	private static int UnLoadSndAll( ILuaState lua )
	{
        // Takes no arguments, and any values passed are dropped by SetTop(0).
        lua.SetTop(0);
        CpAudio.UnLoadSndAll();

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  PlaySe <see cref="CpAudio.PlaySe"/>
	/// </summary>
	//---------------------------------------------------------
	private static int PlaySe( ILuaState lua )
	{
        var id = lua.ToString(1);
		float time = (float)lua.ToNumber(2);

        lua.SetTop(0);
        CpAudio.PlaySe(id, time);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  StopSe <see cref="CpAudio.StopSe"/>
	/// </summary>
	//---------------------------------------------------------
	private static int StopSe( ILuaState lua )
	{
        var id = lua.ToString(1);
		float time = (float)lua.ToNumber(2);

        lua.SetTop(0);
        CpAudio.StopSe(id, time);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  PlaySeCreate <see cref="CpAudio.PlaySeCreate"/>
	/// </summary>
	//---------------------------------------------------------
	private static int PlaySeCreate( ILuaState lua )
	{
        // Only an id is read. Unlike PlaySe, no time argument is taken.
        var id = lua.ToString(1);

        lua.SetTop(0);
        CpAudio.PlaySeCreate(id);

		return 0;
	}

	//---------------------------------------------------------
	/// <summary>
	///  UnLoadSe <see cref="CpAudio.UnLoadSe"/>
	/// </summary>
	//---------------------------------------------------------
	private static int UnLoadSe( ILuaState lua )
	{
        var id = lua.ToString(1);

        lua.SetTop(0);
        CpAudio.UnLoadSe(id);

		return 0;
	}
}
}

/*
 * Unity component that owns one BattleActionLoadingThread and passes every ability, event,
 * executer, resource and action request on to it. Start gives the thread the scene's
 * CpScriptEngine and OnDestroy finishes it, so the forwarding methods are meant to be called
 * between those two.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SELLEVIK.Chopin {
public class BattleActionContainer : MonoBehaviour
{
	BattleActionLoadingThread thread_ = new BattleActionLoadingThread();
	public BattleActionContainer()
	{

	}

	public void Start()
	{
		var engine = FindObjectOfType<Script.CpScriptEngine>();
		thread_.Start(engine);
	}

	public void OnDestroy()
	{
		// Finish runs before the reference is dropped; after this, every forwarding method would
		// dereference null.
		thread_.Finish();
		thread_ = null;
	}

	public bool IsLoaded(int abilityid)
	{
		return thread_.IsLoaded(abilityid);
	}

	public void RegistLua(int ability_id)
	{
		thread_.RequestAbility(ability_id);
	}

	public void RegistEventLua(BattleActionLoadingThread.IEventLoadArgument args)
	{
		thread_.RequestEvent(args);
	}

	public List<BattleActionGenerator.ActionExecuter> GetExecuter(int ability_id)
	{
		return thread_.GetExecuter(ability_id);
	}

	public List<CpBattleResourcePath> GetResource(int ability_id)
	{
		return thread_.GetResource(ability_id);
	}

	public void AddAction(UniLua.ILuaState lua, Script.CpLuaTable table)
	{
		thread_.AddAction(lua, table);
	}
}
}

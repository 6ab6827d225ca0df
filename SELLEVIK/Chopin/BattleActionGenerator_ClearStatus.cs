/*
 * Maps a parameterless Lua action entry to a step that asks the battle command container to send
 * clear-status for the actor. Execute completes in one call and does not wait for the command, and
 * Generate ignores the table entirely.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_ClearStatus : BattleActionGenerator.IActionFuncGenerator
	{
		public class ClearStatusData : BattleActionGenerator.ActionData
		{
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new ClearStatusExecuter(this);
			}
		}

		public class ClearStatusExecuter : BattleActionGenerator.ActionExecuter
		{
			public ClearStatusExecuter(ClearStatusData data)
			{

			}

			public override bool Execute(ActionArgs act)
			{
				var chara = act.GetActor();

				var command_container = act.GetCommandContainer();
				command_container.SendClearStatus(chara);
				return true;
			}
		}


		public BattleActionGenerator_ClearStatus()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			return new ClearStatusData();
		}
	}
}

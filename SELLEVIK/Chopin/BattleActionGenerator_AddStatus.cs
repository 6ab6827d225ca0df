/*
 * Maps a Lua action entry with no parameters to a step that asks the battle command container to
 * send add-status for the actor. The step completes in one call to Execute, and Generate ignores
 * the table's contents.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_AddStatus : BattleActionGenerator.IActionFuncGenerator
	{
		public class AddStatusData : BattleActionGenerator.ActionData
		{
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new AddStatusExecuter(this);
			}
		}

		public class AddStatusExecuter : BattleActionGenerator.ActionExecuter
		{
			public AddStatusExecuter(AddStatusData data)
			{
			}

			public override bool Execute(ActionArgs act)
			{
				var chara = act.GetActor();

				var command_container = act.GetCommandContainer();
				command_container.SendAddStatus(chara);
				return true;
			}
		}


		public BattleActionGenerator_AddStatus()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			return new AddStatusData();
		}
	}
}

/*
 * Supplies the step for an end marker in a Lua action list; its executer does no work and reports
 * completion on the first call, and Generate ignores the table.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_End : BattleActionGenerator.IActionFuncGenerator
	{
		public class EndData : BattleActionGenerator.ActionData
		{
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new EndExecuter(this);
			}
		}

		public class EndExecuter : BattleActionGenerator.ActionExecuter
		{
			public EndExecuter(EndData data)
			{
			}

			public override bool Execute(ActionArgs act)
			{
				return true;
			}
		}


		public BattleActionGenerator_End()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			return new EndData();
		}
	}
}

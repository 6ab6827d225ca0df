/*
 * Supplies the step for an else marker in a Lua action list: its executer sets the END event and
 * finishes in one call, and Generate reads nothing from the table.
 */
using SELLEVIK.Chopin.Script;
namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_Else : BattleActionGenerator.IActionFuncGenerator
	{
		public class ElseData : BattleActionGenerator.ActionData
		{
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new ElseExecuter(this);
			}
		}


		public class ElseExecuter : BattleActionGenerator.ActionExecuter
		{
			public ElseExecuter(ElseData data)
			{
			}

			public override bool Execute(ActionArgs act)
			{
				act.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.END);
				return true;
			}
		}


		public BattleActionGenerator_Else()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			return new ElseData();
		}
	}
}

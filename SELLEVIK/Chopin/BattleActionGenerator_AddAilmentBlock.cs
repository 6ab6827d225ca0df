/*
 * Builds a branch test from a Lua table: the executer compares the actor's add-ailment block count
 * with a threshold read from COUNT and raises the ELSE event when the count has not passed it.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_AddAilmentBlock : BattleActionGenerator.IActionFuncGenerator
	{
		public class AddAilmentBlockData : BattleActionGenerator.ActionData
		{
			public int count_ = 0;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new AddAilmentExecuter(this);
			}
		}

		public class AddAilmentExecuter : BattleActionGenerator.ActionExecuter
		{
			int count_ = 0;
			public AddAilmentExecuter(AddAilmentBlockData data)
			{
				count_ = data.count_;
			}

			public override bool Execute(ActionArgs act)
			{
				var chara = act.GetActor();
				// Example: with COUNT 2, a block count of 2 or less sets ELSE and 3 leaves the
				// event alone; either way the step ends at once.
				if (chara.GetAddAilmentBlockCount() <= count_)
				{
					act.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.ELSE);
				}
				return true;
			}
		}


		public BattleActionGenerator_AddAilmentBlock()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			AddAilmentBlockData data = new AddAilmentBlockData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.COUNT, out value))
			{
				int.TryParse(value.ToString(), out data.count_);
			}

			return data;
		}
	}
}

/*
 * Builds a branch test from a Lua table: the executer checks the actor's damage block count
 * against the COUNT threshold and sets the ELSE event when the count does not exceed it.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_DamageBlock : BattleActionGenerator.IActionFuncGenerator
	{
		public class DamageBlockData : BattleActionGenerator.ActionData
		{
			public int count_ = 0;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new DamageBlockExecuter(this);
			}
		}

		public class DamageBlockExecuter : BattleActionGenerator.ActionExecuter
		{
			int count_ = 0;
			public DamageBlockExecuter(DamageBlockData data)
			{
				count_ = data.count_;
			}

			public override bool Execute(ActionArgs act)
			{
				var chara = act.GetActor();
				// Example: COUNT 1 with a damage block count of 1 sets ELSE, while a count of 2
				// does not; the step returns true in both cases.
				if (chara.GetDamageBlockCount() <= count_)
				{
					act.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.ELSE);
				}
				return true;
			}
		}


		public BattleActionGenerator_DamageBlock()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			DamageBlockData data = new DamageBlockData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.COUNT, out value))
			{
				int.TryParse(value.ToString(), out data.count_);
			}
			return data;
		}
	}
}

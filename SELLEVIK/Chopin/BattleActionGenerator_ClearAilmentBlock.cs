/*
 * Builds a branch test from a Lua table: the executer compares the actor's clear-ailment block
 * count with the threshold read from COUNT and sets the ELSE event when the count is at or below
 * it.
 */
using SELLEVIK.Chopin.Script;
namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_ClearAilmentBlock : BattleActionGenerator.IActionFuncGenerator
	{
		public class ClearAilmentBlockData : BattleActionGenerator.ActionData
		{
			public int count_ = 0;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new ClearAilmentExecuter(this);
			}
		}

		public class ClearAilmentExecuter : BattleActionGenerator.ActionExecuter
		{
			int count_ = 0;
			public ClearAilmentExecuter(ClearAilmentBlockData data)
			{
				count_ = data.count_;
			}

			public override bool Execute(ActionArgs act)
			{
				var chara = act.GetActor();
				// COUNT defaults to 0, so without the key ELSE fires whenever the block count is 0
				// or less; a non-numeric COUNT also ends up as 0.
				if (chara.GetClearAilmentBlockCount() <= count_)
				{
					act.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.ELSE);
				}
				return true;
			}
		}


		public BattleActionGenerator_ClearAilmentBlock()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			ClearAilmentBlockData data = new ClearAilmentBlockData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.COUNT, out value))
			{
				int.TryParse(value.ToString(), out data.count_);
			}

			return data;
		}
	}
}

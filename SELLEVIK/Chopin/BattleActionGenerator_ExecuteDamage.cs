/*
 * Turns a damage entry of a Lua table into a multi-frame step that sends HP-change commands for
 * the actor. Execute returns false while work remains, with sends spaced 0.1 seconds apart, and
 * returns true once COUNT sends have been made for each of the actor's attacks; Init resets the
 * counters before the step is reused.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_ExecuteDamage : BattleActionGenerator.IActionFuncGenerator
	{
		public class ExecuteDamageData : BattleActionGenerator.ActionData
		{
			public int count_ = 0;
			public int none_ui_ = 0;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new ExecuteDamageExecuter(this);
			}
		}

		public class ExecuteDamageExecuter : BattleActionGenerator.ActionExecuter
		{
			int index_ = 0;
			int count_ = 0;
			int atk_count_ = -1;
			float wait_ = 0.0f;
			bool use_ui_ = true;
			public ExecuteDamageExecuter(ExecuteDamageData data)
			{
				count_ = data.count_;
				// Any NONEUI value other than 0 selects the send without UI.
				use_ui_ = data.none_ui_ == 0;
			}

			public override bool Execute(ActionArgs act)
			{
				if (wait_ > 0.0f)
				{
					wait_ -= UnityEngine.Time.deltaTime;
					return false;
				}
				// With COUNT 0, the first call ends here without sending anything, because
				// atk_count_ is still -1.
				if (index_ >= count_)
				{
					if (atk_count_ <= 0)
					{
						return true;
					}
				}
				var chara = act.GetActor();

				if (atk_count_ < 0)
				{
					// This holds the repeats left after the current one. Example: COUNT 2 with an
					// attack count of 3 gives 2 here, so there are 2×3 = 6 sends in total,
					// followed by one last call that returns true.
					atk_count_ = chara.GetAttackCount() - 1;
				}

				var command_container = act.GetCommandContainer();
				if (use_ui_)
				{
					command_container.SendAddHP(chara);
				}
				else
				{
					command_container.SendAddHPWidthoutUI(chara);
				}
				index_++;
				wait_ = 0.1f;

				if (index_ >= count_)
				{
					if (atk_count_ > 0)
					{
						index_ = 0;
						atk_count_--;
						return false;
					}
				}
				return false;
			}

			public override void Init()
			{
				//attack回数は1回目の実行時に計算する
				atk_count_ = -1;
				index_ = 0;
			}
		}


		public BattleActionGenerator_ExecuteDamage()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			ExecuteDamageData data = new ExecuteDamageData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.COUNT, out value))
			{
				int.TryParse(value.ToString(), out data.count_);
			}

			if (table.TryGetValue(BattleActionGenerator.NONEUI, out value))
			{
				int.TryParse(value.ToString(), out data.none_ui_);
			}

			return data;
		}
	}
}

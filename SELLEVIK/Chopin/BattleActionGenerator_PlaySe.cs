/*
 * Reads a sound name and a target category from a Lua table and, when executed, queues a "PlaySe"
 * request naming that sound on each non-null character in the category. The step finishes in one
 * call, and GetSeName returns the sound name without running the step.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_PlaySe : BattleActionGenerator.IActionFuncGenerator
	{
		public class SeData : BattleActionGenerator.ActionData
		{
			/// <summary>
			/// Target defaults to -1 and the name to empty; a non-numeric target becomes 0.
			/// </summary>
			public int target_category_ = -1;
			public string name_ = string.Empty;

			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new SeExecuter(this);
			}
		}

		public class SeExecuter : BattleActionGenerator.ActionExecuter
		{
			SeData data_ = new SeData();

			public SeExecuter(SeData data)
			{
				data_ = data;
			}

			public override bool Execute(ActionArgs act)
			{
				var chara_list = act.GetCharacterList(data_.target_category_);

				// The same request instance goes to every character.
				var request = new CpBattleLuaRequest();
				request.SetSignal("PlaySe");

				request.AddParam("Name", data_.name_);

				foreach (var chara in chara_list)
				{
					if (chara != null)
					{
						chara.AddRequest(request);
					}
				}

				return true;
			}
			public string GetSeName()
			{
				return data_.name_;
			}

		}

		public BattleActionGenerator_PlaySe()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			SeData data = new SeData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.TARGET, out value))
			{
				int.TryParse(value.ToString(), out data.target_category_);
			}

			if (table.TryGetValue(BattleActionGenerator.NAME, out value))
			{
				data.name_ = value.ToString();
			}
			return data;
		}
	}
}

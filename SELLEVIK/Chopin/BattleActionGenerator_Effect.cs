/*
 * Reads an effect name, an attach locator and a target category from a Lua table, and at run time
 * sends an "Effect" request to every non-null character in that category. Generate fills
 * EffectData once, GenerateExecuter wraps it, and Execute builds the request anew on each call.
 */
using SELLEVIK.Chopin.Script;
namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_Effect : BattleActionGenerator.IActionFuncGenerator
	{
		public class EffectData : BattleActionGenerator.ActionData
		{
			/// <summary>
			/// Target defaults to -1 and both strings to empty when their keys are missing; a
			/// non-numeric target parses to 0.
			/// </summary>
			public int target_category_ = -1;
			public string name_ = string.Empty;
			public string locator_ = string.Empty;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new EffectExecuter(this);
			}
		}

		public class EffectExecuter : BattleActionGenerator.ActionExecuter
		{
			EffectData data_ = new EffectData();

			public EffectExecuter(EffectData data)
			{
				data_ = data;
			}

			public override bool Execute(ActionArgs act)
			{
				var chara_list = act.GetCharacterList(data_.target_category_);

				// A single request object is built, and the same instance is queued on each
				// character.
				var request = new CpBattleLuaRequest();
				request.SetSignal("Effect");

				request.AddParam("Effect", data_.name_);
				request.AddParam("Attach", data_.locator_);

				foreach (var chara in chara_list)
				{
					if (chara != null)
					{
						chara.AddRequest(request);
					}
				}

				return true;
			}
		}

		public BattleActionGenerator_Effect()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			EffectData data = new EffectData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.TARGET, out value))
			{
				int.TryParse(value.ToString(), out data.target_category_);
			}

			if (table.TryGetValue(BattleActionGenerator.NAME, out value))
			{
				data.name_ = value.ToString();
			}

			if (table.TryGetValue(BattleActionGenerator.LOCATOR, out value))
			{
				data.locator_ = value.ToString();
			}

			return data;
		}
	}
}

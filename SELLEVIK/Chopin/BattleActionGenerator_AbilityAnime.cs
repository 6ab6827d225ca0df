/*
 * Turns an ability-animation entry of a Lua action table into data, and at run time sends each
 * character of the chosen target category an "Anime" request carrying the slot where that
 * character holds the ability. Generate reads the table once, and GenerateExecuter wraps the data
 * so that Execute can run when the action is played.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_AbilityAnime : BattleActionGenerator.IActionFuncGenerator
	{
		public class AbilityAnimeData : BattleActionGenerator.ActionData
		{
			/// <summary>
			/// These defaults apply when the table lacks a key; a present but non-numeric value
			/// becomes 0, because int.TryParse writes 0 when it fails.
			/// </summary>
			public int target_category_ = -1;
			public int ability_id_ = 1;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new AbilityAnimeExecuter(this);
			}
		}

		public class AbilityAnimeExecuter : BattleActionGenerator.ActionExecuter
		{
			AbilityAnimeData data_ = new AbilityAnimeData();

			public AbilityAnimeExecuter(AbilityAnimeData data)
			{
				data_ = data;
			}
			public override bool Execute(ActionArgs act)
			{
				// Null entries are skipped, and Execute finishes in a single call without waiting.
				var chara_list = act.GetCharacterList(data_.target_category_);

				var slot_index = 0;

				foreach (var chara in chara_list)
				{
					if (chara == null)
					{
						continue;
					}
					var request = new CpBattleLuaRequest();
					request.SetSignal("Anime");

					request.AddParam("Anime", "Ability");
					// The slot index is looked up in this character's own container.
					slot_index = chara.GetAbilityContainer().GetAbilityIndex(data_.ability_id_);
					request.AddParamNumber("Index", slot_index);
					chara.AddRequest(request);
				}
				return true;
			}
		}

		public BattleActionGenerator_AbilityAnime()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			AbilityAnimeData data = new AbilityAnimeData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.TARGET, out value))
			{
				int.TryParse(value.ToString(), out data.target_category_);
			}

			if (table.TryGetValue(BattleActionGenerator.ABILITYID, out value))
			{
				int.TryParse(value.ToString(), out data.ability_id_);
			}

			return data;
		}
	}
}

/*
 * Reads a message, display time, event flag and target category from a Lua table, and at run time
 * queues a "Message" request on each non-null character of that category. Generate parses the
 * table once, and the executer builds a fresh request on every Execute call and finishes within
 * that call.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_Message : BattleActionGenerator.IActionFuncGenerator
	{
		public class MessageData : BattleActionGenerator.ActionData
		{
			/// <summary>
			/// Missing keys leave these defaults; a present value that fails to parse becomes 0,
			/// because TryParse writes 0 when it fails.
			/// </summary>
			public float time_ = 0f;
			public int event_ = 0;
			public int target_category_ = -1;
			public string message_ = string.Empty;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new MessageExecuter(this);
			}
		}

		public class MessageExecuter : BattleActionGenerator.ActionExecuter
		{
			MessageData data_ = new MessageData();

			public MessageExecuter(MessageData data)
			{
				data_ = data;
			}

			public override bool Execute(ActionArgs act)
			{
				// The request is built once, before the loop, so Message and Time are shared by
				// every character it is queued on.
				var chara_list = act.GetCharacterList(data_.target_category_);
				var request = new CpBattleLuaRequest();
				request.SetSignal("Message");
				request.AddParam("Message", data_.message_);
				request.AddParamNumber("Time", data_.time_);

				foreach (var chara in chara_list)
				{
					// An event value of 0 sends ID -1; any other value sends the character's own
					// ID. The ID is added to the same shared request once per character.
					if (data_.event_ == 0)
					{
						request.AddParamNumber("ID", -1.0f);
					}
					else if (chara != null)
					{
						request.AddParamNumber("ID", chara.GetID());
					}

					// A null entry still adds the -1 ID when the event value is 0, but it is never
					// queued.
					if (chara != null)
					{
						chara.AddRequest(request);
					}
				}
				return true;
			}
		}

		public BattleActionGenerator_Message()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			MessageData data = new MessageData();

			object value = null;
			if (table.TryGetValue(BattleActionGenerator.TARGET, out value))
			{
				int.TryParse(value.ToString(), out data.target_category_);
			}

			if (table.TryGetValue(BattleActionGenerator.MESSAGE, out value))
			{
				data.message_ = value.ToString();
			}

			if (table.TryGetValue(BattleActionGenerator.TIME, out value))
			{
				float.TryParse(value.ToString(), out data.time_);
			}

			if (table.TryGetValue(BattleActionGenerator.EVENT, out value))
			{
				int.TryParse(value.ToString(), out data.event_);
			}
			return data;
		}
	}
}

/*
 * Turns a TIME entry of a Lua table into a delay step. Init copies the configured seconds into the
 * countdown, and each Execute call subtracts the frame's delta time and returns false until the
 * countdown has dropped below zero.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class BattleActionGenerator_Wait : BattleActionGenerator.IActionFuncGenerator
	{
		public class WaitData : BattleActionGenerator.ActionData
		{
			public float time_ = 0f;
			public void Log()
			{

			}

			public BattleActionGenerator.ActionExecuter GenerateExecuter()
			{
				return new WaitExecuter(this);
			}
		}

		public class WaitExecuter : BattleActionGenerator.ActionExecuter
		{
			WaitData data_ = null;
			float time_ = 0;
			public WaitExecuter(WaitData data)
			{
				data_ = data;
			}

			public override bool Execute(ActionArgs act)
			{
				// The test is strictly below zero, so a TIME of 0 still returns false once;
				// without Init the countdown starts at 0, which gives the same result.
				if (time_ < 0.0f)
				{
					return true;
				}
				time_ -= UnityEngine.Time.deltaTime;
				return false;
			}

			public override void Init()
			{
				time_ = data_.time_;
			}
		}


		public BattleActionGenerator_Wait()
		{

		}

		public override BattleActionGenerator.ActionData Generate(CpLuaTable table)
		{
			WaitData data = new WaitData();
			object value = null;
			if (table.TryGetValue(BattleActionGenerator.TIME, out value))
			{
				float.TryParse(value.ToString(), out data.time_);
			}
			return data;
		}
	}
}

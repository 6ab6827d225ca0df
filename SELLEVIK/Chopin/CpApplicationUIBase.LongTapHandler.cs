using UnityEngine;

namespace SELLEVIK.Chopin
{
	public partial class CpApplicationUIBase
	{
		/// <summary>Long press handler whose setup also says whether it repeats while held.</summary>
		public class LongTapHandler : LongPressHandler
		{
			public bool IsRepeat { get; private set; }

			public void SetUp( global::System.Action<GameObject> callback, float long_press_sec, bool is_repeat )
			{
				SetUp( callback, long_press_sec );
				IsRepeat = is_repeat;
			}
		}
	}
}

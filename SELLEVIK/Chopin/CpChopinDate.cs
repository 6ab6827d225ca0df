/*
 * Script helpers for time: the local clock as a yyyyMMddHHmmss string, or whole seconds from the
 * static epochStart to now or to a DateTime.Parse result, truncated by the int cast.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass("ChopinDate")]
	public class CpChopinDate
	{
		private static DateTime epochStart =  new DateTime(1970, 1, 1, 0, 0, 0);
		
		public CpChopinDate()
		{
		}

		public string GetCurrentDate()
		{
			return DateTime.Now.ToString("yyyyMMddHHmmss");
		}

		public int GetCurrentDateToInt()
		{
			TimeSpan ts = DateTime.Now - epochStart;
			return (int)ts.TotalSeconds;
		}

		public int DateToInt( string target_date )
		{
			DateTime date = DateTime.Parse(target_date);
			TimeSpan ts = date - epochStart;
			return (int)ts.TotalSeconds;
		}
	}
}

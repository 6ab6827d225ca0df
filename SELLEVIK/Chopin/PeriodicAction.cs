/*
 * Limits a lobby action to once per calendar day after 17:00 local time, using a timestamp stored
 * in PlayerPrefs, and then opens a web view from the banner table.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class PeriodicAction
	{
		private const string PeriodicActionKey = "z0DoG6qs";

		public PeriodicAction()
		{

		}

		//毎日、ロビーで起動する処理
		public static bool Daily(CpSceneBaseFsm scene)
		{
			// The stored value is DateTime ticks; the default "0" gives the minimum date, so the
			// first run passes the same-day check.
			var lastTime = new DateTime(long.Parse(PlayerPrefs.GetString(PeriodicActionKey + "igg74z5R", "0")));
			var nowTime = DateTime.Now;
			//同じ日、または17:00より前の場合は再生しない
			if (lastTime.Date == nowTime.Date || nowTime.Hour < 17)
				return false;
			// The date is saved before the lookup, so the day counts as used and true is returned
			// even when no row matches.
			PlayerPrefs.SetString(PeriodicActionKey + "igg74z5R", nowTime.Ticks.ToString());
			PlayerPrefs.Save();

			foreach (var data in BannerTablePeer.GetTable().AllData)
			{
				if (data.SceneParam1 == "dairy_open")
				{
					scene.OpenWebView(data.SceneName);
					break;
				}
			}
			return true;
		}
	}
}

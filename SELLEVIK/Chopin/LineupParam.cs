/*
 * Plain data holder with four public integer fields and no behaviour.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class LineupParam{
		public int LineupGachaId;
		public int LineupType;
		public int RarityID;
		public int ExtraFlag;
	}
}

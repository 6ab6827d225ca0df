/*
 * Plain record of one history entry: its time, gacha name, asset name and rarity text.
 */
using UnityEngine; 
using SELLEVIK.Chopin;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class CpGachaHistoryListInfo
{
	public long time;

    public string GachaName;
    public string assetName = string.Empty;
    public string assetRarity = string.Empty;
}
}

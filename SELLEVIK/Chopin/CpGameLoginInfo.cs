using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// What the login and the asset list requests hand on to the later scenes: server time, the
	/// bridge and forum urls, the Photon servers and the asset lists to download.
	/// </summary>
	public class CpGameLoginInfo
	{
		public long ServerInitTime { get; set; }
		public string DaltalorBridgeSessionUrl { get; set; }
		public string DaltalorBridgeRegisterUrl { get; set; }
		public string DaltalorBridgeTakeoverUrl { get; set; }
		public string ForumUrl { get; set; }
		public bool IsForcePurchaseClear { get; set; }
		public List<PhotonServerData> PhotonServerList { get; set; }

		public List<AssetData> AssetBundleList { get; set; }
		public List<AssetData> LuaAssetList { get; set; }
		public List<AssetData> MasterAssetList { get; set; }

		/// <summary>The tutorial and the main download both take the one asset bundle list.</summary>
		public List<AssetData> TutorialAssetBundleList { get { return AssetBundleList; } }
		public List<AssetData> MainAssetBundleList { get { return AssetBundleList; } }

		public void DisposeAssetBundleList()
		{
			AssetBundleList = null;
		}
	}
}

/*
 * Field-only data classes with no behavior: a top-level init response with status codes, an error
 * code and message, a key and a nested detail record of server time, service URLs, a terminate
 * flag and a result. Alongside it sit a Photon server entry with its hosting option, an asset
 * listing of URL, hash and file names, and a native bridge session record.
 */
using System.Collections.Generic;
using UnityEngine;
using Valvador.MessagePack;

using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
public class GameInitResponse
{
	public int venus_status;
	public int compassCarrierId;
	public int errorCode;
	public string errorMsg = null;
	public string key = null;
	public GameInitResponseDetail response = null;
}

public class GameInitResponseDetail
{
	public long   server_time = 0;
	public string asset_server_domain = null;
	public string session_url = null;
	public string register_url = null;
	public string takeover_url = null;
	public string forum_url = null;
	public int force_terminate = 0;
	public int result;
	public string detail = null;
	public string https_url = null;
}

public class PhotonServerData
{
	public int no = 0;
	public string name;
	public string server_id;
	public ServerSettings.HostingOption hosting_option;
	public int connection_number = 0;
}

public class AssetData
{
	public string url;
	public string hash;
	public List<string> file_names;
}

/**
 * @brief Native(DALTALOR_SDK)からのbridgeのレスポンス用構造体.
 */
public class DaltalorBridgeResponse
{
	public string nativeSessionId = null;
	public string sharedSecurityKey = null;
}

}	// namespace Chopin

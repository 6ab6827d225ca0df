/*
 * Loads a set of adventure map models through the resource manager and keeps each instantiated
 * model, keyed by its map asset id, under model_location_. Each requested id goes through a chain
 * of asynchronous loads: the map prefab, then a skydome model parented under it, then a skydome
 * material applied to that model. Every step's result arrives in OnResourceLoadSuccess with a
 * MapLoadInfo saying which step it was. A map that finishes the chain or fails at any step bumps a
 * shared counter, and when the counter reaches the number of requested ids, LoadComplete is
 * raised. Loaded maps stay hidden until ShowMap picks one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
public class CpAdventureMapModelController : MonoBehaviour, ICpResourceEventListener
{
	private CpMasterData master_data_;
    private CpResourceManager resource_manager_;
    /// <summary>
    /// Instantiated map roots keyed by MapAssetId; filled only by the Map step of
    /// OnResourceLoadSuccess and emptied by Clear.
    /// </summary>
    private Dictionary<int, GameObject> map_dic_ = new Dictionary<int, GameObject>();

    [Tooltip("マップモデルの配置場所")]
    [SerializeField] private Transform model_location_ = null;
    public Transform ModelLocation { set { model_location_ = value; } get { return model_location_; } }

    public delegate void AdventureMapEvent(object sender, CpEvent event_object);
	public class CpEvent
    {
        public enum CpEventType
        {
            None,
            LoadComplete,
        }

        CpEventType event_type_;
        public CpEvent( CpEventType event_type ) { event_type_ = event_type; }
        public CpEventType EventType { get { return event_type_; } }
    }

    public event AdventureMapEvent OnAdventureMapEvent;
    /// <summary>
    /// The list passed to LoadMap, kept by reference; its Count is the target CountLoadComplete
    /// compares against.
    /// </summary>
    private List<int> map_id_request_list_;
    /// <summary>
    /// Counts finished requests, success or failure. Each LoadMap call starts it again from zero.
    /// </summary>
    private int load_complete_counter_ = 0;

	/// <summary>
	/// Both lookups take the first matching object in the scene, and LoadMap and the table lookups
	/// use them, so Awake must have run before any load; without a serialized location, models are
	/// parented under this object.
	/// </summary>
	void Awake()
	{
		master_data_ = FindObjectOfType<CpGameMain>().MasterData;
        resource_manager_ = FindObjectOfType<CpResourceManager>();

        if (model_location_ == null) model_location_ = transform;
    }

	public void LoadMap(List<int> map_id_list)
	{
        map_id_request_list_ = map_id_list;
        load_complete_counter_ = 0;
        for (int i = 0; i < map_id_request_list_.Count; ++i)
        {
            int map_id = map_id_request_list_[i];
            var map_data = GetMapAssetDataByPk(map_id);

            // The URI is the bundle name and prefab name joined by a slash, and the MapLoadInfo
            // tags the request as the Map step so the shared callback knows what arrived.
            string map_uri = string.Format("{0}/{1}", map_data.AssetBundleName, map_data.PrefabName);
            resource_manager_.LoadAsync<UnityEngine.Object>(map_uri, new MapLoadInfo(MapLoadInfo.CpAssetType.Map, map_data, map_uri), this);
        }
    }

    public GameObject GetMap(int map_id)
    {
        // Returns null for ids never loaded or already cleared.
        if(!map_dic_.ContainsKey(map_id))
        {
            return null;
        }

        return map_dic_[map_id];
    }

    public void ShowMap(int map_id)
    {
        // An unknown id leaves every map's visibility unchanged, since this check comes before
        // hiding them.
        if (!map_dic_.ContainsKey(map_id)) return;

        //全てのマップを非表示
        foreach(var map in map_dic_)
        {
            if(map.Value != null)
            {
                map.Value.SetActive(false);
            }
        }

        //指定されたIDのマップだけ表示
        GameObject map_obj = map_dic_[map_id];
        if(map_obj != null)
        {
            map_obj.SetActive(true);
        }
    }

    public void Clear()
    {
        foreach (var map in map_dic_)
        {
            // Destroying a map root also destroys its skydome child; the ids are then forgotten so
            // they can be loaded again.
            Destroy(map.Value);
        }
        map_dic_.Clear();
    }

    void CountLoadComplete()
    {
        // Pre-increments so the comparison sees the new count: with three ids, the third finished
        // map or failure raises LoadComplete. Each id adds one count, because every step either
        // starts the next load or ends the chain with a material success or a failure.
        if(++load_complete_counter_ == map_id_request_list_.Count)
        {
            //ロード終了通知
            if (OnAdventureMapEvent != null) OnAdventureMapEvent(this, new CpEvent(CpEvent.CpEventType.LoadComplete));
        }
    }

    /// <summary>
    /// Takes the first row with the id whose DeleteFlg is 0, or null when there is none.
    /// </summary>
    MapAssetTable.MapAssetData GetMapAssetDataByPk(int id)
    {
        //指定されたデータを絞り込む
        var query = from n in master_data_.MapAssetTable.GetAllData
                    where n.MapAssetId == id && n.DeleteFlg == 0
                    select n;

        //削除されていなかったらそのまま返す
        if (query.Count() < 1) return null;
        return query.First<MapAssetTable.MapAssetData>();
    }

    /// <summary>
    /// Same lookup over the skydome table, matched on AssetId.
    /// </summary>
    SkydomeTable.SkydomeData GetSkydomeDataByPk(int id)
    {
        //指定されたデータを絞り込む
        var query = from n in master_data_.SkydomeTable.GetAllData
                    where n.AssetId == id && n.DeleteFlg == 0
                    select n;

        //削除されていなかったらそのまま返す
        if (query.Count() < 1) return null;
        return query.First<SkydomeTable.SkydomeData>();
    }

    public void OnResourceLoadSuccess(object resource, object user_data)
    {
        // user_data is the MapLoadInfo passed with the request, so its step tag decides how the
        // loaded resource is used.
        MapLoadInfo load_info = (MapLoadInfo)user_data;
        GameObject instantiated_obj = null;
        GameObject skydome_obj = null;
        SkydomeTable.SkydomeData skydome_data = null;
        string uri = string.Empty;

        switch (load_info.AssetType)
        {
            case MapLoadInfo.CpAssetType.Map:
                //マップロード成功したらマップ格納
                instantiated_obj = Instantiate((GameObject)resource);
                instantiated_obj.transform.SetParent(model_location_);
                // The map is stored before the skydome is requested so later steps can find it by
                // id; Dictionary.Add throws on an id already stored, so Clear must run before the
                // same id is loaded again.
                map_dic_.Add(load_info.AssetData.MapAssetId, instantiated_obj);

                //続いてスカイドームのロード
                skydome_data = GetSkydomeDataByPk(1);
                uri = string.Format("{0}/{1}", skydome_data.AssetBundleName, skydome_data.PrefabName);
                resource_manager_.LoadAsync<UnityEngine.Object>(uri, new MapLoadInfo(MapLoadInfo.CpAssetType.Skydome, load_info.AssetData, uri), this);
                break;
            case MapLoadInfo.CpAssetType.Skydome:
                //スカイドームロード成功したらマテリアルをロードするため、まずモデルをマップに追加
                instantiated_obj = map_dic_[load_info.AssetData.MapAssetId];
                skydome_obj = Instantiate((GameObject)resource);
                // The material step finds this child by this exact name with transform.Find.
                skydome_obj.name = "Skydome";
                skydome_obj.transform.SetParent(instantiated_obj.transform);

                //マテリアルロードするためのURIを指定する
                skydome_data = GetSkydomeDataByPk(load_info.AssetData.SkydomeId);
                uri = string.Format("{0}/{1}", skydome_data.AssetBundleName, skydome_data.PrefabName);
                resource_manager_.LoadAsync<UnityEngine.Object>(uri, new MapLoadInfo(MapLoadInfo.CpAssetType.SkydomeMaterial, load_info.AssetData, uri), this);
                break;
            case MapLoadInfo.CpAssetType.SkydomeMaterial:
                //スカイドームのマテリアルロード成功したらセットしてシェーダを切り替える
                instantiated_obj = map_dic_[load_info.AssetData.MapAssetId];
                skydome_obj = instantiated_obj.transform.Find("Skydome").gameObject;
                var renderer = skydome_obj.GetComponent<MeshRenderer>();
                // The as cast yields null when the loaded object is not a Material.
                renderer.material = resource as Material;

                CpChopinGameUtility.ReAttachShaderForRendererAll(instantiated_obj, false);

                // Maps start hidden; ShowMap activates one.
                instantiated_obj.SetActive(false);

                CountLoadComplete();
                break;
        }
    }

    public void OnResourceLoadFailed(string uri, object user_data)
    {
        MapLoadInfo load_info = (MapLoadInfo)user_data;

        CountLoadComplete();
    }

    /// <summary>
    /// Request context passed as user_data: which step of the chain, the map row the chain belongs
    /// to, and the requested URI.
    /// </summary>
    private class MapLoadInfo
    {
        public enum CpAssetType
        {
            Map,
            Skydome,
            SkydomeMaterial,
        }

        private CpAssetType asset_type_;
        private MapAssetTable.MapAssetData asset_data_;
        private string asset_uri_ = string.Empty;

        public MapLoadInfo(CpAssetType asset_type, MapAssetTable.MapAssetData asset_data, string asset_uri)
        {
            asset_type_ = asset_type;
            asset_data_ = asset_data;
            asset_uri_ = asset_uri;
        }

        public CpAssetType AssetType { get { return asset_type_; } }
        public MapAssetTable.MapAssetData AssetData { get { return asset_data_; } }
        public string AssetUri { get { return asset_uri_; } }
    }
}
}

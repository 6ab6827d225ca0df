/*
 * Keeps pools of inactive clones, one pool per string key, under a lazily created singleton.
 * AddInstantiateQue queues prefill requests. A coroutine chain handles them one at a time, making
 * one clone per frame until the pool reaches the requested size. RentFromCache lends an unrented
 * clone, or makes a new one. ReturnToCache takes back every clone of a key at once, and
 * DestroyCache drops the key and its template.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of prebuilt clones keyed by string. Idle clones sit under an inactive container, and clones
/// that are lent out are tracked in rented_list_.
/// </summary>
public class GameObjectCacher : MonoBehaviour {

	private static GameObjectCacher cacher_;
	/// <summary>
	/// The container is inactive, so every clone parented under it is inactive in the hierarchy.
	/// </summary>
	private GameObject container_;
	/// <summary>
	/// Holds every clone made for a key, whether idle or rented.
	/// </summary>
	private Dictionary<string, List<GameObject>> cache_dic_;
	private List<GameObject> rented_list_;
	/// <summary>
	/// Template per key. The first target registered for a key is kept, and later ones are ignored.
	/// </summary>
	private Dictionary<string, GameObject> cache_base_dic_;

	private Queue<QueInfo> que_;
	/// <summary>
	/// True while a coroutine chain is draining que_, so only one chain runs at a time.
	/// </summary>
	private bool now_loading_;

	class QueInfo {

		public GameObject target;
		public string key;
		/// <summary>
		/// This is the total pool size wanted, not a number of clones to add.
		/// </summary>
		public int count;
	}

	public static GameObjectCacher GetInstance() {

		if (cacher_ != null) {
			return cacher_;
		}

		GameObject go = new GameObject();
		GameObject container = new GameObject();
		container.name = "container";
		container.SetActive(false);

		cacher_ = go.AddComponent<GameObjectCacher>();
		cacher_.gameObject.name = "GameObjectCacher";
		container.transform.SetParent(cacher_.transform,false);
		cacher_.Setup(container);


		return cacher_;
	}

	public static bool InstanceCreated() {
		if (cacher_ != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calling Setup again replaces the container but keeps the existing collections and their
	/// contents.
	/// </summary>
	public void Setup(GameObject container) {
		container_ = container;
		if (cache_dic_ == null) {
			cache_dic_ = new Dictionary<string, List<GameObject>>();
		}
		if (rented_list_ == null) {
			rented_list_ = new List<GameObject>();
		}
		if (que_ == null) {
			que_ = new Queue<QueInfo>();
		}

		if (cache_base_dic_ == null) {
			cache_base_dic_ = new Dictionary<string, GameObject>();
		}
	}

	/// <summary>
	/// 指定したオブジェクトのキャッシュした数を追加で作成するキューに登録
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="key">Key.</param>
	/// <param name="count">Count.</param>
	public void AddInstantiateQue(GameObject target,string key,int count) {
		QueInfo info = new QueInfo();
		info.target = target;
		info.key = key;
		info.count = count;
		que_.Enqueue(info);
		if (!now_loading_) {
			now_loading_ = true;
			BeginLoad();
		}
	} 

	void BeginLoad() {
		StartCoroutine(NextLoad());
	}

	IEnumerator NextLoad() {
		// When the queue is empty the flag is cleared, so the next AddInstantiateQue starts a new
		// chain.
		if (que_.Count == 0) {
			now_loading_ = false;
			yield break;
		}

		QueInfo inf = que_.Dequeue();

		if (!cache_dic_.ContainsKey(inf.key)) {
			cache_dic_.Add(inf.key,new List<GameObject>());
		}
		if (!cache_base_dic_.ContainsKey(inf.key)) {
			cache_base_dic_.Add(inf.key,inf.target);
		}

		// Example: with count 5 and 2 clones already in the pool (rented ones included), 3 are
		// created. With count 1 and 4 existing, none are created.
		int load_count = inf.count;
		if (cache_dic_.ContainsKey(inf.key) && cache_dic_[inf.key] != null) {
			load_count -= cache_dic_[inf.key].Count;
			if (load_count < 0) {
				load_count = 0;
			}
		}
		for (int i = 0; i < load_count; i++) {
			CreateCache(inf.key);
			// Clones are spread one per frame so a large count does not stall a single frame.
			yield return new WaitForEndOfFrame();
		}
		// Moves to the next entry by starting a new coroutine rather than looping inside this one.
		BeginLoad();

	}

	/// <summary>
	/// キャッシュを作成
	/// </summary>
	/// <returns>The cache.</returns>
	/// <param name="key">Key.</param>
	GameObject CreateCache(string key) {
		// Returns null for a key that was never queued or has been destroyed.
		if (cache_base_dic_.ContainsKey(key) && cache_dic_.ContainsKey(key)) {
			GameObject createCache = (GameObject)Instantiate(cache_base_dic_[key]);
			createCache.transform.SetParent(container_.transform,false);
			cache_dic_[key].Add(createCache);
			return createCache;
		}
		return null;
	}

	/// <summary>
	/// キャッシュから使用中にするオブジェクトを取得
	/// </summary>
	/// <returns>The from cache.</returns>
	/// <param name="key">Key.</param>
	public GameObject RentFromCache(string key) {
		if (cache_dic_.ContainsKey(key) && cache_dic_[key] != null) {
			foreach (GameObject go in cache_dic_[key]) {
				// This is a linear search of the rented list for each clone. The first clone not
				// in it is lent out.
				if (!rented_list_.Contains(go)) {
					rented_list_.Add(go);
					return go;
				}
			}
		}

		// Reached when all clones are rented or none exist yet. The pool grows past its prefilled
		// size.
		GameObject createCache = CreateCache(key);
		if (createCache != null) {
			rented_list_.Add(createCache);
		}
		return createCache;
	}

	/// <summary>
	/// キャッシュから取得したオブジェクトを戻す
	/// </summary>
	/// <param name="key">Key.</param>
	public void ReturnToCache(string key) {
		if (cache_dic_.ContainsKey(key) && cache_dic_[key] != null) { 
			// Walks backwards so RemoveAt on destroyed (Unity-null) clones keeps the remaining
			// indices valid. Every clone of the key is returned, not just one.
			for (int i = cache_dic_[key].Count - 1; i >= 0; i--) {
				if (cache_dic_[key][i] != null) {
					cache_dic_[key][i].transform.SetParent(container_.transform,false);

					if (rented_list_.Contains(cache_dic_[key][i])) {
						rented_list_.Remove(cache_dic_[key][i]);
					}
				} else {
					cache_dic_[key].RemoveAt(i);
				}
			}
		}
	}
	public void DestroyAllCache() {
		// Iterates over a copy because DestroyCache removes entries from cache_dic_.
		foreach (KeyValuePair<string, List<GameObject>> entry in new List<KeyValuePair<string, List<GameObject>>>(cache_dic_)) {
			DestroyCache(entry.Key);
		}
	}
	public void DestroyCache(string key) {
		if (cache_dic_.ContainsKey(key) && cache_dic_[key] != null) {
			foreach (GameObject go in cache_dic_[key]) {
				if (go != null) {
					if (rented_list_.Contains(go)) {
						rented_list_.Remove(go);
					}
					Destroy(go);
				}
			}
			cache_dic_[key].Clear();
			cache_dic_[key] = null;
			cache_dic_.Remove(key);
		}
		// Without a template, RentFromCache returns null for this key until it is queued again.
		if (cache_base_dic_.ContainsKey(key)) {
			cache_base_dic_.Remove(key);
		}
	}

	void Start () {

	}

	void Update () {
	}

}

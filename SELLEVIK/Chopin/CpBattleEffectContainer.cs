/*
 * Loads effect prefabs asynchronously through a CpResourceManager found in the scene, keeps one
 * inactive template per effect name under a CacheRoot component, and hands out reusable copies
 * tracked in container_. Load turns a path into a cache name and a ".prefab" address, then
 * registers a LoadCallBack that instantiates the loaded object as a disabled template under either
 * the kept root or the temporary root, and then runs the caller's action. GenerateEffect reuses a
 * copy in container_ that is still parented here; otherwise it clones one from the cache and wraps
 * it for Lua. ResetEffect drops temporary templates and their copies, and OnDestroy drops both
 * roots and unloads every address it requested. Awake must have run before Load or GenerateEffect,
 * because it creates cache_root_.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using UnityEngine;

namespace SELLEVIK.Chopin
{

	[CpLuaClass]
	public class CpBattleEffectContainer : MonoBehaviour
	{
			// エフェクトのキャッシュ機能
		private class CacheRoot : MonoBehaviour
		{
			/// <summary>
			/// Holds templates loaded with cache set to true; ClearCache leaves them in place and
			/// only UnLoad removes them.
			/// </summary>
			private Transform cached_root_;
			/// <summary>
			/// Holds templates loaded with cache set to false; ClearCache destroys them, along with
			/// any copies that share their names.
			/// </summary>
			private Transform tmp_cache_root_;
			public void Init()
			{
				// Both roots are children of this component's transform, so destroying that
				// GameObject also takes the templates with it.
				cached_root_ = new GameObject("CacheRoot").transform;
				tmp_cache_root_ = new GameObject("TmpCacheRoot").transform;
				cached_root_.parent = this.transform;
				cached_root_.localPosition = Vector3.zero;
				tmp_cache_root_.parent = this.transform;
				tmp_cache_root_.localPosition = Vector3.zero;
			}
				// キャッシュからパーティクルを取得
			public Transform GetCache(string name , bool cache)
			{
				// Before Init has run there are no roots, so every lookup misses.
				if (tmp_cache_root_ == null)
				{
					return null;
				}
				// The temporary root is searched first, by direct child name. A hit with cache
				// true is moved under the kept root so that a later ResetEffect will not destroy
				// it.
				Transform target = tmp_cache_root_.Find(name);
				if (target != null)
				{
					if (cache)
					{
						target.parent = cached_root_;
					}
				}
				else
				{
					// A template found under the kept root is returned as is and never moved back,
					// whatever the flag is.
					target = cached_root_.Find(name);
				}
				return target;
			}
				// キャッシュにパーティクルを登録
			public bool AddCache(GameObject obj , bool docache)
			{
				// A name that is already cached produces no second template, but passing docache
				// still promotes an existing temporary entry.
				Transform res_ptcl = GetCache(obj.name, docache);
				if (res_ptcl != null)
				{
					return false;
				}
				GameObject eff = GameObject.Instantiate(obj);
				if (eff == null)
				{
					return false;
				}
				// Instantiate adds "(Clone)" to the name, and every lookup matches on the bare
				// name, so the name is restored here.
				eff.name = obj.name;
				// Templates stay inactive; only copies made from them are shown.
				eff.SetActive(false);
				if (docache)
				{
					eff.transform.parent = cached_root_;
				}
				else
				{
					eff.transform.parent = tmp_cache_root_;
				}
				return true;
			}
				// テンポラリに登録されたものを消す
			public void ClearCache(List<ICpBattleEffectBase> effect)
			{
				ClearFromCacheRoot(tmp_cache_root_, effect);
			}
			private void ClearFromCacheRoot(Transform trans, List<ICpBattleEffectBase> effect)
			{
					// 死んでいるやつらは削除
				effect.RemoveAll((x) => x == null);
				// Object.Destroy is deferred until the end of the frame, so childCount and
				// GetChild(idx) do not change while this loop runs.
				for (int idx = 0; idx < trans.childCount; idx++)
				{
					// Each copy in the list that carries this template's name is destroyed
					// together with the template, so no copy outlives its source.
					var dead_ = effect.FindAll(x => x.name.Equals (trans.GetChild (idx).name) );
					for (int i = 0; i < dead_.Count; i++)
					{
						GameObject.Destroy (dead_[i].gameObject);
					}
					// Drops the destroyed copies from the list so that GenerateEffect cannot pick
					// them again.
					effect.RemoveAll(x => x.name.Equals(trans.GetChild(idx).name));
					GameObject.Destroy(trans.GetChild(idx).gameObject);
				}
			}
				// キャッシュしているリソースを削除
			public void UnLoad(List<ICpBattleEffectBase> effect)
			{
				// Clears the temporary root first, then the kept root, so nothing stays cached.
				ClearFromCacheRoot(tmp_cache_root_, effect);
				ClearFromCacheRoot(cached_root_, effect);
			}
		}
		/// <summary>
		/// Added to this same GameObject in Awake.
		/// </summary>
		private CacheRoot cache_root_;

		/// <summary>
		/// Found once in Awake; while it is null, Load starts nothing.
		/// </summary>
		private CpResourceManager resource_manager_;
		[SerializeField]
		private bool show_permit_ = true;
		/// <summary>
		/// While this is false, Load does nothing and GenerateEffect returns null.
		/// </summary>
		public bool ShowFlg
		{
			get{ return show_permit_; }
			set{ show_permit_ = value; }
		}

		/// <summary>
		/// Copies handed out from the cache. An entry counts as free only while its parent is this
		/// transform (see IsValid).
		/// </summary>
		private List<ICpBattleEffectBase> container_ = new List<ICpBattleEffectBase>();

		// エフェクト大量生成用
		private List<LoadCallBack> callback_list_ = new List<LoadCallBack>();
		/// <summary>
		/// Distinct addresses with ".prefab" appended, each passed to LoadAsync; every one is
		/// unloaded in OnDestroy.
		/// </summary>
		private List<String> effect_uri_list_ = new List<string>();
		// 読み込み失敗通知
		public event Action<String> OnFailed = null;



		public void Awake()
		{
			// キャッシュ登録
			cache_root_ = gameObject.AddComponent<CacheRoot>();
			if (cache_root_ != null)
			{
				cache_root_.Init();
			}
			
			// リソースマネージャを探しておく
			if (this.resource_manager_ == null)
			{
				this.resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();
			}
		}

		/// <summary>
		/// エフェクトをロードする
		/// </summary>
		/// <param name="effect_path">エフェクトが格納されているアドレス</param>
		/// <param name="cached">スキルタイプなど、キャッシュして他で使いまわしたい場合はtrueを指定</param>
		///        falseだったら勝手に消えます
		/// <returns>true=ロード待ち, false＝ロード待ち無し</returns>
		[CpLuaIgnoreBind]
		public bool Load(string effect_path, bool cached)
		{
			// Uses user id 1 and no completion action.
			return Load(effect_path, 1, null, cached);
		}

		[CpLuaIgnoreBind]
		public bool Load(string effect_path, long userid , Action call , bool cached)
		{
			// A false result means there is nothing to wait for: showing is off, the path is
			// empty, the effect is already cached, or there is no manager.
			if (!ShowFlg)
			{
				return false;
			}
			if (string.IsNullOrEmpty(effect_path))
			{
				return false;
			}
			// For example, "Effect/Skill/fire_01" gives the cache name "fire_01", and the load
			// address becomes "Effect/Skill/fire_01.prefab".
			string eff_name = Path.GetFileNameWithoutExtension (effect_path);

				// 事前にキャッシュ取ってあったら処理終了
			if (cache_root_.GetCache(eff_name, cached) != null)
			{
				// The GetCache call above has already promoted a temporary template when cached is
				// true.
				return false;
			}
				// このあと非同期でロードが走るのでコールバックの生成
			if (resource_manager_ == null)
			{
				return false;
			}
				// ロード開始
			LoadCallBack lcb = new LoadCallBack (this);
			// The user id lets CancelLoader find this callback later and detach its action.
			lcb.SetCallBack (call);
			lcb.SetUserId (userid);
			lcb.SetCache (cached);
			return Load (effect_path, cached, lcb);
		}
		[CpLuaIgnoreBind]
		private bool Load(string effect_path, bool cached, LoadCallBack callback)
		{
			// The callback stays in this list until a success or failure removes it, or until
			// CancelLoader removes it.
			callback_list_.Add (callback);
				// ロード開始
			string path = effect_path + @".prefab";
			AddEffectURI (path);
			// cache_root_ is passed as user data, and LoadCallBack casts it back to choose where
			// the template goes.
			resource_manager_.LoadAsync<GameObject>(path, cache_root_, callback);
			return true;
		}

		/// <summary>
		/// Passes false to GetCache so that looking up a template never promotes it. A clone with
		/// no ICpBattleEffectBase is destroyed at once and null is returned.
		/// </summary>
		private ICpBattleEffectBase GetCacheCopy(string name)
		{
			Transform target = cache_root_.GetCache(name, false);
			if (target == null)
			{
				return null;
			}
			Transform copy_ = GameObject.Instantiate(target);
			GameObject copy_obj = copy_.gameObject;
			copy_obj.name = target.name;
			ICpBattleEffectBase effect = copy_obj.GetComponent<ICpBattleEffectBase>();
			if (effect == null)
			{
				GameObject.Destroy(copy_obj);
				return null;
			}
			effect.transform.parent = this.transform;
			// When the copy reports that it is finished, it is reparented here, which makes it
			// reusable by GenerateEffect.
			effect.OnFinishEffect += FinishEffectCallBack;
			effect.gameObject.SetActive(false);
			container_.Add(effect);

			return effect;
		}

		// 不要になったら戻ってくる
		[CpLuaIgnoreBind]
		private void FinishEffectCallBack(ICpBattleEffectBase effect)
		{
			// Finish runs first, then the effect is reparented and deactivated, so IsValid treats
			// it as free again.
			if (effect == null)
			{
				return;
			}
			effect.Finish ();
			effect.transform.parent = this.transform;
			effect.gameObject.SetActive(false);
		}

		// リセット
		public void ResetEffect()
		{
			// Finishes every copy, including the ones handed out, before the temporary templates
			// and their copies are destroyed.
			foreach (var eff in container_)
			{
				FinishEffectCallBack(eff);
			}
			cache_root_.ClearCache(container_);
		}

		// 得たものに対して調整をする
		private Type CheckEffect<Type>(GameObject eff) where Type : ICpBattleEffectBase
		{
			// The object is activated only when the component exists; otherwise the lookup result
			// is returned as it came.
			Type be = eff.GetComponent<Type>();
			if (be != null)
			{
				be.gameObject.SetActive(true);
			}
			return be;
		}
		// エフェクトをLuaから生成する場合
		// NGUIをボードに使うので、ボード管理
		// 管理をすると都合がいいので使いまわす。
		public CpBattleLuaEffect GenerateEffect(string name)
		{
			if (!show_permit_)
			{
				return null;
			}

			CpBattleLuaEffect effect = null;
			ICpBattleEffectBase target_ = null;
			// Takes the first free copy whose name matches; copies that are in use are skipped
			// because their parent is no longer this transform.
			foreach (var ptc in container_)
			{
				if (!IsValid(ptc))
				{
					continue;
				}
				if (ptc.name.Equals(name))
				{
					target_ = ptc;
					break;
				}
			}
			// 見つからなかったら、キャッシュから取ってくる。
			if (target_ == null)
			{
				// When no free copy exists, a new copy is cloned, added to container_ and returned
				// inactive.
				target_ = GetCacheCopy(name);
			}
			// 引数作る
			effect = CpBattleLuaEffect.Create(target_);
			if (effect != null)
			{
				// The wrapper is activated only when Create returned one.
				effect.SetActive(true);
			}
			return effect;
		}

		[CpLuaIgnoreBind]
		private bool IsValid(ICpBattleEffectBase effect)
		{
			if (effect == null)
			{
				return false;
			}

				// このクラス以下にいなかったら二重使用を防ぐ
			if (effect.transform.parent != this.transform)
			{
				// FinishEffectCallBack restores the parent, which is what ends the in-use state.
				return false;
			}

			return true;
		}
	
		[CpLuaIgnoreBind]
		void OnDestroy()
		{
			//エフェクトリストに登録されてるエフェクト(プレハブ)の削除
			if (container_ != null)
			{
				int cnt = 0;
				cnt = container_.Count;

					// エフェクトの終了
				foreach (var e in container_)
				{
					// Every copy is finished before the cache and its matching copies are
					// destroyed.
					FinishEffectCallBack(e);
				}

					// キャッシュ削除
				cache_root_.UnLoad (container_);

					// コンテナ削除
				container_.Clear ();
				container_ = new List<ICpBattleEffectBase>(cnt);
				container_ = null;
			}

			// Runs after the cache is torn down, releasing each address recorded by Load.
			UnLoad ();
		}

		[CpLuaIgnoreBind]
		private void UnLoad()
		{
			// The list is cleared even when there is no manager, so nothing is unloaded twice.
			for(int i=0; i < effect_uri_list_.Count; i++){
				if (this.resource_manager_ != null)
				{
					this.resource_manager_.Unload(effect_uri_list_[i]);
				}
			}
			effect_uri_list_.Clear();
		}

		[CpLuaIgnoreBind]
		private void AddEffectURI(string uri)
		{
			// すでにあれば追加しない
			if (effect_uri_list_.Contains(uri))
			{
				// A path that is loaded several times is recorded once, so Unload is called once
				// for it.
				return;
			}
			effect_uri_list_.Add(uri);
		}

		[CpLuaIgnoreBind]
		private void RemoveLoadCallBack(LoadCallBack target)
		{
			callback_list_.Remove (target);
		}

		[CpLuaIgnoreBind]
		public void CancelLoader(long userid)
		{
			// Detaches the action before removing the entries. If such a load still completes, its
			// template is cached but no action runs.
			var targets = callback_list_.FindAll (x => x.IsLoader (userid));
			for (int i = 0; i < targets.Count; i++)
			{
				targets [i].SetCallBack (null);
			}
			callback_list_.RemoveAll (x => x.IsLoader (userid));
		}

		/// <summary>
		/// Connects one LoadAsync request back to this container; docache chooses the root that the
		/// template goes to.
		/// </summary>
		private class LoadCallBack : ICpResourceEventListener
		{
			private CpBattleEffectContainer parent_;
			private long user_id_;
			private Action callback_;
			private bool docache;
			public LoadCallBack(CpBattleEffectContainer parent)
			{
				parent_ = parent;
			}
			public bool IsLoader(long userid)
			{
				return (user_id_ == userid);
			}
			public void SetUserId(long id)
			{
				user_id_ = id;
			}
			public void SetCallBack(Action callback)
			{
				callback_ = callback;
			}
			public void SetCache(bool flg)
			{
				docache = flg;
			}
			/// <summary>
			/// The caller's action runs even on failure, so a waiting caller is not left hanging;
			/// OnFailed is raised afterwards.
			/// </summary>
			public void OnResourceLoadFailed(string uri, object user_data)
			{
				if (callback_ != null)
				{
					callback_();
				}
				parent_.FailedCallBack(uri);
				parent_.RemoveLoadCallBack(this);
			}
			public void OnResourceLoadSuccess(object resource, object user_data)
			{
				// The resource may be a single GameObject or an array of objects, and each element
				// of an array is cached separately.
				GameObject eff_res = (resource as GameObject);
				CacheRoot root = (user_data as CacheRoot);
				if (eff_res == null)
				{
					UnityEngine.Object[] targets = (resource as UnityEngine.Object[]);
					for (int i = 0; i < targets.Length; i++)
					{
						// The action runs once per cached element, so an array of three prefabs
						// calls it three times.
						OnResourceLoadSuccessInplement(targets[i] as GameObject, root);
					}
				}
				else
				{
					OnResourceLoadSuccessInplement(eff_res, root);
				}
				parent_.RemoveLoadCallBack(this);
			}
			private void OnResourceLoadSuccessInplement(GameObject obj, CacheRoot root)
			{
				// A null object or a missing root skips both the caching and the action.
				if (obj == null ||
					root == null)
				{
					return;
				}
				// エフェクトオブジェクトをキャッシュに登録する。
				root.AddCache(obj, docache);
				if (callback_ != null)
				{
					callback_();
				}
			}
		}

		// 読み込み失敗通知
		[CpLuaIgnoreBind]
		public void FailedCallBack(string uri)
		{
			// Reports the failed address to any subscriber.
			if (OnFailed != null)
			{
				OnFailed(uri);
			}
		}
	}
}

/*
 * Pools CpBattleSystemEffect instances cloned from a single prefab that is loaded asynchronously
 * in Start. GetSystemEffect returns a pooled instance whose Parent is null, or clones a new one
 * once the prefab has arrived; Reset(target) clears the instance attached to that object, which
 * frees it again. The show flag is pushed to all existing instances and to new ones, and OnDestroy
 * releases the instances and unloads the prefab.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpBattleSystemEffectContainer : MonoBehaviour
	{
		private CpResourceManager resource_manager_;

		private List<CpBattleSystemEffect> effect_list_ = new List<CpBattleSystemEffect>();
		private bool show_permit_;

		static readonly string ASSET_PATH = @"AssetBundle://tutorial_systemeffect/Package/Tutorial/Battle/SystemEffect/SystemEffect.prefab";

		/// <summary>
		/// Keeps the CpBattleSystemEffect component of the loaded object. On failure it stays null,
		/// so GetSystemEffect returns null.
		/// </summary>
		public class ResourceCallback : ICpResourceEventListener
		{
			private CpBattleSystemEffect prefab_;
			public CpBattleSystemEffect Prefab
			{
				get{ return prefab_;}
				set{ prefab_ = value;}
			}

			public void OnResourceLoadFailed(string uri, object user_data)
			{
				// なにもしない
			}

			public void OnResourceLoadSuccess(object resource, object user_data)
			{
				var res = resource as GameObject;
				if (res != null)
				{
					prefab_ = res.GetComponent<CpBattleSystemEffect>();
				}
			}
		}
		// プレハブ
		private ResourceCallback prefab_ = new ResourceCallback();

		public void SetShowFlg(bool flg)
		{
			// The flag is stored so that instances created later also receive it.
			show_permit_ = flg;
			for (int i = 0; i < effect_list_.Count;i++)
			{
				if (effect_list_[i] == null)
				{
					continue;
				}
				effect_list_[i].SetShowFlg(show_permit_);
			}
		}

		private void Awake()
		{
			// リソースマネージャを探しておく
			if (this.resource_manager_ == null)
			{
				this.resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();
			}
		}

		void Start()
		{
			// Without a manager the prefab is never loaded, and GetSystemEffect cannot create
			// instances.
			if (this.resource_manager_ == null)
			{
				return;
			}
			// プレハブの待ち
			this.resource_manager_.LoadAsync<GameObject>(ASSET_PATH, null, prefab_);
		}

		void OnDestroy()
		{
			for (int i = 0; i < effect_list_.Count; i++)
			{
				if (effect_list_[i] == null)
				{
					continue;
				}
				effect_list_[i].Release();
				GameObject.Destroy(effect_list_[i]);
			}
			if (prefab_ != null)
			{
				prefab_.Prefab = null;
			}
			if (this.resource_manager_ != null)
			{
				this.resource_manager_.Unload(ASSET_PATH);
			}
		}

		public void Reset(GameObject target)
		{
			if (target == null)
			{
				return;
			}
			// Clear also sets Parent to null, so the instance becomes available to GetSystemEffect
			// again.
			CpBattleSystemEffect  res = effect_list_.Find(x => x.IsTarget(target.transform));
			if (res != null)
			{
				res.Clear ();
			}
		}

		public CpBattleSystemEffect GetSystemEffect()
		{
			// A pooled instance with no parent is reused before any new one is cloned.
			CpBattleSystemEffect res = effect_list_.Find (x => x.Parent == null);
			if (res != null)
			{
				return res;
			}
			if (prefab_.Prefab == null)
			{
				return null;
			}

			res = GameObject.Instantiate(prefab_.Prefab);
			if (res == null)
			{
				return res;
			}
			// A new instance first gets the current show flag and a hidden state, and is then
			// placed at this object's origin.
			res.SetShowFlg (show_permit_);
			res.Reset();
			res.transform.parent = gameObject.transform;
			res.transform.localPosition = Vector3.zero;
			res.transform.localRotation = Quaternion.identity;
			effect_list_.Add(res);
			return res;
		}

	}
}

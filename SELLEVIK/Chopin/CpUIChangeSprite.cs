/*
 * Loads sprites through a CpSpriteManager and puts them on the Image of a target object.
 * SpriteLoadRequest wraps the target in a dictionary under key 0 and passes it as user data. The
 * success handler unpacks the dictionary and sets the sprite, and both success and failure run the
 * stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpUIChangeSprite : Graphic.ICpUIBase, Graphic.ICpSpriteManagerListener
	{
		/// <summary>
		/// Only one callback is held, so a later request replaces the callback of an earlier one
		/// that is still loading.
		/// </summary>
		private System.Action Callback;

		private List<string> uri_list_ = new List<string>(2);

		private CpSpriteManager spritemanager_;

		public CpSpriteManager SpriteManager
		{
			get
			{
				// Cached after the first scene search that finds a manager; while none is found,
				// every access searches again.
				if (spritemanager_ == null)
				{
					spritemanager_ = FindObjectOfType<CpSpriteManager>();
				}

				return spritemanager_;
			}
		}

		protected virtual void OnDestroy()
		{
			if (SpriteManager != null)
			{
				uri_list_.Clear();
			}
		}

		public void Unload()
		{
			if (SpriteManager != null)
			{
				uri_list_.Clear();
			}
		}

		public void InternalSpriteLoadRequest(GameObject obj, string name)
		{
			Image attach_image = obj.GetComponent<Image>();
			attach_image.sprite = SpriteManager.GetSprite(name);
		}

		public void SpriteLoadRequest(string uri, GameObject obj, System.Action callback = null)
		{
			this.Callback = callback;
			Dictionary<int, object> user_dict;

			var user_component_dict = new Dictionary<int, object>();
			user_component_dict.Add(0, obj);
			user_dict = user_component_dict;

			uri_list_.Add(uri);

			SpriteManager.Load(uri, user_dict, new System.Action<SpriteLoadResult>((success) => { this.OnSpriteLoadSuccess(success.LoadedSpriteList, success.UserData); })
						   , new System.Action<SpriteLoadResult>((failed) => { this.OnSpriteLoadFailed(new CpResourceURI(failed.URI), failed.UserData); }));
		}

		public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
		{
			if (Callback != null)
			{
				Callback();
			}
		}

		public	void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
		{
			Dictionary<int, object> user_dict = user_data as Dictionary<int, object>;
			GameObject obj = user_dict[0] as GameObject;

			// If the dictionary holds only the target, the first loaded sprite is used; if it has
			// a second entry, key 1 is read as a sprite name and looked up in the manager.
			if (user_dict.Count == 1)
			{
				Image attach_image = obj.GetComponent<Image>();
				attach_image.sprite = sprite_list[0];
			}
			else
			{
				string path = user_dict[1] as string;

				Image attach_image = obj.GetComponent<Image>();
				attach_image.sprite = SpriteManager.GetSprite(path);
			}

			if (Callback != null)
			{
				Callback();
			}
		}
	}
}

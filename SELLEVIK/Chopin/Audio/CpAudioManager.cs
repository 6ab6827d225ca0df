using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Audio
{
	/// <summary>
	/// Loads sound banks by resource uri (through the CpResourceManager), makes a CpAudioController
	/// for a loaded bank by its name ("xxx.akb"), and keeps the volume of each category.
	/// </summary>
	public class CpAudioManager : MonoBehaviour
	{
		class Entry
		{
			public CpAudioController controller;
			public uint category;
		}

		readonly Dictionary<string, int> banks_ = new Dictionary<string, int>();
		readonly List<Entry> entries_ = new List<Entry>();
		readonly Dictionary<uint, float> volumes_ = new Dictionary<uint, float>();
		readonly List<ICpAudioManagerListener> cancelled_ = new List<ICpAudioManagerListener>();
		int next_bank_id_ = 1;

		/// <summary>
		/// Loads the bank at uri; its name is the file name without ".bytes". The listener hears
		/// the result unless LoadCancel was called for it meanwhile.
		/// </summary>
		public void Load(string uri, object user_data, ICpAudioManagerListener listener)
		{
			cancelled_.Remove(listener);
			string audio_name = Path.GetFileName(uri);
			if (audio_name.EndsWith(".bytes"))
			{
				audio_name = audio_name.Substring(0, audio_name.Length - ".bytes".Length);
			}
			if (banks_.ContainsKey(audio_name))
			{
				listener.OnAudioLoadSuccess(audio_name, user_data);
				return;
			}
			var resource_manager = FindObjectOfType<CpResourceManager>();
			resource_manager.LoadAsync<TextAsset>(uri, user_data,
				(resource, data) =>
				{
					if (!banks_.ContainsKey(audio_name))
					{
						banks_.Add(audio_name, next_bank_id_++);
					}
					if (!cancelled_.Contains(listener)) { listener.OnAudioLoadSuccess(audio_name, data); }
				},
				(failed_uri, data) =>
				{
					if (!cancelled_.Contains(listener)) { listener.OnAudioLoadFailed(failed_uri, data); }
				});
		}

		public void LoadCancel(ICpAudioManagerListener listener)
		{
			if (!cancelled_.Contains(listener))
			{
				cancelled_.Add(listener);
			}
		}

		public void Unload(string audio_name)
		{
			banks_.Remove(audio_name);
		}

		/// <summary>Returns null when the bank of that name is not loaded.</summary>
		public CpAudioController Create(string audio_name, uint category = CpAudioCategory.CpBgm)
		{
			int bank_id;
			if (!banks_.TryGetValue(audio_name, out bank_id))
			{
				return null;
			}
			var controller = new CpAudioController(audio_name, bank_id);
			controller.Volume = GetVolume(category);
			entries_.Add(new Entry { controller = controller, category = category });
			return controller;
		}

		public void Destroy(CpAudioController controller)
		{
			if (controller == null)
			{
				return;
			}
			controller.Stop();
			entries_.RemoveAll(e => e.controller == controller);
		}

		public void StopAll()
		{
			foreach (var entry in entries_)
			{
				entry.controller.Stop();
			}
		}

		public CpAudioController[] GetPlayingList(uint category)
		{
			return entries_.FindAll(e => (e.category & category) != 0 && e.controller.IsPlaying)
				.ConvertAll(e => e.controller).ToArray();
		}

		public void SetVolume(float volume, uint category = CpAudioCategory.CpBgm)
		{
			volumes_[category] = Mathf.Clamp(volume, 0.0f, 1.0f);
			foreach (var entry in entries_)
			{
				if (entry.category == category)
				{
					entry.controller.Volume = volume;
				}
			}
		}

		public float GetVolume(uint category = CpAudioCategory.CpBgm)
		{
			float volume;
			return volumes_.TryGetValue(category, out volume) ? volume : 1.0f;
		}

		void Update()
		{
			foreach (var entry in entries_.ToArray())
			{
				entry.controller.Update();
			}
		}
	}
}

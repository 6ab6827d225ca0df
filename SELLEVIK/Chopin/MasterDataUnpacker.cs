/*
 * Decrypts a master data file and loads the bytes as an AssetBundle, which is passed to the
 * completion callback. Initialize sets the folder and file that StartUnpack uses, so it must come
 * first. Decryption and the asynchronous bundle load run as two coroutines, the second started
 * from the decryption callback.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class MasterDataUnpacker : MonoBehaviour
	{
		System.Action<AssetBundle> complete_callback_ = null;
		string folder_path_;
		string file_path_;

		public System.Action<double>	OnDecryptProgressCallBack { get; set; }

		void OnDestroy()
		{
			Terminate();
		}

		public void Initialize(string folder_path, string file_path)
		{
			folder_path_ = folder_path;
			file_path_ = file_path;
		}

		public void Terminate()
		{
			// Stops both the decryption coroutine and the bundle-load coroutine.
			StopAllCoroutines();
		}

		public void StartUnpack(System.Action<AssetBundle> complete_callback)
		{
			complete_callback_ = complete_callback;
			StartCoroutine(Unpack());
		}

		/// <summary>
		/// This method has no yield: the decryptor is created at once, and the coroutine steps
		/// through Decrypt's enumerator.
		/// </summary>
		System.Collections.IEnumerator Unpack()
		{
			var decryptor = new CpAesDecryptor(folder_path_, file_path_);

			return decryptor.Decrypt(
				1024 * 128,
				OnComplete_Unpack,
				OnDecryptProgressCallBack);
		}

		void OnComplete_Unpack(byte[] asset_data)
		{
			StartCoroutine(CreateAssetBundleCoroutine(asset_data));
		}

		System.Collections.IEnumerator CreateAssetBundleCoroutine(byte[] asset_data)
		{
			AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(asset_data);
			yield return request;

			if (complete_callback_ != null)
			{
				complete_callback_(request.assetBundle);
			}
		}
	}
}

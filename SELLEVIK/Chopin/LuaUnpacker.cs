/*
 * Decrypts a Lua pack in a main-thread coroutine, registers a CpLuaPackLoader for the decrypted
 * bytes, then calls the completion callback.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class LuaUnpacker : MonoBehaviour
	{
		System.Action complete_callback_ = null;

		public System.Action<double> OnDecyptProgressCallBack = null;

		void OnDestroy()
		{
			Terminate();
		}

		public void Initialize()
		{
		}

		public void Terminate()
		{
			// Stops a running decryption, after which the completion callback is not called.
			StopAllCoroutines();
		}

		public void StartUnpack(string folder_path, string file_name, System.Action complete_callback)
		{
			complete_callback_ = complete_callback;
			StartCoroutine(Unpack(folder_path, file_name));
		}

		/// <summary>
		/// This method has no yield, so the decryptor is built as soon as StartUnpack calls it. The
		/// coroutine then steps through the enumerator that Decrypt returns.
		/// </summary>
		System.Collections.IEnumerator Unpack(string folder_path, string file_name)
		{
			var decryptor = new CpAesDecryptor(folder_path, file_name);
			if (!decryptor.Exists)
			{
			}

			return decryptor.Decrypt(
				1024 * 128, 
				OnComplete_Unpack, 
				OnDecyptProgressCallBack);
		}

		void OnComplete_Unpack(byte[] data)
		{
			var loader = new CpLuaPackLoader(data);
			CpLuaFileUtility.AddLoader(loader);

			complete_callback_();
		}
	}
}

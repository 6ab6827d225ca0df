/*
 * Extracts queued zip archives one at a time inside a coroutine started by Initialize, so any
 * request queued before that waits until Initialize runs. Each entry is read in kProgressBytes
 * chunks with one frame yielded per chunk. It is written either to the resource manager's asset
 * bundle path or under the save directory. One exception variable holds the first error and ends
 * the entry loop. The archive is then deleted, and the callback gets the extracted file paths, or
 * null with an error type and message. Terminate stops the coroutine and drops the buffer.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpThreadedDecompresser : MonoBehaviour
	{
		/// <summary>
		/// 262144 bytes, the size of buffer_ and so the most read before each yielded frame.
		/// </summary>
		[SerializeField, Tooltip("フレーム毎の解凍量(byte)")]
		public const int kProgressBytes = 1024 * 256;

		CpResourceManager resource_manager_;
		string save_directory_path_;
		bool is_asset_bundle_;
		byte[] buffer_;

		Queue<DecompressRequest> queue_decompress_ = new Queue<DecompressRequest>();
		
		public struct DecompressRequest
		{
			public string file_path_;
			public Action<double> progress_callback_;
			public Action<List<string>, CpErrorType, string> complete_callback_;
		}

		public enum CpErrorType
		{
			None,
			Error,
			DiskFull,
		}

		void OnDestroy()
		{
			Terminate();
		}

		public void Initialize(CpResourceManager resource_manager, string save_directory_path, bool is_asset_bundle)
		{
			buffer_ = new byte[kProgressBytes];
			resource_manager_ = resource_manager;
			save_directory_path_ = save_directory_path;
			is_asset_bundle_ = is_asset_bundle;

			StartCoroutine(DecompressWork());
		}

		public void Terminate()
		{
			StopAllCoroutines();
			buffer_ = null;
		}

		/// <summary>
		/// Once an error is recorded it returns null, which stops the caller's loop, and an
		/// exception from reading the next entry is stored instead of thrown.
		/// </summary>
		private static ZipEntry GetNextEntrySafe(ZipInputStream stream, ref Exception exception)
		{
			if (exception != null) return null;
			try { return stream.GetNextEntry(); }
			catch (Exception e) { exception = e; return null; }
		}

		/// <summary>
		/// Rejects names that start with a slash or backslash, contain a colon, or have a ..
		/// segment, while a null or empty name counts as relative; a/../b fails and a/b..c passes.
		/// </summary>
		private static bool IsRelativeEntryName(string name)
		{
			if (string.IsNullOrEmpty(name)) return true;
			if (name[0] == '/' || name[0] == '\\' || name.IndexOf(':') >= 0) return false;
			foreach (string part in name.Split('/', '\\'))
			{
				if (part == "..") return false;
			}
			return true;
		}

		public void StartDecompress(string file_path, Action<double> progress_callback, Action<List<string>, CpErrorType, string> complete_callback)
		{
			DecompressRequest request;
			request.file_path_ = file_path;
			request.progress_callback_ = progress_callback;
			request.complete_callback_ = complete_callback;
			queue_decompress_.Enqueue(request);
		}

		IEnumerator DecompressWork()
		{
			while (true)
			{
				if (queue_decompress_.Count > 0)
				{
					Exception exception = null;
					CpErrorType error_type = CpErrorType.None;
					string error_message = string.Empty;

					DecompressRequest request = queue_decompress_.Dequeue();
					var decompressed = new List<string>();
					using (ZipInputStream i_stream = new ZipInputStream(request.file_path_))
					{
		                long processed_size = 0;
						for (ZipEntry entry = GetNextEntrySafe(i_stream, ref exception); exception == null && entry != null; entry = GetNextEntrySafe(i_stream, ref exception))
						{
							if (!IsRelativeEntryName(entry.FileName))
							{
								exception = new IOException("Invalid zip entry name: " + entry.FileName);
								// The continue calls GetNextEntrySafe, which sees the stored
								// exception and ends the loop.
								continue;
							}

							string file_path = is_asset_bundle_ ? resource_manager_.CreateAssetBundlePath(entry.FileName) : save_directory_path_ + "/" + entry.FileName;

		                    // processed_size is the compressed size of every entry so far, this
		                    // one included.
		                    processed_size += entry.CompressedSize;

		                    float size_rate = (float)processed_size / (float)i_stream.Length;
		                    if (size_rate > 1.0f)
		                    {
		                        size_rate = 1.0f;
		                    }

		                    // Directory entries are created but not added to the returned list.
		                    if (entry.IsDirectory)
		                    {
								try { Directory.CreateDirectory(file_path); }
								catch (Exception e) { exception = e; }
		                        continue;
		                    }

							FileStream opened_stream;
							try { opened_stream = new FileStream(file_path, FileMode.Create, FileAccess.Write); }
							catch (Exception e) { exception = e; continue; }

							using (FileStream o_stream = opened_stream)
							{
								int readed_length = 0;
								do
								{
									try
									{							
										readed_length = i_stream.Read(buffer_, 0, buffer_.Length);
										o_stream.Write(buffer_, 0, readed_length);
	                                    // Progress is the earlier entries' compressed bytes plus
	                                    // this entry's compressed size scaled by the share of its
	                                    // uncompressed bytes written. Example: 300 bytes before,
	                                    // current entry 100 compressed and 400 uncompressed with
	                                    // 200 written gives 300 + 50 = 350, which is 0.35 for a
	                                    // stream Length of 1000.
	                                    var total_processed_size = processed_size - entry.CompressedSize + (entry.CompressedSize * ((double)o_stream.Length / (double)entry.UncompressedSize));
	                                    request.progress_callback_(total_processed_size / i_stream.Length);
									}					
									catch (Exception e)
									{
										exception = e;
										break;
									}

									// Yields after every chunk, so a large entry spreads over many
									// frames. The loop ends when Read returns 0.
									yield return null;
								} while (readed_length > 0);

								o_stream.Close();
								decompressed.Add(file_path);
							}
						}

						i_stream.Close();
					}

					// The archive is removed whether extraction succeeded or not.
					File.Delete(request.file_path_);

					// On error the callback gets null instead of the partial list, with DiskFull
					// or Error.
					if (exception != null)
					{
						error_message = exception.Message;
						error_type = CpChopinGameUtility.IsDiskFullException(exception) ? CpErrorType.DiskFull : CpErrorType.Error;
						request.complete_callback_(null, error_type, error_message);
					}
					else
					{
						request.complete_callback_(decompressed, error_type, error_message);
					}			
				}

				yield return null;
			}
		}
	}
}

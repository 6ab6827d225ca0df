/*
 * Counts outstanding resource loads so that callers can poll IsLoading. Load increments the count
 * and each success or failure callback decrements it, so subclasses that override these must call
 * the base to keep the count balanced.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// NOTE: ローディングの同期取得を目的とした、中継クラス
	/// </summary>
    public class ICpLoadCountResourceListner : MonoBehaviour, ICpResourceEventListener
    {
        private int load_count_ = 0;
		
		public bool IsLoading
		{
			get { return load_count_ > 0; }
		}
		
		public virtual void Load(string path)
		{
			load_count_++;
		}

        public virtual void OnResourceLoadFailed(string uri, object user_data)
        {
			load_count_--;
        }

        public virtual void OnResourceLoadSuccess(object resource, object user_data)
        {
			load_count_--;
        }
    }
}

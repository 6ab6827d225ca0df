/*
 * Collects the model and parameters of each battle character as they load, keyed by id in separate
 * player and enemy lists. AddPresetModel and AddPresetParam may arrive in either order, and each
 * fills its half of the entry. Once both halves are present, CheckPreset raises OnAddPlayerPreset
 * or OnAddEnemyPreset with the id. AddErrorPreset raises the same event at once with the entry
 * marked Error, so listeners tell the two cases apart with IsError. Adding calls create a missing
 * entry, while GetData and SetPhotonID only read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaDataContainer : MonoBehaviour
    {
        [Serializable]
        public class PresetData
        {
            public long id_             = -1;
            public int photon_id_       = -1;

            public CpCharacter model_   = null;
            public CpBattleCharaParameter param_  = null;

            public PresetStatus status_ = PresetStatus.Normal;
            public bool use_preset_     = false;        // プリセットまたはキャッシュを読んでいるかどうか

            public PresetData(long id)
            {
                this.id_ = id;
            }

            public bool IsError()
            {
                return (this.status_ == PresetStatus.Error);
            }

            /// <summary>
            /// Ready only when both halves are present and use_preset_ is false.
            /// </summary>
            public bool IsReady()
            {
                if (this.model_ == null)
                    return false;

                if (null == this.param_)
                    return false;

				if (this.use_preset_)
					return false;

                return true;
            }
        }

        public enum PresetType      // プリセットタイプ
        {
            Player,
            Enemy,
        }

        public enum PresetStatus    // プリセットステータス
        {
            Normal,
            Error,
        }

        [SerializeField]
        private List<PresetData> player_model_list_ = new List<PresetData>(8);
        [SerializeField]
        private List<PresetData> enemy_model_list_ = new List<PresetData>(32);

		/// <summary>
		/// Creates the entry if needed, marks it Error and notifies listeners at once, whether or
		/// not the model and parameters have arrived.
		/// </summary>
		public void AddErrorPreset(long id, PresetType type)
		{
			PresetData data = this.GetDataFromList(id, type);
			if (data == null)
				return;

			data.status_ = PresetStatus.Error;	//死亡扱い
			if (null != this.OnAddEnemyPreset && type == PresetType.Enemy)
			{
				this.OnAddEnemyPreset(data.id_);
			}
			
			if (null != this.OnAddPlayerPreset && type == PresetType.Player)
			{
				this.OnAddPlayerPreset(data.id_);
			}
		}

        public bool AddPresetModel(CpCharacter model, long id, PresetType type)
        {
            PresetData data = this.GetDataFromList(id, type);
            if (data == null)
                return false;

            // A second model for the same id is refused and the first one kept, which also stops
            // CheckPreset from firing twice.
            if (data.model_ != null)
                return false;

            data.model_ = model;
            // The model is moved under this container's transform.
            model.transform.parent = this.transform;

            this.CheckPreset(data, type);
            return true;

        }

        public bool AddPresetParam(CpBattleCharaParameter param, long id, PresetType type)
        {
            PresetData data = this.GetDataFromList(id, type);
            if (data == null)
                return false;

            if (data.param_ != null)
                return false;

            data.param_ = param;

            this.CheckPreset(data, type);
            return true;
        }

        public void SetPhotonID(long id, int photon, PresetType type)
        {
            // Uses GetData, so an id with no entry is ignored rather than created.
            PresetData data = this.GetData(id, type);
            if (data != null)
            {
                data.photon_id_ = photon;
            }
        }

        /// <summary>
        /// Removes the id from both lists and returns true whether or not anything was found.
        /// </summary>
        public bool RemovePreset(long id)
        {
            this.RemovePreset(id, PresetType.Player);
            this.RemovePreset(id, PresetType.Enemy);
            return true;
        }

        private bool RemovePreset(long id, PresetType type)
        {
            List<PresetData> list = this.GetList(type);
            if (null == list)
                return false;

            PresetData data = list.Find(x => x.id_ == id);
            // When no entry matches, data is null and Remove leaves the list unchanged.
            list.Remove(data);
            return true;
        }

        public List<PresetData> GetList(PresetType type)
        {
            if (type == PresetType.Player)
                return this.player_model_list_;
            else if (type == PresetType.Enemy)
                return this.enemy_model_list_;
            
            return null;
        }

        private PresetData GetDataFromList(long id, PresetType type)
        {
            List<PresetData> list = this.GetList(type);
            if (null == list)
                return null;

            // Each id has at most one entry per list, because a missing entry is created here and
            // found again on later calls.
            PresetData data = list.Find(x => x.id_ == id);
            if (data == null)
            {
                data = new PresetData(id);
                list.Add(data);
            }

            return data;
        }

        public PresetData GetData(long id, PresetType type)
        {
            List<PresetData> list = this.GetList(type);
            if (null == list)
                return null;

            return list.Find(x => x.id_ == id);
        }

        /// <summary>
        /// Runs after each half is stored. Since each half can be set only once, the event from
        /// here fires once per entry.
        /// </summary>
        private void CheckPreset(PresetData data, PresetType type)
        {
            if (data.model_ == null)
                return;

            if (data.param_ == null)
                return;

            //ここまで来たのでアドオン
            if (null != this.OnAddEnemyPreset && type == PresetType.Enemy)
            {
                this.OnAddEnemyPreset(data.id_);
            }
            
            if (null != this.OnAddPlayerPreset && type == PresetType.Player)
            {
                this.OnAddPlayerPreset(data.id_);
            }
        }

        public event Action<long> OnAddPlayerPreset   = null;
        public event Action<long>  OnAddEnemyPreset    = null;


        /// <summary>
        /// Drops every entry but leaves event subscribers attached.
        /// </summary>
        public void ResetAll()
        {
            this.player_model_list_.Clear();
            this.enemy_model_list_.Clear();
        }
    }
}

namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using System.Collections.Generic;
	using SELLEVIK.Chopin.Core;
	using SELLEVIK.Chopin.Audio;

	/// <summary>
	/// キャラクタSEコントローラクラス
	/// </summary>
	public class CpAdventureCharacterSeController : MonoBehaviour
	{

		/// <summary>
		/// SEタイプ
		/// </summary>
		private enum eSeType
		{
			/// <summary>歩く</summary>
			Walk = 0,
			/// <summary>走る</summary>
			Run = 1,
			/// <summary>最大</summary>
			Max = 2,
			/// <summary>なし</summary>
			None = 3
		}

		// Audio Manager
		private static CpAudioManager audio_manager_ = null;
		
		/// <summary>
		/// SE情報
		/// </summary>
		private class SeInfo
		{
			private bool			se_play_flag_;	///< SE再生フラグ
			private List<string> 	name_;			///< SE名前リスト

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SeInfo()
			{
				se_play_flag_ = false;
				name_ = new List<string>();
			}

			/// <summary>
			/// SE再生フラグ
			/// </summary>
			public bool SePlayFlag
			{
				get { return se_play_flag_; }
				set { se_play_flag_ = value; }
			}

			/// <summary>
			/// SE名リスト
			/// </summary>
			public List<string> Name
			{
				get { return name_; }
				set { name_ = value; }
			}
		}

		/// <summary>
		/// One slot per playable type; indices 0 (walk) and 1 (run) only, so Max and None are out
		/// of range for every public method here.
		/// </summary>
		private SeInfo[] se_info_ = new SeInfo[(int)eSeType.Max]; ///< SE情報

		void Awake()
		{
			// The audio manager is static and shared by every instance; only the first Awake
			// searches the scene for it.
			if ( null == audio_manager_ ) {
				audio_manager_ = GameObject.FindObjectOfType<CpAudioManager>();
			}

			for ( int i = 0; i < (int)eSeType.Max; ++i ) {
				se_info_[i] = new SeInfo();
			}
		}

		void Start () 
		{
			
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		void Update ()
		{

		}


		/// <summary>
		/// Se再生
		/// </summary>
		/// <param name="type">SEタイプ</param>
		/// <param name="name">SE名前</param>
		public void PlaySe( int type, List<string> name )
		{
			// SEの再生フラグが立っているなら処理しない
			if ( se_info_[type].SePlayFlag == true ) return;

			// The caller's list is stored by reference, so StopSe clearing it also empties the
			// caller's list.
			se_info_[type].Name = name;

			se_info_[type].SePlayFlag = true;
		}

		/// <summary>
		/// SE停止
		/// </summary>
		/// <param name="type">SEタイプ</param>
		public void StopSe( int type )
		{
			se_info_[type].SePlayFlag = false;

			// Clear only empties the stored list; a later PlaySe replaces it with whatever list it
			// is given.
			se_info_[type].Name.Clear();
		}

		/// <summary>
		/// キャラクターSE再生
		/// </summary>
		/// <param name="type">SEタイプ</param>
		public void CharacterSePlay( int type )
		{
			if( se_info_[type].SePlayFlag == true )	{
				// The int overload of Random.Range excludes the upper bound, so with 3 names this
				// yields 0, 1 or 2; an empty list would make Name[0] throw.
				int ran = Random.Range( 0, se_info_[type].Name.Count );

				CpAudio.PlaySeCreate( se_info_[type].Name[ran] );
			}
		}
	}
}

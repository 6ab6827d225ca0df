/*
 * Tracks battle audio loaded through a CpAudioManager and plays it as BGM or SE. Each name is
 * recorded with the extension appended, in one of two lists keyed by save mode, so the Tmp list
 * can be unloaded apart from the Cache list. LoadAudio either starts an asynchronous load,
 * carrying an AudioLoadCompleteRequest as user data, or plays the sound at once if the name is
 * already recorded. OnAudioLoadSuccess receives that request, creates SE controllers up to the
 * requested count, and plays the sound if asked. One BGM controller is held at a time. Battle BGM
 * names are registered under int keys, and per-ability lists of names and counts feed the ability
 * overload of LoadAudio.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.IO;
	using UnityEngine;
	using Audio;
	/// <summary>
	/// 戦闘用サウンドコンテナ
	/// </summary>
	public class CpBattleAudioContainer : MonoBehaviour, ICpAudioManagerListener
	{
		/// <summary>
		/// Appended to every bare name before it is recorded, compared or passed to Create; the
		/// master-data path lookup receives the bare name instead.
		/// </summary>
		private static readonly string AUDIO_EXTENTION = ".akb";
		
		/// <summary>
		/// The integer values double as keys of audio_list_. Num is the loop bound over the real
		/// modes, and All shares its value, so ClearAudio(Num) or ClearAudio(All) clears both
		/// lists.
		/// </summary>
		public enum SaveMode
		{
			Cache = 0,				//キャッシュに保存
			Tmp = 1,				//一時保存
			Num,					//モードの数
			
			All = Num,				//全て
		}
		
		/// <summary>
		/// The only BGM controller; PlayBGM replaces it, and UnLoad destroys it and sets it to
		/// null.
		/// </summary>
		CpAudioController bgm_          = null;
		CpAudioManager audio_manager_   = null;
		CpMasterData master_data_       = null;

		/// <summary>
		/// Stores names with the extension appended; IsContaine is called with the extended name so
		/// the two match.
		/// </summary>
		[SerializeField]Dictionary<int,List<string>> audio_list_ = new Dictionary<int,List<string>>();//ロードしたサウンド一覧
		
		/// <summary>
		/// Maps a caller's key to a bare BGM name without the extension.
		/// </summary>
		Dictionary<int,string>  battle_bgm_ = new Dictionary<int,string>();
		
		/// <summary>
		/// Several controllers can share one name, so an SE can overlap itself; PlaySE picks one
		/// that is idle.
		/// </summary>
		List<CpAudioController> se_list_   = new List<CpAudioController>();//再生したSE一覧
		
		List<AbilityAudioInfo>  ability_audio_info_list_ = new List<AbilityAudioInfo>{};
		
		/// <summary>
		/// Sets the master data.
		/// </summary>
		/// <value>The master data.</value>
		public CpMasterData MasterData
		{
			set { master_data_ = value; }
		}

		/// <summary>
		/// 初期化。
		/// </summary>
		void Awake()
		{
			// Looked up once; PlaySE and UnLoad return early when it is null.
			audio_manager_ = CpAudioManager.FindObjectOfType<CpAudioManager>();
		}
		
		/// <summary>
		/// 開始時の処理。
		/// </summary>
		void Start()
		{
			// Creates a list for each mode; until then AddAudio refuses every mode, because it
			// requires the key to exist.
			if(!audio_list_.ContainsKey((int)SaveMode.Cache))
			{
				audio_list_.Add((int)SaveMode.Cache,new List<string>());
			}
			
			if(!audio_list_.ContainsKey((int)SaveMode.Tmp))
			{
				audio_list_.Add((int)SaveMode.Tmp,new List<string>());
			}
		}
		
		void OnDestroy()
		{
			// Num clears both mode lists, so every recorded name is unloaded when the component
			// goes away.
			ClearAudio(SaveMode.Num);
			battle_bgm_.Clear();
		}
		
		/// <summary>
		/// 指定したサウンドをコンテナ内に保存しているかどうか
		/// </summary>
		/// <returns><c>true</c> if the audio is stored.</returns>
		/// <param name="name">Audio name.</param>
		private bool IsContaine(string name)
		{
			List<string> _audio_list = null;
			string _audio_name = string.Empty;
			
			if( string.IsNullOrEmpty(name) )
			{
				// Null or empty counts as already stored, so AddAudio never records such a name.
				return true;
			}
			
			//BGM、SEどちらもチェックする
			for(int i = 0 ; i < (int)SaveMode.Num ; i++)
			{
				if(!audio_list_.ContainsKey(i))
				{
					continue;
				}
				_audio_list = audio_list_[i];
				
				// Find returns null when nothing matches, which the next check treats as not
				// found.
				_audio_name = _audio_list.Find(x => x.CompareTo(name) == 0);
				
				if(!string.IsNullOrEmpty(_audio_name))
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns false when the name is already recorded or the mode has no list; otherwise
		/// appends the name.
		/// </summary>
		private bool AddAudio(string name,SaveMode mode)
		{
			if(IsContaine(name))
			{
				return false;
			}
			
			if(!audio_list_.ContainsKey((int)mode))
			{
				return false;
			}
			
			audio_list_[(int)mode].Add(name);
			
			return true;
		}
		
		private void ClearAudio(SaveMode mode)
		{
			// Num (or All) clears every mode; Cache or Tmp clears only that list.
			if(mode == SaveMode.Num)
			{
				for(int i = 0 ; i < (int)SaveMode.Num ; i ++)
				{
					ClearAudioImpl(i);
				}
				return;
			}
			ClearAudioImpl((int)mode);
		}
		
		private void ClearAudioImpl(int index)
		{
			List<string> audios = null;
			
			if(!audio_list_.ContainsKey(index))
			{
				return;
			}
			
			audios = audio_list_[index];
			
			int _find_index = 0;
			
			for(int i = 0 ; i < audios.Count; i++)
			{
				// FindIndex removes the first SE controller with this recorded name before the
				// manager unloads the name.
				_find_index = se_list_.FindIndex(x => x.Name.CompareTo(audios[i]) == 0);
				if(_find_index != -1)
				{
					se_list_.RemoveAt(_find_index);	
				}
				
				audio_manager_.Unload(audios[i]);
			}

			// Emptying the list lets the same names be recorded and loaded again later.
			audios.Clear();
		}
		
		/// <summary>
		/// audioをロードする。
		/// </summary>
		/// <param name="audio">Audio.</param>
		/// <param name="load_on_play">Load on play.</param>
		public void LoadAudio(string audio,bool load_on_play,uint category,SaveMode save,float fade,int request_count)
		{
			string _audio = audio + AUDIO_EXTENTION;
			string _path  = string.Empty;
			
			// The name is not yet recorded: look up its path, record it and start the load;
			// playing is left to OnAudioLoadSuccess.
			if(!IsContaine(_audio))
			{
				_path = GetAudioPath(audio,category);
				if( string.IsNullOrEmpty(_path) )
				{
					return;
				}
				
				// The name is recorded before loading finishes, so a repeat call during the load
				// takes the already-recorded branch below; PlayBGM covers that case when Create
				// returns null.
				this.AddAudio( _audio,save );
				// The request travels as user_data and returns to OnAudioLoadSuccess with the
				// category, play flag, fade and count.
				audio_manager_.Load(_path,new AudioLoadCompleteRequest(category,load_on_play,fade,request_count),this);
				return;
			}
			
			// Already recorded: play only if asked. For SE, PlaySE needs an idle controller
			// created earlier by AddReserve.
			if(load_on_play)
			{
				if(category == CpAudioCategory.TYPE_BGM)
				{
					PlayBGM(audio,fade);	
				}
				else if(category == CpAudioCategory.TYPE_SE)
				{
					PlaySE(audio);
				}
			}
		}
		
		/// <summary>
		/// Picks the BGM or SE path from master data; without master data, or for another category,
		/// it returns a fixed message string instead of null.
		/// </summary>
		private string GetAudioPath(string key,uint category)
		{
			if( master_data_ == null )
			{
				return "No MasterData";
			}
			
			if(category == CpAudioCategory.TYPE_BGM)
			{
				return master_data_.GetBgmUriPath(key);
			}
			else if(category == CpAudioCategory.TYPE_SE)
			{
				return master_data_.GetSeUriPath(key);
			}
			
			return "Invalid Path";
		}
		
		/// <summary>
		/// BGMの再生
		/// </summary>
		/// <param name="bgm_name">Bgm name.</param>
		public void PlayBGM(string bgm_name,float fade)
		{
			CpAudioController _temp = audio_manager_.Create(bgm_name + AUDIO_EXTENTION, CpAudioCategory.TYPE_BGM);
			if(_temp == null)
			{
				// Stored but still loading (or failed): load it again and play it on completion, as
				// LoadAudio would only call back here.
				if(IsContaine(bgm_name + AUDIO_EXTENTION))
				{
					audio_manager_.Load(GetAudioPath(bgm_name,CpAudioCategory.TYPE_BGM),new AudioLoadCompleteRequest(CpAudioCategory.TYPE_BGM,true,fade,1),this);
					return;
				}
				// The name is not recorded at all, so it is loaded under Cache with a count of 1
				// and played when the load completes.
				LoadAudio(bgm_name,true,CpAudioCategory.TYPE_BGM,SaveMode.Cache,fade,1);
				return;
			}
			
			// The old BGM stops at once with no fade and its controller is destroyed before the
			// new one fades in over fade.
			StopBGM(0.0f);
			
			if(bgm_ != null)
			{
				this.audio_manager_.Destroy(bgm_);
			}
		
			bgm_ = _temp;
			
			bgm_.Play(fade);
		}
		
		/// <summary>
		/// BGMのロード
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="name">Name.</param>
		public void LoadBattleBgm(int key,string name)
		{
			// Registers key to name and preloads under Cache without playing.
			AddKey(key);
			battle_bgm_[key] = name;
			LoadAudio(name,false,CpAudioCategory.TYPE_BGM,SaveMode.Cache,0.0f,1);
		}
		
		/// <summary>
		/// BGMのキャッシュ
		/// </summary>
		public void ResistBattleBgm(int key,string name)
		{
			// Registers only; the load happens later, when PlayBattleBGM reaches PlayBGM and
			// Create returns null.
			AddKey(key);
			battle_bgm_[key] = name;
		}
		
		/// <summary>
		/// Plaies the battle BG.
		/// </summary>
		/// <param name="key">Bgm key</param>
		public void PlayBattleBGM(int key,float fade)
		{
			// Keys that were never registered are ignored.
			if(battle_bgm_.ContainsKey(key) )
			{
				PlayBGM(battle_bgm_[key],fade);
			}
		}
				
		private void AddKey(int key)
		{
			if(!battle_bgm_.ContainsKey(key))
			{
				battle_bgm_.Add(key,string.Empty);
			}
		}

		/// <summary>
		/// SEの再生。
		/// </summary>
		/// <param name="se_name">Se name.</param>
	    public void PlaySE(string se_name)
	    {
			if(audio_manager_ == null)
			{
				return;
			}
			
			// Takes the first controller whose name matches and that is not playing. Example: with
			// a count of 2, two controllers exist, and a third overlapping call is skipped.
			CpAudioController _c = se_list_.Find( x => x.Name == se_name + AUDIO_EXTENTION && !x.IsPlaying );
			
			if(_c == null)
			{
				 return;
			}
			
	        _c.Play();
	    }
		
		/// <summary>
		/// 再生中のBGMを停止する
		/// </summary>
		public void StopBGM(float fade)
		{
			if(bgm_ == null)
			{
				return;
			}
			
			bgm_.Stop(fade);
		}
		
		/// <summary>
		/// Unload this instance.
		/// </summary>
		public void UnLoad()
		{
			if(audio_manager_ == null )
			{
				return;
			}

			// Stops and destroys the BGM and stops every SE, then unloads only the Tmp list; Cache
			// names stay loaded until OnDestroy.
			StopBGM(0.0f);
			
			audio_manager_.Destroy(bgm_);			
			
			bgm_ = null;
			
			for( int i=0; i < se_list_.Count; i++ )
			{
				se_list_[i].Stop();
			}
			
			ClearAudio(SaveMode.Tmp);
		}

		/// <summary>
		/// For AudioManager
		/// </summary>
		public void OnAudioLoadSuccess( string uri,object user_data )
		{
			
			// Example: a uri ending in "se_hit.akb" gives the key "se_hit", which is then extended
			// again for Create and PlaySE.
			string _file_name = Path.GetFileName(uri);
			string _key       = Path.GetFileNameWithoutExtension(_file_name);
						
			AudioLoadCompleteRequest request = user_data as AudioLoadCompleteRequest;
			
			if( request == null )
			{
				return;
			}
			
			// Controllers are reserved before playback, so PlaySE finds one to play.
			AddReserve(_key,request);
			
			if(!request.load_on_play_ )
			{
				return;
			}
			
			if( request.category_ == CpAudioCategory.TYPE_BGM )
			{
				PlayBGM(_key,request.fade_time_);
			}
			else if( request.category_ == CpAudioCategory.TYPE_SE )
			{
				PlaySE(_key);
			}
			
		}
		
		/// <summary>
		/// 再生用リクエストの追加。
		/// </summary>
		/// <param name="audio_key">Audio key.</param>
		/// <param name="request">Request.</param>
		private void AddReserve(string audio_key,AudioLoadCompleteRequest request)
		{
			int _count = request.count_;
			
			// Only as many new controllers are made as are missing. Example: count 3 with one
			// existing controller named audio_key creates 2.
			List<CpAudioController> _list = se_list_.FindAll(x => x.Name == audio_key );
			
			int _final = _count - _list.Count;

			if(_final <= 0 )
			{
				return;
			}
			
			CpAudioController _c = null;
			
			for(int i = 0 ; i < _final ; i ++ )
			{
				if(request.category_ == CpAudioCategory.TYPE_BGM)
				{
					// BGM requests reserve nothing here; PlayBGM creates its own controller.
					continue;
				}
				
			 	_c = audio_manager_.Create(audio_key + AUDIO_EXTENTION,request.category_);
				
				// A failed Create is skipped, so fewer than count controllers may exist.
				if( _c == null )
				{
					continue;
				}
				
				se_list_.Add(_c);
			}
		}

		/// <summary>
		/// For AudioManager
		/// </summary>
		public void OnAudioLoadFailed( string uri,object user_data )
		{

		}

		/// <summary>
		/// User data passed through the manager's Load and read back in OnAudioLoadSuccess; count_
		/// is the number of SE controllers AddReserve should hold for the name.
		/// </summary>
		private class AudioLoadCompleteRequest
		{
			public uint 	category_;
			public bool 	load_on_play_;
			public float 	fade_time_;
			public int		count_;
			
			public AudioLoadCompleteRequest(uint t,bool lp,float fade,int count)
			{
				category_ 		= t;
				load_on_play_ 	= lp;
				fade_time_		= fade;
				count_			= count;
			}
		}
		

		/// <summary>
		/// BGMが再生中かどうかを返す。
		/// </summary>
		/// <returns><c>true</c>, if the BGM is playing, <c>false</c> otherwise.</returns>
		public bool IsPlayBGM()
		{
			if(bgm_ == null)
			{
				return false;
			}
			
			return bgm_.IsPlaying;
		}

		/// <summary>
		/// Adds the ability audio info.
		/// </summary>
		/// <param name="audio">Audio.</param>
		public void AddAbilityAudioInfo(CpBattleResourcePath audio)
		{
			// An entry with the same ability id and path is ignored, so the first resource count
			// is the one kept.
			AbilityAudioInfo _old = ability_audio_info_list_.Find(x => x.ability_id_ == audio.ability_id_ && x.audio_name_.CompareTo(audio.path_) == 0 );
			
			if(_old != null)
			{
				return;
			}
			
			ability_audio_info_list_.Add(new AbilityAudioInfo(audio.ability_id_,audio.path_,audio.resource_count_));
		}

		/// <summary>
		/// 指定したIDのソングがあるかどうかを返す。
		/// </summary>
		/// <returns>The ability audio info.</returns>
		/// <param name="ability_id">Ability identifier.</param>
		public bool HasAbilityAudioInfo(int ability_id)
		{
			AbilityAudioInfo _info = ability_audio_info_list_.Find(x => x.ability_id_ == ability_id);
			
			return _info != null;
		}

		/// <summary>
		/// 指定したIDのスキルに対応したソングデータを読み込む
		/// </summary>
		/// <param name="ability_id">Ability identifier.</param>
		/// <param name="load_on_play">Load on play.</param>
		/// <param name="category">Category.</param>
		/// <param name="save">Save.</param>
		/// <param name="fade">Fade.</param>
		public void LoadAudio(int ability_id,bool load_on_play,uint category,SaveMode save,float fade)
		{
			// Unknown ids do nothing; each name recorded for the id loads with its own request
			// count, and LoadAudio appends the extension to it.
			if(!HasAbilityAudioInfo(ability_id) )
			{
				return;
			}
			
			List<AbilityAudioInfo> _list = ability_audio_info_list_.FindAll(x => x.ability_id_ == ability_id );
			
			for(int i = 0 ; i < _list.Count ; i ++ )
			{
				LoadAudio(_list[i].audio_name_,load_on_play,category,save,fade,_list[i].request_count_);
			}
		}

		public class AbilityAudioInfo
		{	
			public string audio_name_ = string.Empty;
			public int	ability_id_ = -1;
			public int request_count_;
			
			public AbilityAudioInfo(int ability_id, string audio_name,int request_count)
			{
				ability_id_    = ability_id;
				audio_name_    = audio_name;
				request_count_ = request_count;
			}
		}
	}

}

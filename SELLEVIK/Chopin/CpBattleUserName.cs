/*
 * Name plate over one battle character. Each LateUpdate it projects the character into the parent
 * canvas and cycles ailment icons in groups sized to the icon slots. It also shows the name, job
 * or faith icon, HP/ATB/cast gauges, the ability being used and the active mode object. SetUp must
 * run before the ailment methods, because it creates the abnormal_ids list. The name turns to the
 * hate color while any enemy targets this user. The nested TotalCombatPower binds its own child UI
 * and replays an animation showing total power and clan rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpBattleUserName : CpBattleUIBase {
		[Tooltip("JOBアイコンを表示するImageオブジェクトを指定")]
		[SerializeField] protected	Image					job_icon_image = null;
		[Tooltip("キャラクタ名を表示するTextオブジェクトを指定")]
		[SerializeField] protected	Text					character_name_label = null;
		[Tooltip("実行時に表示するアビリティ名を表示する為のTextオブジェクトを指定")]
		[SerializeField] protected	Text					ability_name_label = null;
		[Tooltip("HPゲージ用Imageオブジェクトを指定")]
		[SerializeField] protected	Image					hp_gauge_image = null;
		[Tooltip("ATBゲージ用Imageオブジェクトを指定")]
		[SerializeField] protected	Image					atb_gauge_image = null;
		[Tooltip("キャストゲージ用Imageオブジェクトを指定")]
		[SerializeField] protected	Image					cast_gauge_image = null;
		[Tooltip("ステータス異常アイコンを表示するImageオブジェクトを配列で指定")]
		[SerializeField] protected	Image[]					abnormal_stat_icons = null;
		[Tooltip("HP数値を表示するテキストオブジェクトを指定")]
		[SerializeField] protected	Text					hp_current_label_ = null;
		[Tooltip("モードのルートオブジェクト")]
		[SerializeField] protected	GameObject				mode_root_ = null;
		[Tooltip("モードとして扱うオブジェクトを指定")]
		[SerializeField] protected	GameObject[]			mode_objects_ = null;
		[Tooltip("最優先として扱うオブジェクトを指定")]
		[SerializeField] protected	GameObject				forward_object_ = null;
		[Tooltip("状態異常アイコンを切り替える間隔")]
		[SerializeField] protected	float					change_stat_icon_interval_sec = 1f;
		[Tooltip("キャラクタの位置からの常時位置マージン(X.Y座標)を指定")]
		[SerializeField] protected	Vector2					position_margin = Vector2.zero;
		/// <summary>
		/// When set, a nonzero cast rate empties the ATB gauge.
		/// </summary>
		[SerializeField] protected	bool					atb_invisible_by_cast_ = false;
		[SerializeField]			GameObject				faith_frame_root_ = null;
		[Tooltip("総合戦闘力")]
		[SerializeField]			TotalCombatPower		total_combat_power_ = new TotalCombatPower();

		protected Camera				camera_3d_;
		protected GameObject			target_obj;
		protected Vector3				screen_pos;
		/// <summary>
		/// Sorted ailment ids; null until SetUp.
		/// </summary>
		protected List<int>				abnormal_ids;
		/// <summary>
		/// Time since the last icon-group switch, compared with change_stat_icon_interval_sec.
		/// </summary>
		protected float					current_change_stat_icon_interval_sec;
		protected int					current_stat_icon_group;
		[SerializeField]
		protected string				character_name_ = string.Empty;

		protected long	current_hp_;
		protected long	max_hp_;

		/// <summary>
		/// Starts at 0, so the first ChangeMode deactivates mode_objects_[0].
		/// </summary>
		protected int					mode_;

		protected RectTransform			parent_transform_;
		private CpUICamera				ui_camera_;
		
		protected Color					DEFAULT_NAME_COLOR = Color.white;
		[SerializeField]
		protected Color					HATE_NAME_COLOR = Color.red;
		protected long					user_id_ = -1;
		/// <summary>
		/// Enemy actor ids whose hate target is currently this user.
		/// </summary>
		protected List<long>			targeted_enemy_list_ = new List<long>();

		// 親RectTransformをセット.
		public RectTransform ParentRectTransform
		{
			set{
				parent_transform_ = value;
			}
		}

		// 生成時のイベント.
		void Awake() {
			// 最初は一時非表示に設定する.
			gameObject.SetActive( false );
		}

		// 表示座標を更新する
		public void UpdatePosition(){
			// The UI camera is looked up on first use.
			if(ui_camera_ == null)
				ui_camera_ = FindObjectOfType<CpUICamera>();

			// 各3Dカメラを元に各アイコンのスクリーン座標算出.
			if( camera_3d_ != null ){
				if( target_obj != null ){
					if( parent_transform_ != null ){
						// キャラクタの位置にマージンを加えて表示する
						var target_pos = RectTransformUtility.WorldToScreenPoint( camera_3d_, target_obj.transform.position );
						var local_point = Vector2.zero;
						// Converts the character's screen point into the parent rect's local
						// space, then adds position_margin.
						RectTransformUtility.ScreenPointToLocalPointInRectangle( parent_transform_, target_pos, ui_camera_.UICamera, out local_point );
						screen_pos = local_point;
						screen_pos.y += position_margin.y;
						screen_pos.x += position_margin.x;
						transform.localPosition = screen_pos;
					}
				}
			}
		}

		// 更新時のイベント.
		void LateUpdate() {
			UpdatePosition();
			if(abnormal_ids != null
				&& abnormal_ids.Count > 0)
			{
				current_change_stat_icon_interval_sec += Time.deltaTime;
				if(current_change_stat_icon_interval_sec >= change_stat_icon_interval_sec){
					// Wraps after the last group. With 4 slots and 9 ailments, the groups shown
					// run 0, 1, 2, 0.
					if(GetMaxAbStatGroupId() <= current_stat_icon_group){
						current_stat_icon_group = 0;
					}
					else{
						current_stat_icon_group++;
					}
					ViewAbnormalStatIcon(current_stat_icon_group);
					current_change_stat_icon_interval_sec = 0f;
				}
			}
		}
		
		// 使用するカメラをセットする.
		public virtual void SetUp( string character_name, long user_id, Camera camera_3d, GameObject character_go ){
			character_name_ = character_name;
			// SetUp writes the label without a null check, unlike ShowUserName.
			character_name_label.text = character_name;
			target_obj = character_go;
			user_id_ = user_id;
			targeted_enemy_list_.Clear();
			camera_3d_ = camera_3d;
			
			// A fresh list drops any ailments from the previous character.
			abnormal_ids = new List<int>(128);
			ViewAbnormalStatIcon();
			// A new plate starts with a full HP bar and an empty ATB bar.
			SetHp(1f);
			SetATB(0f);
			ShowUserName();

			// Combat power stays hidden until SetTotalCombatPower receives a positive value.
			total_combat_power_.SetActive(false);
		}

		public void SetUserImage( CpBattleCharaAccessor accessor ){
			var chara = accessor.GetParameter();
			if(chara == null ) return;
			var param = chara.GetBaseParameter();
			var is_faith = false;
			// Players get their main job icon. Faith and every other type get a faith icon looked
			// up by Photon id and show the faith frame.
			if( chara.GetUserType() == CpBattleCharaCurrentParameter.User.TYPE_PLAYER )	// プレイヤー.
			{
				if( param != null ){
					job_icon_image.sprite = Parent.SpriteManager.GetJobIconSprite( param.PersonalData.GetMainJobID() );
				}
			}
			else if( chara.GetUserType() == CpBattleCharaCurrentParameter.User.TYPE_FAITH )	// 信心.
			{
				job_icon_image.sprite = Parent.SpriteManager.GetFaithIconSprite(accessor.GetPhotonID());
				is_faith = true;
			}
			else
			{
				job_icon_image.sprite = Parent.SpriteManager.GetGuestFaithIconSprite(accessor.GetPhotonID());
				is_faith = true;
			}

			if(faith_frame_root_ != null)
			{
				faith_frame_root_.SetActive(is_faith);
			}
		}

		public void SetTotalCombatPower(TotalCombatPower.Argument argument) {

			// Zero or negative power leaves the display as it is.
			if(argument.total_power_ <= 0)
				return;

			// Binding happens only once per instance, whatever the number of calls.
			total_combat_power_.Bind(transform);
			total_combat_power_.SetTotalCombatPowerValue(argument);
			total_combat_power_.SetActive(false);//アニメをリセット
			total_combat_power_.SetTotalCombatPowerValue(argument);
			// Values are pushed before reactivation so AnimeObject.OnEnable reads the new rank,
			// then pushed again after it.
			total_combat_power_.SetActive(true);
			total_combat_power_.SetTotalCombatPowerValue(argument);
		}

		public void AddAbnormalStatus(int abnormal_id, bool notsystem)
		{
			// Calls with notsystem false are ignored.
			if(notsystem == false)
				return;
			if(abnormal_ids.Contains(abnormal_id) == false)
			{
				abnormal_ids.Add (abnormal_id);
				// Sorting keeps icon order stable whatever order ailments arrive in.
				abnormal_ids.Sort ();
				
				// Redraws the current group so the change shows at once.
				ViewAbnormalStatIcon(current_stat_icon_group);
			}
		}
		public void RemoveAbnormalStatus(int abnormal_id)
		{
			if(abnormal_ids.Contains(abnormal_id))
			{
				abnormal_ids.Remove (abnormal_id);
				abnormal_ids.Sort ();
				
				ViewAbnormalStatIcon(current_stat_icon_group);
			}
		}
		public void RemoveAllAbnormalStatus()
		{
			abnormal_ids.Clear ();
			// Clearing hides every slot through group 0.
			ViewAbnormalStatIcon();
		}
		
		public virtual void SetHp( long current_hp, long max_hp ){
			current_hp_ = current_hp;
			max_hp_ = max_hp;
			if( hp_gauge_image != null ){
				float rate = 1f;
				// Clamps the rate: HP above max gives 1, zero or less gives 0, and 250 of 1000
				// gives 0.25.
				if(current_hp_ > max_hp_){
					rate = 1f;
				}
				else if(current_hp_ <= 0){
					rate = 0f;
				}
				else{
					rate = (float)current_hp_ / (float)max_hp_;
				}
				var scale = hp_gauge_image.GetComponent<RectTransform>().localScale;
				scale.x = rate;
				hp_gauge_image.GetComponent<RectTransform>().localScale = scale;
			}
			if( hp_current_label_ != null ){
				hp_current_label_.text = current_hp_.ToString();
			}
		}

		/// <summary>
		/// The rate is applied unclamped.
		/// </summary>
		public virtual void SetHp( float rate ){
			if( hp_gauge_image != null ){
				var scale = hp_gauge_image.GetComponent<RectTransform>().localScale;
				scale.x = rate;
				hp_gauge_image.GetComponent<RectTransform>().localScale = scale;
			}
		}

		public float SetATB( float rate ){
			if(atb_gauge_image == null)
				return rate;

			atb_gauge_image.fillAmount = rate;

			return rate;
		}
		
		public float SetCast( float rate ){
			if(cast_gauge_image == null)
				return rate;

			if(atb_invisible_by_cast_ && rate > 0f && atb_gauge_image != null)
				atb_gauge_image.fillAmount = 0f;
				
			cast_gauge_image.fillAmount = rate;

			return rate;
		}
		
		public void ShowExecutingAbility(string ability_name){
			if( ability_name_label != null ){
				ability_name_label.text = ability_name;
			}
		}
		
		public void ShowUserName(){
			if( character_name_label != null ){
				character_name_label.text = character_name_;
			}
			if( forward_object_ != null ){
				// Hides the priority object so the plain name is shown again.
				forward_object_.SetActive(false);
			}
		}

		public override void Open(){
			gameObject.SetActive( true );
		}

		public override void Close(){
			// Close also clears the ailment sprites.
			Reset();
			gameObject.SetActive( false );
		}
		
		public override void Reset(){
			if(abnormal_stat_icons == null)
				return;
			
			for(int i = 0; i < abnormal_stat_icons.Length; ++i)
			{
				if(abnormal_stat_icons[i] == null)
					continue;
					
				abnormal_stat_icons[i].sprite = null;
			}
		}

		public void ChangeMode(int mode){
			// Out-of-range modes are ignored, and so is the mode already active.
			if(mode < 0 || mode >= mode_objects_.Length){
				return;
			}
			if(mode_ == mode){
				return;
			}
			mode_objects_[mode_].SetActive(false);
			mode_objects_[mode].SetActive(true);
			mode_ = mode;
		}

		protected void ViewAbnormalStatIcon(int group_index = 0)
		{
			// Maps a group to a window of ailment indices. With 4 slots, group 1 shows ailments
			// 4–7 in slots 0–3, and slots past the list's end are hidden.
			int start_index = abnormal_stat_icons.Length * group_index;
			int end_index = start_index + abnormal_stat_icons.Length - 1;
			Sprite sprite = null;
			int	icon_index = 0;
			for(int i = start_index; i <= end_index; ++i){
				if(abnormal_ids.Count > i){
					abnormal_stat_icons[icon_index].gameObject.SetActive(true);
					sprite = Parent.SpriteManager.GetAilmentIconSprite(abnormal_ids[i]);
					abnormal_stat_icons[icon_index].sprite = sprite;
				}
				else {
					abnormal_stat_icons[icon_index].gameObject.SetActive(false);
				}
				icon_index++;
			}

		}

		private int GetMaxAbStatGroupId()
		{
			// Example: 9 ailments over 4 slots is 2.25, ceiling 3, so the last group is 2. With no
			// ailments the result is -1, reported as 0.
			float group_count = (float)abnormal_ids.Count / (float)abnormal_stat_icons.Length;
			int max_group = (int)Mathf.Ceil(group_count) - 1;
			if(max_group < 0){
				return 0;
			}
			else {
				return max_group;
			}
		}

		public virtual void HateTargetChanged(long actorid, long targetid) {
			if(character_name_label != null) {
				// A target id of 0 changes nothing, including the color.
				if (targetid == 0) { 
					return;
				}
				// An actor that switches to someone else is removed, and one that targets this
				// user is added.
				if(targetid != user_id_ && targeted_enemy_list_.Contains(actorid)) {
					targeted_enemy_list_.Remove(actorid);
				}
				if (targetid == user_id_ && !targeted_enemy_list_.Contains(actorid)) {
					targeted_enemy_list_.Add(actorid);
				}
				character_name_label.color = (targeted_enemy_list_.Count > 0 ? HATE_NAME_COLOR : DEFAULT_NAME_COLOR);
			}
		}

		[System.Serializable]
		public class TotalCombatPower {
			public class Argument {
				public long total_power_ = 0;
				public string clan_name_ = string.Empty;
				public int clan_rank_ = 0;
				public int clan_ranking_ = 0;
				public bool is_beginner_clan_ = false;

				public void Import(CpGroupInfo clan) {
					clan_name_ = clan.name;
					clan_rank_ = clan.rank;
					clan_ranking_ = clan.ranking;
					// Beginner status is decided by the clan's user group matching
					// CpDefine.BEGINNER_USER_GROUP.
					is_beginner_clan_ = clan.user_group_id == CpDefine.BEGINNER_USER_GROUP;
				}
			}

			public class Components : ITransformToClassBinder {
				public Animator	total_parameter;
				public Text		total_p_txt_var;
				public Text		tx_name;
				public Transform GuildRankIcon;
				public Transform BeginnerGuildRankIcon;

				private AnimeObject	guild_anime_ = null;
				/// <summary>
				/// Null when no Animator is bound, in which case SetActive does nothing.
				/// </summary>
				public GameObject RootGameObject { get { return total_parameter != null ? total_parameter.gameObject : null; } }

				public void SetAnimeObject(bool beginner) {
					// Shows the icon for the clan type, hides the other, and adds an AnimeObject
					// if the shown icon lacks one.
					var active = beginner ? BeginnerGuildRankIcon.gameObject : GuildRankIcon.gameObject;
					var unactive = !beginner ? BeginnerGuildRankIcon.gameObject : GuildRankIcon.gameObject;

					active.SetActive(true);
					unactive.SetActive(false);
					guild_anime_ = active.GetComponent<AnimeObject>();
					if(guild_anime_ == null)
						guild_anime_ = active.AddComponent<AnimeObject>();
				}

				public void Update(Argument argument) {
					total_p_txt_var.text = argument.total_power_.ToString();
					tx_name.text = argument.clan_name_;
					// The "guild" flag is true only when a clan name is present.
					total_parameter.SetBool("guild", !string.IsNullOrEmpty(argument.clan_name_));

					SetAnimeObject(argument.is_beginner_clan_);
					
					//Animながした後でなければ有効になっていないため再送
					guild_anime_.rank_ = argument.clan_rank_;
					guild_anime_.ranking_ = argument.clan_ranking_;
				}

				public class AnimeObject : MonoBehaviour {
					public int rank_ = 0;
					public int ranking_ = 0;

					/// <summary>
					/// Pushes the stored rank into the Animator each time the icon is enabled.
					/// </summary>
					public void OnEnable() {
						var animeator = GetComponent<Animator>();
						if(animeator != null) {
							animeator.SetInteger("Rank", rank_);
							animeator.SetInteger("Ranking", ranking_);
						}
					}
				}
			}

			private bool binded_ = false;
			private Components ui_ = new Components();

			public void Bind(Transform p) {
				if(binded_ == false) {
					ui_.Bind(p);
					binded_ = true;
				}
			}

			public void SetActive(bool active) {
				if(ui_.RootGameObject != null) {
					ui_.RootGameObject.SetActive(active);
				}
			}

			public void SetTotalCombatPowerValue(Argument argument) {
				ui_.Update(argument);
			}
		}
	}
}

/*
 * Animates an exp gauge from a starting fill to a final fill, passing through any number of
 * level-ups on the way. SetUp stores the before and after fill ratios and the level difference,
 * then draws the starting width. Play starts the animation only while the gauge is open. Each
 * frame Update advances the ratio, and every time it reaches 1 UpdateGaugeLength uses up one
 * level, resets the ratio to 0 and spawns a level-up decoration. Once no levels remain, the fill
 * stops at the after ratio and OnCompleteEvent fires. Spawned decorations are kept in _go_list so
 * that SetUp, Stop and Open can remove them.
 */
using UnityEngine;
using System.Collections.Generic;


namespace SELLEVIK {
	namespace Chopin {
		
		/// <summary>
		/// 強化演出のゲージ部分を表現するクラス
		/// </summary>
		public class CpStrengtheningLevelUpGauge : CpApplicationAnimatorUIBase {

			// -------------------------------------------------- //
			// Events
			/// <summary>
			/// レベルアップ演出発火タイミングを知らせるイベント
			/// </summary>
			public event System.Action OnLevelUpEvent;
			/// <summary>
			/// Raised once by EndAnimation when the final fill is reached; Stop does not raise it.
			/// </summary>
			public event System.Action OnCompleteEvent;

			// -------------------------------------------------- //
			// SerializeField

			[SerializeField, Tooltip("ゲージが0~満タンになるまでの秒数")]	float gauge_max_sec_ = 1.0f;
			[SerializeField, Tooltip("ゲージ用イメージ")]					RectTransform gage_mask_var;
			[SerializeField, Tooltip("レベルアップ演出")]					GameObject level_up_go_locator_;
			[SerializeField, Tooltip("レベルアップ演出")]					CpStrengtheningLevelUp level_up_go_base_;


			// -------------------------------------------------- //
			// var
			public bool isOpened = false;
			float after_gauge_per_;
			/// <summary>
			/// Level-ups still to play. Each full gauge decrements it.
			/// </summary>
			int level_up_num_;
			float current_gauge_per_;
			/// <summary>
			/// Fraction of the gauge filled per second. With gauge_max_sec_ set to 0.5 it is 2, so
			/// an empty gauge fills in half a second.
			/// </summary>
			float gauge_speed_;
			bool now_playing_;
			/// <summary>
			/// Read from the mask only while it is still 0 or less. Later SetUp calls therefore
			/// keep the first full width rather than reading a width the animation has already
			/// shrunk.
			/// </summary>
			float gauge_width_max;
			// -------------------------------------------------- //
			// instance
			List< CpStrengtheningLevelUp > _go_list;

			// -------------------------------------------------- //
			// Start
			void Start () {
			}
			// -------------------------------------------------- //
			// Setup
			public void SetUp( int before_level, float before_gauge_per, int after_level, float after_gauge_per )
			{
				// 残ったゲームオブジェクトを破棄 ( 2重起動防止 )
				if( _go_list != null )
				{
					// Destroys decorations left from an earlier run before a new one starts.
					foreach( var v in _go_list )
					{
						if( v != null )
						{
							Destroy( v.gameObject );
						}
					}
					_go_list = null;
				}

				now_playing_ = false;
				// Keeps the template hidden so that only spawned copies appear.
				level_up_go_base_.gameObject.SetActive( false );
				if( gauge_width_max <= 0 )
				{
					gauge_width_max = gage_mask_var.sizeDelta.x;
				}

				after_gauge_per_ = after_gauge_per;
				// For example, a before level of 3 and an after level of 5 gives 2 gauge fills to
				// play before the final partial fill.
				level_up_num_ = after_level - before_level;
				current_gauge_per_ = before_gauge_per;
				gauge_speed_ = 1.0f / gauge_max_sec_;
				// Passing true draws the starting width without counting a level-up, even if
				// before_gauge_per is 1 or more.
				UpdateGaugeLength( true );
			}


			public void Play()
			{
				// A Play call while closed is ignored; call it again after Open.
				if( isOpened == true )
				{
					now_playing_ = true;
				}
			}

			public void Stop()
			{
				now_playing_ = false;

				// 上昇スキル表示オブジェクトの削除
				ClearLevelUpObject();
			}

			void ClearLevelUpObject()
			{
				// 上昇スキル表示オブジェクトの削除
				if( _go_list != null )
				{
					foreach( var v in _go_list )
					{
						if( v != null )
						{
							Destroy( v.gameObject );
						}
					}
					_go_list = null;
				}
			}

			protected override void Update()
			{
				if( now_playing_ == true && isOpened == true )
				{

					// ゲージ割合を進める
					current_gauge_per_ += gauge_speed_ * Time.deltaTime;

					//-- end --
					if( level_up_num_ <= 0 )
					{
						if( current_gauge_per_ >= after_gauge_per_ )
						{
							current_gauge_per_ = after_gauge_per_;
							// Clamped to a full gauge; the level-up check is skipped so a target of
							// 1 or more cannot trigger another level-up in UpdateGaugeLength.
							if( current_gauge_per_ > 1 ){ current_gauge_per_ = 1; }
							UpdateGaugeLength( true );
							EndAnimation();
						}else{
							if( current_gauge_per_ > 1 ){ current_gauge_per_ = 1; }
							UpdateGaugeLength( false );
						}
					}
					else
					{
						// While levels remain, the ratio is capped at 1 so UpdateGaugeLength sees
						// a full gauge and plays the next level-up.
						if( current_gauge_per_ > 1 ){ current_gauge_per_ = 1; }
						UpdateGaugeLength( false );
					}
				}
				base.Update();
			}

			void UpdateGaugeLength(  bool is_first = false )
			{
				var size = gage_mask_var.sizeDelta;
				// A ratio of 0.25 on a 400-unit gauge gives a width of 100.
				size.x = current_gauge_per_ * gauge_width_max;
				gage_mask_var.sizeDelta = size;

				//最初の場合はレベルアップ演出をしない
				if ( !is_first  )
				{
					if( current_gauge_per_ >= 1.0f )
					{
						// After the last decrement, level_up_num_ reaches 0 and Update switches to
						// the branch that stops at the final ratio.
						level_up_num_--;
						//ゲージ割合をリセット
						current_gauge_per_ = (0.0f);
						//レベルアップ演出
						LevelUp();
					}

				}
			}

			// -------------------------------------------------- //
			// Open
			public override void Open()
			{
				isOpened = true;
				// Clears decorations left over when the gauge opens again.
				ClearLevelUpObject();
				base.Open();
			}

			public override void Close()
			{
				isOpened = false;
				base.Close();
			}

			// -------------------------------------------------- //
			// ゲージ制御
			void LevelUp()
			{
				//レベルアップ演出
				if ( level_up_go_locator_ != null && level_up_go_locator_.transform != null )
				{
					if( _go_list == null )
					{
						_go_list = new List<CpStrengtheningLevelUp>();
					}

					// Each copy destroys itself once its Open and Close callbacks have run.
					// Keeping it in _go_list lets Stop or SetUp remove it sooner, and the null
					// checks in those loops skip copies that are already destroyed.
					var level_up = Instantiate( level_up_go_base_ );
					_go_list.Add( level_up );
					level_up.GetComponent<RectTransform>().SetParent( level_up_go_locator_.transform ,false );
					level_up.gameObject.SetActive( true );

					// Raised after the copy is placed and before its animation starts.
					if( OnLevelUpEvent != null ) OnLevelUpEvent();
					
					level_up.Open( () =>
					{
						level_up.Close( () =>
						{
							Destroy( level_up.gameObject );
						});
					});

				}
			}

			void EndAnimation()
			{
				if( OnCompleteEvent != null ) OnCompleteEvent();
				// Setting this to false stops Update from advancing the gauge until Play is called
				// again.
				now_playing_ = false;
			}

			protected override void OnDestroy()
			{
				base.OnDestroy ();
			}
		}
	}
}

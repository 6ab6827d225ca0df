/*
 * Manages two sets of clones of a template CpAdventureImage: images keyed by image ID and talk
 * thumbnails keyed by NPC ID. The load methods clone the template and request a sprite through
 * LoadSprite. Each clone is registered inside the callback, so an entry exists only after loading
 * ends, which is what IsLoading and IsTalkThumbLoading report. Show and ShowThumbnail move a clone
 * under its location and activate it, while the other methods change its transform or colour or
 * start tweens. current_show_thumb_npc_id keeps at most one thumbnail visible, and OnDestroy
 * destroys every clone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	using System;
	using System.Collections.Generic;
	
	using UnityEngine;
	using UnityEngine.UI;	
	using SELLEVIK.Chopin.Core;



		public class CpAdventureImageController : CpApplicationUIBase
		{
			[SerializeField,Tooltip("画像の配置場所")] GameObject image_location_;		///< 配置場所
			[SerializeField,Tooltip("会話用サムネイルの配置場所")] GameObject talk_thumbnail_location_;		///< 配置場所ThumbnailNPC用
			/// <summary>
			/// Init deactivates this template, so clones made from it start inactive until Show
			/// activates them.
			/// </summary>
			[SerializeField,Tooltip("複製用画像")] CpAdventureImage image_;	///< 複製ように保存しおく	
			
			Dictionary<int, CpAdventureImage> image_container_dic_	= new Dictionary<int, CpAdventureImage>();		///< 管理Dic
			Dictionary<int, CpAdventureImage> talk_npc_thumb_dic_	= new Dictionary<int, CpAdventureImage>();		///< NPCDicThumb用
			/// <summary>
			/// A value of 0 means no thumbnail is shown, and HideThumbnail ignores 0.
			/// </summary>
			private int current_show_thumb_npc_id = 0;
			
			/// <summary>
			/// 初期化
			/// </summary>
			public void Init()
			{
			        //複製しようの画像だからブールFalseに
			        image_.gameObject.SetActive ( false );
		        }
			
			/// <summary>
			/// 画像ロード
			/// </summary>
			/// <param name="image_id">イメージＩＤ</param>
			public void LoadImage( int image_id )
			{
				// The clone is created and its Image cached before the sprite arrives. Each image
				// ID can be loaded only once, because Add rejects a key that is already present.
				CpAdventureImage image = UnityEngine.Object.Instantiate ( image_ );
				image.SetUp();
				string path = "AssetBundle://2016-ver160_adventurebg/Package/2016-ver160/Sprite/AdventureBG/adv_bg1.png";
				// 画像をロードして登録し、表示する
				LoadSprite( path, (sps) => {
					if( sps != null && sps.Length > 0 ) {
						image.SetImage( sps [0] );
						this.image_container_dic_.Add( image_id, image );
					}else{
						// When no sprite arrives, the clone is still registered without one, so
						// Show and the setters still find an entry.
						this.image_container_dic_.Add( image_id, image );
					}
				} );
			}
			
			/// <summary>
			/// ダイアログ用
			/// npc_dic_に読み込み画像を登録
			/// </summary>
			/// <param name="image_id">NPCID</param>
			public void LoadTalkNpcThumb( int npc_id )
			{
				var TalkData = NpcTablePeer.GetByPk(npc_id);
				
				CpAdventureImage image = UnityEngine.Object.Instantiate ( image_ );
				image.SetUp();
				
				if (TalkData != null) {
					LoadSprite( TalkData.ThumbnailPath, (sps) => {
					
						if ( sps != null && sps.Length > 0 ) {
							image.SetImage( sps [0] );
							this.talk_npc_thumb_dic_.Add( npc_id, image );
						}else{
							// A failed sprite, like a missing table row below, registers null.
							// ShowThumbnail then returns null for that NPC.
							this.talk_npc_thumb_dic_.Add( npc_id, null );
						}
					} );
				}else{
					this.talk_npc_thumb_dic_.Add( npc_id, null );
				}
				
			}
			
			/// <summary>
			/// スプライトを取得
			/// </summary>
			/// <returns>The sprite.</returns>
			/// <param name="image_id">image ID .</param>
			public Sprite GetSprite( int image_id )
			{
				// This indexes the dictionary directly, so check IsLoading first.
				CpAdventureImage image = this.image_container_dic_[ image_id ];
				
				if ( image == null ) {	return null; }
				
				return image.Image.sprite;
			}
			
			/// <summary>
			/// 画像の表示
			/// 表示した画像の参照を返す
			/// </summary>
			/// <param name="image_id">イメージＩＤ</param>
			public CpAdventureImage Show(  int image_id )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				
				// Unity's bool conversion is false both for null and for a destroyed object.
				if ( !imageObj ) { return null; }
				
				// Passing false keeps the local position and scale that SetImage reset.
				imageObj.transform.SetParent( image_location_.transform, false );
				imageObj.gameObject.SetActive( true );
				
				return  imageObj;
			}
			
			/// <summary>
			/// 会話用サムネイル表示
			/// </summary>
			/// <param name="image_id">Image identifier.</param>
			public CpAdventureImage ShowThumbnail( int npc_id )
			{
				// 前に表示されている該当キャラのサムネと同じならスルー
				if ( current_show_thumb_npc_id == npc_id ) return null;

				// 前に表示していたキャラのサムネは非表示に
				HideThumbnail( current_show_thumb_npc_id );

				// 記憶する
				this.current_show_thumb_npc_id = npc_id;

				// The current ID has already been updated, even when this entry is null. Calling
				// ShowThumbnail(5) twice returns null the second time and leaves the thumbnail
				// shown.
				CpAdventureImage imageObj = this.talk_npc_thumb_dic_[ npc_id ];
				
				if ( !imageObj ) { return null; }
				
				imageObj.transform.SetParent( talk_thumbnail_location_.transform, false );
				imageObj.gameObject.SetActive( true );
				
				return  imageObj;
			}
			
			/// <summary>
			/// localPositionを設定
			/// </summary>
			/// <param name="image_id">image id.</param>
			/// <param name="pos">Position.</param>
			public void SetPosition( int image_id, Vector3 pos )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				
				if ( !imageObj ) { return; }
				
				imageObj.transform.localPosition = pos;
			}
			
			/// <summary>
			/// スケール指定
			/// </summary>
			/// <param name="image_id">イメージＩＤ</param>
			/// <param name="scale_x">scale_x</param>
			/// <param name="scale_y">scale_y</param>
			public void SetScale( int image_id, float scale_x, float scale_y )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				
				if ( !imageObj ) { return; }

				imageObj.transform.localScale = new Vector3( scale_x, scale_y, 1f );
			}
			
			/// <summary>
			/// スクリーンの横幅から比率指定でスケールを指定する
			/// </summary>
			/// <param name="image_id"></param>
			/// <param name="ratio"></param>
			public void SetScaleScreenWidthRatio( int image_id, float ratio )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				if ( !imageObj ) { return; }

				// With Screen.width 1080 and ratio 0.5 the target is 540. For a sizeDelta.x of
				// 1920, both axes get 0.28125, so the aspect ratio is kept.
				float customWidth = Screen.width * ratio;

				RectTransform rTransform = imageObj.GetComponent<RectTransform>();
				if ( !rTransform ) { return; }

				Vector2 size = rTransform.sizeDelta;
				float ratioValue = customWidth / size.x;

				imageObj.transform.localScale = new Vector3( ratioValue, ratioValue, 1f );
			}

			/// <summary>
			/// 画像の色を指定します
			/// </summary>
			/// <param name="image_id">イメージＩＤ</param>
			/// <param name="c">c</param>
			public void SetColor( int image_id, Color c )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				if ( !imageObj ) { return; }
				
				// This returns the same component that the clone's Image property exposes after
				// SetUp.
				Image image = imageObj.GetComponent<Image>();
				
				image.color = c;
			}
			
			/// <summary>
			/// 画像の非表示
			/// 非表示にした画像の参照を返す
			/// </summary>
			/// <param name="image_id"></param>
			public CpAdventureImage Hide(  int image_id )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				
				if ( !imageObj ) { return null; }
				
				// Unlike HideThumbnail, this also detaches the image to the scene root.
				imageObj.transform.SetParent( null );
				imageObj.gameObject.SetActive( false );
				
				return  imageObj;
			}

			public CpAdventureImage HideThumbnail( int npc_id )
			{
				if ( npc_id == 0 ) { return null; }

				CpAdventureImage imageObj = this.talk_npc_thumb_dic_[ npc_id ];
				
				if ( !imageObj ) { return null; }
				
				imageObj.gameObject.SetActive( false );
				
				return  imageObj;
			}

			public void ChangeImageColorMotion( int image_id, Color from_color, Color to_color, float sec, System.Action callback = null, ICpEase ease = null )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				if ( !imageObj ) { return; }

				imageObj.ChangeColor( from_color, to_color, sec, callback, ease );
			}

			public void ChangeImagePositionMotion( int image_id, Vector3 to_pos, float sec, System.Action callback = null, ICpEase ease = null )
			{
				CpAdventureImage imageObj = this.image_container_dic_[ image_id ];
				if ( !imageObj ) { return; }

				// ChangePositionTween takes ease before callback, so the arguments are reordered
				// here.
				imageObj.ChangePositionTween( to_pos, sec, ease, callback);
			}
			
			/// <summary>
			/// 画像を取得
			/// </summary>
			/// <returns>画像の参照</returns>
			/// <param name="image_id">image ID .</param>
			public CpAdventureImage GetImage( int image_id )
			{
				// Returns the stored entry without a guard, so check IsLoading first.
				return this.image_container_dic_[ image_id ];
			}
			
			/// <summary>
			/// ロードされているか
			/// </summary>
			/// <returns><c>true</c> if this instance is loading the specified image_id; otherwise, <c>false</c>.</returns>
			/// <param name="image_id">image ID .</param>
			public bool IsLoading( int image_id )
			{
				// Returns true only once the load callback has registered the ID, whether or not a
				// sprite arrived.
				return this.image_container_dic_.ContainsKey( image_id );
			}

		/// <summary>
			/// 会話用サムネイルロードされているか
			/// </summary>
			/// <returns><c>true</c> if this instance is loading the specified image_id; otherwise, <c>false</c>.</returns>
			/// <param name="image_id">image ID .</param>
			public bool IsTalkThumbLoading( int npc_id )
			{
				return this.talk_npc_thumb_dic_.ContainsKey( npc_id );
			}

			/// <summary>
			/// 破棄一時
			/// </summary>
			protected override void OnDestroy()
			{
				//名前空間Imageに参照があると破棄されるため空にしておく
				image_location_ = null;
				image_ = null;
				talk_thumbnail_location_ = null;
				
				// The null checks skip the null entries left by failed thumbnail loads.
				foreach( KeyValuePair<int, CpAdventureImage> list in this.image_container_dic_ ) {
					if ( list.Value != null && list.Value.gameObject != null ) {
						GameObject.Destroy( list.Value.gameObject );
					}
				}
				
				foreach( KeyValuePair<int, CpAdventureImage> list in this.talk_npc_thumb_dic_ ) {
					if ( list.Value != null && list.Value.gameObject != null ) {
						GameObject.Destroy( list.Value.gameObject );
					}
				}
				
				// The dictionaries are cleared only after both loops, because they cannot be
				// changed while being enumerated.
				this.image_container_dic_.Clear();
				this.talk_npc_thumb_dic_.Clear();
				
				// The base cleanup runs last, after every clone has been destroyed.
				base.OnDestroy();
			}
		}
}

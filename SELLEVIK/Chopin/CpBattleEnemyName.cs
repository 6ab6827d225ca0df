/*
 * Shows an enemy's name plate, adding an element icon picked by index and colouring the name by
 * whether the enemy's current hate target matches the id set through TargetID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleEnemyName : CpBattleUserName
    {
        [TooltipAttribute("属性アイコン用Imageを指定")]
        [SerializeField]
        private Sprite[]      attribute_sprites;

        /// <summary>
        /// Stays -1 until TargetID is set, and HateTargetChanged compares each incoming target id
        /// against it.
        /// </summary>
        private long target_id_ = -1;

        public long TargetID { set { target_id_ = value; } }

        public override void SetUp( string character_name, long user_id, Camera camera_3d,  GameObject character_go )
        {
		    target_obj    = character_go;
            camera_3d_    = camera_3d;
		    abnormal_ids  = new List<int>( 128 );
            ViewAbnormalStatIcon( (int)CpBattleCharaStatus.Id.Normal );

		    user_id_         = user_id;
		    character_name_  = character_name;

            if( character_name_label != null )
            {
			    character_name_label.text = character_name;
            }

            SetHp( 1 );

		    ShowUserName();
        }

        public void SetAttribute( int attribute_id )
        {
		    // An out-of-range id leaves the current icon as it is; with 4 sprites, for example,
		    // ids -1 and 4 both return early.
		    if( attribute_id < 0                  ) return;
		    if( attribute_id >= attribute_sprites.Length ) return;

		    job_icon_image.sprite = attribute_sprites[ attribute_id ];
        }

        public override void HateTargetChanged( long actorid, long targetid )
        {
		    if( character_name_label != null )
		    {
			    // actorid is not used; only the new target decides between the hate colour and the
			    // default colour.
			    character_name_label.color = ( target_id_ == targetid ) ? HATE_NAME_COLOR : DEFAULT_NAME_COLOR;
		    }
        }

        public override void Reset()
        {
		    if( character_name_label != null )
		    {
			    character_name_label.color = DEFAULT_NAME_COLOR;
		    }
        }

    }
}

/*
 * Places hate markers over battle characters in UI space, using a pool of RESERVE_NUM markers with
 * one per character. AddCharacter claims a free marker, positions it over the character's Effect1
 * locator and subscribes to that character's hate-mark changes. A marker is then shown only while
 * its character's hate target is the character set as Target. Reset hides and frees every marker
 * and clears Target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIHateStatusContainer : CpBattleUIBase
    {
        private const  int RESERVE_NUM  = 3;

        [SerializeField]
        private GameObject angry_mark_;

        private RectTransform rect_trans_;
        private CpBattleCharaAccessor target_;
        /// <summary>
        /// Filled in Start; before that Find returns null and AddCharacter claims nothing.
        /// </summary>
        private List<LinkData> marker_list_ = new List<LinkData>(RESERVE_NUM); //あくまで数管理用

        public CpBattleCharaAccessor Target { set { target_ = value; } }

        private class LinkData
        {
            public GameObject marker_;
            /// <summary>
            /// -1 marks a free marker.
            /// </summary>
            public long   target_ = -1;
        }

	    private void Start()
        {
            LinkData data    = null;
            GameObject o     = null;
            RectTransform rt = null;

            rect_trans_ = this.gameObject.GetComponent<RectTransform>();

            for (int i = 0; i < RESERVE_NUM; i++)
            {
                o = Instantiate(angry_mark_);
                data = new LinkData();
                data.marker_ = o;
                rt = o.GetComponent<RectTransform>();
                if (rt != null)
                {
                    rt.SetParent(transform);
                }
                data.marker_.SetActive(false);
                marker_list_.Add( data );
            }

        }

        public override void Reset()
        {
            for( int i = 0; i < marker_list_.Count; i++ )
            {
                marker_list_[i].marker_.SetActive( false );
                marker_list_[i].target_ = -1;
            }
            target_ = null;
        }

        public void AddCharacter( CpBattleCharaAccessor target )
        {
            // Subscribes even when no marker is free; OnChangeHateTarget then finds no entry for
            // this character and returns.
            target.OnHateMarkChange += OnChangeHateTarget;

            LinkData data = marker_list_.Find( ( x ) => { return ( x.target_ == -1 ); } );
            if( data == null ) return;
            data.target_ = target.GetID();
            Vector3 set_pos = CalcPosition( target );
            // The position is computed once here, and the marker stays hidden until a hate change
            // shows it.
            data.marker_.transform.localPosition = set_pos;
            data.marker_.transform.localRotation = Quaternion.identity;
		    data.marker_.transform.localScale = Vector3.one;
        }

        public void CloseMaker( CpBattleCharaAccessor target )
        {
            LinkData data = marker_list_.Find( x => x.target_ == target.GetID() );
            if( data == null ) return;

            data.marker_.SetActive( false );
        }

        private Vector3 CalcPosition( CpBattleCharaAccessor target )
        {
            var ctrl      = target.GetModelControl();
            var model     = ctrl.GetModelObject();
            var camera_3d = Parent.BattleCamera.GetCamera();

            Vector3 pos = Vector3.zero;

            Transform trans = CpUtility.FindTransform( model.transform, CpBattleCharaModelControl.GetLocator( CpBattleCharaModelControl.Locator.Effect1 ) );
            if( trans == null )
            {
                trans = model.transform;
            }

            // Projects the locator into screen space and then into this rect's local space; z
            // stays 0.
            Vector2 screen_pos = RectTransformUtility.WorldToScreenPoint( camera_3d, trans.position );
            Vector2 ret        = Vector2.zero;

            RectTransformUtility.ScreenPointToLocalPointInRectangle( rect_trans_, screen_pos, camera_3d, out ret );

            pos.x = ret.x;
            pos.y = ret.y;

            return pos;
        }

        private void OnChangeHateTarget( CpBattleCharaAccessor target, long targetid )
        {
		    //表示先を変える
            LinkData o = marker_list_.Find( x => x.target_ == target.GetID() );
            // With no Target set, markers keep their current visibility.
            if( target_ == null ) return;
            if( o == null ) return;

            // For example, with Target id 5 a targetid of 5 shows the marker and any other id
            // hides it.
            o.marker_.SetActive( target_.GetID() == targetid );
        }
    }
}

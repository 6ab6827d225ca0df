/*
 * A single row cell for a world ranking list. It holds inspector-assigned references to a crown
 * image, rank text, user name, job image, a total frame and an event frame with their value texts,
 * an event unit label and three event icons. These are exposed read-only so other code can fill
 * them in. It also keeps four tap handlers that callers assign. Each public OnClick_ method passes
 * this cell to its matching handler and does nothing when that handler is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ランキング表示セル
    /// </summary>
    public class CpWorldRankingScrollRectRecycleCell : CpScrollRectRecycleCellBase
    {
        //--------------------------------------------------------------
        // フィールド
        
        // シリアライズフィールド
        [SerializeField]                                Image                img_crown_;                    // 王冠画像
        /// <summary>
        /// Rank text for the row; this class never writes to it, so the list code that binds data
        /// sets it through TextRanking.
        /// </summary>
        [SerializeField]                                Text                 text_ranking_;                  // ランキング
        [SerializeField]                                Text                 text_user_name_;                // ユーザー名
        [SerializeField]                                Image                img_user_job_;                  // ユーザー職業
        /// <summary>
        /// Held as a GameObject rather than a component, so callers get the whole frame object
        /// through ObjectTotalFrame, including its active state.
        /// </summary>
        [SerializeField]                                GameObject                  object_total_frame_;            // トータルのフレームオブジェクト
        [SerializeField]                                Text                 text_total_value_;              // トータルの情報
        /// <summary>
        /// Kept apart from the total frame, so the two frames can be changed independently through
        /// their own accessors.
        /// </summary>
        [SerializeField]                                GameObject                  object_event_frame_;            // イベントのフレームオブジェクト
        [SerializeField]                                Text                 text_event_value_;              // イベントの情報
        /// <summary>
        /// Separate text for the unit, so the numeric value in text_event_value_ can be written on
        /// its own.
        /// </summary>
        [SerializeField]                                Text                 text_event_value_unit_;         // イベントの情報の単位文字列
        /// <summary>
        /// There are exactly three event icon slots, each with its own field and accessor, and no
        /// array.
        /// </summary>
        [SerializeField]                                Image                img_event_icon1_;               // イベントのアイコン1
        [SerializeField]                                Image                img_event_icon2_;               // イベントのアイコン2
        [SerializeField]                                Image                img_event_icon3_;               // イベントのアイコン3

        // シリアライズフィールドアクセサ
        public Image ImgCrown                            { get { return img_crown_;                  } }
        /// <summary>
        /// Getters only, so outside code cannot replace these references, though it can still
        /// change the components they return.
        /// </summary>
        public Text TextRanking                          { get { return text_ranking_;               } }
        public Text TextUserName                         { get { return text_user_name_;             } }
        public Image ImgUserJob                          { get { return img_user_job_;               } }
        public GameObject      ObjectTotalFrame                 { get { return object_total_frame_;         } }
        public Text TextTotalValue                       { get { return text_total_value_;           } }
        public GameObject      ObjectEventFrame                 { get { return object_event_frame_;         } }
        public Text TextEventValue                       { get { return text_event_value_;           } }
        public Text TextEventValueUnit                   { get { return text_event_value_unit_;      } }
        public Image ImgEventIcon1                       { get { return img_event_icon1_;            } }
        public Image ImgEventIcon2                       { get { return img_event_icon2_;            } }
        public Image ImgEventIcon3                       { get { return img_event_icon3_;            } }

        // フィールド変数
        private Action<CpScrollRectRecycleCellBase> on_tap_cell;                                           // セルを押したときのコールバック
        /// <summary>
        /// The three member handlers are independent; each is invoked only by its own
        /// OnClick_Member method and receives the whole cell, not a member index.
        /// </summary>
        private Action<CpScrollRectRecycleCellBase> on_tap_member1_cell;                                   // メンバーセルを押したときのコールバック
        private Action<CpScrollRectRecycleCellBase> on_tap_member2_cell;                                   // メンバーセルを押したときのコールバック
        private Action<CpScrollRectRecycleCellBase> on_tap_member3_cell;                                   // メンバーセルを押したときのコールバック


        //--------------------------------------------------------------
        // アクセサ

        public Action<CpScrollRectRecycleCellBase> OnTapCell                            { get { return on_tap_cell;                 } set { on_tap_cell = value;                } }
        /// <summary>
        /// Setters replace rather than add. Assigning a handler overwrites any earlier one, and
        /// assigning null makes that tap do nothing.
        /// </summary>
        public Action<CpScrollRectRecycleCellBase> OnTapMember1Cell                     { get { return on_tap_member1_cell;         } set { on_tap_member1_cell = value;        } }
        public Action<CpScrollRectRecycleCellBase> OnTapMember2Cell                     { get { return on_tap_member2_cell;         } set { on_tap_member2_cell = value;        } }
        public Action<CpScrollRectRecycleCellBase> OnTapMember3Cell                     { get { return on_tap_member3_cell;         } set { on_tap_member3_cell = value;        } }


        //--------------------------------------------------------------
        // パブリックメソッド

        /// <summary> セルをタップした際の処理 </summary>
        public void OnClick_Cell() { if(on_tap_cell != null){ on_tap_cell(this); } }

        /// <summary> メンバー１セルをタップした際の処理 </summary>
        public void OnClick_Member1Cell() { if(on_tap_member1_cell != null){ on_tap_member1_cell(this); } }

        /// <summary> メンバー２セルをタップした際の処理 </summary>
        public void OnClick_Member2Cell() { if(on_tap_member2_cell != null){ on_tap_member2_cell(this); } }

        /// <summary> メンバー３セルをタップした際の処理 </summary>
        public void OnClick_Member3Cell() { if(on_tap_member3_cell != null){ on_tap_member3_cell(this); } }

    }
}

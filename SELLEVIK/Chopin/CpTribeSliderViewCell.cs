/*
 * Table-view cell for one tribe choice in character creation: a colour image, a label, and the
 * list index it currently shows. AddComponentTo attaches the script and finds its parts by child
 * name. A press arms a 0.5-second timer: release before it fires raises OnTapCell, and if it fires
 * first OnLongTapCell is raised and the release is ignored. Both events carry Index01, which the
 * tribe controller sets when filling the cell.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクター作成一族選択用 TableViewのセルの実装クラス.
    /// </summary>
    public class CpTribeSliderViewCell : CpAutoAdjusterTableViewCell
    {
        //--------
        #region -------- 定数 --------
        public const int kNothing = -1;
        #endregion    // 定数
        
        /// <summary>
        /// Found by AddComponentTo under the child named color01, or wired in the prefab.
        /// </summary>
        [SerializeField] protected Image color01_;
        [SerializeField] protected Text text01_;

        /// <summary>
        /// Stays kNothing (-1) until the controller fills this cell, so an early tap reports -1.
        /// </summary>
        protected int index01_             = kNothing;

        #region -------- イベント --------

        /// <summary>
        /// セルタップのイベント.
        /// </summary>
        public event System.Action<int> OnTapCell;

        /// <summary>
        /// セル長押しのイベント.
        /// </summary>
        public event System.Action<int> OnLongTapCell;

        #endregion    // イベント

        #region -------- プロパティ --------

        public int Index01 
        {
            get { return index01_; }
            set { index01_ = value; }
        }

        public Image Color01
        {
            get{ return color01_; }
        }

        public Text Text01
        {
            get{ return text01_; }
        }

        #endregion // プロパティ

        //--------
        #region -------- 公開処理 --------
        /// <summary>
        /// 対象のゲームオブジェクトにこのスクリプトをアタッチしつつ、必要な情報をセットします.
        /// </summary>
        /// <param name="target">対象とするゲームオブジェクト.</param>
        /// <param name="center_position">計算する際の中心座標.</param>
        /// <returns>アタッチされたスクリプト.</returns>
        static public CpTribeSliderViewCell AddComponentTo(GameObject target, Vector3 center_position) 
        {
            var script = target.AddComponent<CpTribeSliderViewCell>();
            // center_position_ and scaling_locator_ are base-class fields that are filled in here.
            script.center_position_ = center_position;

            // ネスティング階層の下部にある全ての物を検査して、名前から目的のゲームオブジェクトを取得します.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();
            // GetComponentsInChildren without arguments includes the target itself and skips
            // inactive children.
            foreach (Transform t in transforms)
            {
                if (t.gameObject.name.Equals("locator01"))
                {
                    script.scaling_locator_ = t.gameObject ;
                    // The first locator01 match wins; the image and text loops below keep
                    // searching, so their last match wins.
                    break;
                }
            }

            Image[] images = target.GetComponentsInChildren<Image>();
            foreach( Image i in images )
            {
                if( i.transform.gameObject.name.Equals("color01") )
                {
                    script.color01_ = i ;
                }
            }

            Text[] texts = target.GetComponentsInChildren<Text>();
            foreach( Text t in texts )
            {
                if( t.transform.gameObject.name.Equals("label01") )
                {
                    // The tribe controller writes to both Color01 and Text01 without null checks,
                    // so this cell needs children named color01 and label01.
                    script.text01_ = t ;
                }
            }

            return script;
        }

        /// <summary>
        /// レイアウト処理.
        /// </summary>
        public override void Layout()
        {
            // The UpdateCellScaling override below has an empty body, so Layout leaves the cell
            // unchanged.
            UpdateCellScaling();
        }
        #endregion

        //--------
        #region -------- GameObject下部からの、通知用メソッド --------

        /// <summary>
        /// マウスボタンを押下した.
        /// </summary>
        public void OnDown_Icon01()
        {
            is_long_tap_ = false;
            // The timer is found by method name, so OnLongTap_Icon01 must keep exactly this name.
            Invoke("OnLongTap_Icon01", 0.5f);
        }

        /// <summary>
        /// マウスボタンからマウスポインタが離れた  
        /// </summary>
        public void OnClick_Icon01()
        {
            // After the long-tap timer has fired, the release produces no tap event.
            if (!is_long_tap_)
            {
                // 長押し判定が入る前に、マウスの入力を離したので、タイマーをキャンセルする.
                CancelInvoke();

                // シングルクリックの応答をする.
                if (OnTapCell != null)
                {
                    // The CancelInvoke above stops every pending Invoke on this component, not
                    // only the long-tap timer.
                    OnTapCell(index01_);
                }
            }
        }

        //--------
        #region -------- タイマーコールバック --------

        /// <summary>
        /// 長押し判定のタイマーコールバック.
        /// </summary>
        protected void OnLongTap_Icon01()
        {
            // Set first, so the release that follows is recognised as the end of a long tap.
            is_long_tap_ = true;

            // 長押しの応答をする.
            if (OnLongTapCell != null)
            {
                OnLongTapCell(index01_);
            }
        }

        #endregion

        #endregion

        #region -------- CpAutoAdjusterTableViewCell の継承 --------
        /// <summary>
        /// 各セルスケール拡大縮小処理.
        /// </summary>
        public override void UpdateCellScaling()
        {
        }
        #endregion
    }
}

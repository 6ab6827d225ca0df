/*
 * Shrinks a cell's scaling_locator_ as the cell moves horizontally away from a reference point,
 * recomputing every frame from Update. The reference is center_position_, set by AddComponentTo or
 * SetCenterPosition and compared with the cell's world x.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// CpAutoAdjusterTableView用のセルを作成する
    /// </summary>
    public class CpAutoAdjusterTableViewCell : CpTableViewCell
    {

        /// <summary>
        /// 大きさが変わるようにコントロールする要素
        /// </summary>
        [SerializeField]
        protected GameObject scaling_locator_;

        /// <summary>
        /// ロングタップと判定するクールタイム
        /// </summary>
        protected const float kLongTapJudgeTime = 0.5f;

        /// <summary>
        /// ロングタップかどうか
        /// </summary>
        protected bool is_long_tap_ = false;

        /// <summary>
        /// セルの大きさの最低値
        /// </summary>
        [SerializeField]
        protected float minimum_cell_scale_ = 0.765625f;

        /// <summary>
        /// 縮小が最大になる中心からの距離
        /// </summary>
        [SerializeField]
        protected float maximum_long_interval_ = 1250;

        /// <summary>
        /// タッチのX軸を採取する際の基準となるポイント
        /// </summary>
        protected Vector3 center_position_ = Vector3.zero;

        public static CpAutoAdjusterTableViewCell AddComponentTo(GameObject target,Vector3 center_position) {
            CpAutoAdjusterTableViewCell cell = target.AddComponent<CpAutoAdjusterTableViewCell>();
            cell.center_position_ = center_position;
            return cell;
        }

        public virtual void SetCenterPosition(Vector3 center_pos) {
            center_position_ = center_pos;
        }

        protected void OnDestroy() {

        }

        void Update() {
            UpdateCellScaling();
        }

        /// <summary>
        /// 大きさを更新する
        /// </summary>
        public virtual void UpdateCellScaling() {
            // Cells without a scaling_locator_ are left unscaled.
            if(null!=scaling_locator_) {

                //ここは照準との距離を計算して大きさを決められるようにしておく
                float dx = Mathf.Abs( center_position_.x - transform.position.x );

                // 移動できる範囲をオーバーした場合の処理
                if( dx > maximum_long_interval_){
                    dx = maximum_long_interval_;
                }

                // Scale falls linearly from 1 at zero distance; with maximum_long_interval_ 1250,
                // a dx of 250 gives 0.8.
                float scale = 1f - dx / maximum_long_interval_;

                // With the defaults the floor is reached near dx 293, since 1 - 293 / 1250 is
                // about 0.766, so cells farther out all stay at 0.765625.
                if( scale < minimum_cell_scale_){
                    scale = minimum_cell_scale_;
                }

                // The z scale stays 1, so only width and height change.
                scaling_locator_.transform.localScale=new Vector3(scale,scale,1f);

            }
        }

        /// <summary>
        /// イベント用のバインダーを登録して動かす、合わない場合はオーバーライドしてセルクリック以外のイベント挙動を入れる
        /// </summary>
        public virtual void SetupEventBinder() {}

    }
}

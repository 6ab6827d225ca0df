/*
 * Shows a smoothed frames-per-second reading in a UI Text. It skips the first nine frames and then
 * blends each frame's instantaneous rate into a running value.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpFpsDisplay : MonoBehaviour
    {
        /// <summary>
        /// fps表示用テキストメッシュ
        /// </summary>
        [SerializeField] private Text fps_text_mesh_ = null ;
        
        /// <summary>
        /// fpsを格納しておく変数
        /// </summary>
        private float old_fps_ = 0.0f ;
        
        /// <summary>
        /// 	フレーム数
        /// </summary>
        private ulong frame_ = 0 ;
        
        /// <summary>
        /// fps表示の感度
        /// </summary>
        [SerializeField] private float sensitivity_ = 0.1f ;

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
        	frame_ = 0 ;
        }

        /// <summary>
        /// 毎フレームの処理
        /// </summary>
        void Update()
        {
        	frame_ ++ ;
        
        	// 時間の遅延 ...
        	if( frame_ < 10 )
        		return ;
        	// The increment-then-decrement keeps frame_ at 9 once warm-up ends, so the counter
        	// never grows or overflows.
        	frame_ -- ;
        
        	// 値の収束を向上させるのと同時に、向上させるFPSに浮動小数点を作る
        	old_fps_ = Mathf.Lerp( old_fps_, 1.0f / Time.deltaTime, sensitivity_ );
        
        	if( fps_text_mesh_ != null )
        	{
        		// Lerp with sensitivity 0.1 moves 10% toward the new rate, e.g. old 0 at 60 fps
        		// becomes 6; "N3" gives three decimals right-aligned to width 6.
        		fps_text_mesh_.text = string.Format("{0,6} FPS",old_fps_.ToString("N3")) ;
        	}
        }
    }
}

/*
 * Shows the user's name, rank, gil and gems in the home header by subscribing the texts to the
 * user info's reactive values, and forwards gem button clicks to a settable callback. Awake
 * creates the IsOpened flag and binds the child UI; Open and Close set that flag along with the
 * object's active state, and clicks only go through while it is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    public class CpHeaderHome : SELLEVIK.Chopin.Graphic.ICpUIBase {

        #region コンポーネント
        /// <summary>
        /// クラス定義
        /// </summary>
        private class Components : ITransformToClassBinder {
            /// <summary>
            /// ユーザー名
            /// </summary>
            public Text user_name_txt_var;
            /// <summary>
            /// ユーザーランク
            /// </summary>
            public Text user_rank_txt_var;
            /// <summary>
            /// 所持金
            /// </summary>
            public Text user_gil_txt_var;
            /// <summary>
            /// 所持ジェム
            /// </summary>
            public Text user_jem_txt_var;
            /// <summary>
            /// ジェムボタン
            /// </summary>
            public UnityEngine.UI.Button jem_btn_var;
        }
        #endregion

        #region メンバ変数
        private readonly Components ui_ = new Components();
        /// <summary>
        /// Starts as a no-op so a click before SetJemBtnCallback does nothing.
        /// </summary>
        private System.Action jem_btn_callback_ = () => { };
        #endregion			// End of メンバ変数

        #region 公開プロパティ
        public UniRx.ReactiveProperty<bool> IsOpened { get; private set; }
        #endregion			// End of 公開プロパティ

        #region 標準メソッド

        private void Awake()
        {
            // Created before the click subscription below, whose filter reads it on every click.
            this.IsOpened = new UniRx.ReactiveProperty<bool>();
            //-- ui_ クラスの各種オブジェクトのアタッチ --
            UnityExtensionMethod.Bind(this.ui_, this.transform);

            //-- JEMボタンをクリックしてジェムショップに遷移する処理 --
            this.ui_.jem_btn_var.OnClickAsObservable().Where(_ => this.IsOpened.Value).Subscribe(_ =>
            {
                // クリック時のコールバックを呼び出し
                this.jem_btn_callback_();
            });
        }
        #endregion			// End of 標準メソッド

        #region 公開関数

        public void SetUp(CpUserInfo user_info)
        {
            //-- リアクティブ値に反応してUI更新 --

            user_info.UserLv.Subscribe((x) =>
            {
                ui_.user_rank_txt_var.text = x.ToString();
            });
            user_info.UserName.Subscribe((x) =>
            {
                ui_.user_name_txt_var.text = x;
            });
            user_info.UserGil.Subscribe((x) =>
            {
                ui_.user_gil_txt_var.text = x.ToString();
            });
            user_info.UserGem.Subscribe((x) =>
            {
                ui_.user_jem_txt_var.text = x.ToString();
            });
        }

        /// <summary>
        /// 購入ボタン挙動設定
        /// </summary>
        /// <param name="callback"></param>
        public void SetJemBtnCallback(System.Action callback)
        {
            // The given callback is stored as is and replaces any earlier one.
            this.jem_btn_callback_ = callback;
        }

        public override void Open()
        {
            // The flag is set together with the active state so the button filter matches what is
            // shown.
            IsOpened.Value = true;
            gameObject.SetActive(true);
        }

        public override void Close()
        {
            IsOpened.Value = false;
            gameObject.SetActive(false);
        }
        #endregion
    }
}

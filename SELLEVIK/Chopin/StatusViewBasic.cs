/*
 * Shows the build's main job icon, name and level, the sub job name and level, total power and
 * held merit points. It also raises OnSelectedMeripoHelp when the help button is clicked. Awake
 * creates the subject before the click subscription that feeds it. Every Setup call writes every
 * text, while the main icon is filled later by a LoadSprite callback that falls back to the
 * "invisible" sprite when nothing loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	// ビルド基本情報パネル
	public class StatusViewBasic : StatusViewPanel
	{
		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス

		// メリポヘルプボタン押下通知
		public Subject< Unit >	OnSelectedMeripoHelp { get; private set; }

		//
		//! 初期化します。
		//!
		void Awake() {
			// ヘルプボタン押下通知
			this.OnSelectedMeripoHelp = new Subject<Unit>().AddTo( gameObject );

			// ui要素をバインドする
			ui_.Bind( transform );

			// ヘルプボタンが押下された.
			ui_.help_btn.OnClickAsObservable( ).Subscribe( _ => {
				// 通知する.
				this.OnSelectedMeripoHelp.OnNext( Unit.Default );
			});
		}

		//
		//! セットアップ
		//! @param	main_job	メインジョブ情報
		//! @param	sub_job		サブジョブ情報
		//! @param	status		ステータス情報
		//! @param	merit_point	メリット保有ポイント
		public void Setup( JobInfo main_job, JobInfo sub_job, CharacterStatusDouble status, int merit_point ) {
			// メインジョブアイコン
			this.Owner.LoadSprite( main_job.JobData.ThumbPath, sps =>  {
				// 読み込めなければ透明スプライト
				ui_.main_job_icon_var.sprite = sps.Length > 0 ? sps[ 0 ] : this.Owner.GetSpriteManager().GetSprite( "invisible" );
			} );

			// ジョブ基本
			ui_.main_job_name_var.text = main_job.JobData.JobName;
			// main_job is not checked for validity or null, unlike sub_job below, so callers must
			// pass a usable main job.
			ui_.main_job_level_var.text = main_job.JobLevel.Value.ToString( );

			// サブジョブ基礎
			if( sub_job.IsValid( ) ) {
				ui_.sub_job_name_var.text = sub_job.JobData.JobName;
				// The sub job level comes from GetSubJobLevel, not from JobLevel as for the main
				// job.
				ui_.sub_job_level_var.text = sub_job.GetSubJobLevel( ).ToString( );
			} else {
				// An invalid sub job gets the placeholder text, so names from an earlier Setup do
				// not stay on screen.
				ui_.sub_job_name_var.NotSettingString( );
				ui_.sub_job_level_var.NotSettingString( );
			}

			// ステータス
			ui_.total_pow_var.text = status.ToInt( ).TotalPower.ToString( );

			// メリット保有ポイント
			ui_.meripo_var.text = merit_point.ToString();
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public Image	main_job_icon_var;				// メインジョブアイコン
			public Text		main_job_level_var;				// メインジョブLv
			public Text		main_job_name_var;				// ジョブ名
			public Text		total_pow_var;					// ガバーストータルパワー
			public Text		sub_job_name_var;				// サブジョブ名
			public Text		sub_job_level_var;				// サブジョブLv
			public Text		meripo_var;						// メリポ保有数
			public Button	help_btn;						// メリポヘルプコーナー表示ボタン
		}
	}
}

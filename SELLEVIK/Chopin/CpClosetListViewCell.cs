/*
 * Lays out one row of the closet list. Layout asks the controller whether the set at this cell's
 * index is valid: a valid set shows its name, job and total, aligned left and right; any other set
 * shows its name with placeholder texts centered and the invalid colors. Then it requests the job
 * thumbnail and applies it only if the cell still shows the same index when the sprite arrives. A
 * tap sends the index to OnTapCell. The controller and index must be set before Layout runs.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{

/// <summary>
/// クローゼットのリスト項目を管理するクラス。
/// </summary>
public class CpClosetListViewCell : CpTableViewCell
{
	#region メンバ

	/// <summary>
	/// クローゼットのリスト項目のUIオブジェクトを、取得、制御する。
	/// </summary>
	[SerializeField]
	protected CpClosetCellBinder					closet_cell_binder_		= null;

	/// <summary>
	/// クローゼットリストを管理するクラスのインスタンスを参照。
	/// </summary>
	protected CpClosetListViewController			closet_list_controller_	= null;

	/// <summary>
	/// クローゼットの設定項目のインデックス番号。
	/// </summary>
	protected int									closet_index_			= -1;

	#endregion

	#region イベント

	/// <summary>
	/// クローゼットのセットの項目をタップすると、識別番号を通知するイベント。
	/// </summary>
	public event Action<int>						OnTapCell				= null;

	#endregion

	public static CpClosetListViewCell AddComponentTo(GameObject target)
	{
		return target.AddComponent<CpClosetListViewCell>();
	}

	/// <summary>
	/// スクロールリスト項目のレイアウトのため、呼び出される。
	/// </summary>
	public override void Layout()
	{
		// Without a binder the cell draws nothing.
		if( null == closet_cell_binder_ ){
			return;
		}

		if( closet_list_controller_.IsValidSet(closet_index_) ){
			closet_cell_binder_.TextSetName.text	= closet_list_controller_.GetSetNameAtIndex(closet_index_);
			closet_cell_binder_.TextJobName.text	= closet_list_controller_.GetJobNameAtIndex(closet_index_);
			closet_cell_binder_.TextTotalValue.text	= closet_list_controller_.GetTotalValueAtIndex(closet_index_);

			closet_cell_binder_.TextJobName.alignment		= TextAnchor.MiddleLeft;
			closet_cell_binder_.TextTotalValue.alignment	= TextAnchor.MiddleRight;

			closet_cell_binder_.TextSetName.color	= closet_list_controller_.GetValidSetColor();
			closet_cell_binder_.TextJobName.color	= closet_list_controller_.GetValidColor();
			closet_cell_binder_.TextTotalValue.color= closet_list_controller_.GetValidColor();
		}else{
			closet_cell_binder_.TextSetName.text	= closet_list_controller_.GetSetNameAtIndex(closet_index_);
			closet_cell_binder_.TextJobName.text	= CpClosetInfo.StrJobNameNone;
			closet_cell_binder_.TextTotalValue.text	= CpClosetInfo.StrTotalValueNone;

			closet_cell_binder_.TextJobName.alignment		= TextAnchor.MiddleCenter;
			closet_cell_binder_.TextTotalValue.alignment	= TextAnchor.MiddleCenter;

			closet_cell_binder_.TextSetName.color	= closet_list_controller_.GetInValidSetColor();
			closet_cell_binder_.TextJobName.color	= closet_list_controller_.GetInValidColor();
			closet_cell_binder_.TextTotalValue.color= closet_list_controller_.GetInValidColor();
		}

		// The index is captured because a scrolled cell can be given a new index before loading
		// ends: a sprite requested for index 4 is dropped if the cell now shows index 9.
		int requested_index = closet_index_;
		closet_list_controller_.RequestThumbnail( closet_index_, ( sprite, user_data ) => {
			if( requested_index == closet_index_ ){
				OnComplete_ThumbnailJob( sprite, user_data );
			}
		});
	}

	/// <summary>
	/// ジョブのサムネイルの画像を取得完了した際に、呼び出される。
	/// </summary>
	/// <param name="sprite">希望した画像オブジェクト。</param>
	/// <param name="user_data">処理が完了するアセットと共にクライアントから送られるユーザー定義データ。</param>
	private void OnComplete_ThumbnailJob(Sprite sprite, object user_data)
	{
		// A sprite that arrives while the cell is inactive is not applied.
		if( gameObject.activeSelf ){
			closet_cell_binder_.ImageJobIcon.sprite = sprite;
		}
	}


	#region ボタンタップのコールバック

	/// <summary>
	/// 実体装備セットの項目がタップされた際に呼び出される。
	/// </summary>
	public void OnClick_Tap()
	{
		// Sends nothing when no listener is attached.
		OnTapCell?.Invoke( closet_index_);
	}
	
	#endregion

	#region プロパティ

	/// <summary>
	/// クローゼットの設定項目の識別番号を設定、取得する。
	/// </summary>
	public int ClosetIndex
	{
		get{ return closet_index_; }
		set{ closet_index_ = value; }
	}

	/// <summary>
	/// クローゼットのリスト項目を管理するクラスの参照を設定、取得する。
	/// </summary>
	public CpClosetListViewController ClosetListController
	{
		get{ return closet_list_controller_; }
		set{ closet_list_controller_ = value; }
	}

	#endregion

}
}

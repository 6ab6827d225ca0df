using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// mドロ撮影用カメラ情報テーブルのためのクラスです
/// </summary>
public class ModelCaptureTable : ScriptableObject
{
	/// <summary>
	/// mドロ撮影用カメラ情報テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("ModelCaptureData")]
	public class ModelCaptureData
	{
		/// <summary>
		/// ルートフォルダのためのフィールドです
		/// ルートフォルダ
		/// </summary>
		public string root_ = string.Empty;
		/// <summary>
		/// ルートフォルダのためのプロパティです
		/// </summary>
		public string Root { get { return root_; } }
		
		/// <summary>
		/// ３Ｄモデル保存先フォルダのためのフィールドです
		/// ３Ｄモデル保存先フォルダ
		/// </summary>
		public string folder_ = string.Empty;
		/// <summary>
		/// ３Ｄモデル保存先フォルダのためのプロパティです
		/// </summary>
		public string Folder { get { return folder_; } }
		
		/// <summary>
		/// ３Ｄモデルファイル名のためのフィールドです
		/// ３Ｄモデルファイル名
		/// </summary>
		public string file_ = string.Empty;
		/// <summary>
		/// ３Ｄモデルファイル名のためのプロパティです
		/// </summary>
		public string File { get { return file_; } }
		
		/// <summary>
		/// X位置のためのフィールドです
		/// X位置
		/// </summary>
		public float pos_x_;
		/// <summary>
		/// X位置のためのプロパティです
		/// </summary>
		public float PosX { get { return pos_x_; } }
		
		/// <summary>
		/// Y位置のためのフィールドです
		/// Y位置
		/// </summary>
		public float pos_y_;
		/// <summary>
		/// Y位置のためのプロパティです
		/// </summary>
		public float PosY { get { return pos_y_; } }
		
		/// <summary>
		/// Z位置のためのフィールドです
		/// Z位置
		/// </summary>
		public int pos_z_;
		/// <summary>
		/// Z位置のためのプロパティです
		/// </summary>
		public int PosZ { get { return pos_z_; } }
		
		/// <summary>
		/// X軸回転値のためのフィールドです
		/// X軸回転値
		/// </summary>
		public int rot_x_;
		/// <summary>
		/// X軸回転値のためのプロパティです
		/// </summary>
		public int RotX { get { return rot_x_; } }
		
		/// <summary>
		/// Y軸回転値のためのフィールドです
		/// Y軸回転値
		/// </summary>
		public int rot_y_;
		/// <summary>
		/// Y軸回転値のためのプロパティです
		/// </summary>
		public int RotY { get { return rot_y_; } }
		
		/// <summary>
		/// Z軸回転値のためのフィールドです
		/// Z軸回転値
		/// </summary>
		public int rot_z_;
		/// <summary>
		/// Z軸回転値のためのプロパティです
		/// </summary>
		public int RotZ { get { return rot_z_; } }
		
		/// <summary>
		/// X方向移動のためのフィールドです
		/// X方向移動
		/// </summary>
		public int scale_x_;
		/// <summary>
		/// X方向移動のためのプロパティです
		/// </summary>
		public int ScaleX { get { return scale_x_; } }
		
		/// <summary>
		/// Y方向移動のためのフィールドです
		/// Y方向移動
		/// </summary>
		public int scale_y_;
		/// <summary>
		/// Y方向移動のためのプロパティです
		/// </summary>
		public int ScaleY { get { return scale_y_; } }
		
		/// <summary>
		/// 縦移動のためのフィールドです
		/// 縦移動
		/// </summary>
		public int scale_z_;
		/// <summary>
		/// 縦移動のためのプロパティです
		/// </summary>
		public int ScaleZ { get { return scale_z_; } }
		
		/// <summary>
		/// 背景画像ファイル名のためのフィールドです
		/// 背景画像ファイル名
		/// </summary>
		public string back_ = string.Empty;
		/// <summary>
		/// 背景画像ファイル名のためのプロパティです
		/// </summary>
		public string Back { get { return back_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	private ModelCaptureData[] data_list = new ModelCaptureData[]{};

	/// <summary>
	/// ModelCaptureTable上の全マスターデータを返します
	/// </summary>
	public ModelCaptureData[] GetAllData
	{
		// The serialized array itself is returned; writing into its slots changes the table, but
		// AddData replaces the array, so a reference held from before an add no longer sees later
		// rows.
		get
		{
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(ModelCaptureData item)
	{
		// Each add grows the array by exactly one and copies it, so adding n rows one by one costs
		// on the order of n squared copies; a zero-length start array gives index 0 for the first
		// row.
		System.Array.Resize(ref data_list, data_list.Length + 1);
		// The new row always goes in the last slot, after the resize, so insertion order is kept
		// and no earlier row is overwritten.
		data_list[data_list.Length - 1] = item;
	}
}
}

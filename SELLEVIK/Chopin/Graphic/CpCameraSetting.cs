/*
 * Serializable, read-only bundle of camera values: tag, object name, clear color and mode, and
 * near and far clip distances. Values come from the inspector or from DefaultSetting, which builds
 * a new value on each access. A default-constructed value has null strings and zero distances.
 */
using System;

using UnityEngine;


namespace SELLEVIK.Chopin.Graphic
{
	//! カメラ設定クラス
	[Serializable]
	public struct CpCameraSetting
	{
		//* メンバ *//
		//=================================================
		//! タグ
		[SerializeField]
		private string tag_;

		//! ゲームオブジェクト名称
		[SerializeField]
		private string object_name_;

		//! クリアカラー
		[SerializeField]
		private Color clear_color_;

		//! クリアタイプ
		[SerializeField]
		private CameraClearFlags clear_type_;

		//! ニアクリップまでの距離
		[SerializeField]
		private float near_distance_;

		//! ファークリッまでの距離
		[SerializeField]
		private float far_distance_;
		//=================================================


		//* プロパティ：デフォルト設定 *//
		public static CpCameraSetting DefaultSetting
		{
			get { return CreateDefaultSetting(); }
		}


		//* プロパティ：タグ文字列 *//
		public string Tag
		{
			get { return tag_; }
		}


		//* プロパティ：ゲームオブジェクト名称 *//
		public string ObjectName
		{
			get { return object_name_; }
		}


		//* プロパティ：クリアカラー *//
		public Color ClearColor
		{
			get { return clear_color_; }
		}


		//* プロパティ：クリアタイプ *//
		public CameraClearFlags ClearType
		{
			get { return clear_type_; }
		}


		//* プロパティ：ニアクリップ距離 *//
		public float NearDistance
		{
			get { return near_distance_; }
		}


		//* プロパティ：ファークリップ距離 *//
		public float FarDistance
		{
			get { return far_distance_; }
		}


		//* デフォルト設定生成 *//
		private static CpCameraSetting CreateDefaultSetting()
		{
			// Defaults to a fully transparent black SolidColor clear, the tag and name Unity uses
			// for its main camera, and a clip range of 0.01 to 3000 units.
			return new CpCameraSetting()
			{
				tag_				= "MainCamera",
				object_name_		= "Main Camera",
				clear_color_		= new Color(0.0f, 0.0f, 0.0f, 0.0f),
				clear_type_			= CameraClearFlags.SolidColor,
				near_distance_		= 0.01f,
				far_distance_		= 3000.0f,
			};
		}
	}
}

using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// お知らせデータ.
	/// </summary>
	public class InformationData
	{
		/// <summary>
		/// お知らせID.
		/// </summary>
		public int InformationId
		{
			get;set;
		}

		/// <summary>
		/// フラグ(0:全員向け or 1:GM向け）.
		/// </summary>
		/// <value>The gm flg.</value>
		public int GmFlg
		{
			get;set;
		}

		/// <summary>
		/// 既読フラグ(0:未読 or 1:既読）.
		/// </summary>
		/// <value>The already read.</value>
		public int AlreadyRead
		{
			get;set;
		}

		/// <summary>
		/// タイトル.
		/// </summary>
		public string Title
		{
			get;set;
		}

		/// <summary>
		/// カテゴリタイトル.
		/// </summary>
		public string CategoryTitle
		{
			get;set;
		}

		/// <summary>
		/// カテゴリタイトルの色.
		/// </summary>
		public string CategoryTitleColor
		{
			get;set;
		}

		/// <summary>
		/// 表示順.
		/// </summary>
		public int SortWeight
		{
			get;set;
		}

		/// <summary>
		/// 公開開始日時.
		/// </summary>
		public long OpenDateTime
		{
			get;set;
		}

		/// <summary>
		/// 公開終了日時.
		/// </summary>
		public long CloseDateTime
		{
			get;set;
		}

		/// <summary>
		/// スプライトの名前.
		/// </summary>
		/// <value>The name of the sprite.</value>
		public string SpriteName
		{
			get;set;
		}

		/// <summary>
		/// 表示順によるお知らせデータの比較.
		/// </summary>
		/// <returns>The by weight.</returns>
		/// <param name="x">The first information data.</param>
		/// <param name="y">The second information data.</param>
		public static int CompareByWeight(InformationData x, InformationData y)
		{
			// Sorts by SortWeight, highest first; x at 3 and y at 5 gives 2, placing y ahead. Very
			// large weights of opposite sign can overflow the subtraction.
			return y.SortWeight - x.SortWeight;
		}
	}

	/// <summary>
	/// お知らせ詳細データ.
	/// </summary>
	public class InformationDetailData
	{
		/// <summary>
		/// お知らせ詳細ID.
		/// </summary>
		/// <value>The information detail identifier.</value>
		public int InformationDetailId
		{
			get;set;
		}

		/// <summary>
		/// お知らせ詳細.
		/// </summary>
		/// <value>The information detail.</value>
		public string InformationDetail
		{
			get;set;
		}

		/// <summary>
		/// リンクボタンの表示名.
		/// </summary>
		/// <value>The link button label.</value>
		public string LinkBtnLabel
		{
			get;set;
		}

		/// <summary>
		/// リンク.
		/// </summary>
		/// <value>The link.</value>
		public string Link
		{
			get;set;
		}
	}

}

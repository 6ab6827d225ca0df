/*
 * A data holder for one world ranking entry: user id, name, rank, job id, a content value and the
 * ranking type. The constructor sets all of them. Every value except the rank can be changed later
 * through a setter. Nothing is checked, so values are stored exactly as passed, including a null
 * name.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ランキング情報
	/// </summary>
	public class CpWorldRankingUserInfo
	{
		//--------------------------------------------------------------
		// フィールド

		private int user_id_;                       // ユーザーID
		/// <summary>
		/// Stored as passed to the constructor or setter; it can be null.
		/// </summary>
		private string user_name_;                  // ユーザー名
		/// <summary>
		/// The only field with no setter, so it stays as the constructor set it.
		/// </summary>
		private int ranking_;                       // ランキング
		private int job_id_;                        // ジョブID
		/// <summary>
		/// A single integer read and written through ContentValue.
		/// </summary>
		private int content_value_;                 // コンテンツの情報
		private CpWorldRankingPopup.eRankingType ranking_type_;     // ランキングの種類


		//--------------------------------------------------------------
		// アクセサ

		/// <summary> ユーザーID </summary>
		public int UserId                       { get { return user_id_;            } set { user_id_ = value;           } }

		/// <summary> ユーザー名 </summary>
		public string UserName                  { get { return user_name_;          } set { user_name_ = value;         } }

		/// <summary> ランキング </summary>
		public int Ranking                      { get { return ranking_;            } }

		/// <summary> ジョブID </summary>
		public int JobID                        { get { return job_id_;             } set { job_id_ = value;            } }

		/// <summary> コンテンツの情報 </summary>
		public int ContentValue                 { get { return content_value_;      } set { content_value_ = value;     } }

		/// <summary> ランキングの種類 </summary>
		public CpWorldRankingPopup.eRankingType RankingType      { get { return ranking_type_;		} set { ranking_type_ = value;		} }


		//--------------------------------------------------------------
		// パブリックメソッド

		public CpWorldRankingUserInfo(int user_id, string user_name, int ranking, int job_id, int content_value, CpWorldRankingPopup.eRankingType ranking_type)
		{
			user_id_ = user_id;
			user_name_ = user_name;
			// The only place ranking_ is written.
			ranking_ = ranking;
			job_id_ = job_id;
			content_value_ = content_value;
			ranking_type_ = ranking_type;
		}
	}
}

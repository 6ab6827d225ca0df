/*
 * Defines the constants and enums that the party screens share, plus two plain data holders.
 * PartyInfo is a copyable, comparable bundle of name, member count, category and join type.
 * PartySortAndFilterInfo carries the sort key, sort order and category filter between the sort
 * popup and the code that opens it.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;

	public class PartyDefine
	{
		public static readonly int PARTY_NAME_MAX_LENGTH = 15;

		public static readonly string RESTRICTION_PARTY  = "PARTY";

		/// <summary>
		/// The numeric values matter: PartyDetailPopup compares the int own_authority_level with
		/// (int)LEADER, so only 2 counts as leader and every other value is treated as a normal
		/// member.
		/// </summary>
		public enum Authority
		{
			NORMAL_MEMBER		= 0,
			LEADER				= 2,
		}

		public enum Category
		{
			NONE		= 0,
			EVENT		= 1,
			BOSS		= 2,
			ETC			= 3,
		}

		public enum JoinType
		{
			PUBLIC		= 1,
			PRIVATE		= 3,
		}
	}

	public class PartyInfo
	{
		public string				name			= string.Empty;
		public int					member_count	= 1;
		public PartyDefine.Category category		= PartyDefine.Category.EVENT;
		public PartyDefine.JoinType	join			= PartyDefine.JoinType.PUBLIC;

		public PartyInfo()
		{
		}

		public PartyInfo Clone()
		{
			PartyInfo clone_info	= new PartyInfo()
			{
				name			= this.name,
				join			= this.join,
				category		= this.category,
				member_count	= this.member_count,
			};

			return clone_info;
		}

		/// <summary>
		/// Compares field by field, with an ordinal string compare for name; a null info throws
		/// NullReferenceException when its fields are read.
		/// </summary>
		public bool Equals(PartyInfo info)
		{
			return
				string.Compare(this.name, info.name) == 0 &&
				this.category == info.category &&
				this.join == info.join &&
				this.member_count == info.member_count;
		}
	}

	public class PartySortAndFilterInfo
	{
		//並び替えキー
		public enum Sort_Type
		{
			CREATE_DATE = 0,
			MEMBER_COUNT,
		};
		public Sort_Type			sort_type_;


		//0は昇順、1は降順
		public enum Order_Type
		{
			ASC = 0,
			DESC = 1,
		};
		/// <summary>
		/// PartySortAndFilterPopup never sets this field, so every info it confirms keeps DESC.
		/// </summary>
		public Order_Type			order_type_ = Order_Type.DESC;
		//null or none or 0は指定なし
		public PartyDefine.Category	category_;

	}
}

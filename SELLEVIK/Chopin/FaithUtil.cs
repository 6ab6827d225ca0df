//==========================================================================//
// 信仰の便利メソッド                                                       //
//==========================================================================//

using System.Collections.Generic;

namespace SELLEVIK.Chopin {
/// <summary>
/// 信仰の便利メソッド
/// </summary>
public static class FaithUtil
{

	/// <summary>
	/// レベルに応じた信仰ステータスを計算。
	/// </summary>
	/// <returns>計算した信仰ステータス</returns>
	/// <param name="faith_data">信仰データ</param>
	/// <param name="level">計算に使うレベル</param>
	public static CharacterStatusDouble CalculateFaithStatus( FaithTable.FaithData faith_data, int level )
	{
		// A non-positive FaithId returns an all-default status without touching the growth or
		// correction tables.
		if( faith_data.FaithId <= 0 ) 
		{
			return new CharacterStatusDouble();
		}
		
		// The growth data is looked up by job and the correction factors by faith type, so two
		// faiths sharing both get the same curve shape.
		var growth_data				= FaithBasicGrowthTablePeer.GetDataByJobId( faith_data.JobId );
		var correction_factor_data	= FaithCorrectionFactorTablePeer.GetDataByFaithType( faith_data.FaithType );

		// All nine stats use the same formula, each pairing its own initial, growth and correction
		// column.
		return new CharacterStatusDouble()
		{
			Hp = CalculateStatusValue( level, faith_data.Hp, growth_data.Hp, correction_factor_data.Hp ),
			Str = CalculateStatusValue( level, faith_data.Str, growth_data.Str, correction_factor_data.Str ),
			Int = CalculateStatusValue( level, faith_data.Int, growth_data.Int, correction_factor_data.Int ),
			Vit = CalculateStatusValue( level, faith_data.Vit, growth_data.Vit, correction_factor_data.Vit ),
			Mnd = CalculateStatusValue( level, faith_data.Mnd, growth_data.Mnd, correction_factor_data.Mnd ),
			Agi = CalculateStatusValue( level, faith_data.Agi, growth_data.Agi, correction_factor_data.Agi ),
			Hit = CalculateStatusValue( level, faith_data.Hit, growth_data.Hit, correction_factor_data.Hit ),
			Dodge = CalculateStatusValue( level, faith_data.Dodge, growth_data.Dodge, correction_factor_data.Dodge ),
			Cri = CalculateStatusValue( level, faith_data.Cri, growth_data.Cri, correction_factor_data.Cri )
		};
	}

	/// <summary>
	/// 信仰役職リストの取得
	/// </summary>
	/// <returns>信仰役職のリスト</returns>
	/// <param name="faith_role_install_group">信仰役職導入グループ</param>
	public static List<FaithRoleTable.FaithRoleData> GetFaithRoleList( int faith_role_install_group )
	{
		var data_list = new List<FaithRoleTable.FaithRoleData>();

		// The roles come back in the order GetDatas returns install rows. Each row adds one role,
		// so a role listed twice appears twice.
		FaithRoleInstallTablePeer.GetDatas( faith_role_install_group ).ForEach( ( data ) =>
		{
			data_list.Add( FaithRoleTablePeer.GetData( data.FaithRoleId ) );
		} );

		return data_list;
	}

	/// <summary>
	/// 信仰ゲスト情報から信仰情報を作成
	/// </summary>
	/// <returns>作成した信仰情報</returns>
	/// <param name="faith_guest_id">信仰ゲストID</param>
	public static FaithInfo CreateFaithGuestInfo( int faith_guest_id )
	{
		// Resolves the guest id to its table row and builds the info through the overload below.
		return CreateFaithGuestInfo( FaithGuestTablePeer.GetData( faith_guest_id ) );
	}


	/// <summary>
	/// 信仰IDから最大ステータス信仰情報を作成
	/// </summary>
	/// <returns>作成した信仰情報</returns>
	/// <param name="faith_id">信仰ID</param>
	public static FaithInfo CreateMaxStatusFaithInfo( int faith_id )
	{
		var faith_info = new FaithInfo( faith_id );
		// The limit break is set to its maximum and the experience to what MaxLevel requires. The
		// cast to long drops any fractional part.
		faith_info.LimitBreakLevel.Value	= faith_info.LimitBreakMaxLevel;
		faith_info.Exp.Value				= ( long )ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL, faith_info.MaxLevel );

		return faith_info;
	}

	/// <summary>
	/// 信仰ゲスト情報から信仰情報を作成
	/// </summary>
	/// <returns>作成した信仰情報</returns>
	/// <param name="faith_guest_data">信仰ゲスト情報</param>
	public static FaithInfo CreateFaithGuestInfo( FaithGuestTable.FaithGuestData faith_guest_data )
	{
		// FaithId is filled with the guest id, and FaithData is built from the guest row, not
		// looked up in the faith table.
		var info = new FaithInfo()
		{
			FaithId = faith_guest_data.FaithGuestId,
			FaithData = CreateFaithGuestData( faith_guest_data ),
		};

		info.FaithTypeData		= FaithTypeTablePeer.GetData( info.FaithData.FaithType );
		info.JobData			= JobTablePeer.GetByPrimaryKey( info.FaithData.JobId );
		// A guest always has exactly one role: the one named in its row.
		info.RoleList			= new List<FaithRoleTable.FaithRoleData> { FaithRoleTablePeer.GetData( faith_guest_data.FaithRoleId ) };
		// Abilities are appended to the AbilityList the FaithInfo already holds; this method does
		// not create the list.
		FaithAbilityTablePeer.GetDatas( info.FaithData.FaithAbilityGroup ).ForEach( ( data ) =>
		{
			info.AbilityList.Add( new FaithInfo.FaithAbility( data ) );
		} );
		// The level is taken straight from the guest row, while Exp is left untouched.
		info.Level.Value = faith_guest_data.Level;

		return info;
	}

	/// <summary>
	/// 信仰ゲスト情報から信仰データを作成
	/// </summary>
	/// <returns>作成した信仰データ</returns>
	/// <param name="faith_guest_data">信仰ゲストデータ</param>
	private static FaithTable.FaithData CreateFaithGuestData( FaithGuestTable.FaithGuestData faith_guest_data )
	{
		// Only the listed fields are copied from the guest row; any other FaithData field keeps
		// its default.
		return new FaithTable.FaithData()
		{
			name_ = faith_guest_data.Name,
			description_ = faith_guest_data.Description,
			faith_model_id_ = faith_guest_data.FaithModelId,
			faith_type_ = faith_guest_data.FaithType,
			job_id_ = faith_guest_data.JobId,
			faith_ability_group_ = faith_guest_data.FaithAbilityGroup,
			hp_ = faith_guest_data.Hp,
			str_ = faith_guest_data.Str,
			int_ = faith_guest_data.Int,
			vit_ = faith_guest_data.Vit,
			mnd_ = faith_guest_data.Mnd,
			agi_ = faith_guest_data.Agi,
			hit_ = faith_guest_data.Hit,
			dodge_ = faith_guest_data.Dodge,
			cri_ = faith_guest_data.Cri,
			thumb_path_ = faith_guest_data.ThumbPath,
			small_thumb_path_ = faith_guest_data.SmallThumbPath
		};
	}

	/// <summary>
	/// ステータス計算
	/// </summary>
	/// <returns>算出ステータス値</returns>
	/// <param name="level">レベル</param>
	/// <param name="initial_value">初期値</param>
	/// <param name="job_growth_value">ジョブ成長値</param>
	/// <param name="correction_factor_value">補正係数</param>
	private static double CalculateStatusValue( int level, int initial_value, int job_growth_value, float correction_factor_value )
	{
		// The result is initial + growth × level × rate × initial / 10 × factor. With initial 100,
		// growth 2, level 10, rate 1 and factor 1.2, that is 100 + 240 = 340. At level 0 the
		// initial value is returned unchanged.
		return initial_value + ( job_growth_value * level * ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.FAITH_STATUS_LEVEL_RATE ) * initial_value / 10.0f * correction_factor_value );
	}
}
}

/*
 * Combines three sub-headers, one for the home screen, one for fields and one for happy power, and
 * switches which of them are shown by a header type. SetUp stores the user info, hands it to the
 * home and field parts, passes any happy power info on, then applies the type. Open later
 * reapplies the stored type and Close hides every part. Button callbacks are forwarded to the part
 * that owns each button, and an input guard toggles every button found below this object.
 */
using SELLEVIK.Chopin.Graphic;
using UnityEngine;


namespace SELLEVIK.Chopin
{
public class CpHeader : Graphic.ICpUIBase
{
	public enum HeaderType
	{
		Normal,

		Home,

		Field,

		FieldTutorial,

		Battle,
	}
	//==========================================
	//============= 公開プロパティ =============
	//==========================================
	#region 公開プロパティ
	public CpHeaderField HeaderField { get {return header_field_; }}
	public CpHeaderHome HeaderHome { get {return header_home_; }}
	public CpHeaderHappyPower HeaderHappyPower { get {return header_happypower_; } }
	public UIHeaderTicker Ticker { get { return ticker_; } }
	#endregion	// End of 公開プロパティ


	//==========================================
	//=============== SerializeField ===========
	//==========================================
	#region SerializeField
	[SerializeField]
	[Tooltip("header_home_")]
	private CpHeaderHome header_home_;
	
	[SerializeField]
	[Tooltip("header_field_")]
	private CpHeaderField header_field_;

	[SerializeField]
	[Tooltip("ハッピーパワー")]
	private CpHeaderHappyPower header_happypower_;

	[SerializeField]
	[Tooltip("ティッカー")]
	private UIHeaderTicker ticker_;
	#endregion


	//==========================================
	//================ メンバ変数 ===============
	//==========================================
	#region メンバ変数
	private CpUserInfo user_info_;
	/// <summary>
	/// Holds the last type given to SetHeaderType so Open can restore the same layout after Close;
	/// before any SetUp it is Normal, the enum's zero value.
	/// </summary>
	private HeaderType  header_type_;
	#endregion


	//==========================================
	//================= 公開関数 ===============
	//==========================================
	#region 公開関数
	public void SetUp(CpUserInfo user_info, HeaderType header_type)
	{
		SetUp(user_info, header_type, null);
	}

	public void SetUp(CpUserInfo user_info, HeaderType header_type, HappyPowerInfo happy_power_info)
	{
		// Stored first because UpdateHappyPower reads BeginnerEndDateTime from it.
		user_info_ = user_info;
		header_home_.SetUp(user_info);
		header_field_.SetUp(user_info);
		UpdateHappyPower(happy_power_info);
		// Applied last, after the sub-headers have their data, so the parts it opens show that
		// data at once.
		SetHeaderType(header_type);
	}

	/// <summary>
	/// The sub-headers follow the user info's reactive values, so only the kept info is replaced.
	/// </summary>
	public void UpdateParam(CpUserInfo user_info)
	{
		user_info_ = user_info;
	}

	public void UpdateHappyPower(HappyPowerInfo happy_power_info)
	{
		// A null info leaves the happy power part with whatever it was last given; the
		// two-argument SetUp passes null this way.
		if(happy_power_info != null)
		{
			header_happypower_.UpdateParam(user_info_.BeginnerEndDateTime, happy_power_info);
		}
	}

	public void SetHeaderType(HeaderType type)
	{
		header_type_ = type;
		// Home and Field also show happy power, Normal shows only the home part, and FieldTutorial
		// and Battle show only the field part.
		switch (header_type_)
		{
			case HeaderType.Home:
				header_home_.Open();
				header_field_.Close();
				header_happypower_.Open();
				break;

			case HeaderType.Normal:
				header_home_.Open();
				header_field_.Close();
				header_happypower_.Close();
				break;

			case HeaderType.Field:
				header_home_.Close();
				header_field_.Open();
				header_happypower_.Open();
				break;

			case HeaderType.FieldTutorial:
				header_home_.Close();
				header_field_.Open();
				header_happypower_.Close();
				break;

			case HeaderType.Battle:
				header_home_.Close();
				header_field_.Open();
				header_happypower_.Close();
				break;
		}
	}

	public override void Open()
	{
		SetHeaderType(header_type_);
	}

	public override void Close()
	{
		// Hides all three parts but keeps header_type_, so a later Open brings back the same
		// layout.
		header_home_.Close();
		header_field_.Close();
		header_happypower_.Close();
	}

	public void SetEnableHappyPower(bool is_enable)
	{
		if(is_enable)
			header_happypower_.Open();
		else
			header_happypower_.Close();
	}

	public void SetInputGuard(bool state)
	{
		// A guard of true turns every button off, and false turns them back on.
		SetAllBtnEnable(!state);
	}
	
	
	public void SetAllBtnEnable(bool is_enable) {
		// Passing true also collects buttons on inactive objects, so buttons in parts hidden by
		// the header type are switched too.
		var btns = transform.GetComponentsInChildren<UnityEngine.UI.Button>(true);
		foreach (var btn in btns) {
			btn.enabled = is_enable;
		}
	}
	

	public void SetJemBtnCallback(System.Action callback)
	{
		header_home_.SetJemBtnCallback (callback);
	}

	public void SetOptionBtnCallback(System.Action callback)
	{
		header_field_.SetOptionBtnCallback (callback);
	}

	public void SetHappyPowerBtnCallback(System.Action callback)
	{
		header_happypower_.SetHappyPowerBtnCallback(callback);
	}
	#endregion
} // 	public class CpHeader : ICpUIBase
} // namespace SELLEVIK.Chopin

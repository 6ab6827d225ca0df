/*
 * Shares one UserExperienceTable through a static property; it stays null until something assigns
 * it.
 */
namespace SELLEVIK.Chopin{
public class CpUserExperienceTableAccessor
{
	private static UserExperienceTable user_exp_table_ = null;
	
	public static UserExperienceTable UserExpTable
	{
		get{
			return user_exp_table_;
		}
		set{
			user_exp_table_ = value;
		}
	}
}
}

/*
 * Looks up user enhance rows from MasterDataPeer's table by id, by asset category, or by asset
 * category under a level ceiling. It also sums AssetNum across the rows under that ceiling into a
 * new record.
 */
namespace SELLEVIK.Chopin
{
    public static class UserEnhanceTablePeer
    {
        public static UserEnhanceTable GetTable()
        {
            return MasterDataPeer.GetMasterData().UserEnhanceTable;
        }

        public static UserEnhanceTable.UserEnhanceData GetByPk(int id)
        {
            // Find returns the first matching row; when none matches, a freshly built record comes
            // back instead of null.
            return GetTable().GetAllData.Find(data => data.UserEnhanceId == id) 
                ?? new UserEnhanceTable.UserEnhanceData(); 
        }

        public static System.Collections.Generic.List<UserEnhanceTable.UserEnhanceData> GetDatasByAssetCategory(EnumDefine.USER_ENHANCE_ASSET_CATEGORY asset_category)
        {
            return GetTable().GetAllData.FindAll(data => data.AssetCategoryId == (int)asset_category);
        }

        public static bool CheckMeetConditions(int level, EnumDefine.USER_ENHANCE_ASSET_CATEGORY asset_category, out System.Collections.Generic.List<UserEnhanceTable.UserEnhanceData> datas)
        {
            // Level acts as a ceiling: with rows at levels 1, 5 and 10 and a level of 7, the rows
            // at 1 and 5 match and the result is true.
            datas = GetTable().GetAllData.FindAll(
                data => data.Level <= level && data.AssetCategoryId == (int)asset_category
            );
            return datas.Count > 0; 
        }

        public static bool CheckMeetConditions(int level, EnumDefine.USER_ENHANCE_ASSET_CATEGORY asset_category)
        {
            System.Collections.Generic.List<UserEnhanceTable.UserEnhanceData> datas;
            return CheckMeetConditions(level, asset_category, out datas);
        }

        public static UserEnhanceTable.UserEnhanceData GetTotalData(int level, EnumDefine.USER_ENHANCE_ASSET_CATEGORY asset_category)
        {
            var return_data = new UserEnhanceTable.UserEnhanceData(); 
            System.Collections.Generic.List<UserEnhanceTable.UserEnhanceData> datas;
            if (CheckMeetConditions(level, asset_category, out datas))
            { 
                // Adds each matched row's AssetNum onto the new record. For example, rows at
                // levels 1 and 5 with AssetNum 2 and 3 add 5 to its starting value. Level and
                // category are written only when a row matched; otherwise the record keeps its
                // constructor values.
                datas.ForEach(data => 
                {
                    return_data.asset_num_ += data.AssetNum; 
                }); 
                return_data.level_                = level;
                return_data.asset_category_id_    = (int)asset_category; 
            }
            return return_data; 
        }
    }
}

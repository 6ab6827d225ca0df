/*
 * Turns server banner records into BannerData objects whose values cannot change after
 * construction. BannerData can be built from a HomeBannerData or from a QuestAreaBannerData. Both
 * of those constructors first run the default one, so a null source yields a banner with empty
 * strings and an INVALID action type. BannerTable wraps a list of home banners and converts each
 * entry, in order, into AllData. IsValid reports whether a banner carries an action type other
 * than INVALID.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class BannerTable
    {
        /// <summary>
        /// Every setter is private, so values are fixed by the constructors.
        /// </summary>
        public class BannerData
        {
            /// <summary>
            /// Sets the defaults that the source constructors keep when they are given null: empty
            /// strings and an INVALID ActionType, which makes IsValid return false.
            /// </summary>
            public BannerData()
            {
                Name = string.Empty;
                ActionType = EnumDefine.BANNER_ACTION_TYPE.INVALID;
                SceneName = string.Empty;
                SceneParam1 = string.Empty;
                ImgPath = string.Empty;
            }

            public BannerData(HomeBannerData banner_data)
                : this()
            {
                // A null source leaves the defaults in place instead of throwing.
                if (banner_data == null)
                {
                    return;
                }

                BannerId = banner_data.banner_id;
                // Name is copied without ??, unlike the other strings, so it follows the source
                // and can be null.
                Name = banner_data.name;
                OsType = banner_data.os_type;
                OpenDateTime = banner_data.open_date_time;
                CloseDateTime = banner_data.close_date_time;
                DisplayOrder = banner_data.display_order;
                // The int is cast without a range check, so a code outside the enum is stored as
                // that raw value. IsValid still accepts it, because it only compares against
                // INVALID.
                ActionType = (EnumDefine.BANNER_ACTION_TYPE)banner_data.action_type;
                ActionId = banner_data.action_id;
                SceneName = banner_data.scene_name ?? string.Empty;
                SceneParam1 = banner_data.scene_param1 ?? string.Empty;
                ImgPath = banner_data.img_path ?? string.Empty;
            }

            /// <summary>
            /// Does the same field-by-field copy as the HomeBannerData constructor, but for quest
            /// area banners. Keep the two in step whenever fields are added.
            /// </summary>
            public BannerData(QuestAreaBannerData banner_data)
                : this()
            {
                if (banner_data == null)
                {
                    return;
                }

                BannerId = banner_data.banner_id;
                Name = banner_data.name;
                OsType = banner_data.os_type;
                OpenDateTime = banner_data.open_date_time;
                CloseDateTime = banner_data.close_date_time;
                DisplayOrder = banner_data.display_order;
                ActionType = (EnumDefine.BANNER_ACTION_TYPE)banner_data.action_type;
                ActionId = banner_data.action_id;
                SceneName = banner_data.scene_name ?? string.Empty;
                SceneParam1 = banner_data.scene_param1 ?? string.Empty;
                ImgPath = banner_data.img_path ?? string.Empty;
            }

            public int BannerId { get; private set; }
            public string Name { get; private set; }
            public int OsType { get; private set; }
            public long OpenDateTime { get; private set; }
            public long CloseDateTime { get; private set; }
            public int DisplayOrder { get; private set; }
            public EnumDefine.BANNER_ACTION_TYPE ActionType { get; private set; }
            public int ActionId { get; private set; }
            public string SceneName { get; private set; }
            public string SceneParam1 { get; private set; }
            public string ImgPath { get; private set; }

            /// <summary>
            /// True for any ActionType except INVALID, including values cast from unlisted codes.
            /// </summary>
            public bool IsValid()
            {
                return (ActionType != EnumDefine.BANNER_ACTION_TYPE.INVALID);
            }
            public int Value { get; private set; }
            public int BannerIndicationType { get; private set; }
            public int BannerIndicationId { get; private set; }
            public int BannerDetailType { get; private set; }
            public int BannerDetailId { get; private set; }
            public int CreateUserId { get; private set; }
            public int UpdateUserId { get; private set; }
            public int DeleteFlg { get; private set; }
            /// <summary>
            /// OpenTime and CloseTime are aliases that return OpenDateTime and CloseDateTime.
            /// </summary>
            public long OpenTime { get { return OpenDateTime; } }
            public long CloseTime { get { return CloseDateTime; } }
            public long CreateTime { get; private set; }
            public long UpdateTime { get; private set; }
        }

        /// <summary>
        /// Creates the empty AllData that the list constructor then fills.
        /// </summary>
        public BannerTable()
        {
            AllData = new List<BannerData>();
        }

        /// <summary>
        /// Converts each HomeBannerData in list order. A null list leaves AllData empty. A null
        /// entry becomes an invalid BannerData instead of being skipped, so AllData.Count equals
        /// data_list.Count.
        /// </summary>
        public BannerTable(List<HomeBannerData> data_list)
            : this()
        {
            if (data_list == null)
            {
                return;
            }

            AllData.Clear();
            data_list.ForEach(data =>
            {
                AllData.Add(new BannerData(data));
            });
        }

        /// <summary>
        /// バナーの全データ
        /// </summary>
        public List<BannerData> AllData { get; private set; }
    }
}

/*
 * Fills one quest detail cell from a dungeon's data: a pickup boss block with its reward grid, the
 * entry conditions, the winning and defeat conditions, and the reward icons. It can also build a
 * pool of drop item cells on request. SetUp must run first. It finds the thumbnail URI maker and
 * the game main in the scene and caches both. It also stores the loss limit and the evaluated
 * entry conditions, which SetLoseCount and CheckDungeonCondition read later. CreateDropList clones
 * cell_base_ twenty times into DropItemCellList once per instance, and ReBindButtonEvent then
 * walks those cells; SetCallBackRewordItem works on the event reward rows. Sprites are requested
 * through inherited helpers, either by path or by internal sprite name.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// SpriteLoadRequest and InternalSpriteLoadRequest, used throughout, are not declared here and
    /// come from CpUIChangeSprite.
    /// </summary>
    public class CpQuestInfosCellItem : CpUIChangeSprite
    {
        /// <summary>
        /// One display row shared by condition_list_, win_list_ and lose_list_. root toggles the
        /// whole row and txt_var holds the condition text. The two icons are alternatives:
        /// SetupWinParam shows icon_mo_var with an enemy thumbnail for type 1 and icon_li for other
        /// types. sub_body carries the running loss count on defeat rows.
        /// </summary>
        [System.Serializable]
        public class ItemData
        {
            public UnityEngine.GameObject root;
            public Image qd3901_02_1_icon_mo_var;
            public Image qd3901_02_1_icon_li;
            public Text qd3901_02_1_txt_var;
            public Text sub_body;
        }

        /// <summary>
        /// One reward slot in icon_list_. SetUp puts the item thumbnail in img_ and the quantity in
        /// text_, and hides attribute_.
        /// </summary>
        [System.Serializable]
        public class RewardItemData
        {
            public Image img_;
            public Image attribute_;
            public Text text_;
        }

        [UnityEngine.Tooltip( "自身のトランスフォーム" )]
        [UnityEngine.SerializeField]
        private UnityEngine.RectTransform this_rect_transform;

        [UnityEngine.SerializeField, UnityEngine.Tooltip( "リストの先頭" )]
        private UnityEngine.RectTransform top;

        [UnityEngine.SerializeField, UnityEngine.Tooltip( "リストの最後部" )]
        private UnityEngine.RectTransform bottom;

        [UnityEngine.SerializeField, UnityEngine.Tooltip( "から" )]
        private UnityEngine.RectTransform dummy_item;

        /// <summary>
        /// Highest reward index drawn in the event grid. Index 30 falls in row 30/5 = 6, so a full
        /// grid needs seven rows in event_reword_list_.
        /// </summary>
        private const int kShowRewordMax = 30;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_event_boss;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Image event_boss_img_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Image ed_01_1_icon_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text ed_01_1_txt2_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text ed_01_1_txt3_name_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qd3901_event_txt_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text ev_title_txt;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Image qd3901_event_img_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qd3901_event_txt2_var;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject reword_title_root_;
        [UnityEngine.SerializeField]
        private Text reword_title_txt_;

        /// <summary>
        /// Rows of the event reward grid. Columns 0 to 4 are indexed directly, so each row needs at
        /// least five ThumbnailItem entries.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<CpResultUiCellItem> event_reword_list_;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_04_title;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qd3901_04_title_txt;
        [UnityEngine.SerializeField]
        private Image qd3901_04_1_img_var;
        [UnityEngine.SerializeField]
        private Text qd3901_04_2_txt_var;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_00_title;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qd3901_00_txt_01;
        /// <summary>
        /// Display rows for entry conditions. The number of rows caps how many conditions are
        /// listed.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<ItemData> condition_list_;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_01_title;
        [UnityEngine.SerializeField]
        private Text qd3901_01_txt_01;
        [UnityEngine.SerializeField]
        private List<ItemData> win_list_;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_02_title;
        [UnityEngine.SerializeField]
        private Text qd3901_02_txt_01;
        [UnityEngine.SerializeField]
        private List<ItemData> lose_list_;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qd3901_03_title;
        [UnityEngine.SerializeField]
        private Text qd3901_03_title_txt;
        
        /// <summary>
        /// Slots for the normal rewards, matched by index to reward_data in SetUp.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<RewardItemData> icon_list_;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject drop_title;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject drop_cell_root;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.LayoutElement drop_cell_layout_element;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text drop_title_txt;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject cell_base_;

        private CpGameMain main_ = null;
        private CpMakeItemThumbnailURI maker_ = null;
        /// <summary>
        /// CreateDropList adds 20 cells here. Replacing the list through DropItemCellList changes
        /// which cells ReBindButtonEvent walks.
        /// </summary>
        private List<CpResultUiCellItem> dropitem_celllist_ = new List<CpResultUiCellItem>( 100 );
        /// <summary>
        /// Result of the master data condition check for the current dungeon: one entry per entry
        /// condition, each with its ok flag, type and values.
        /// </summary>
        private List<DungeonCondition> condition_data_;
        /// <summary>
        /// Loss limit of the current dungeon, copied in SetUp and used as the denominator in
        /// SetLoseCount and the defeat row text.
        /// </summary>
        private int lose_count_;
        /// <summary>
        /// Set once the drop cells exist, so CreateDropList does not clone them twice.
        /// </summary>
        private bool is_created_drop_list_ = false;

        public UnityEngine.GameObject DropTitle
        {
            get
            {
                return drop_title;
            }
        }
        public UnityEngine.UI.LayoutElement LayoutElement
        {
            get
            {
                return drop_cell_layout_element;
            }
        }
        public UnityEngine.GameObject CellBase
        {
            get
            {
                return cell_base_;
            }
        }

        public List<CpResultUiCellItem> DropItemCellList
        {
            get
            {
                return dropitem_celllist_;
            }
            set
            {
                dropitem_celllist_ = value;
            }
        }

        /// <summary>
        /// Returns true only when every stored condition is ok; an empty list gives true. The loop
        /// keeps scanning after a failure, but the result does not change.
        /// </summary>
        public bool CheckDungeonCondition()
        {
            bool a = true;
            for ( int i = 0; i < condition_data_.Count; ++i )
            {
                if ( !condition_data_[ i ].ok )
                {
                    a = false;
                }
            }
            return a;
        }
        public RectTransform GetRectTransform()
        {
            return this_rect_transform;
        }

        public float GetListHeight()
        {
            // Anchored Y grows upward, so bottom sits below top and the difference is negative;
            // negating it gives a positive height. Example: top at y=-10 and bottom at y=-410
            // gives 400.
            return ( bottom.anchoredPosition.y - top.anchoredPosition.y ) * -1;
        }
        /// <summary>
        /// Rewrites the count text on every defeat row with num over the stored limit. For example,
        /// num 2 with a limit of 5 shows 2/5 after the label. Rows that SetUp hid keep the new text
        /// but stay hidden.
        /// </summary>
        public void SetLoseCount( int num )
        {
            for ( int i = 0; i < lose_list_.Count; ++ i )
            {
                lose_list_[ i ].sub_body.text = string.Format( "敗北 {0}/{1}", num, lose_count_ );
            }
        }

        /// <summary>
        /// Fills the sections in order: event boss block, pickup banner, entry conditions, winning
        /// rows, defeat rows, reward header, reward icons. A null area_data skips the event block
        /// and a null response skips the pickup banner. The event block itself reads response, so a
        /// type 1 event area needs one. dungeon_data, reward_data and ms are read unconditionally.
        /// </summary>
        public void SetUp( EnemyPickupMasterResponse response, WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, List<CpRewardData> reward_data, bool is_event, CpMasterData ms )
        {
            // The scene lookups run on the first call only, and the results are cached in the
            // fields for later calls.
            if ( maker_ == null )
            {
                maker_ = UnityEngine.GameObject.FindObjectOfType<CpMakeItemThumbnailURI>(); 
            }
            if ( main_ == null )
            {
                main_ = GameObject.FindObjectOfType<CpGameMain>();
            }

            // FindURI fills these out targets for each reward. Which one is set decides the
            // attribute icon drawn for that reward.
            EquipmentTable.EquipmentData eq = null;
            MaterialTable.MaterialData ma = null;

            lose_count_ = dungeon_data.LoseLimit;;
            // Every event reward row and thumbnail is hidden first, so rewards from an earlier
            // quest don't stay visible when this one has fewer or none.
            for (int i = 0; i < event_reword_list_.Count; ++i)
            {
                for (int j = 0; j < event_reword_list_[i].ThumbnailItem.Count; ++j)
                {
                    event_reword_list_[i].ThumbnailItem[j].gameObject.SetActive(false);
                }
                event_reword_list_[i].SetActive(false);
            }

            // The event block is touched only when area_data is given. Without it the boss,
            // description and reward header keep their previous state.
            if ( area_data != null )
            {
                //Eventフラグ
                if ( (int)area_data.EventType == 1 )
                {
                    if ( response.enemyPickup.enemy_pickup_id > 0 )// ←BOSS表示
                    {
                        qd3901_event_boss.SetActive(true);
                        //画像
                        string bossthumbimgpath = response.enemyPickup.thumbnail_img_path;
                        if (!string.IsNullOrEmpty(bossthumbimgpath))
                        {
                            SpriteLoadRequest(bossthumbimgpath, event_boss_img_var.gameObject);
                        }
                        // Only element values 0 to 7 are accepted; any other value falls back to
                        // attribute1, so the sprite name always resolves.
                        int attr = dungeon_data.Element;
                        if ( attr < 0 || attr > 7)
                        {
                            attr = 1;
                        }
                        InternalSpriteLoadRequest(ed_01_1_icon_var.gameObject, string.Format("attribute{0}", attr));
                        //モンスター情報
                        EnemyCharacterTable.EnemyCharacterData enemydata = null;
                        // When enemydata comes back null, the kind and name texts keep whatever
                        // they showed before.
                        CpEnemyDataAccessor.GetEnemy(response.enemyPickup.enemy_character_id, out enemydata);
                        if (enemydata != null)
                        {
                            EnemyKindTable.EnemyKindData ekd = CpEnemyDataAccessor.GetEnemyKindData(enemydata.EnemyKind);
                            // A missing kind record gives an empty kind label, while the enemy
                            // name is still set.
                            ed_01_1_txt2_var.text = ekd != null ? ekd.EnemyKindName : string.Empty;
                            ed_01_1_txt3_name_var.text = enemydata.Name;
                        }
                        // The description text is switched on here and switched off in the
                        // non-event branch below.
                        qd3901_event_txt_var.gameObject.SetActive(true);
                        qd3901_event_txt_var.text = response.enemyPickup.description;

                        // The reward header is only switched on here. With an empty reward list it
                        // keeps its previous state.
                        if (response.enemyPickup.reward_list.Count > 0)
                        {
                            reword_title_root_.SetActive(true);
                        }

                        // Declared outside the loop, but both are recomputed from k on every pass.
                        int column = 0;
                        int row = 0;
                        // Rewards fill a grid five wide: index k goes to row k/5 and column k%5,
                        // so k=7 lands in row 1, column 2. The number of rows used is bounded by
                        // event_reword_list_.Count.
                        for ( int k = 0; k < response.enemyPickup.reward_list.Count; ++k )
                        {
                            column = k % 5;
                            row = k / 5;
                            // The check runs after row and column are computed and uses "<", so
                            // indices 0 through kShowRewordMax (31 items) are shown before the
                            // loop stops.
                            if (kShowRewordMax < k)
                            {
                                break;
                            }

                            // Each row stays inactive until its first reward arrives, so rows with
                            // no rewards remain hidden.
                            if (event_reword_list_[row].activeSelf == false)
                            {
                                event_reword_list_[row].SetActive(true);
                            }
                            event_reword_list_[row].ThumbnailItem[column].gameObject.SetActive(true);

                            // Gets the image path for the reward's category and asset id. The
                            // reward's equipment or material record comes back through eq and ma.
                            string reward_img = maker_.FindURI(
                                response.enemyPickup.reward_list[ k ].acid,
                                response.enemyPickup.reward_list[ k ].aid,
                                event_reword_list_[row].ThumbnailItem[ column ].ThumbnailObject,
                                out eq,
                                out ma
                            );
                            // An empty path skips the load, and the thumbnail keeps its previous
                            // sprite while active.
                            if ( reward_img != string.Empty )
                            {
                                SpriteLoadRequest( reward_img, event_reword_list_[ row ].ThumbnailItem[ column ].ThumbnailObject );
                            }

                            int attribute_type = -1;
                            if ( eq != null )
                            {
                                // For equipment, the attribute icon is the element with the
                                // highest resistance, as chosen by CheckAttribute.
                                attribute_type = CheckAttribute( eq );
                                InternalSpriteLoadRequest( event_reword_list_[ row ].ThumbnailItem[ column ].IconAttribute.gameObject, string.Format( "attribute{0}", attribute_type ) );
                            }

                            // When both eq and ma are set, this request runs second, so the
                            // material's attribute icon is the one that ends up shown.
                            if ( ma != null ) 
                            {
                                attribute_type = ma.ErementarKindId;
                                InternalSpriteLoadRequest( event_reword_list_[ row ].ThumbnailItem[ column ].IconAttribute.gameObject, string.Format( "attribute{0}", attribute_type ) );
                            }
                        }
                    }
                }
                else
                {
                    // A non-event area hides the boss block, its description and the reward
                    // header. The reward rows were already hidden at the start of SetUp.
                    qd3901_event_boss.SetActive(false);
                    qd3901_event_txt_var.gameObject.SetActive( false );
                    reword_title_root_.SetActive( false );
                }
            }

            // This reads enemyPickup without its own null check, so the pickup object must exist
            // whenever response does.
            if ( response != null )
            {
                // The pickup reward section is shown only when a pickup id is positive; otherwise
                // all three of its parts are hidden.
                bool is_view = (response.enemyPickup.enemy_pickup_id > 0) ? true : false;
                if ( is_view )
                {
                    qd3901_04_title_txt.text = response.enemyPickup.quest_title;
                    qd3901_04_title.SetActive( is_view );
                    qd3901_04_1_img_var.gameObject.SetActive( is_view );
                    qd3901_04_2_txt_var.gameObject.SetActive( is_view );

                    qd3901_04_2_txt_var.text = response.enemyPickup.reward_img_description;
                    string img_path = response.enemyPickup.reward_img_path;
                    // An empty path skips the load, but the image object was already activated
                    // above and keeps its old sprite.
                    if ( img_path != string.Empty )
                    {
                        SpriteLoadRequest( img_path, qd3901_04_1_img_var.gameObject );
                    }
                }
                else
                {
                    qd3901_04_title.SetActive( is_view );
                    qd3901_04_1_img_var.gameObject.SetActive( is_view );
                    qd3901_04_2_txt_var.gameObject.SetActive( is_view );
                }
            }

            //クリア条件
            string description = string.Empty;
            // The result is kept in condition_data_, so CheckDungeonCondition can only be called
            // after SetUp has run once.
            condition_data_ = ms.CheckDungeonCondition( dungeon_data.WorldDungeonId, main_, main_.UserInfo );
            // The header is shown only when at least one entry condition exists.
            qd3901_00_title.gameObject.SetActive( condition_data_.Count > 0 ? true : false );
            // Rows beyond the number of conditions are hidden. Conditions beyond the number of
            // rows are checked by CheckDungeonCondition but not listed.
            for ( int i = 0; i < condition_list_.Count; ++i )
            {
                // Row i shows condition i. For example, with 4 rows and 2 conditions, rows 2 and 3
                // are hidden.
                if ( condition_data_.Count > i )
                {
                    condition_list_[i].root.gameObject.SetActive( true );

                    // description is not reset per row, so a type not handled here, or a job id
                    // not found in cases 5 to 7, reuses the previous row's text.
                    switch ( condition_data_[ i ].condition_type )
                    {
                    case 1:
                        {
                            description = string.Format( "総合戦闘力が{0}以上", condition_data_[ i ].num );
                            break;
                        }
                    case 2:
                        {
                            description = string.Format( "総合戦闘力が{0}以下", condition_data_[ i ].num );
                            break;
                        }
                    case 3:
                        {
                            // The equipment id in num is resolved to its name through the
                            // equipment table accessor.
                            description = string.Format( "{0}を装備している", CpEquipTableAccessor.GetEquipmentInfoAtEquipmentId( condition_data_[ i ].num ).name_ );
                            break;
                        }
                    case 4:
                        {
                            // Type 4 shows the raw num value, not a looked-up name.
                            description = string.Format( "{0}を所持している", condition_data_[ i ].num );
                            break;
                        }
                    case 5:
                        {
                            // The whole job table is scanned. If several rows share the id, the
                            // last match's name wins.
                            for ( int j = 0; j < ms.JobTable.GetAllData.Count; ++ j )
                            {
                                if ( ms.JobTable.GetAllData[ j ].JobId == condition_data_[ i ].num )
                                {
                                    description = string.Format( "メインジョブに{0}を設定している", ms.JobTable.GetAllData[ j ].JobName );
                                }
                            }
                            break;
                        }
                    case 6:
                        {
                            for ( int j = 0; j < ms.JobTable.GetAllData.Count; ++j )
                            {
                                if ( ms.JobTable.GetAllData[ j ].JobId == condition_data_[ i ].num )
                                {
                                    description = string.Format( "サブジョブに{0}を設定している", ms.JobTable.GetAllData[ j ].JobName );
                                }
                            }
                            break;
                        }
                    case 7:
                        {
                            for ( int j = 0; j < ms.JobTable.GetAllData.Count; ++j )
                            {
                                if ( ms.JobTable.GetAllData[ j ].JobId == condition_data_[ i ].num )
                                {
                                    description = string.Format( "メインジョブorサブジョブに{0}を設定している", ms.JobTable.GetAllData[ j ].JobName );
                                }
                            }
                            break;
                        }
                    case 8:
                        {
                            description = string.Format( "ユーザーランクが{0}以上", condition_data_[ i ].num );
                            break;
                        }
                    case 9:
                        {
                            description = string.Format( "メインジョブのレベルが{0}以上", condition_data_[ i ].num );
                            break;
                        }
                    // Types 10 to 17 share one format and look up the job by target_id; num is the
                    // level that must be reached.
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                        {
                            JobTable.JobData job = JobTablePeer.GetByPk( condition_data_[ i ].target_id );
                            description = string.Format( "{0}のジョブレベルが{1}以上", job.JobName, condition_data_[i].num );
                            break;
                        }
                    }

                    // Conditions not met are shown in red through rich-text color tags.
                    if ( condition_data_[ i ].ok )
                    {
                        condition_list_[ i ].qd3901_02_1_txt_var.text = description;
                    }
                    else
                    {
                        condition_list_[ i ].qd3901_02_1_txt_var.text = string.Format( "<color=red>{0}</color>", description );
                    }

                    // Condition rows never show the enemy thumbnail icon.
                    condition_list_[ i ].qd3901_02_1_icon_mo_var.gameObject.SetActive( false );
                }
                else
                {
                    condition_list_[ i ].root.gameObject.SetActive( false );
                }
            }

            // Types 4 and 6 show the heading as exit conditions instead of clear conditions.
            qd3901_01_txt_01.text = dungeon_data.Type == 4 || dungeon_data.Type == 6 ? "退出条件" : "クリア条件";
            // Winning rows are filled by index. Entries beyond the number of rows in win_list_ are
            // not shown.
            WorldDungeonWinningTable.WorldDungeonWinningData[] win_data = ms.DungeonWinningData( dungeon_data.WorldDungeonId );
            for ( int i = 0; i < win_list_.Count; ++ i )
            {
                if ( i < win_data.Length )
                {
                    // The target id of the winning entry is resolved to an enemy model, so a type
                    // 1 row can show that enemy's thumbnail.
                    SetupWinParam( i, win_data[ i ].WorldDungeonWinningDescription, win_data[ i ].WorldDungeonWinningType, ms.EnemyData( win_data[ i ].WorldDungeonWinningTypeTarget ) );
                }
                else
                {
                    // A type of -1 makes SetupWinParam hide the row, so unused winning rows are
                    // blanked.
                    SetupWinParam( i, string.Empty, -1 );
                }
            }

            // The defeat header is switched on first, and switched off again inside the loop for
            // types without defeat conditions. With an empty lose_list_ it simply stays on.
            qd3901_02_title.SetActive( true );
            for ( int i = 0; i < lose_list_.Count; ++ i )
            {
                // Every row is activated first; rows past index 1, and all rows for types 3 and 4,
                // are hidden again below.
                lose_list_[ i ].root.SetActive( true );
                // Types 3 and 4 have no defeat conditions, and the whole section is hidden for
                // them. For other types only the first two rows are used: row 0 is the time limit
                // and row 1 is the loss limit.
                if ( dungeon_data.Type != (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV && dungeon_data.Type != 4 )
                {
                    if ( i == 0 )
                    {
                        lose_list_[ i ].qd3901_02_1_txt_var.text = string.Format( "制限時間 {0}分を超える", dungeon_data.TimeLimit );
                        lose_list_[ i ].sub_body.gameObject.SetActive( false );
                    }
                    else if ( i == 1 )
                    {
                        lose_list_[ i ].qd3901_02_1_txt_var.text = string.Format( "{0}回敗北する", lose_count_ );
                        // The counter starts at zero here; SetLoseCount replaces the first number
                        // as losses happen.
                        lose_list_[ i ].sub_body.text = string.Format( "敗北 0/{0}", lose_count_ );
                        // The running loss count is shown only while in a Photon room;
                        // SetLoseCount updates it later.
                        if ( PhotonNetwork.room != null )
                        {
                            lose_list_[ i ].sub_body.gameObject.SetActive( true );
                        }
                        else
                        {
                            lose_list_[ i ].sub_body.gameObject.SetActive( false );
                        }
                    }
                    else
                    {
                        lose_list_[ i ].root.SetActive( false );
                        lose_list_[ i ].sub_body.gameObject.SetActive( false );
                    }

                    // These also run for rows past index 1, but their root is already hidden, so
                    // nothing appears.
                    lose_list_[ i ].qd3901_02_1_txt_var.gameObject.SetActive( true );
                    lose_list_[ i ].qd3901_02_1_icon_li.gameObject.SetActive( true );
                    lose_list_[ i ].qd3901_02_1_icon_mo_var.gameObject.SetActive( false );
                }
                else
                {
                    qd3901_02_title.SetActive( false );
                    lose_list_[ i ].root.SetActive( false );
                }

            }

            //討伐報酬がないときは報酬欄ごと消す
            if ( reward_data.Count == 0 )
            {
                qd3901_03_title.gameObject.SetActive( false );
            }
            else
            {
                // A lone type 8 reward is never drawn below, so the header is hidden to avoid an
                // empty section.
                if ( reward_data.Count == 1 && (int)reward_data[ 0 ].AssetCategory == 8 )
                {
                    qd3901_03_title.gameObject.SetActive( false );
                }
                else
                {
                    qd3901_03_title.gameObject.SetActive( true );
                }
            }

            string img = string.Empty;
            // current_index walks reward_data and icon_list_ together from slot 0, and total_lines
            // bounds it by the reward count.
            int total_lines = reward_data.Count;
            int current_index = 0;
            eq = null;
            ma = null;
            //ドロップアイテム
            for ( int i = 0; i < icon_list_.Count; ++ i )
            {
                // Slots at or beyond the reward count are hidden in the else branch.
                if (current_index < total_lines)
                {
                    icon_list_[current_index].img_.gameObject.SetActive(true);
                    if ((int)reward_data[current_index].AssetCategory == 8)//金は表示しない
                    {
                        continue;
                    }

                    img = maker_.FindURI(
                        (int)reward_data[current_index].AssetCategory,
                        reward_data[current_index].AssetId,
                        icon_list_[current_index].img_.gameObject,
                        out eq,
                        out ma
                    );
                    if (img != string.Empty)
                    {
                        SpriteLoadRequest(img, icon_list_[current_index].img_.gameObject);
                    }
					if (reward_data[current_index].AssetNum > 1)
                    {
                        // A count above 1 is shown as x followed by the number; for example,
                        // AssetNum 3 gives x3. A single item shows no count.
                        icon_list_[current_index].text_.text = string.Format("x{0}", reward_data[current_index].AssetNum);
                    }
                    else
                    {
                        icon_list_[current_index].text_.text = string.Empty;
                    }
                    // Normal reward slots never show an attribute icon, whatever FindURI returned
                    // in eq or ma.
                    icon_list_[current_index].attribute_.gameObject.SetActive(false);
                }
                else
                {
                    icon_list_[i].img_.gameObject.SetActive( false );
                }
                
                ++current_index;
            }

            // At this point current_index equals icon_list_.Count, so this loop does not run.
            for ( int i = current_index; i < icon_list_.Count; ++i )
            {
                icon_list_[i].img_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gives every event reward row the callback for taps on its thumbnails. A row with no
        /// ThumbnailItem entries gets no callback, because the assignment sits in the inner loop.
        /// </summary>
        public void SetCallBackRewordItem( System.Action<int, int> callback )
        {
            for ( int i = 0; i < event_reword_list_.Count; ++i )
            {
                for ( int j = 0; j < event_reword_list_[ i ].ThumbnailItem.Count; ++j )
                {
                    // The inner loop sets the same row-level callback once for each thumbnail; the
                    // result is the same as setting it once per row.
                    event_reword_list_[ i ].SetTapCallback = callback;
                }
            }
        }

        /// <summary>
        /// Fills one winning row: the text is always written and its object activated, then the
        /// type decides which icon shows or whether the row is hidden. A hidden row keeps its text.
        /// </summary>
        private void SetupWinParam( int i, string description, int type, ModelEnemyTable.ModelEnemyData enemy = null )
        {
            win_list_[i].qd3901_02_1_txt_var.gameObject.SetActive( true );
            win_list_[i].qd3901_02_1_txt_var.text = description;

            // Type 1 shows an enemy thumbnail. Other positive types show the plain icon. Zero or
            // negative types hide the row.
            if ( type > 0 )
            {
                if ( type == 1 )
                {
                    win_list_[i].root.SetActive( true );
                    // A type 1 row with no enemy record is shown, but both icons keep their
                    // previous states.
                    if ( enemy != null )
                    {
                        string path = enemy.ModelEnemyThumbPath;
                        // An empty thumbnail path still switches to the enemy icon, which then
                        // shows its previous sprite.
                        if ( path != string.Empty )
                        {
                            SpriteLoadRequest( path, win_list_[ i ].qd3901_02_1_icon_mo_var.gameObject );
                        }

                        win_list_[ i ].qd3901_02_1_icon_li.gameObject.SetActive( false );
                        win_list_[ i ].qd3901_02_1_icon_mo_var.gameObject.SetActive( true );
                    }
                }
                else
                {
                    win_list_[ i ].root.SetActive( true );
                    win_list_[ i ].qd3901_02_1_icon_li.gameObject.SetActive( true );
                    win_list_[ i ].qd3901_02_1_icon_mo_var.gameObject.SetActive( false );
                }
            }
            else
            {
                win_list_[ i ].root.SetActive( false );
            }
        }

        //報酬欄で選択したアイテムに属性アイコンを表示させる
        private int CheckAttribute( EquipmentTable.EquipmentData eq_data )
        {
            int index = 0;
            int max = 0;
            int[] ElementalValue = 
            {
                0,                     //無属性
                eq_data.ResistFire, //炎属性
                eq_data.ResistIce, //氷属性
                eq_data.ResistWind, //風属性
                eq_data.ResistThunder, //雷撃属性
                eq_data.ResistLight, //光属性
                eq_data.ResistDark  //闇属性
            };

            for (int i = 0; i < ElementalValue.Length; ++i )
            {
                if (max < ElementalValue[i])
                {
                    index = i;
                    max = ElementalValue[i];
                }
            }

            // The index is shifted by one, so the result lines up with the attribute sprite
            // numbering used for the icon name.
            return index + 1;
        }

        /// <summary>
        /// cell_base_ must carry CpUIRenderOrder and CpResultUiCellItem components. Each clone is
        /// registered with the canvas, placed beside the template under its parent and started
        /// inactive, and call_back becomes its long tap handler.
        /// </summary>
        public void CreateDropList( SELLEVIK.Chopin.Graphic.CpCanvas canvas, System.Action<int, int> call_back )
        {
            // The drop cells are built only once per instance, so later calls do nothing,
            // including leaving the new call_back unused.
            if ( !is_created_drop_list_ )
            {
                UnityEngine.GameObject obj = null;
                for ( int i = 0; i < 20; ++i )
                {
                    obj = UnityEngine.GameObject.Instantiate( cell_base_ ) as UnityEngine.GameObject;
                    canvas.AddUI( obj );
                    obj.transform.SetParent( cell_base_.transform.parent );
                    // Clones are named 0 to 19, matching the CellID set below.
                    obj.name = i.ToString();
                    // Each copy draws one order above the template plus its index, so the cells
                    // layer in creation order.
                    obj.GetComponent<SELLEVIK.Chopin.Graphic.CpUIRenderOrder>().Order = cell_base_.GetComponent<SELLEVIK.Chopin.Graphic.CpUIRenderOrder>().Order + i;
                    // The position is reset after SetParent because the copy keeps its world
                    // position when reparented.
                    obj.transform.localPosition = Vector3.zero;
                    obj.SetActive( false );

                    CpResultUiCellItem cell = obj.GetComponent<CpResultUiCellItem>();
                    cell.BindButtonEvent();
                    cell.CellID = i;
                    cell.SetLongtapCallback = call_back;
                    // This GetComponent call returns the same component already held in cell.
                    DropItemCellList.Add( obj.GetComponent<CpResultUiCellItem>() );
                }

                // The template is hidden only after cloning, so the 20 copies all start from an
                // active template.
                cell_base_.SetActive( false );
                // The drop title and the cell root are shown only once the cells exist.
                drop_title.SetActive( true );
                drop_cell_root.SetActive( true );

                is_created_drop_list_ = true;
                // The canvas reorders once, after all twenty clones are added and their Order
                // values set.
                canvas.ReorderUI();
            }
        }

        /// <summary>
        /// Buttons are re-bound on cells that already exist, without creating them again.
        /// </summary>
        public void ReBindButtonEvent()
        {
            for ( int i = 0; i < DropItemCellList.Count; ++i )
            {
                DropItemCellList[ i ].ReBindButtonEvent();
            }
        }
    }
}

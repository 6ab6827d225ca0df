/*
 * Builds ItemInfo records from four reward shapes: a single SpawnReward, a SpawnRewardItemInfo
 * array, a QuestDropListResponse and ItemInfo arrays. Each record goes through Switch, which picks
 * a container or counter on CpGameMain.UserInfo by asset category. The CpGameMain is found on
 * first use and cached, and every adding method reaches user data through it. The public int
 * overloads, AddJob and SetProgressInfo change the same UserInfo directly, without Switch.
 */
using UnityEngine;


namespace SELLEVIK
{
	namespace Chopin {
		/// <summary>
		/// Turns reward payloads into ItemInfo and adds them to the user's containers by asset
		/// category.
		/// </summary>
		public class CpPhotonItemManager
		{
			/// <summary>
			/// Stays null until GameMain is first read.
			/// </summary>
			CpGameMain game_main_;
			CpGameMain GameMain
			{
				get
				{
					// A cached instance is returned without searching the scene again.
					if(this.game_main_ != null)
						return this.game_main_;

					//存在していなければgamemainを取得して返す
					this.game_main_ = GameObject.FindObjectOfType<CpGameMain>();
					// If no CpGameMain exists this returns null and stays uncached, so the next
					// read searches again; callers read UserInfo from it, which then throws
					// NullReferenceException.
					return this.game_main_;
				}
			}
            //
            private CpServerTimeUpdater server_time_;

			/// <summary>
			/// Holds no state at construction; both cached references fill on the first AddItem
			/// call.
			/// </summary>
			public CpPhotonItemManager(){}

			/// <summary>
			/// Copies the shared fields first, then at most one of the equipment or ability blocks,
			/// then dispatches through Switch.
			/// </summary>
			public void AddItem(CpPhotonServerRequest.SpawnReward item)
			{
				CpPhotonServerRequest.ItemInfo itm = new CpPhotonServerRequest.ItemInfo ();
				itm.AssetCategoryId = item.acid;
				itm.Num = item.num;
				itm.AssetId = item.aid;
				itm.IsNew = item.is_new;
				itm.GetRoot = item.gr;

				// A positive ueid marks an equipment reward and takes precedence; uaid is checked
				// only when ueid is not positive.
				if (item.ueid > 0) {
					// The equipment stats are copied only in this branch; other rewards keep
					// ItemInfo's defaults for them.
					itm.UserEquipmentID = item.ueid;
					itm.Experience = item.exp;
					itm.LimitBreak = item.lb;
					itm.PlusHP = item.ph;
					itm.PlusSTR = item.ps;
					itm.PlusINT = item.pi;
					itm.PlusVIT = item.pv;
					itm.PlusMND = item.pm;
					itm.PlusAGIRITY = item.pa;
					itm.PlusTECHNIQUE = item.pt;
					itm.PlusDODGE = item.pd;
					itm.PlusCRI = item.pc;
				} else if (item.uaid > 0) {
					// The ability id is copied only when no equipment id was positive.
					itm.UserAbilityID = item.uaid;
					// AbilityType takes the asset category id.
					itm.AbilityType = itm.AssetCategoryId;
				}

                // The lookup goes through GameMain, so with no CpGameMain in the scene this throws
                // before Switch runs and nothing is added.
                if(this.server_time_ == null)
                    this.server_time_ = this.GameMain.GetComponent<CpServerTimeUpdater>();

                // itm is always non-null here, so Switch always runs.
                if (itm != null)//報酬確定時にアイテム取得
                    Switch(itm);
            }

            /// <summary>
            /// Applies the same mapping as the SpawnReward overload to each element. For example,
            /// an element with UserEquipmentID 5 and UserAbilityID 3 gets only the equipment
            /// fields.
            /// </summary>
            public void AddItem(CpPhotonServerRequest.SpawnRewardItemInfo[] item)
            {
                // A null array throws here; elements are handled in order.
                for (int i = 0; i < item.Length; i++)
                {
                    CpPhotonServerRequest.ItemInfo itm = new CpPhotonServerRequest.ItemInfo();
                    itm.AssetCategoryId = item[i].AssetCategoryId;
                    itm.Num = item[i].Num;
                    itm.AssetId = item[i].AssetId;
                    itm.IsNew = item[i].IsNew;
                    itm.GetRoot = item[i].GetRoot;

                    // The equipment check comes first, so equipment wins when both ids are
                    // positive.
                    if (item[i].UserEquipmentID > 0)
                    {
                        itm.UserEquipmentID = item[i].UserEquipmentID;
                        itm.Experience = item[i].Experience;
                        itm.LimitBreak = item[i].LimitBreak;
                        itm.PlusHP = item[i].PlusHP;
                        itm.PlusSTR = item[i].PlusSTR;
                        itm.PlusINT = item[i].PlusINT;
                        itm.PlusVIT = item[i].PlusVIT;
                        itm.PlusMND = item[i].PlusMND;
                        itm.PlusAGIRITY = item[i].PlusAGIRITY;
                        itm.PlusTECHNIQUE = item[i].PlusTECHNIQUE;
                        itm.PlusDODGE = item[i].PlusDODGE;
                        itm.PlusCRI = item[i].PlusCRI;
                    }
                    else if (item[i].UserAbilityID > 0)
                    {
                        itm.UserAbilityID = item[i].UserAbilityID;
                        itm.AbilityType = itm.AssetCategoryId;
                    }

                    if (this.server_time_ == null)
                        this.server_time_ = this.GameMain.GetComponent<CpServerTimeUpdater>();

                    if (itm != null)//報酬確定時にアイテム取得
                        Switch(itm);
                }
            }

            /// <summary>
            /// A null response adds nothing. Otherwise each entry with open_timing other than 1
            /// becomes one Switch call. For example, three entries where the middle one has
            /// open_timing 1 give two calls.
            /// </summary>
            public void AddItem(QuestDropListResponse response)
            {
                if (response == null)
                    return;

                // spawnRewardList is read without a null check, so a non-null response must carry
                // a list.
                for (int i = 0; i < response.spawnRewardList.Count; i++)//spawnRewardList
                {
                    //バトル中にドロップするアイテムは自動でアイテム加算されるため
                    if (response.spawnRewardList[i].open_timing == 1)
                        continue;   //アイテム取得（バトル中に確定済み）

                    // IsNew and GetRoot are not copied here. They come from whichever sub-entry
                    // matches, so an entry that matches none keeps ItemInfo's defaults for them.
                    CpPhotonServerRequest.ItemInfo itm = new CpPhotonServerRequest.ItemInfo();
                    itm.AssetCategoryId = response.spawnRewardList[i].acid;
                    // num is cast to int here, so a larger value would overflow.
                    itm.Num = (int)response.spawnRewardList[i].num;
                    itm.AssetId = response.spawnRewardList[i].aid;

                    //装備
                    if (response.spawnRewardList[i].equipment.ueid > 0)
                    {
                        itm.UserEquipmentID = response.spawnRewardList[i].equipment.ueid;
                        itm.Experience      = response.spawnRewardList[i].equipment.exp;
                        itm.LimitBreak      = response.spawnRewardList[i].equipment.lb;
                        itm.PlusHP          = response.spawnRewardList[i].equipment.ph;
                        itm.PlusSTR         = response.spawnRewardList[i].equipment.ps;
                        itm.PlusINT         = response.spawnRewardList[i].equipment.pi;
                        itm.PlusVIT         = response.spawnRewardList[i].equipment.pv;
                        itm.PlusMND         = response.spawnRewardList[i].equipment.pm;
                        itm.PlusAGIRITY     = response.spawnRewardList[i].equipment.pa;
                        itm.PlusTECHNIQUE   = response.spawnRewardList[i].equipment.pt;
                        itm.PlusDODGE       = response.spawnRewardList[i].equipment.pd;
                        itm.PlusCRI         = response.spawnRewardList[i].equipment.pc;
                        // For equipment, IsNew and GetRoot come from the equipment sub-entry.
                        itm.IsNew           = response.spawnRewardList[i].equipment.is_new;
                        itm.GetRoot         = response.spawnRewardList[i].equipment.gr;
                    }
                    //アビリティ
                    else if (response.spawnRewardList[i].ability.uaid > 0)
                    {
                        // Unlike the other builders, this path leaves AbilityType unset.
                        itm.UserAbilityID   = response.spawnRewardList[i].ability.uaid;
                        itm.IsNew = response.spawnRewardList[i].ability.is_new;
                        itm.GetRoot = response.spawnRewardList[i].ability.gr;
                    }
                    //ヒロイック
                    else if (response.spawnRewardList[i].faith.ufid > 0)
                    {
                        // This is the only builder shown that fills UserFaithID and FaithID, which
                        // SetFaith reads.
                        itm.UserFaithID = response.spawnRewardList[i].faith.ufid;
                        itm.FaithID     = response.spawnRewardList[i].faith.fid;
                        itm.LimitBreak  = response.spawnRewardList[i].faith.lb;
                        itm.Experience  = response.spawnRewardList[i].faith.exp;
                        itm.GetRoot = response.spawnRewardList[i].faith.gr;
                    }

                    if (this.server_time_ == null)
                        this.server_time_ = this.GameMain.GetComponent<CpServerTimeUpdater>();

                    if (itm != null)//報酬確定時にアイテム取得
                        Switch(itm);
                }
            }

            /// <summary>
            /// Entries are passed to Switch as they stand, so their fields must already be filled;
            /// a null array throws at Length.
            /// </summary>
            public void AddItem( CpPhotonServerRequest.ItemInfo[] item )
			{
				if(this.server_time_ == null)
					this.server_time_ = this.GameMain.GetComponent<CpServerTimeUpdater>();

				// Null entries are skipped; every other entry is applied as it stands.
				for (int i = 0; i < item.Length; i++) {
					//新情報で置き換え
					if (item [i] != null)//報酬確定時にアイテム取得
						Switch (item [i]);
				}
			}

			//スイッチ
			private void Switch( CpPhotonServerRequest.ItemInfo item )
			{
				// Categories not listed here are ignored, so a reward of an unlisted category adds
				// nothing.
				switch( item.AssetCategoryId )
				{
				    //装備
					case (int)EnumDefine.ASSET_CATEGORY.EQUIP:
						// Equipment rewards become one CpEquipmentStatusInfo each, and Num is not
						// read.
						this.AddEquipment( item );
						break;
				    //消費アイテム・強化アイテム
					case (int)EnumDefine.ASSET_CATEGORY.MATERIA:
				    case (int)EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
                    case (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
                    case (int)EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                    case (int)EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK:
				    case (int)EnumDefine.ASSET_CATEGORY.FAITH_EXP:
						// The argument is a single ItemInfo, so this resolves to the private
						// AddItem(ItemInfo) overload below, not the public array overload.
						this.AddItem( item );
						break;
					//ギル入手
					case (int)EnumDefine.ASSET_CATEGORY.GIL:
						// Gil, gem and merit rewards add Num to the matching counter's Value.
						this.PlusGil( item );
						break;
					//クリスタル入手
					case (int)EnumDefine.ASSET_CATEGORY.GEM:
						this.PlusCrystal( item );
						break;
					//メリットポイント
					case (int)EnumDefine.ASSET_CATEGORY.MERIT_POINT:
						this.PlusMeritPoint( item );
                        break;
					//ヒロイック入手
					case (int)EnumDefine.ASSET_CATEGORY.FAITH:
						// Heroic rewards go to the faith container using the faith fields on the
						// item.
						this.SetFaith( item );
						break;
				}
			}
			//装備情報入手
			void AddEquipment( CpPhotonServerRequest.ItemInfo item )
			{
				// Element is never set by the AddItem builders above, so it stays at whatever
				// ItemInfo defaults to.
				CpEquipmentStatusInfo equipment_status = new CpEquipmentStatusInfo(
					item.UserEquipmentID,
					item.AssetId,
					( EnumDefine.Element )item.Element,
					item.LimitBreak,
					item.Experience );

				// Appends to the user's equipment container; whether a duplicate UserEquipmentID
				// is merged depends on AddEquipment there.
				this.GameMain.UserInfo.EquipmentContainer.AddEquipment( equipment_status );
			}
			//補助素材等の入手
			void AddItem( CpPhotonServerRequest.ItemInfo item )
			{
				// Categories 4, 12, 13, 14, 20 and 21 all count toward the item container under
				// their own category.
				this.GameMain.UserInfo.ItemContainer.AddItemCount( item.AssetId, ( EnumDefine.ASSET_CATEGORY )item.AssetCategoryId, item.Num );
			}
            /// <summary>
            /// （デバッグ用）メリットポイント増減
            /// </summary>
            /// <param name="num"></param>
            public void PlusMeritPoint(int num)
            {
                //merit ponit.
                this.GameMain.UserInfo.UserMeritPoint.Value += num;
            }

            /// <summary>
            /// メリットポイント増減
            /// </summary>
            /// <param name="item"></param>
            void PlusMeritPoint(CpPhotonServerRequest.ItemInfo item)
			{
				//merit ponit.
				this.GameMain.UserInfo.UserMeritPoint.Value += item.Num;
			}

            /// <summary>
            /// （デバッグ用）ギル増減
            /// </summary>
            /// <param name="num"></param>
            public void PlusGil(int num)
            {
                // Adds num with no bound; a negative num lowers the balance.
                this.GameMain.UserInfo.UserGil.Value += num;
            }

            /// <summary>
            /// ギル増減
            /// </summary>
            /// <param name="item"></param>
            void PlusGil( CpPhotonServerRequest.ItemInfo item )
			{
				//Gil.
				this.GameMain.UserInfo.UserGil.Value += item.Num;
			}

            /// <summary>
            /// （デバッグ用）クリスタル増減
            /// </summary>
            /// <param name="num"></param>
            public void PlusCrystal(int num)
            {
                // Like PlusGil(int), this adds without a bound; a negative num lowers the gem
                // count.
                this.GameMain.UserInfo.UserGem.Value += num;
            }

            /// <summary>
            /// Reached only through Switch for the GEM category.
            /// </summary>
            void PlusCrystal( CpPhotonServerRequest.ItemInfo item )
			{
				//Crystal.
				this.GameMain.UserInfo.UserGem.Value += item.Num;
			}

			/// <summary>
			/// ジョブ獲得
			/// </summary>
			/// <param name="jobid">獲得ジョブアイテムインデックス</param>
			public void AddJob(int jobid)
			{
				//プラス値が存在しなければ
				if( jobid <= 0 )
					return;	//此処で処理コスト削減

				//ジョブ解放		true:解放済み，false:未解放
				this.GameMain.UserInfo.CurrentCharacter.JobContainer.SetJobAvailable( jobid, true );
			}

            /// <summary>
            /// クエスト進捗状況設定
            /// </summary>
            public void SetProgressInfo(int id, int progress_num)
            {
                //進捗情報設定
                if (this.GameMain.UserInfo.DungeonClearContainer.CheckClearedDungeon(progress_num))
                {
                    //クリア済みならなら反映しない
                    return;
                }

                // Runs only when progress_num is not yet cleared. Progress is then stored and
                // progress_num is recorded as cleared, so a second call with the same progress_num
                // returns before this log and changes nothing.
                Debug.LogFormat("<color=cyan>[ {0} ] ############ SetProgressInfo id : {1} / progress_num : {2}</color>", this, id, progress_num);

                //進捗更新
                this.GameMain.UserInfo.QuestProgress.SetProgressInfo(id, progress_num);

                //シーンをまたぐ必要がある場合を想定して攻略情報を保持しておく.
                this.GameMain.UserInfo.DungeonClearContainer.AddClearedWorldDungeonId(progress_num);
            }

            /// <summary>
            /// Experience is widened to long for AddFaith; UserFaithID and FaithID are passed as
            /// they are on the item.
            /// </summary>
            public void SetFaith( CpPhotonServerRequest.ItemInfo item )
			{
				//ヒロイック獲得
				this.GameMain.UserInfo.FaithContainer.AddFaith( item.UserFaithID, item.FaithID, item.LimitBreak, (long)item.Experience );
			}
		}
	}
}

/*
 * Computes a character's total stat correction from passive abilities and equipment. Calculate
 * gathers passives (character and job abilities unlocked by level, plus equipped or prospective
 * passives) and splits them with the Passives* filters into equipment-targeted passives,
 * whole-body multipliers and whole-body additions. It applies them per equipment piece through
 * EquipmentsCorrectionValue and to the job status through BodyCorrectionValue. The body base is
 * the job status plus the auxiliary-equipment correction and the rarity-scaled auxiliary stats.
 * The result, the sum of the equipment and body corrections, comes back through an out parameter.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class PassiveCorrectionValueCalculator
	{
		/// <summary>
		/// Looks up ten slots in a fixed order: main weapon, shield, four sub weapons, head, armor,
		/// gauntlet and boots. A slot id of 0 or less is skipped, and a looked-up entry whose
		/// EquipmentId is not positive is dropped. The same id in two slots is added twice.
		/// </summary>
		public static List<CpEquipmentStatusInfo> Equipments(CpUserInfo user_info,CpCharaSaveFormat chara_save)
		{
			CpEquipmentContainer equipment_container = user_info.EquipmentContainer;
			CpEquipmentInfo eq_info = chara_save.EquipmentInfo;

			List<CpEquipmentStatusInfo> list = new List<CpEquipmentStatusInfo>();

			if (eq_info.MainWeaponId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.MainWeaponId);
				if( base_info_.EquipmentId > 0 )
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.ShieldId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.ShieldId);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.SubWeapon1Id > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.SubWeapon1Id);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.SubWeapon2Id > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.SubWeapon2Id);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.SubWeapon3Id > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.SubWeapon3Id);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.SubWeapon4Id > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.SubWeapon4Id);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.HeadId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.HeadId);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.ArmorId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.ArmorId);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.GauntletId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.GauntletId);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			if (eq_info.BootsId > 0)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(eq_info.BootsId);
				if (base_info_.EquipmentId > 0)
				{
					list.Add(base_info_);
				}
			}

			return list;
		}

		/// <summary>
		/// Returns one entry per auxiliary slot whose user equipment id resolves to an entry with a
		/// positive EquipmentId. Unlike Equipments, there is no pre-check on the slot id. The
		/// lookup is repeated, and the second result is the one added.
		/// </summary>
		public static List<CpEquipmentStatusInfo> AuxiliaryEquipments(CpUserInfo user_info,CpCharaSaveFormat chara_save)
		{
			CpEquipmentContainer equipment_container = user_info.EquipmentContainer;
			CpEquipmentInfo eq_info = chara_save.EquipmentInfo;

			List<CpEquipmentStatusInfo> list = new List<CpEquipmentStatusInfo>();

			foreach (AuxiliaryEquipmentInfo aux in eq_info.AuxiliaryEquipmentInfoList)
			{
				CpEquipmentStatusInfo base_info_ = equipment_container.GetEquipment(aux.UserEquipmentId);

				if (base_info_.EquipmentId > 0)
				{
					list.Add(equipment_container.GetEquipment(aux.UserEquipmentId));
				}
			}

			return list;
		}

		/// <summary>
		/// Wraps the job status in a new CharacterStatusDouble. Both Calculate overloads use it as
		/// the starting point of the body-correction base.
		/// </summary>
		public static CharacterStatusDouble PrimaryParameters(CpCharaSaveFormat chara_save)
		{
			CharacterStatusDouble primary_parameters = new CharacterStatusDouble(chara_save.JobStatus);

			return primary_parameters;
		}

		/// <summary>
		/// Walks every job in the container and keeps abilities with CharacterFlag 1 whose required
		/// JobLevel is at most that job's current level. For example, a job at level 10 contributes
		/// a level-10 ability but not a level-11 one.
		/// </summary>
		public static List<AbilityInfoBase> CharacterPassive(CpCharaSaveFormat chara_save)
		{
			List<AbilityInfoBase> list = new List<AbilityInfoBase>();

			foreach (JobInfo job in chara_save.JobContainer.List)
			{
				List<JobAbilityInfo> l = job.AbilityContainer.List.FindAll((a) =>
				{
					return ( a.JobAbilityData.CharacterFlag == 1 && a.JobAbilityData.JobLevel <= job.JobLevel.Value );
				});


				// ConvertAll only upcasts each JobAbilityInfo to AbilityInfoBase so the results of
				// all jobs can be merged into one list.
				list.AddRange(l.ConvertAll<AbilityInfoBase>((a) =>
				{
					return a;
				}));
			}

			return list;
		}

		/// <summary>
		/// Main-job passives come first, then sub-job ones; an ability that qualifies in both lists
		/// appears twice and is later summed twice.
		/// </summary>
		public static List<AbilityInfoBase> JobPassive(CpCharaSaveFormat chara_save)
		{
			List<AbilityInfoBase> list_1 = JobPassive(chara_save.MainJob, false);
			List<AbilityInfoBase> list_2 = JobPassive(chara_save.SubJob, true);

			list_1.AddRange(list_2);

			return list_1.ConvertAll<AbilityInfoBase>((a) =>
			{
				return a;
			});
		}

		public static List<AbilityInfoBase> JobPassive(JobInfo job_info,bool is_sub_job)
		{
			List<JobAbilityInfo> _list_ = job_info.AbilityContainer.List.FindAll((a) =>
			{
				// A sub job's level is halved before comparing. A sub job at level 15 allows
				// abilities up to 7.5, so level 7 qualifies and level 8 does not. A main job at
				// level 15 allows up to 15.
				return ((a.JobAbilityData.CharacterFlag == 0) && a.JobAbilityData.JobLevel <= (job_info.JobLevel.Value * (is_sub_job? 0.5d:1d)) );
			});

			return _list_.ConvertAll<AbilityInfoBase>((a) =>
			{
				return a;
			});
		}

		/// <summary>
		/// Maps the character's saved passive slots to user ability ids and resolves them through
		/// the user's ability container.
		/// </summary>
		public static List<AbilityInfoBase> EquippedPassive(CpUserInfo user_info,CpCharaSaveFormat chara_save)
		{
			List<ulong> list = chara_save.AbilityContainer.PassiveList.ConvertAll<ulong>((a) =>
			{
				return a.UserAbilityId;
			});
			List<AbilityInfo> abilities = user_info.AbilityContainer.GetAbilities(list);
			return abilities.ConvertAll<AbilityInfoBase>((a) =>
			{
				return a;
			});
		}

		/// <summary>
		/// The order is character passives, then job passives, then equipped passives. Duplicates
		/// are kept, and each occurrence is counted in later sums.
		/// </summary>
		public static List<AbilityInfoBase> GetAllPassives(CpUserInfo user_info,CpCharaSaveFormat chara_save)
		{
			List<AbilityInfoBase> _list_ = CharacterPassive(chara_save);
			_list_.AddRange(JobPassive(chara_save));
			_list_.AddRange(EquippedPassive(user_info,chara_save));

			return _list_;
		}

		/// <summary>
		/// Works on a copy, so src is left unchanged. The result keeps PassiveType 1 passives that
		/// target something specific (TargetLocation not 0, or an Element other than NON) and whose
		/// CalculationMethod is not 1.
		/// </summary>
		public static List<AbilityInfoBase> PassivesForEquipment(List<AbilityInfoBase> src)
		{
			//一時退避
			List<AbilityInfoBase> _list_ = new List<AbilityInfoBase>(src);

			//パッシブタイプが1以外のものをまず消す
			_list_.RemoveAll((a) =>
			{
				return a.AbilityData.PassiveType != 1;
			});
			//補正項目が何もかかっていないものを消す(ダメージ軽減、ダメージ増加)
			_list_ = _list_.FindAll( (a) =>
				{
					return ((a.AbilityData.TargetLocation != 0 )||
							(a.AbilityData.Element != EnumDefine.Element.NON ));
				});
			//加算効果のものを消す
			_list_.RemoveAll((a) =>
			{
				return a.AbilityStatusData.CalculationMethod == 1;
			});
			return _list_;
		}

		/// <summary>
		/// Starts from the same PassiveType 1, non-additive set as PassivesForEquipment, but keeps
		/// the complement within it: only passives with TargetLocation 0 and Element NON remain.
		/// </summary>
		public static List<AbilityInfoBase> PassivesAllMult(List<AbilityInfoBase> src)
		{
			//一時退避
			List<AbilityInfoBase> _list_ = new List<AbilityInfoBase>(src);

			//パッシブタイプが1以外のものをまず消す
			_list_.RemoveAll((a) =>
			{
				return a.AbilityData.PassiveType != 1;
			});
			//補正がかからない全ステータスは消す
			_list_.RemoveAll((a) =>
			{
				return ((a.AbilityData.TargetLocation != 0) ||
						(a.AbilityData.Element != EnumDefine.Element.NON));
			});
			//加算効果のものを消す
			_list_.RemoveAll((a) =>
				{
					return a.AbilityStatusData.CalculationMethod == 1;
				});
			return _list_;
		}

		/// <summary>
		/// Uses the same untargeted filter as PassivesAllMult, but keeps only additive passives
		/// (CalculationMethod 1), so the two lists never share an entry.
		/// </summary>
		public static List<AbilityInfoBase> PassivesAllAdd(List<AbilityInfoBase> src)
		{
			//一時退避
			List<AbilityInfoBase> _list_ = new List<AbilityInfoBase>(src);

			//パッシブタイプが1以外のものをまず消す
			_list_.RemoveAll((a) =>
			{
				return a.AbilityData.PassiveType != 1;
			});

			//補正がかからない全ステータスは消す
			_list_.RemoveAll((a) =>
				{
					return ((a.AbilityData.TargetLocation != 0) ||
							(a.AbilityData.Element != EnumDefine.Element.NON));
				});

			//加算効果以外のものを消す
			_list_.RemoveAll((a) =>
				{
					return ( a.AbilityStatusData.CalculationMethod != 1 );
				});

			return _list_;
		}

		/// <summary>
		/// Returns only the correction, not base plus correction, and covers only the nine core
		/// stats. Passives with CalculationMethod 2 have their rates summed per stat and applied
		/// once to the base, and those with method 1 are summed and added. Any other method is
		/// ignored. Example: base Str 100, multipliers 0.1 and 0.2, and an additive 5 give 100 ×
		/// 0.3 + 5 = 35.
		/// </summary>
		public static CharacterStatusDouble BodyCorrectionValue(List<AbilityInfoBase> passives, CharacterStatusDouble base_value)
		{
			CharacterStatusDouble correction = new CharacterStatusDouble();

			List<AbilityInfoBase> mult_list = passives.FindAll( (p) => { return ( p.AbilityStatusData.CalculationMethod == 2 ); } );
			List<AbilityInfoBase> add_list = passives.FindAll((p) => { return ( p.AbilityStatusData.CalculationMethod == 1 ); } );

			//掛け算で補正します
			{
				CharacterStatusDouble mul_sum = new CharacterStatusDouble();
				mult_list.ForEach((p) =>
				{
					mul_sum.Agi += p.Status.Agi;
					mul_sum.Cri += p.Status.Cri;
					mul_sum.Dodge += p.Status.Dodge;
					mul_sum.Hit += p.Status.Hit;
					mul_sum.Hp += p.Status.Hp;
					mul_sum.Int += p.Status.Int;
					mul_sum.Mnd += p.Status.Mnd;
					mul_sum.Str += p.Status.Str;
					mul_sum.Vit += p.Status.Vit;
				});
					
				// Rates are added together before multiplying, so they stack linearly instead of
				// compounding: 0.1 and 0.2 give 0.3, not 1.1 × 1.2 − 1 = 0.32.
				mul_sum.Agi = base_value.Agi * mul_sum.Agi;
				mul_sum.Cri = base_value.Cri * mul_sum.Cri;
				mul_sum.Dodge = base_value.Dodge * mul_sum.Dodge;
				mul_sum.Hit = base_value.Hit * mul_sum.Hit;
				mul_sum.Hp = base_value.Hp * mul_sum.Hp;
				mul_sum.Int = base_value.Int * mul_sum.Int;
				mul_sum.Mnd = base_value.Mnd * mul_sum.Mnd;
				mul_sum.Str = base_value.Str * mul_sum.Str;
				mul_sum.Vit = base_value.Vit * mul_sum.Vit;

				correction = correction.Add(mul_sum);
			}

			//足し算で補正します
			{
				CharacterStatusDouble add_sum = new CharacterStatusDouble();
				add_list.ForEach((p) =>
				{
					add_sum.Agi += p.Status.Agi;
					add_sum.Cri += p.Status.Cri;
					add_sum.Dodge += p.Status.Dodge;
					add_sum.Hit += p.Status.Hit;
					add_sum.Hp += p.Status.Hp;
					add_sum.Int += p.Status.Int;
					add_sum.Mnd += p.Status.Mnd;
					add_sum.Str += p.Status.Str;
					add_sum.Vit += p.Status.Vit;
				});

				correction.Agi += add_sum.Agi;
				correction.Cri += add_sum.Cri;
				correction.Dodge += add_sum.Dodge;
				correction.Hit += add_sum.Hit;
				correction.Hp += add_sum.Hp;
				correction.Int += add_sum.Int;
				correction.Mnd += add_sum.Mnd;
				correction.Str += add_sum.Str;
				correction.Vit += add_sum.Vit;
			}
			return correction;
		}

		/// <summary>
		/// Sums corrections over every piece in the list, using each piece's own status as the
		/// base. Only CalculationMethod 2 (multiply) and 1 (add) passives are used.
		/// </summary>
		public static CharacterStatusDouble EquipmentsCorrectionValue(List<AbilityInfoBase> passives, List<CpEquipmentStatusInfo> list, int location)
		{
			CharacterStatusDouble corrected = new CharacterStatusDouble();

			List<AbilityInfoBase> mult_list;
			List<AbilityInfoBase> add_list;

			// Location 1 is used for the main slots and also accepts TargetLocation 0; this is how
			// the untargeted multipliers merged into the equipment list reach those pieces.
			// Location 2 (auxiliary) accepts only 2 or 3. TargetLocation 3 matches both.
			if( location == 1 )
			{
				mult_list = passives.FindAll( (p) => { return ( p.AbilityStatusData.CalculationMethod == 2 	&&
															    ( p.AbilityData.TargetLocation == location  ||
				                                                  p.AbilityData.TargetLocation == 3 		||
				                                                  p.AbilityData.TargetLocation == 0			)	); } );
				
				add_list = passives.FindAll( (p) => { return ( p.AbilityStatusData.CalculationMethod == 1 	&&
															  ( p.AbilityData.TargetLocation == location  ||
			                                                    p.AbilityData.TargetLocation == 3 		||
			                                                    p.AbilityData.TargetLocation == 0			)	); } );
			}
			else
			{
				mult_list = passives.FindAll( (p) => { return ( p.AbilityStatusData.CalculationMethod == 2 	&&
															    ( p.AbilityData.TargetLocation == location  ||
				                                                  p.AbilityData.TargetLocation == 3 ) 			) ; } );
				
				add_list = passives.FindAll( (p) => { return (  p.AbilityStatusData.CalculationMethod == 1	&&
															  ( p.AbilityData.TargetLocation == location  ||
			                                                    p.AbilityData.TargetLocation == 3)			); });
			}
			
			foreach(CpEquipmentStatusInfo eq in list)
			{
				CharacterStatusDouble base_status = new CharacterStatusDouble(eq.Status);

				//掛け算で補正する
				{
					// A passive applies to this piece when it is untargeted (TargetLocation 0 or
					// AbilityInstallGroup 0) or its install group equals the piece's, and its
					// Element is NON or equals the piece's element.
					List<AbilityInfoBase> targets = mult_list.FindAll( (p) => { return ( ( p.AbilityData.TargetLocation == 0 					||
																					  		p.AbilityData.AbilityInstallGroup == 0 			||
																							p.AbilityData.AbilityInstallGroup == eq.EquipmentData.EquipmentInstallGroup )&&
																						 ( p.AbilityData.Element == EnumDefine.Element.NON 	||
																						 	eq.Element == p.AbilityData.Element ) 			); } );

					//さっき取り出したリストのそれぞれの補正値の合計を取りたい
					CharacterStatusDouble mul_sum = new CharacterStatusDouble();
					targets.ForEach((p) =>
						{
							mul_sum.Agi += p.Status.Agi;
							mul_sum.Cri += p.Status.Cri;
							mul_sum.Dodge += p.Status.Dodge;
							mul_sum.Hit += p.Status.Hit;
							mul_sum.Hp += p.Status.Hp;
							mul_sum.Int += p.Status.Int;
							mul_sum.Mnd += p.Status.Mnd;
							mul_sum.Str += p.Status.Str;
							mul_sum.Vit += p.Status.Vit;
						});
					
					// For example, a 0.1 Str rate on a piece with Str 50 adds 5. A passive
					// matching several pieces is applied to each one separately.
					mul_sum.Agi = base_status.Agi * mul_sum.Agi;
					mul_sum.Cri = base_status.Cri * mul_sum.Cri;
					mul_sum.Dodge = base_status.Dodge * mul_sum.Dodge;
					mul_sum.Hit = base_status.Hit * mul_sum.Hit;
					mul_sum.Hp = base_status.Hp * mul_sum.Hp;
					mul_sum.Int = base_status.Int * mul_sum.Int;
					mul_sum.Mnd = base_status.Mnd * mul_sum.Mnd;
					mul_sum.Str = base_status.Str * mul_sum.Str;
					mul_sum.Vit = base_status.Vit * mul_sum.Vit;

					corrected = corrected.Add(mul_sum);
				}

				//足し算で補正する
				{
					List<AbilityInfoBase> targets = add_list.FindAll( (p) => { return ( ( p.AbilityData.TargetLocation == 0 					||
																					  		p.AbilityData.AbilityInstallGroup == 0 			||
																					  		p.AbilityData.AbilityInstallGroup == eq.EquipmentData.EquipmentInstallGroup)&&
																						 ( p.AbilityData.Element == EnumDefine.Element.NON 	||
																						 	eq.Element == p.AbilityData.Element) ); } );

					//さっき取り出したリストのそれぞれの補正値の合計を取りたい
					CharacterStatusDouble add_sum = new CharacterStatusDouble();
					targets.ForEach( (p) => 
					{
						add_sum.Agi += p.Status.Agi;
						add_sum.Cri += p.Status.Cri;
						add_sum.Dodge += p.Status.Dodge;
						add_sum.Hit += p.Status.Hit;
						add_sum.Hp += p.Status.Hp;
						add_sum.Int += p.Status.Int;
						add_sum.Mnd += p.Status.Mnd;
						add_sum.Str += p.Status.Str;
						add_sum.Vit += p.Status.Vit;
					} );
					
					// An additive passive is added once per matching piece, so a +3 Hit passive
					// that matches two pieces adds 6.
					corrected.Agi += add_sum.Agi;
					corrected.Cri += add_sum.Cri;
					corrected.Dodge += add_sum.Dodge;
					corrected.Hit += add_sum.Hit;
					corrected.Hp += add_sum.Hp;
					corrected.Int += add_sum.Int;
					corrected.Mnd += add_sum.Mnd;
					corrected.Str += add_sum.Str;
					corrected.Vit += add_sum.Vit;
				}
			}
			
			return corrected;
		}		

		public static void Calculate(CpUserInfo user_info,CpCharaSaveFormat chara_save,out CharacterStatusDouble correction_value)
		{
			// All three filters below read the same full list independently; none of them changes
			// it.
			List<AbilityInfoBase> abilities = GetAllPassives(user_info,chara_save);

			//防具系のパッシブで、集計する必要のあるもの
			List<AbilityInfoBase> passives_for_equipment = PassivesForEquipment(abilities);

			//全項目とかの乗算のパッシブを盛るぅ
			//UIに乗っかるものじゃないので、consumableはチェックしない
			List<AbilityInfoBase> passives_all_mult = PassivesAllMult(abilities);
			List<AbilityInfoBase> passives_all_add = PassivesAllAdd(abilities);

			//equipment用にPassiveを集める
			{
				// Adds the untargeted multipliers to the equipment list so they also scale the
				// main pieces. Through the location rules, they reach only the location-1 call.
				foreach( AbilityInfoBase passive in passives_all_mult )
				{
					passives_for_equipment.Add( passive );
				}
			}

			List<CpEquipmentStatusInfo> weapons = Equipments(user_info,chara_save);
			CharacterStatusDouble weapons_correction_value = EquipmentsCorrectionValue(passives_for_equipment, weapons,1);

			List<CpEquipmentStatusInfo> auxiliary_equipment_list = AuxiliaryEquipments(user_info,chara_save);
			// The auxiliary correction is used twice: once in the equipment total, and again in
			// the body base below, where the body multipliers scale it as well.
			CharacterStatusDouble auxiliary_weapons_correction_value = EquipmentsCorrectionValue(passives_for_equipment, auxiliary_equipment_list,2);
			
			CharacterStatusDouble equipment_correction_value = weapons_correction_value.Add(auxiliary_weapons_correction_value);

			
			CharacterStatusDouble primary_parameters = PrimaryParameters(chara_save);
			// The auxiliary pieces' raw stats are scaled by rarity and added to the body base, so
			// body multipliers also act on them.
			CharacterStatusDouble auxiliary_status = CreateCharacterStatusDouble(auxiliary_equipment_list,true);
			primary_parameters = primary_parameters.Add(auxiliary_weapons_correction_value).Add(auxiliary_status);


			//passives_all_addを常に後に入れる
			passives_all_add.AddRange(passives_all_mult);
			// BodyCorrectionValue splits its input by CalculationMethod, so putting the additive
			// entries first does not change the result.
			CharacterStatusDouble body_correction_value = BodyCorrectionValue(passives_all_add,primary_parameters);

			//装備とパッシブの補正を加算する
			CharacterStatusDouble added_value = equipment_correction_value.Add(body_correction_value);

			// The out parameter is assigned on every path that returns normally.
			correction_value = added_value;

		}
		//以下は、装備中でないパッシブスキルを見込みで装備する場合、それの補正値を返します
		public static void Calculate(CpUserInfo user_info, CpCharaSaveFormat chara_save,List<ulong> equipped_passive_id_list, out CharacterStatusDouble correction_value)
		{
			//マスタパッシブをincludeします
			List<AbilityInfoBase> abilities = CharacterPassive(chara_save);
			// Unlike the other overload, the player passives come from equipped_passive_id_list
			// resolved through the user's ability container, not from the character's saved
			// passive slots. Everything after this point follows the other overload step for step.
			abilities.AddRange(JobPassive(chara_save));

			//アビリティをinclude
			List<AbilityInfo> _abilities_ = user_info.AbilityContainer.GetAbilities(equipped_passive_id_list);
			abilities.AddRange(_abilities_.ConvertAll((a) =>
				{
					return a;
				}));

			//計算対象となるパッシブ達のリスト
			List<AbilityInfoBase> calc_subjects = abilities;

			//防具系のパッシブで、集計する必要のあるもの
			List<AbilityInfoBase> passives_for_equipment = PassivesForEquipment(calc_subjects);

			//全項目とかの乗算のパッシブを盛るぅ
			//UIに乗っかるものじゃないので、consumableはチェックしない
			List<AbilityInfoBase> passives_all_mult = PassivesAllMult(calc_subjects);
			List<AbilityInfoBase> passives_all_add = PassivesAllAdd(calc_subjects);
			
			//equipment用にPassiveを集める
			{
				// Does the same as the foreach loop in the other overload: the untargeted
				// multipliers also scale the main pieces.
				passives_for_equipment.AddRange(passives_all_mult);
			}

			List<CpEquipmentStatusInfo> weapons = Equipments(user_info,chara_save);
			CharacterStatusDouble weapons_correction_value = EquipmentsCorrectionValue(passives_for_equipment, weapons,1);

			List<CpEquipmentStatusInfo> auxiliary_equipment_list = AuxiliaryEquipments(user_info,chara_save);
			CharacterStatusDouble auxiliary_weapons_correction_value = EquipmentsCorrectionValue(passives_for_equipment, auxiliary_equipment_list,2);
			
			CharacterStatusDouble equipment_correction_value = weapons_correction_value.Add(auxiliary_weapons_correction_value);

			
			CharacterStatusDouble primary_parameters = PrimaryParameters(chara_save);
			CharacterStatusDouble auxiliary_status = CreateCharacterStatusDouble(auxiliary_equipment_list,true);
			primary_parameters = primary_parameters.Add(auxiliary_weapons_correction_value).Add(auxiliary_status);

			//passives_all_addを常に後に入れる
			passives_all_add.AddRange(passives_all_mult);
			CharacterStatusDouble body_correction_value = BodyCorrectionValue(passives_all_add, primary_parameters);
			
			//装備とパッシブの補正を加算する
			CharacterStatusDouble added_value = equipment_correction_value.Add(body_correction_value);
			
			correction_value = added_value;
		}
			//スキル組み合わせ登録用
		public static CharacterStatusDouble CreateCharacterStatusDouble(List<CpEquipmentStatusInfo> eq_list,bool auxiliary)
		{
			// Sums the fifteen listed stats of every piece, including the six resistances that the
			// correction methods leave out.
			CharacterStatusDouble status = new CharacterStatusDouble();
			
			eq_list.ForEach((e) =>
			{
				// With auxiliary true, each stat is scaled by the auxiliary_rarity_revise entry
				// for the piece's RarityId, so that id must index an existing entry; otherwise the
				// factor is 1. For example, Str 40 with a factor of 0.5 adds 20.
				double rev = auxiliary ? CpEquipmentStatusInfo.auxiliary_rarity_revise[e.RarityId] : 1d;
				status.Hp += e.Status.Hp * rev;
				status.Str += e.Status.Str * rev;
				status.Int += e.Status.Int * rev;
				status.Vit += e.Status.Vit * rev;
				status.Mnd += e.Status.Mnd * rev;
				status.Agi += e.Status.Agi * rev;
				status.Hit += e.Status.Hit * rev;
				status.Dodge += e.Status.Dodge * rev;
				status.Cri += e.Status.Cri * rev;
				status.ResistFire += e.Status.ResistFire * rev;
				status.ResistThunder += e.Status.ResistThunder * rev;
				status.ResistIce += e.Status.ResistIce * rev;
				status.ResistWind += e.Status.ResistWind * rev;
				status.ResistLight += e.Status.ResistLight * rev;
				status.ResistDark += e.Status.ResistDark * rev;
			});
			return status;
		}
	}
}

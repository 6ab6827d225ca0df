/*
 * Flick selector that shows one detail cell for each gacha in the selected menu and reports the
 * chosen gacha through OnChangeGacha. MakeDetailCell fills a pool of cells under
 * cell_pool_transform_ once. Setup then takes cells from that pool, or reuses the current content
 * cells when staying in the same menu, binds each cell to a GachaInfo, and picks the starting
 * gacha by job id. The arrow buttons step the selection with wrap-around. UpdateBoxArea lowers the
 * remaining box counts for drawn results and refreshes the cells showing that gacha.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
public class GachaDetails : CpFlickSelector
{
    /// <summary>
    /// Arguments for one cell's Setup call. They are collected in the first pass and applied after
    /// the selector itself has been set up.
    /// </summary>
    private class SetupInfo
    {
        public GachaDetailCell cell;
        public IGachaScene scene;
        public IGachaExecuter executer;
        public GachaInfo inf;
        public SetupInfo(GachaDetailCell c, IGachaScene s, IGachaExecuter e, GachaInfo i)
        {
            cell = c; scene = s; executer = e; inf = i;
        }
    }

    [SerializeField]
    private GameObject detail_cell_prefab_;
    [SerializeField]
    private Transform  cell_pool_transform_;
    private List<GachaDetailCell> detail_cell_list_ = new List<GachaDetailCell>();
    private List<SetupInfo> setup_list_ = new List<SetupInfo>();
        
    [SerializeField]
    private Button ga_center_arrow_l;
    [SerializeField]
    private Button ga_center_arrow_r;

    public System.Action<GachaInfo> OnChangeGacha;
    private List<GachaInfo> gacha_info_list_;
    private int selected_index_;
    private Coroutine setup_coro_;
    private bool made_cell_;

    /// <summary>
    /// The prefab object is hidden so that only instantiated copies appear.
    /// </summary>
    private void Awake()
    {
        detail_cell_prefab_.SetActive(false);
    }

    protected override void OnDestroy()
    {
        if (setup_coro_ != null)
            StopCoroutine(setup_coro_);
        setup_coro_ = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Only the first call creates cells, and later calls return even with a larger count. The
    /// count must cover the largest menu, because Setup reads pool children by index.
    /// </summary>
    public void MakeDetailCell(int count)
    {
        if (made_cell_)
        {
            return;
        }
        for (var i = 0; i < count; i++)
        {
            var cell = Instantiate<GameObject>(detail_cell_prefab_);
            cell.transform.SetParent(cell_pool_transform_);
            cell.gameObject.SetActive(false);
            cell.transform.localPosition = Vector3.zero;
            cell.transform.localScale = Vector3.one;
            cell.GetComponent<GachaDetailCell>().Init();
        }
        made_cell_ = true;
    }

    public void Setup(IGachaScene scene, IGachaExecuter executer, int selected_menu, bool from_same_menu, int default_job)
    {
        // When the menu changes, the content is detached and each previous content cell goes back
        // to the pool hidden, at the origin, with its UI turned off.
        if (!from_same_menu)
        {
            FlickSelectorScroll.content.DetachChildren();
            if (content_rects != null)
                foreach (var item in content_rects)
                {
                    item.transform.SetParent(cell_pool_transform_);
                    item.gameObject.SetActive(false);
                    item.transform.localPosition = Vector3.zero;
                    item.GetComponent<GachaDetailCell>().ActiveUI(false);
                }
        }
        var _menu = scene.GachaMaster.gachaOpenList.gachaMenuList[selected_menu];
        // Only the gachas whose gacha_menu_id matches the selected menu are kept, in their order
        // in gachaList.
        gacha_info_list_ = scene.GachaMaster.gachaOpenList.gachaList.FindAll((e) => e.gacha_menu_id == _menu.gacha_menu_id);
        
        if (setup_coro_ != null)
            StopCoroutine(setup_coro_);
        setup_coro_ = null;
        setup_list_.Clear();
        detail_cell_list_.Clear();
        
        
        var i = 0;
        var new_contents = new List<RectTransform>();
        foreach (var j in gacha_info_list_)
        {
            // When re-entering the same menu and it holds more than one gacha, the last drawn
            // gacha's job replaces default_job. The condition is the same on every pass of the
            // loop.
            if (scene.LastGacha != null && from_same_menu && scene.LastGacha.gacha_menu_id == _menu.gacha_menu_id && gacha_info_list_.Count > 1)
            {
                default_job = scene.LastGacha.job_id;
            }
        }
        foreach (var inf in gacha_info_list_)
        {
            GameObject go = null;
            // A new menu uses the i-th child of the pool, and the same menu uses the i-th existing
            // content cell. Either way there must be at least as many cells as gachas in the menu.
            if (!from_same_menu) go = cell_pool_transform_.GetChild(i).gameObject;
            else go = content_rects[i].gameObject;
            go.TryGetComponent<GachaDetailCell>((c) => {
                detail_cell_list_.Add(c);
                setup_list_.Add(new SetupInfo(c, scene, executer, inf));
            });
            go.TryGetComponent<RectTransform>((rt) =>
            {
                new_contents.Add(rt);
            });

            i++;
        }
        // content_rects now lists the cells in gacha order, so selector index i corresponds to
        // gacha_info_list_[i].
        content_rects = new_contents;

        // UI設定前に判断してなかったのでここでやっておく
        selected_index_ = gacha_info_list_.FindIndex((obj) => obj.job_id == default_job);
        // A job id with no matching gacha falls back to the first gacha.
        if (selected_index_ < 0) selected_index_ = 0;

        // The base selector is set up on the new content before the cells are bound and before
        // SetJob chooses the index.
        Setup(true);

        // center arrows
        if (gacha_info_list_.Count <= 1)
        {
            ga_center_arrow_l.gameObject.SetActive(false);
            ga_center_arrow_r.gameObject.SetActive(false);
        }
        else
        {
            ga_center_arrow_l.gameObject.SetActive(true);
            ga_center_arrow_r.gameObject.SetActive(true);

            ga_center_arrow_l.onClick.RemoveAllListeners();
            ga_center_arrow_l.onClick.AddListener(() =>
            {
                // The left arrow wraps: with 4 gachas and selection 0, _selected becomes 3. The
                // selector moves to CurrentIndex - 1, while the reported index is computed
                // separately.
                var _selected = selected_index_ > 0 ? selected_index_ - 1 : gacha_info_list_.Count - 1;
                SetIndex(CurrentIndex - 1, 0.25f);
                OnChangeIndex(_selected);
            });

            ga_center_arrow_r.onClick.RemoveAllListeners();
            ga_center_arrow_r.onClick.AddListener(() =>
            {
                // The right arrow wraps the other way: with 4 gachas and selection 3, _selected
                // becomes 0.
                var _selected = selected_index_ < gacha_info_list_.Count - 1 ? selected_index_ + 1 : 0;
                SetIndex(CurrentIndex + 1, 0.25f);
                OnChangeIndex(_selected);
            });
        }

        // Cells are bound only after the list, index and arrows are ready, using the pairs
        // gathered in the first pass.
        foreach(var setup in setup_list_)
        {
            setup.cell.Setup(setup.scene, setup.executer, setup.inf);
        }

        // SetJob moves to the default job's gacha and raises OnChangeGacha. If no gacha has that
        // job, nothing moves and no event is raised, though selected_index_ is already 0.
        SetJob(default_job);
    }


    /// <summary>
    /// Gachas without box info are left untouched. For each hit, its rarity and kind choose one
    /// rarity bucket to lower by one. A bucket with extra_flag 1 only counts hits whose kind equals
    /// abilityKindExtraFlag, and one with extra_flag 0 only counts the rest. A hit matching no
    /// bucket changes nothing.
    /// </summary>
    public void UpdateBoxArea(GachaResponse result , GachaInfo ginf)
    {
        if (ginf.boxInfo == null) return;
        foreach(GachaHitInfo hitInfo in result.gachaHitList)
        {
            int rarityId = 0;
            int abilityKind = 0;
            int abilityKindExtraFlag = 0;
            if (hitInfo.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP)  // 装備
            {
                CpEquipmentStatusInfo aInfo = new CpEquipmentStatusInfo(hitInfo.aid, EnumDefine.Element.INVALID);
                rarityId = aInfo.RarityId;
                abilityKind = aInfo.EquipmentData.EquipmentType;
                abilityKindExtraFlag = 2;
            }
            else
			{
                AbilityInfo aInfo = new AbilityInfo(hitInfo.aid, (EnumDefine.ASSET_CATEGORY)hitInfo.acid, AbilityInfo.kInitialExp);
                rarityId = aInfo.AbilityData.RarityId;
                abilityKind = aInfo.AbilityData.AbilityKind;
                abilityKindExtraFlag = 2;
            }

            foreach(GachaRarityList rarityInfo in ginf.boxInfo.rarityList)
            {
                if (rarityInfo.rarity_id == rarityId)
                {
                    if(rarityInfo.extra_flag == 1 && abilityKind == abilityKindExtraFlag)
                    {
                        rarityInfo.remainNumber--;
                        break;
                    }
                    else if(rarityInfo.extra_flag == 0 && abilityKind != abilityKindExtraFlag)
                    {
                        rarityInfo.remainNumber--;
                        break;
                    }
                }
            }
        }
        // The total is rebuilt as the sum of the bucket counts, so buckets of 5, 3 and 0 give 8.
        ginf.boxInfo.totalRemainNumber = 0;
        foreach (GachaRarityList rarityInfo in ginf.boxInfo.rarityList)
        {
            ginf.boxInfo.totalRemainNumber += rarityInfo.remainNumber;
        }
        detail_cell_list_.ForEach((c) => 
        {
            // Only cells whose GachaInfo is ginf refresh their box area.
            if (c.GachaInfo == ginf) c.UpdateBoxArea();
        });
    }

    public void UpdateTicketButton()
    {
        detail_cell_list_.ForEach((c) => c.UpdateTicketButton());
    }

    private void SetJob(int job_id)
    {
        if (gacha_info_list_ == null) return;
        var index = gacha_info_list_.FindIndex((g) => g.job_id == job_id);
        if (index < 0) return;

        SetIndex(index, 0.25f);
        OnChangeIndex(index);
    }

    /// <summary>
    /// Records the index and reports the gacha at it. Before any Setup, nothing is reported.
    /// </summary>
    protected override void OnChangeIndex(int index)
    {
        selected_index_ = index;
        if (OnChangeGacha != null && gacha_info_list_ != null)
            OnChangeGacha(gacha_info_list_[selected_index_]);
    }

    /// <summary>
    /// Returns null before the first Setup, and afterwards the gacha at the selected index.
    /// </summary>
    public GachaInfo GetCurrentGachaInfo()
    {
        if (gacha_info_list_ != null)
            return gacha_info_list_[selected_index_];

        return null;
    }
}
}

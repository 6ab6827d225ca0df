/*
 * Lays out one block of a closet detail table, a title plus rows of up to five equipment icons,
 * fetching the block's data from CpClosetDetailViewController by BlockIndex. CreateInnerCell
 * builds the rows once and has to run before Layout, Disable, AttachEquipmentThumbnail or
 * AttachSlotIndexImage, which walk the row binders in order with one running count across rows, so
 * the nth icon overall maps to EquipmentList[n]. Taps report the block index; long taps from a row
 * are relayed as block, row and icon index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class CpClosetDetailViewCell : CpTableViewCell
{
	/// <summary>
	/// Icons per row; sets the row count and matches the five long tap handlers on each row binder.
	/// </summary>
	public static readonly int kNumberOfIconsInLine = 5;
	static readonly float kTitleContentsPosition = -32.0f;
	/// <summary>
	/// Vertical step per icon row before the bias is added; its size equals the 112 per row
	/// reserved by the block param's height.
	/// </summary>
	static readonly float kButtonContentsHeight = -112.0f;

	private event System.Action<int> OnTapCell;
	private event System.Action<int, int, int> OnLongTapCell;

	[SerializeField]
	protected RectTransform         trans_anchor_;
	[SerializeField]
	protected RectTransform         trans_titile_;
	[SerializeField]
	protected Text                  text_titile_;

	protected CpClosetCellBinder    closet_cell_binder_;

	/// <summary>
	/// ClosetIndex and BlockIndex both read and write this one field; -1 until the owner assigns
	/// it.
	/// </summary>
	protected int                   closet_index_ = -1;
	public int                      ClosetIndex { get { return closet_index_; } set { closet_index_ = value; } }

	public int                      BlockIndex { get { return closet_index_; } set { closet_index_ = value; } }

	protected float                 icon_height_bias_;
	public float                    IconHeightBias { get{ return icon_height_bias_; } set { icon_height_bias_ = value; } }

	protected CpClosetDetailViewController               closet_list_controller_;
	public CpClosetDetailViewController                      ClosetListController { get { return closet_list_controller_; } set { closet_list_controller_ = value; } }

	/// <summary>
	/// Built once by CreateInnerCell, which the other row methods rely on.
	/// </summary>
	protected List<CpClosetDetailViewCellBinderList>    list_cell_binder_;

	public static CpClosetDetailViewCell AddComponentTo(GameObject target)
	{
		return target.AddComponent<CpClosetDetailViewCell>();
	}


    public void Disable()
    {
        foreach (var binder in list_cell_binder_)
        {
            foreach (var b in binder.BinderList)
            {
                b.gameObject.SetActive(false);
            }
        }
    }

    public override void Layout()
    {
        var block = closet_list_controller_.GetCellBlockParamAtIndex(BlockIndex);
        text_titile_.text = block.BlockTitle;
        
        int total = block.EquipmentList.Count;
        int count = 0;
        
        // count runs across rows: with 7 items and 2 rows, row 0 shows items 0 to 4, and row 1
        // shows items 5 and 6 and hides its last three icons.
        foreach (var binder in list_cell_binder_)
        {
            foreach (var b in binder.BinderList)
            {
                if (count >= total)
                {
                    b.gameObject.SetActive(false);
                    continue;
                }
                b.gameObject.SetActive(true);
                b.SetLockIcon(block.EquipmentList[count].SpriteLock);
                b.SetEquipmentBG(block.EquipmentList[count].SpriteBG);
                b.SetEquipmentAttribute(block.EquipmentList[count].Element);
                b.SetEquipmentPosition(block.EquipmentList[count].EquipType);
                count++;
            }
        }
    }
    
    public void AttachEquipmentThumbnail()
    {
        var block = closet_list_controller_.GetCellBlockParamAtIndex(BlockIndex);

        int total = block.EquipmentList.Count;
        int count = 0;

        foreach (var binder in list_cell_binder_)
        {
            // Stops at the first icon past the item count, leaving the remaining icons as they
            // were; a user equipment id of 0 clears the icon instead of loading a thumbnail.
            if (count >= total)
            {
                break;
            }
            foreach (var b in binder.BinderList)
            {
                if (count >= total)
                {
                    break;
                }
                if (block.EquipmentList[count].UserEquipmentId > 0)
                { 
                    b.SetEquipmentThumbnail(block.EquipmentList[count].AssetCategory, block.EquipmentList[count].ThumbnailPath);
                }
                else
                {
                    b.Reset();
                }
                count++;
            }
        }
    }

    public void AttachSlotIndexImage(Graphic.CpSpriteManager sprite_manager, int start_index)
    {
        var block = closet_list_controller_.GetCellBlockParamAtIndex(BlockIndex);

        int total = block.EquipmentList.Count;
        int count = 0;

        foreach (var binder in list_cell_binder_)
        {
            if (count >= total)
            {
                break;
            }
            foreach (var b in binder.BinderList)
            {
                if (count >= total)
                {
                    break;
                }
                // Slot numbers follow the icon order from start_index: start_index 1 gives sprite
                // names tximg_bc_num1, tximg_bc_num2 and so on.
                b.SetSlotIndexImage(sprite_manager.GetSprite("tximg_bc_num" + start_index));
                start_index++;
                count++;
            }
        }
    }




    public void OnClick_Tap()
    {
        if (OnTapCell != null)
        {
            OnTapCell(closet_index_);
        }
    }

    public void CreateInnerCell()
    {
        if (list_cell_binder_ == null)
        {
            list_cell_binder_ = new List<CpClosetDetailViewCellBinderList>();
        }
        // Returns early once rows exist, so repeated calls neither duplicate rows nor subscribe to
        // OnLongTap twice.
        if (list_cell_binder_.Count > 0)
        {
            return;
        }

        var block = ClosetListController.GetCellBlockParamAtIndex(BlockIndex);

        int total = block.EquipmentList.Count;
        // Ceiling division: 7 items give (7 + 4) / 5 = 2 rows, 0 items give 0 rows.
        int lines = (total + kNumberOfIconsInLine - 1) / kNumberOfIconsInLine;

        Vector2 work_pos = Vector2.zero;
        
        for (int i = 0; i < lines; i++)
        {
            var cell = ClosetListController.CreateBlockInnerCell();
            // A null cell is skipped, yet the next row still uses the next index and offset, so a
            // gap is left in its place.
            if (cell == null)
            {
                continue;
            }
            var binder = cell.GetComponent<CpClosetDetailViewCellBinderList>();
            binder.LineIndex = i;
            binder.OnLongTap += OnLongTap_Callback;
            list_cell_binder_.Add(binder);

            RectTransform rect = cell.GetComponent<RectTransform>();

            rect.SetParent(trans_anchor_, false);
            // Offset grows before use, so with zero bias row 0 sits at y = -112 and row 1 at -224
            // under the anchor.
            work_pos.y += kButtonContentsHeight + icon_height_bias_;
            rect.anchoredPosition = work_pos;
        }

        if(lines > 0)
        {
            trans_titile_.anchoredPosition = new Vector2(0f, kTitleContentsPosition);
        }
        trans_anchor_.anchoredPosition = new Vector2(0f, ((ClosetListController.CellSizeForRowAtIndexPath(BlockIndex)) * 0.5f));
    }
    
    protected void OnLongTap_Callback(int line_index, int icon_index)
    {
        if (OnLongTapCell != null)
        {
            OnLongTapCell(BlockIndex, line_index, icon_index);
        }
    }

    /// <summary>
    /// Assignment replaces any earlier handler rather than adding to it; SetTapCallback does the
    /// same.
    /// </summary>
    public void SetLongTapCallback(System.Action<int, int, int> callback)
    {
        OnLongTapCell = callback;
    }
    public void SetTapCallback(System.Action<int> callback)
    {
        OnTapCell = callback;
    }
}
}

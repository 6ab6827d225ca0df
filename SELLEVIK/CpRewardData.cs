/*
 * Holds one reward as an item type, id and count, plus a previous item type, each starting at -1
 * until assigned.
 */
using UnityEngine;

public class CpRewardData
{
	private int before_item_type_ = -1;
	private int item_type_ = -1;
	private int item_id_ = -1;
	private int item_num_ = -1;

	public int BeforeItemType
	{
		get { return before_item_type_; }
		set { before_item_type_ = value; }
	}

	public int ItemType
	{
		get { return item_type_; }
		set { item_type_ = value; }
	}

	public int ItemId
	{
		get { return item_id_; }
		set { item_id_ = value; }
	}

	public int ItemNum
	{
		get { return item_num_; }
		set { item_num_ = value; }
	}
}

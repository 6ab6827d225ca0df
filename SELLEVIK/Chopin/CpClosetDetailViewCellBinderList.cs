/*
 * Holds the icon binders of one row and turns a long tap on any of its five icons into an
 * OnLongTap event carrying the row index and the icon's fixed position, 0 to 4. The GameObject
 * argument of each handler is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
public class CpClosetDetailViewCellBinderList : MonoBehaviour
{
	public event System.Action<int, int> OnLongTap;

	[SerializeField]
	private List<CpClosetDetailViewCellBinder>  list_;
	public List<CpClosetDetailViewCellBinder>   BinderList { get{ return list_; } }

	private int                                 line_index_ = -1;
	/// <summary>
	/// -1 until CreateInnerCell sets it to the row's position.
	/// </summary>
	public int                                  LineIndex { get { return line_index_; } set { line_index_ = value; } }

	public void OnLongTap_Cell00(GameObject go)
	{
		if (OnLongTap != null)
		{
			OnLongTap(line_index_, 0);
		}
	}

	public void OnLongTap_Cell01(GameObject go)
	{
		if (OnLongTap != null)
		{
			OnLongTap(line_index_, 1);
		}
	}

	public void OnLongTap_Cell02(GameObject go)
	{
		if (OnLongTap != null)
		{
			OnLongTap(line_index_, 2);
		}
	}

	public void OnLongTap_Cell03(GameObject go)
	{
		if (OnLongTap != null)
		{
			OnLongTap(line_index_, 3);
		}
	}

	public void OnLongTap_Cell04(GameObject go)
	{
		if (OnLongTap != null)
		{
			OnLongTap(line_index_, 4);
		}
	}

}
}

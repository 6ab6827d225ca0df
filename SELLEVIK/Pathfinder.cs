using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over the field's grid: Tilesize cells from MapStartPosition to MapEndPosition on
/// the x/z plane, one Node a cell. FindPath hands the callback the cell positions from the one
/// after the start to the goal, or an empty list when no path reaches the goal.
/// </summary>
public class Pathfinder : MonoBehaviour
{
	public static Pathfinder Instance { get; private set; }

	public float Tilesize = 1f;
	public Vector2 MapStartPosition;
	public Vector2 MapEndPosition;
	public Node[,] Map;

	private int width_;
	private int height_;

	void Awake()
	{
		Instance = this;
		CreateMap();
	}

	/// <summary>
	/// Lays out the grid of walkable nodes over the map area.
	/// </summary>
	public void CreateMap()
	{
		width_ = Mathf.FloorToInt((MapEndPosition.x - MapStartPosition.x) / Tilesize) + 1;
		height_ = Mathf.FloorToInt((MapEndPosition.y - MapStartPosition.y) / Tilesize) + 1;
		Map = new Node[width_, height_];
		for (int y = 0; y < height_; y++)
		{
			for (int x = 0; x < width_; x++)
			{
				Map[x, y] = new Node(x, y, 0f, y * width_ + x, MapStartPosition.x + x * Tilesize, MapStartPosition.y + y * Tilesize, true);
			}
		}
	}

	public void FindPath(Vector3 startPosition, Vector3 endPosition, Action<List<Vector3>> listMethod)
	{
		listMethod(FindPath(startPosition, endPosition));
	}

	private List<Vector3> FindPath(Vector3 startPosition, Vector3 endPosition)
	{
		var path = new List<Vector3>();
		Node start = NodeAt(startPosition);
		Node goal = NodeAt(endPosition);
		if (start == null || goal == null || !goal.walkable) return path;

		foreach (Node n in Map) { n.parent = null; n.G = n.H = n.F = 0; n.sortedIndex = -1; }
		var open = new List<NodeSearch>();
		var closed = new HashSet<int>();
		open.Add(new NodeSearch(start.ID, 0));
		start.sortedIndex = 0;
		var sorter = new SortOnFvalue();

		while (open.Count > 0)
		{
			open.Sort(sorter);
			Node current = NodeById(open[0].ID);
			open.RemoveAt(0);
			if (!closed.Add(current.ID)) continue;
			if (current == goal)
			{
				for (Node n = goal; n != start; n = n.parent) path.Add(new Vector3(n.xCoord, n.yCoord, n.zCoord));
				path.Reverse();
				return path;
			}
			for (int dy = -1; dy <= 1; dy++)
			{
				for (int dx = -1; dx <= 1; dx++)
				{
					if (dx == 0 && dy == 0) continue;
					int x = current.x + dx, y = current.y + dy;
					if (x < 0 || y < 0 || x >= width_ || y >= height_) continue;
					Node next = Map[x, y];
					if (!next.walkable || closed.Contains(next.ID)) continue;
					// A diagonal step may not cut the corner of a wall.
					if (dx != 0 && dy != 0 && (!Map[current.x + dx, current.y].walkable || !Map[current.x, current.y + dy].walkable)) continue;
					int g = current.G + (dx != 0 && dy != 0 ? 14 : 10);
					if (next.sortedIndex >= 0 && g >= next.G) continue;
					next.parent = current;
					next.G = g;
					int ax = Math.Abs(goal.x - x), ay = Math.Abs(goal.y - y);
					next.H = 14 * Math.Min(ax, ay) + 10 * Math.Abs(ax - ay);
					next.F = next.G + next.H;
					next.sortedIndex = 0;
					open.Add(new NodeSearch(next.ID, next.F));
				}
			}
		}
		return path;
	}

	private Node NodeAt(Vector3 position)
	{
		if (Map == null) return null;
		int x = Mathf.RoundToInt((position.x - MapStartPosition.x) / Tilesize);
		int y = Mathf.RoundToInt((position.z - MapStartPosition.y) / Tilesize);
		if (x < 0 || y < 0 || x >= width_ || y >= height_) return null;
		return Map[x, y];
	}

	private Node NodeById(int id)
	{
		return Map[id % width_, id / width_];
	}
}

/*
 * AStar has AGrid build the node links, and then FindPath checks the endpoints and runs Search.
 * Search expands nodes through their links using a BinaryHeap open list ordered by f, and
 * BuildPath follows Parent pointers back from the end node. Node state is not cleared between
 * searches; instead each search gets a new version number, and any node whose Version differs
 * counts as unvisited. m_Heuristic is assigned only in InitAStar, so InitAStar must run before any
 * search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// A*寻路
/// </summary>
public class AStar
{

	public AStarSearchType SearchType;

	public void InitAStar(ANode[] nodes, Vector2Int size, Vector2Int offset)
	{
		var rect = GetMapRect(size, offset);

		// Euclidian2 returns the squared distance, so an offset of (3, 4) gives 25 rather than 5.
		m_Heuristic = Euclidian2;
		m_Grid.CalculateLinks(nodes, size, rect, offset);
	}

	private RectInt GetMapRect(Vector2Int size, Vector2Int offset)
	{
		return new RectInt(offset.x, offset.y, size.x + offset.x, size.y + offset.y);
	}

	private Func<ANode, ANode, float> m_Heuristic;

	private BinaryHeap m_Open = new BinaryHeap();

	private AGrid m_Grid = new AGrid();

	private List<ANode> m_Path = new List<ANode>();
	private int m_NowVersion = 1;

	private float m_StraightCost = 1.0f;

	private float m_DiagCost = (float)Math.Sqrt(2);

	public readonly Vector2 EmptyPos = new Vector2(-1f, -1f);
	private float TwoOneTwoZero = 2 * (float)Math.Cos(1.0471975511965976);
	public List<ANode> FindPath(Vector2Int bp, Vector2Int ep)
	{
		ANode startNode = m_Grid.GetNode(bp.x, bp.y);
		if (startNode == null || !startNode.Walkable) {
			Singleton<LogMgr>.Instance.LogWarning("无效的起点位置:" + bp, " 重新寻找附近有效位置。");
			// Only the four orthogonal neighbours are tried, and the first walkable one wins.
			startNode = GetNearValidNode(bp);
		}
		if (startNode == null) {
			Singleton<LogMgr>.Instance.LogWarning("无效的起点位置:" + bp);
			return null;
		}

		ANode endNode = m_Grid.GetNode(ep.x, ep.y);
		if (endNode == null) {
			Singleton<LogMgr>.Instance.LogWarning("无效的终点位置:" + ep);
			return null;
		}

		// A zero distance means start and end are the same cell, so a one-node path is returned
		// without searching.
		if (Vector2Int.Distance(startNode.IsoPosition, ep) <= 0) {
			var tempPath = new List<ANode>();
			tempPath.Add(endNode);
			return tempPath;
		}

		// A new version number makes every node's previous scores stale without touching them.
		m_NowVersion++;
		startNode.g = 0;

		return Search(startNode, endNode, m_NowVersion);
	}

	private ANode GetNearValidNode(Vector2Int position)
	{
		int length = MapType.FourDirection.Length;
		for (int i = 0; i < length; i++) {
			Vector2Int nPos = position + MapType.FourDirection[i];
			var node = GetNode(nPos.x, nPos.y);
			if (node != null && node.Walkable) {
				return node;
			}
		}
		return null;
	}

	public List<ANode> FindStrollPath(Vector2Int bp, int step)
	{
		ANode startNode = m_Grid.GetNode(bp.x, bp.y);
		if (startNode == null || startNode.Links == null || startNode.Links.Count <= 0) {
			Singleton<LogMgr>.Instance.LogError("无效的起点位置:" + bp);
			return null;
		}
		List<ANode> list = new List<ANode>();
		list.Add(startNode);

		startNode.Parent = null;
		// Each step moves on from the last node via GetNextValidNode; null results are not added,
		// so the list can hold fewer than step + 1 nodes.
		for (; step > 0; step--) {
			startNode = m_Grid.GetNextValidNode(startNode, true);
			if (startNode != null) {
				list.Add(startNode);
			}
		}
		return list;
	}

	public void SetNodeType(int x, int y, AStarNodeState type)
	{
		m_Grid.SetNodeType(x, y, type);
	}

	public bool IsValid(int x, int y)
	{
		var node = GetNode(x, y);
		if (node == null) {
			return false;
		}
		return node.Walkable;
	}

	public List<ANode> Search(ANode startNode, ANode endNode, int version)
	{
		ANode node = startNode;
		node.Version = version;
		m_Open.Reset();

		while (node != endNode) {
			int count = node.Links.Count;
			for (int i = 0; i < count; i++) {
				ANode currNode = node.Links[i].Node;

				var linkCost = node.Links[i].Cost;
				float g = node.g + linkCost;
				float h = m_Heuristic(currNode, endNode);
				float f = g + h;

				// The same version means the node was already reached in this search, so it is
				// updated only when the new f is lower, and then moved up in the heap. Example:
				// start g 0, link cost 1, end offset (3, 4) gives g 1, h 25, f 26.
				if (currNode.Version == version) {
					if (currNode.f > f) {
						currNode.f = f;
						currNode.g = g;
						currNode.h = h;
						currNode.Parent = node;
						SiftUpOpen(currNode);
					}
				} else {
					currNode.f = f;
					currNode.g = g;
					currNode.h = h;
					currNode.Parent = node;
					m_Open.Insert(currNode);
					currNode.Version = version;
				}
			}

			// A count of 1 means only the null slot at index 0 is left, so the open list is empty.
			if (m_Open.Count == 1) {
				// 没找到路
				return null;
			}

			node = m_Open.Pop();
		}

		return BuildPath(startNode, endNode);
	}

	private void SiftUpOpen(ANode value)
	{
		var nodes = m_Open.Nodes;
		// IndexOf is a linear scan; the node is then swapped upward as in Insert, because its f
		// just dropped.
		int index = nodes.IndexOf(value);
		ANode temp;
		for (int parent = index >> 1; index > 1 && nodes[index].f < nodes[parent].f; index = parent, parent = index >> 1) {
			temp = nodes[index];
			nodes[index] = nodes[parent];
			nodes[parent] = temp;
		}
	}

	private List<ANode> BuildPath(ANode startNode, ANode endNode)
	{
		m_Path.Clear();

		var node = endNode;
		while (node != startNode) {
			// Walking Parent from the end and inserting at the front yields start-to-end order,
			// with the start node excluded and the end node included.
			m_Path.Insert(0, node);
			node = node.Parent;
		}

		if (m_Path.Count > 0) {
			// A copy is returned because m_Path is reused by the next call.
			return m_Path.ToList();
		}
		return null;
	}

	public void UpdateLinks(int x, int y)
	{
		m_Grid.UpdateLinks(x, y);
	}

	// 曼哈顿距离
	public float Manhattan(ANode node, ANode endNode)
	{
		return Math.Abs(node.x - endNode.x) + Math.Abs(node.y - endNode.y);
	}

	public float Manhattan2(ANode node, ANode endNode)
	{
		float dx = Math.Abs(node.x - endNode.x);
		float dy = Math.Abs(node.y - endNode.y);

		// The |dx - dy| / 1000 term breaks ties: dx 3, dy 1 gives 4.002.
		return dx + dy + Math.Abs(dx - dy) / 1000.0f;
	}

	// 欧几里德距离
	public float Euclidian(ANode node, ANode endNode)
	{
		float dx = node.x - endNode.x;
		float dy = node.y - endNode.y;
		return (float)Math.Sqrt(dx * dx + dy * dy) * 1;
	}

	// 中国跳棋 距离
	public float ChineseCheckersEuclidian2(ANode node, ANode endNode)
	{
		int row = (int)(node.y / TwoOneTwoZero);
		float dx = node.x + node.y / 2 - endNode.x - endNode.y / 2;
		float dy = row - endNode.y / TwoOneTwoZero;

		return (float)Math.Sqrt(dx * dx + dy * dy);
	}
	// 欧几里德距离2
	public float Euclidian2(ANode node, ANode endNode)
	{
		float dx = node.x - endNode.x;
		float dy = node.y - endNode.y;

		return dx * dx + dy * dy;
	}

	// 对角线距离
	public float Diagonal(ANode node, ANode endNode)
	{
		float dx = Math.Abs(node.x - endNode.x);
		float dy = Math.Abs(node.y - endNode.y);

		float diag = Math.Min(dx, dy);
		float straight = dx + dy;

		// Example dx 3, dy 1: one diagonal step costs about 1.414 and two straight steps cost 2,
		// for about 3.414.
		return m_DiagCost * diag + m_StraightCost * (straight - 2 * diag);
	}

	public ANode GetNode(int x, int y)
	{
		return m_Grid.GetNode(x, y);
	}

	public ANode[] NodeStore => m_Grid.NodeStore;
}

/// <summary>
/// 当前算法属于专门针对A*的存储结构而生，不作具体堆的其他情况
/// </summary>
public class BinaryHeap
{
	//A*存储openlist的结构 完全二叉树
	public List<ANode> Nodes = new List<ANode>();

	public void Insert(ANode value)
	{
		int index = Nodes.Count;
		Nodes.Add(value);

		ANode temp;
		// The root sits at index 1 and the children of i at 2i and 2i + 1; index > 1 stops the
		// climb at the root, so the null at index 0 is never compared.
		for (int parent = index >> 1; index > 1 && JustMin(Nodes[index], Nodes[parent]); index = parent, parent = index >> 1) {
			temp = Nodes[index];
			Nodes[index] = Nodes[parent];
			Nodes[parent] = temp;
		}
	}

	public ANode Pop()
	{
		int number = 1;
		// Index 1 holds the smallest f. The last element replaces it and sinks by swapping with
		// its smaller child while that child's f is lower. At least one real node must be present.
		var a = Nodes[number];

		int end = Nodes.Count - 1;
		Nodes[number] = Nodes[end];

		Nodes.RemoveAt(end);

		int max = number;
		int length = Nodes.Count;

		int left, right, min;
		ANode temp;
		left = max << 1;
		right = left + 1;
		min = 0;

		while (left < length) {
			if (right < length) {
				min = JustMin(Nodes[right], Nodes[left]) ? right : left;
			} else {
				min = left;
			}
			if (!JustMin(Nodes[min], Nodes[max])) {
				break;
			}
			temp = Nodes[max];
			Nodes[max] = Nodes[min];
			Nodes[min] = temp;
			max = min;
			left = max << 1;
			right = left + 1;
		}

		return a;
	}

	public int Count => Nodes.Count;

	//判断前者f否小于后者 
	private bool JustMin(ANode x, ANode y)
	{
		return x.f < y.f;
	}

	public void Reset()
	{
		Nodes.Clear();
		//第一个为空不使用，满二叉树方便从1递增索引
		Nodes.Add(null);
	}
}

/*
 * Grid cell that serves as both an A* search node and a pooled object. It holds iso coordinates,
 * the f, g and h scores, a Parent back-pointer and its outgoing links. Version records which
 * search last wrote its scores.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ANode : IPoolInstance, IComparable<ANode>
{
	private Vector3 m_Position = Vector3.zero;
	public Vector3 Position {
		get { return m_Position; }
		set { m_Position = value; }
	}

	private Vector2Int m_IsoPosition = Vector2Int.zero;
	public Vector2Int IsoPosition {
		get { return m_IsoPosition; }
		set { m_IsoPosition = value; }
	}

	public int x {
		get { return m_IsoPosition.x; }
		set { m_IsoPosition.x = value; }
	}

	public int y {
		get { return m_IsoPosition.y; }
		set { m_IsoPosition.y = value; }
	}

	public float f;
	public float g;
	public float h;
	public float ExtraCost;
	public AStarNodeState Type;
	/// <summary>
	/// Buildable and HasSundries cells also count as walkable.
	/// </summary>
	public bool Walkable => Type == AStarNodeState.Walkable || Type == AStarNodeState.Buildable || Type == AStarNodeState.HasSundries;
	public bool Buildable => Type == AStarNodeState.Buildable;

	public ANode Parent;
	public List<ALink> Links;
	public int Version;
	public float TempDistance;

	public void ClearLinkParent()
	{
		if (Links != null && Links.Count > 0) {
			for (int i = 0, max = Links.Count; i < max; i++) {
				Links[i].Node.Parent = null;
			}
		}
	}

	public void Impl()
	{
		x = 0;
		y = 0;
		f = 0;
		g = 0;
		h = 0;
		ExtraCost = 0;
		// 1 equals the starting m_NowVersion in AStar, which is incremented before every search,
		// so a freshly reset node never looks already visited.
		Version = 1;
	}

	// 池对象回收时调用
	public void Recover()
	{
		Parent = null;
		RecyLinks();
	}
	public void RecyLinks()
	{
		if (Links != null) {
			for (int i = 0, max = Links.Count; i < max; i++) {
				ALink.RecyLink(Links[i]);
			}
			Links.Clear();
		}
	}

	public int CompareTo(ANode other)
	{
		if (TempDistance > other.TempDistance) {
			return 1;
		} else if (TempDistance < other.TempDistance) {
			return -1;
		}
		// Equal TempDistance gives a random order, so ties do not sort the same way between runs.
		return RandomUtils.GetRandom(-1, 1);
	}
}

/*
 * Keeps the waypoint graph made of the PathPoints under this object and finds routes through it.
 * Awake gathers the points, tidies their links and sets each point's Index to its array position,
 * which the searches use to address the visited and prevs arrays. Searches turn endpoints
 * (GameObjects, positions or PathPoints) into graph points, reset every point's searchWeight, run
 * a Dijkstra search over link weights and wrap the route in a Path. searchWeight is state shared
 * on the points, and GetBestPointFor reads whatever the last search left there. ExecuteInEditMode
 * makes Awake run in the editor too.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Classes.Path;
using System;
using Game.Services;
using Game.UI.Controllers;
using System.Linq;
using Game;

[ExecuteInEditMode]
public class PathData : MonoBehaviour
{
	private PathPoint[] innerPoints;
	public bool Cycle;
	public GameObject PointStart;
	public GameObject PointFinish;

	/// <summary>
	/// Allocated on the first search with the point count, then reused.
	/// </summary>
	private bool[] visited;
	private int[] prevs;

	public MapEntity.eVirtualSortingLayer Layer = MapEntity.eVirtualSortingLayer.DEFAULT;
	public bool MainPath = true;

	public void Awake()
	{
		innerPoints = transform.GetComponentsInChildren<PathPoint>();
		Cleanup();
		for (int i = 0; i < innerPoints.Length; i++)
			innerPoints[i].Index = i;
	}

	public int GetPathCount()
	{
		// Counts direct children, which need not match the number of PathPoints found in Awake.
		return transform.childCount;

	}

	public void RemoveObjectLink(GameObject target)
	{
		foreach (var point in innerPoints)
		{
			if (point.HaveObjectLink(target))
			{
				point.RemoveObjectLink(target);
			}
		}
	}

	public PathPoint[] GetAnnouncedPoints(GameObject obj)
	{
		// Returns points that hold obj as a weak link, as opposed to the regular object links used
		// by GetLinkedPoints.
		return innerPoints.Where(x => x.HaveObjectWeakLink(obj)).ToArray();
	}

	public PathPoint[] GetLinkedPoints(GameObject obj)
	{
		return innerPoints.Where(x => x.HaveObjectLink(obj)).ToArray();
	}

	public void Cleanup()
	{
		// Each point's link, object-link and weak-link removals are first called with null. Then
		// every point in its links gets CreateLink with this point.
		PathPoint[] points = gameObject.GetComponentsInChildren<PathPoint>();
		foreach (PathPoint pathPoint in points)
		{
			pathPoint.RemoveLink(null);
			pathPoint.RemoveObjectLink(null);
			pathPoint.RemoveObjectWeakLink(null);
			foreach (var link in pathPoint.links)
			{
				link.CreateLink(pathPoint);
			}
		}
	}

	public Path SearchPathAdvanced(GameObject from, GameObject to, int entryIndex = 0)
	{
		// Destination priority: the target's entry point at entryIndex, else its first linked path
		// point, else its own position.
		Vector3 toPosition = to.transform.position;
		if (to.HaveEntryPoint(entryIndex))
		{
			toPosition = to.GetEntryPoint(entryIndex);
		}
		else
		{
			var linkedPoints = GetLinkedPoints(to);
			if (linkedPoints.Length > 0)
			{
				toPosition = linkedPoints[0].transform.position;
			}
		}

		// Starts from the Mover's current position when the object has a Mover, otherwise from its
		// transform; either is boxed as a Vector3 for SearchPath.
		Path path = SearchPath(from.GetComponent<Mover>() != null ? from.GetComponent<Mover>().GetCurrentPosition() : (object)from.transform.position, toPosition);
		if (path.IsValid() && path.walkPoints.Length > 1)
		{
			if(entryIndex < 0)
			{
				// если точка не задана и из точки стоимя можно двигаться в несколько направлений - выбираем ближайшее
				int entrycount = 0;
				// Counts entry points 0 to 3. With exactly one, entryIndex becomes that one; with
				// several, the one nearest the path's end wins.
				for (int i = 0; i < 4; i++)
				{
					if (to.HaveEntryPoint(i))
					{
						entrycount++;
						entryIndex = i;
					}
				}
				if (entrycount > 1)
				{
					entryIndex = 0;
					float minDistance = Vector2.Distance(to.GetEntryPoint(entryIndex), path.walkPoints[path.walkPoints.Length - 1]);
					for (int i = 1; i < 4; i++)
					{
						if (to.HaveEntryPoint(i))
						{
							float dist = Vector2.Distance(to.GetEntryPoint(i), path.walkPoints[path.walkPoints.Length - 1]);
							if (dist < minDistance)
							{
								entryIndex = i;
								minDistance = dist;
							}
						}
					}
				}
			}
			if (to.HaveEntryPoint(entryIndex))
			{
				// If to minigame has entry point "to.GetEntryPoint(entryIndex)", then nearest ponts to 
				// last path point have to be changed by "to.GetEntryPoint(entryIndex)"
				for (int i = (path.walkPoints.Length - 1); i > 1; --i)
				{
					// Walks back from the end, replacing points that lie closer to the target's
					// center than the entry point does, going no lower than index 2. Example: with
					// the entry 3 units from the center, last points at 1 and 2 units are
					// replaced, and one at 4 units stops the walk.
					if (Vector2.Distance(path.walkPoints[i], to.transform.position) < Vector2.Distance(to.GetEntryPoint(entryIndex), to.transform.position))
					{
						path.walkPoints[i] = to.GetEntryPoint(entryIndex);
						continue;
					}
					break;
				}
				// The final point is set to the entry point even when no others were replaced.
				path.walkPoints[path.walkPoints.Length - 1] = to.GetEntryPoint(entryIndex);
			}
		}
		return path;
	}

	public PathPoint GetPointAttached(GameObject go)
	{
		for (int i = 0; i < innerPoints.Length; i++)
		{
			if (innerPoints[i] != null && innerPoints[i].HaveObjectLink(go))
			{
				return innerPoints[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Among points linked to go, picks the one with the lowest searchWeight as left by the last
	/// search, taking the first on ties. With no linked points, it falls back to the point nearest
	/// by position.
	/// </summary>
	public PathPoint GetBestPointFor(GameObject go)
	{
		List<PathPoint> bestPoints = new List<PathPoint> ();
		for (int i = 0; i < innerPoints.Length; i++)
		{
			if (innerPoints[i].HaveObjectLink(go))
			{
				bestPoints.Add(innerPoints[i]);
			}
		}

		if (bestPoints.Count > 0)
			return FindTruePoint(bestPoints);

		return GetNearestPathPoint(go.transform.position);
	}

	private PathPoint FindTruePoint(List<PathPoint> bestPoints)
	{
		var minWeight = bestPoints.Min(p => p.searchWeight);
		return bestPoints.FirstOrDefault(p => p.searchWeight == minWeight);
	}

	public Path SearchPathGameObject(GameObject from, GameObject to, bool CutLast = true)
	{
		PathPoint fromPoint = GetBestPointFor(from);

		PathPoint toPoint = GetBestPointFor(to);

		return SearchPathOptimal(fromPoint, toPoint, CutLast);
	}

	public Path SearchPath(object from, object to, bool CutLast = true)
	{
		// Each end may be a Vector3, which is snapped to the nearest point, or a PathPoint; any
		// other type becomes null.
		var fromPoint = from is Vector3 ? GetNearestPathPoint((Vector3)from) : from as PathPoint;
		var toPoint = to is Vector3 ? GetNearestPathPoint((Vector3)to) : to as PathPoint;

		return SearchPathOptimal(fromPoint, toPoint, CutLast);
	}

	private PathPoint GetNearestPathPoint(Vector3 position)
	{
		// Distance is measured in x and y only. The first of equal distances wins, and an empty
		// graph gives null.
		position.z = 0;
		float minDistance = float.MaxValue;
		PathPoint nearest = null;
		for (int i = 0; i < innerPoints.Length; i++)
		{
			Vector3 pos = innerPoints[i].transform.position;
			pos.z = 0;
			if (Vector3.Distance(position, pos) < minDistance)
			{
				minDistance = Vector3.Distance(position, pos);
				nearest = innerPoints[i];
			}
		}
		return nearest;
	}

	public Path SearchPathOptimal(PathPoint from, PathPoint to, bool CutLast)
	{
		// Weights must be reset before each search, since Dijkstra starts from them.
		CleanupSearch();
		List<PathPoint> path = new List<PathPoint>();
		DijkstraSearch(from, to, path);
		// The route is built from the destination back to the start, so it is reversed, and
		// CutLast then drops the destination. Example from A to C via B: [C,B,A], then [A,B,C],
		// then [A,B].
		path.Reverse();
		if (CutLast)
		{
			path.RemoveAt(path.Count - 1);
		}
		Path pathResult;
		pathResult = new Path {points = path.ToArray()};
		pathResult.InitWalkpoints();
		return pathResult;
	}

	private void DijkstraSearch(PathPoint from, PathPoint to, List<PathPoint> path)
	{
		if (innerPoints == null)
			return;
		if (visited == null)
			visited = new bool[innerPoints.Length];
		if (prevs == null)
			prevs = new int[innerPoints.Length];

		Array.Clear(visited, 0, innerPoints.Length);
		Array.Clear(prevs, 0, innerPoints.Length);

		// -1 marks no predecessor and ends path reconstruction.
		for (int i = 0; i < innerPoints.Length; i++)
			prevs[i] = -1;

		int fromIdx = from.Index;
		int toIdx = to.Index;

		if (innerPoints[fromIdx] != null)
			innerPoints[fromIdx].searchWeight = 0;

		while (true)
		{
			// находим еще не посещенную вершину с минимальной меткой
			float min = 100000000;
			int minIdx = -1;
			for (int j = 0; j < innerPoints.Length; j++)
			{
				if (visited[j])
					continue;

				if (innerPoints[j].searchWeight < min)
				{
					min = innerPoints[j].searchWeight;
					minIdx = j;
				}
			}
			// если не нашли, время остановиться
			if (minIdx == -1)
				break;

			// помечаем эту вершину как посещенную
			visited[minIdx] = true;

			// для всех смежных с ней вершин
			for (int i = 0; i < innerPoints[minIdx].links.Length; i++)
			{
				var otherPoint = innerPoints[minIdx].links[i];
				int adjIdx = otherPoint.Index;
				float otherWeight = otherPoint.searchWeight;
				// Relaxation step; an improved weight is rounded to a whole number when stored.
				float nWeight = innerPoints[minIdx].searchWeight + Weight(innerPoints[minIdx], otherPoint);
				if (nWeight < otherWeight)
				{
					otherWeight = nWeight;
					prevs[adjIdx] = minIdx;
					otherPoint.searchWeight = Mathf.RoundToInt(otherWeight);
				}
			}
		}

		// построение пути
		PathPoint currentPoint = to;
		// Follows predecessors from the destination back to the start; if the destination was
		// never reached, only it is added.
		int idx = toIdx;
		while (idx != -1)
		{
			currentPoint = innerPoints[idx];
			if (path != null)
				path.Add(currentPoint);
			// restore path
			idx = prevs[idx];
		}
	}

	private float Weight(PathPoint from, PathPoint to)
	{
		Vector3 fromPos = from.pos;
		fromPos.z = 0;
		Vector3 toPos = to.pos;
		toPos.z = 0;

		// Cost is ten times the flat distance, or 1 when entering a portal point, plus 10,000 per
		// object linked to the entered point. Example: 2.5 units with one object costs 25 + 10,000
		// = 10,025.
		float result = to.LinkedWithPortal () ? 0.1f : Vector3.Distance(fromPos, toPos);

		return result * 10 + to.objectLinks.Length * 10000;
	}

	/// <summary>
	/// Uses a flooding fill from the start and a greedy walk back instead of Dijkstra, and drops
	/// the last point on every call.
	/// </summary>
	public Path SearchPathRaw(PathPoint from, PathPoint to)
	{
		CleanupSearch();
		FillRecursive(from, 0);
		List<PathPoint> path = new List<PathPoint>();
		BuildPath(from, to, path);
		path.Reverse();
		path.RemoveAt(path.Count - 1);

		Path pathResult;
		pathResult = new Path {points = path.ToArray()};
		pathResult.InitWalkpoints();
		return pathResult;
	}

	private void BuildPath(PathPoint from, PathPoint current, List<PathPoint> path)
	{
		path.Add(current);
		// From current, steps to the neighbour with the lowest weight below its own and stops when
		// none is lower, so the recursion depth equals the route length.
		int min = current.searchWeight;
		PathPoint nextCurrent = null;
		for (int i = 0; i < current.links.Length; i++)
		{
			if (current.links[i].searchWeight < min)
			{
				min = current.links[i].searchWeight;
				nextCurrent = current.links[i];
			}
		}
		if (nextCurrent != null)
		{
			BuildPath(from, nextCurrent, path);
		}
	}

	private void FillRecursive(PathPoint point, int weight)
	{
		point.searchWeight = weight;
		for (int i = 0; i < point.links.Length; i++)
		{
			int blockageWeight = 0;
			StickyObstacle stickyObject = null;
			if (point.links[i].objectLinks != null)
			{
				stickyObject = point.links[i].objectLinks.Length > 0 ?
					point.links[i].objectLinks[0].GetComponent<StickyObstacle>() : null;
			}
		
			// Adds 10,000 per linked object only when the first one is a StickyObstacle that is
			// not enabled; other linked objects add nothing here.
			if (point.links[i].objectLinks.Length > 0 && stickyObject != null && !stickyObject.Enabled)
			{
				blockageWeight = point.links[i].objectLinks.Length * 10000;
			}

			// Each hop costs 1 plus the rounded 3D distance plus that penalty. A neighbour is
			// refilled whenever this gives it a lower weight, so a point can be revisited many
			// times.
			int weightLocal = weight + 1 + blockageWeight + Mathf.RoundToInt(Vector3.Distance(point.links[i].transform.position, point.transform.position));
			if (point.links[i].searchWeight == -1 || point.links[i].searchWeight > weightLocal)
			{
				FillRecursive(point.links[i], weightLocal);
			}
		}
	}

	private void CleanupSearch()
	{
		for (int i = 0; i < innerPoints.Length; i++)
		{
			// Starting weight for every point, replaced as the search finds cheaper costs.
			innerPoints[i].searchWeight = 10000000;
		}
	}
}

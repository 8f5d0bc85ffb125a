/*
 * Holds a route as an ordered array of PathPoints plus walkPoints, a matching array of their world
 * positions that the walking and length code read. walkPoints is a snapshot, so any change to
 * points must be followed by InitWalkpoints, as MakeCycle and AddBackPath do. Barrier and blocker
 * queries start at index 1, skipping the start point.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Classes.Path;
using System;
using Game.Services;

namespace Game.Classes.Path
{
	public class Path
	{
		public PathPoint[] points = new PathPoint[0];
		public Vector3[] walkPoints = new Vector3[0];

		public void InitWalkpoints()
		{
			walkPoints = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				walkPoints[i] = points[i].transform.position;
			}
		}

		public void MakeCycle()
		{
			// Example: [A,B,C] becomes [A,B,C,A].
			Array.Resize(ref points, points.Length + 1);
			points[points.Length - 1] = points[0];
			InitWalkpoints();
		}

		public void AddBackPath()
		{
			// Appends the reversed route, so [A,B,C] becomes [A,B,C,C,B,A], with the turning point
			// repeated.
			PathPoint[] backward = new PathPoint[points.Length];
			Array.Copy(points, backward, points.Length);
			Array.Reverse(backward);
			Array.Resize(ref points, points.Length * 2);
			Array.Copy(backward, 0, points, backward.Length, backward.Length);
			InitWalkpoints();
		}

		public PathPoint GetPoint(Vector3 position)
		{
			for (int i = 0; i < points.Length; ++i)
			{
				// Compares x and y only, through the Vector2 conversion, within 0.001.
				if (Vector2.Distance(points[i].transform.position, position) < 0.001f)
				{
					return points[i];
				}
			}
			return null;
		}

		public bool HasBarrier(GameObject barrier)
		{
			for (int i = 1; i < points.Length; ++i)
			{
				if (points[i].HaveObjectLink(barrier))
				{
					return true;
				}
			}
			return false;
		}

		public int GetBarriersCount()
		{
			int count = 0;
			for (int i = 1; i < points.Length; ++i)
			{
				if (points[i].GetObjectCount() > 0)
				{
					count++;
				}
			}
			return count;
		}

		public GameObject GetBlockerObject()
		{
			// The debug flag turns off all blocking.
			if (DebugService.ignorepath)
				return null;
			for (int i = 1; i < points.Length; ++i)
			{
				var stickyObject = points[i].objectLinks.Length > 0 ? points[i].objectLinks[0].GetComponent<StickyObstacle>() : null;
				if (points[i].GetObjectCount() > 0)
				{
					// A point with linked objects blocks unless its first linked object is an
					// enabled StickyObstacle.
					if (stickyObject != null && !stickyObject.Enabled || stickyObject == null)
						return points[i].GetObject();
				}
			}
			return null;
		}

		public bool IsBlocked()
		{
			return GetBlockerObject() != null;
		}

		public bool IsValid()
		{
			return points != null && points.Length > 0;
		}


		public Vector3[] GetPathToBlocker(float step)
		{
			if (walkPoints.Length < 1)
			{
				return new Vector3[0];
			}

			List<Vector3> result = new List<Vector3>();

			int i = 0;
			Vector3 last = walkPoints[i];
			// Samples the walk from the start in increments of step, which must be positive. It
			// stops before the final point, or on reaching a point past the start that has linked
			// objects, and that point is not added. Example with one 2-unit segment and step 0.5:
			// samples at 0, 0.5, 1 and 1.5, then the index advances.
			while ((i < walkPoints.Length - 1) && (i < 1 || points[i].GetObjectCount() == 0))
			{
				result.Add(last);
				last = Vector3.MoveTowards(last, walkPoints[i + 1], step);
				if (Vector2.Distance(last, walkPoints[i + 1]) < step)
				{
					i++;
				}
			}

			return result.ToArray();
		}

		public float GetLength()
		{
			float length = 0f;
			// Sums 3D segment lengths; fewer than two walk points give 0.
			for (int i = 0; i < walkPoints.Length - 1;++i )
			{
				length+= Vector3.Distance(walkPoints[i],walkPoints[i+1]);
			}
			return length;
		}


	}
}

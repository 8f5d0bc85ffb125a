using System;
using UnityEngine;

namespace Game.Classes.Path
{
	/// <summary>
	/// A waypoint of a PathData: its links to other points, and the objects that stand on it
	/// (objectLinks) or are announced for it (objectWeakLinks).
	/// </summary>
	public class PathPoint : MonoBehaviour
	{
		public int Index;
		public int searchWeight;
		public PathPoint[] links = new PathPoint[0];
		public GameObject[] objectLinks = new GameObject[0];
		public GameObject[] objectWeakLinks = new GameObject[0];
		// Set in the scene on a point that is reached through a portal.
		public bool portal;

		public Vector3 pos
		{
			get { return transform.position; }
		}

		public bool LinkedWithPortal()
		{
			return portal;
		}

		public void CreateLink(PathPoint point)
		{
			if (Array.IndexOf(links, point) < 0)
			{
				Array.Resize(ref links, links.Length + 1);
				links[links.Length - 1] = point;
			}
		}

		// A null argument drops the null entries.
		public void RemoveLink(PathPoint point)
		{
			links = Array.FindAll(links, link => link != point);
		}

		public bool HaveObjectLink(GameObject obj)
		{
			return Array.IndexOf(objectLinks, obj) >= 0;
		}

		public void RemoveObjectLink(GameObject obj)
		{
			objectLinks = Array.FindAll(objectLinks, link => link != obj);
		}

		public bool HaveObjectWeakLink(GameObject obj)
		{
			return Array.IndexOf(objectWeakLinks, obj) >= 0;
		}

		public void RemoveObjectWeakLink(GameObject obj)
		{
			objectWeakLinks = Array.FindAll(objectWeakLinks, link => link != obj);
		}

		public int GetObjectCount()
		{
			return objectLinks.Length;
		}

		public GameObject GetObject()
		{
			return objectLinks.Length > 0 ? objectLinks[0] : null;
		}
	}
}

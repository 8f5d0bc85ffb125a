using UnityEngine;

namespace Game
{
	/// <summary>
	/// An obstacle linked to a path point; while Enabled it does not block the route.
	/// </summary>
	public class StickyObstacle : MonoBehaviour
	{
		public bool Enabled;
	}
}

using UnityEngine;

namespace Game
{
	/// <summary>
	/// Walker along the routes of a PathData.
	/// </summary>
	public class Mover : MonoBehaviour
	{
		public Vector3 GetCurrentPosition()
		{
			return transform.position;
		}
	}
}

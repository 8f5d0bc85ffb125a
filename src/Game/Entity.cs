using UnityEngine;

namespace Game
{
	/// <summary>
	/// Base of the game's scene objects; subclasses extend Awake and call base.Awake().
	/// </summary>
	public class Entity : MonoBehaviour
	{
		public virtual void Awake()
		{
		}
	}
}

using UnityEngine;

namespace Game
{
	/// <summary>
	/// A target's entry points are its child objects named EntryPoint0 to EntryPoint3.
	/// </summary>
	public static class EntryPointExtensions
	{
		public static bool HaveEntryPoint(this GameObject target, int index)
		{
			return target.transform.Find("EntryPoint" + index) != null;
		}

		public static Vector3 GetEntryPoint(this GameObject target, int index)
		{
			return target.transform.Find("EntryPoint" + index).position;
		}
	}
}

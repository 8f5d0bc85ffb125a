namespace Game
{
	/// <summary>
	/// An object on the map; a hint can point at it, and its size class and outline availability
	/// are set in the scene.
	/// </summary>
	public class MapEntity : Entity, IOutlineHintable
	{
		public enum eVirtualSortingLayer
		{
			DEFAULT
		}

		public eHintType hintType;
		public bool outlineAvailable = true;

		public eHintType GetHintType()
		{
			return hintType;
		}

		public bool IsOutlineAvailable()
		{
			return outlineAvailable;
		}
	}
}

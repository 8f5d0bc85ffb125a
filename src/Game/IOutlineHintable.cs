namespace Game
{
	public enum eHintType
	{
		SMALL,
		MEDIUM,
		BIG
	}

	/// <summary>
	/// A target of the outline hint (OutlineHintEntity).
	/// </summary>
	public interface IOutlineHintable
	{
		eHintType GetHintType();
		bool IsOutlineAvailable();
	}
}

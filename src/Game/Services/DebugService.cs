namespace Game.Services
{
	public static class DebugService
	{
		// Debug switch: routes are never reported as blocked.
		public static bool ignorepath = false;
	}
}

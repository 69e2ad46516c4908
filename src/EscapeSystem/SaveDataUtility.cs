namespace EscapeSystem
{
	public static class SaveDataUtility
	{
		/// <summary>
		/// Starts the given stages over. A stage's progress is the Session (items held and events
		/// seen), so that is what is cleared.
		/// </summary>
		public static void InitData(string[] stages)
		{
			Session.AllDelete();
		}
	}
}

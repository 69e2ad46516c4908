/*
 * Selects toolbars; All equals Top | Bottom (1 | 2 = 3).
 */
namespace UI
{
	[System.Flags]
	public enum ToolBarType
	{
		Top = 1,
		Bottom = 2,
		All = 3
	}
}

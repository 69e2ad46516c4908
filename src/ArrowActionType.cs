/// <summary>Normal stops at the first and last room and hides that arrow; Loop wraps around.</summary>
public enum ArrowActionType
{
	Normal,
	Loop
}

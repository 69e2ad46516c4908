namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>An object that ObjReferenceGroup holds.</summary>
	public interface IReference
	{
	}

	public static class Event
	{
		public delegate void Show();
		public delegate void Close();
	}
}

namespace EscapeSystem
{
	/// <summary>
	/// What InputEventTrigger and the stages drive on a tappable object, in the background or in a
	/// close-up.
	/// </summary>
	public interface IObjEvent
	{
		int type { get; set; }
		bool IsButtonDown { get; }
		bool IsButtonUp { get; }
		bool IsActive { get; set; }
		bool IsColl { get; set; }
		void ButtonDown();
		void ButtonUp();
		void ButtonMove();
		void ButtonMoved();
		void ButtonStay();

		public static class EventType
		{
			/// <summary>An object that takes one press a frame: the type a 2D object wakes with.</summary>
			public const int Push = 0;
		}
	}
}

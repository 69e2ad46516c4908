namespace UI
{
	/// <summary>A UI part that UIManager initialises with the stage's manager.</summary>
	public interface IUIObject
	{
		void Init(BaseGameManager _manager);
	}
}

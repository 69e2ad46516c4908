/*
 * A separate type for the name plate; all of its behaviour comes from UITextWindowOption.
 */
namespace UI
{
	using UI.TextWindowExtention.Option;

	public class UITextWindowNamePlate : UITextWindowOption
	{
		
	}
}

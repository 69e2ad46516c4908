/*
 * A separate type for the text window's message label, adding nothing to UITextWindowOption.
 */
namespace UI
{
	using UI.TextWindowExtention.Option;

	public class UITextWindowLabel : UITextWindowOption
	{
		
	}
}

/*
 * An input form that opens with its field selected, passes the typed value to OnInputCheck on
 * enter, and empties the field on close.
 */
using UnityEngine;

public class UISakuraInput: BodyBase, UI.IUIObject
{
	public delegate void InputCheck(string value);

	public event InputCheck OnInputCheck;

	[SerializeField]
	UIInput input;

	public void Init(BaseGameManager _manager)
	{
		if (IsActive)
			IsActive = false;
	}

	public void Show()
	{
		IsActive = true;
		input.isSelected = true;
	}


	public void OnClose()
	{
		IsActive = false;
		input.value = string.Empty;
	}

	public void OnEnter()
	{
		if (OnInputCheck != null)
			OnInputCheck(input.value);
	}
}

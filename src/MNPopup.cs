/*
 * Holds a popup's title, message and completion callback, defaulting to no-op.
 */
using UnityEngine;

public class MNPopup : MonoBehaviour
{
	public string title;
	public string message;
	public System.Action<MNDialogResult> OnComplete = delegate { };
}

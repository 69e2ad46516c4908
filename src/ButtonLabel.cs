using UnityEngine;

/// <summary>A lock button: its sprite's colour and the label sprite drawn on it.</summary>
public class ButtonLabel : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer sprite;
	[SerializeField]
	private SpriteRenderer label;

	public Color SpriteColor
	{
		get { return sprite.color; }
		set { sprite.color = value; }
	}

	public Sprite LabelSprite
	{
		get { return label.sprite; }
		set { label.sprite = value; }
	}
}

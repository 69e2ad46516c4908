/*
 * Dial lock: each button keeps a counter that steps through the sprite list on every tap and shows
 * the matching sprite. After each change the full counter list is sent to the check event, so a
 * stage can compare it with an answer.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxLock : MonoBehaviour
{
	[SerializeField]
	List<Sprite> sprites;
	[SerializeField]
	List<EscapeSystem.UpObjEvent> buttons;
	List<int> pushkeys = new List<int>();
	public event StageExtension.PushedKeyCheck check;
	
	public bool IsAnswer
	{
		get { return isanswer; }
		set {
			isanswer = value;
			if(isanswer)
			{
				for(int i=0; i<buttons.Count; i++)
					buttons[i].IsColl = false;
			}
		}
	}
	bool isanswer;

	public void Init()
	{
		for(int i=0; i<buttons.Count; i++)
			pushkeys.Add( 0 );
	}
	
	public void OnPanel(int index)
	{
		AudioController.Play("lock_btn");
		// Counters wrap around, so with 10 sprites a counter at 9 goes back to 0. Init must run
		// first so that pushkeys has one slot per button.
		if(pushkeys[index] >= sprites.Count-1)
		{
			pushkeys[index] = 0;
		}
		else
		{
			pushkeys[index] += 1;
		}

		buttons[index].GetSpriteRender.sprite = sprites[pushkeys[index]];
		if(check != null)
		{
			check(pushkeys);
		}
	}
}

/*
 * Swap puzzle. A first tap lifts an object with IMove. A second tap on the same object lowers it
 * with IReturn. A tap on a different object lowers the first one at once, swaps the two sprites
 * and their entries in indexs, then sends indexs to the callback. Every tap turns all colliders
 * off; they come back on when a tween ends or right after a swap. istap and previndex hold the
 * lifted object between taps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class ObjctExchange : MonoBehaviour {
    public bool IsAnswer { get; set; }
    [SerializeField]
    private List<UpObjEvent> exchangeobjs;

    private PushedKeyCheck check;

    private bool istap;
    private int previndex;
    private int tapindex;

    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    /// <summary>
    /// indexs[i] is the starting slot of the sprite now shown at slot i; it starts as 0 to n-1, and
    /// swapping slots 0 and 2 of three gives [2, 1, 0].
    /// </summary>
    private List<int> indexs = new List<int>();

    public void Init(PushedKeyCheck callback)
    {
        check = callback;
        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            indexs.Add(i);
            sprites.Add(exchangeobjs[i].GetComponent<SpriteRenderer>());
        }
    }

    public void OnObjTap(int index)
    {
        if (index >= exchangeobjs.Count || IsAnswer)
            return;

        // The coroutines read tapindex from this field when they start.
        tapindex = index;

        for (int i=0; i < exchangeobjs.Count; i++)
        {
            exchangeobjs[i].IsColl = false;
        }
        if (!istap)
        {
            if (AudioController.Instance != null)
                AudioController.Play("btn");

            previndex = index;

            CoroutineCommon.Stop(IReturn());
            CoroutineCommon.Start(IMove());

            istap = true;
        }
        else
        {
            // A second tap on the lifted object lowers it again.
            if(previndex == index)
            {
                CoroutineCommon.Stop(IMove());
                CoroutineCommon.Start(IReturn());
            }
            else
            {
                // Only the sprites trade places; the objects stay where they are, and the lifted
                // one drops straight to y = 0.
                Vector3 tweenp = exchangeobjs[previndex].LocalPosition;
                tweenp.y = 0;
                exchangeobjs[previndex].LocalPosition = tweenp;
                
                int number = indexs[previndex];
                indexs[previndex] = indexs[index];
                indexs[index] = number;

                Sprite sprite = sprites[previndex].sprite;
                sprites[previndex].sprite = sprites[index].sprite;
                sprites[index].sprite = sprite;

                CollInit();

                if (check != null)
                {
                    check(indexs);
                }
            }

            // Clears the selection, so the next tap lifts again.
            previndex = 0;
            istap = false;
        }
    }

    public void CollInit()
    {
        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            exchangeobjs[i].IsColl = true;
        }
    }

    IEnumerator IMove()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.2f;
        Vector3 target = Vector3.zero;
        target.x = exchangeobjs[tapindex].LocalPosition.x;
        // Lifts by 0.3 in local y and keeps x and z.
        target.y = 0.3f;
        target.z = exchangeobjs[tapindex].LocalPosition.z;
        while (diff <= interval)
        {
            exchangeobjs[tapindex].LocalPosition = Vector3.Lerp(exchangeobjs[tapindex].LocalPosition, target, diff / interval);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        exchangeobjs[tapindex].LocalPosition = target;
        yield return null;
        // The colliders turn back on one frame after the tween.
        CollInit();
    }

    IEnumerator IReturn()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.2f;
        Vector3 target = Vector3.zero;
        target.x = exchangeobjs[tapindex].LocalPosition.x;
        target.y = 0f;
        target.z = exchangeobjs[tapindex].LocalPosition.z;
        while (diff <= interval)
        {
            exchangeobjs[tapindex].LocalPosition = Vector3.Lerp(exchangeobjs[tapindex].LocalPosition, target, diff / interval);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        exchangeobjs[tapindex].LocalPosition = target;
        yield return null;
        CollInit();
    }

    /// <summary>
    /// Drops every object to y = 0 and clears the selection, leaving indexs and the sprites
    /// unchanged.
    /// </summary>
    public void TweenReset()
    {
        for(int i=0; i<exchangeobjs.Count; i++)
        {
            Vector3 tweenp = exchangeobjs[i].LocalPosition;
            tweenp.y = 0;
            exchangeobjs[i].LocalPosition = tweenp;
        }

        previndex = 0;
        istap = false;
    }
}

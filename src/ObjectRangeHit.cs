/*
 * Drag and drop. OnAnimalDown picks an object. UpDate, called from outside each frame, moves it to
 * the pointer, kept inside the bounds of rangesprite. OnAnimalRelease parents it to the first free
 * polygon range that contains it. rangeindexs holds each object's range and goes to the callback
 * on OnOK. Reset tweens every object back and locks the manager's events until ObjectTweenFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class ObjectRangeHit : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer rangesprite;
    [SerializeField]
    private Transform objpareent;
    [SerializeField]
    private Transform rangeparent;

    private PushedKeyCheck check;

    private List<UpObjEvent> objects;
    private List<PolygonCollider2D> ranges;
    private List<TweenPosition> tweenobjs = new List<TweenPosition>();
    private List<Vector3> initposs = new List<Vector3>();
    /// <summary>
    /// One entry per object: the index of its range, or -1 when it is not placed.
    /// </summary>
    private List<int> rangeindexs = new List<int>();

    public bool IsMove { get; set; }
    public bool IsAnswer { get; set; }

    private bool ismove;
    private int moveindex;

    private Bounds pointrange;
    private BaseGameManager manager;

    public void Init(BaseGameManager _manager, PushedKeyCheck callback)
    {
        manager = _manager;

        check = callback;
        objects = objpareent.GetAllChildren<UpObjEvent>(true);
        ranges = rangeparent.GetAllChildren<PolygonCollider2D>(true);
        
        for (int i = 0; i < objects.Count; i++)
        {
            initposs.Add(objects[i].GetTransform.localPosition);
            TweenPosition pos = objects[i].GetComponent<TweenPosition>();
            if (pos != null)
            {
                pos.duration = 0.5f;
                // The unlock rests on object 0's tween, which Reset starts in the same loop and
                // with the same 0.5 seconds as the others.
                if (i == 0) 
                    pos.SetOnFinished(ObjectTweenFinish);
                tweenobjs.Add(pos);
            }
        }

        for(int i=0; i<objects.Count; i++)
        {
            rangeindexs.Add(-1);
        }

        // The bounds are read once here, so later changes to the sprite have no effect.
        pointrange = rangesprite.bounds;
    }

    public void OnAnimalDown(int index)
    {
        if (IsAnswer || ismove || !IsMove)
            return;

        ismove = true;
        moveindex = index;
        // A lifted object goes back under the object parent and counts as not placed.
        objects[moveindex].Parent = objpareent;
        rangeindexs[moveindex] = -1;
    }

    public void UpDate()
    {
        if (IsAnswer || !ismove || !IsMove)
            return;

        // Keeps the object's own z so its depth does not change.
        Vector3 movepoint = InputEventTrigger.UpTapPoint;
        movepoint.z = objects[moveindex].Position.z;

        // The margins are zero, so the pointer is clamped to the bounds exactly; with bounds from
        // -2 to 2 in x, a pointer at x = 3 gives 2.
        float xplus = 0;
        float yplus = 0;

        if (movepoint.x - xplus <= pointrange.min.x)
        {
            movepoint.x = pointrange.min.x + xplus;
        }
        else if (movepoint.x + xplus >= pointrange.max.x)
        {
            movepoint.x = pointrange.max.x - xplus;
        }

        if (movepoint.y - yplus <= pointrange.min.y)
        {
            movepoint.y = pointrange.min.y + yplus;
        }
        else if (movepoint.y + yplus >= pointrange.max.y)
        {
            movepoint.y = pointrange.max.y - yplus;
        }

        objects[moveindex].Position = movepoint;
    }

    public void OnAnimalRelease()
    {
        for(int i=0; i<ranges.Count; i++)
        {
            Transform tempcollider = ranges[i].transform;
            // A range whose transform already has one child, such as an object dropped earlier,
            // counts as taken.
            if (tempcollider.childCount == 1)
                continue;

            if (ranges[i].OverlapPoint(objects[moveindex].Position))
            {
                objects[moveindex].Parent = tempcollider;
                // Snaps to the range's origin, moved 0.11 toward negative z so it is drawn in
                // front.
                objects[moveindex].LocalPosition = Vector3.back * 0.11f;
                rangeindexs[moveindex] = i;
                ismove = false;
                break;
            }
        }

        // If no range contains the object, it stays where it was released with index -1.
        ismove = false;
    }

    public void OnAnimalDragEnd()
    {

    }

    public void OnOK()
    {
        if (check != null && !IsAnswer)
        {
            check(rangeindexs);
        }
    }

    public void Reset()
    {
        manager.EventLock(true, true);

        // Stops at the shorter of the two lists.
        for(int i=0; i<tweenobjs.Count && i<objects.Count; i++)
        {
            objects[i].Parent = objpareent;
            GameObject obj = objects[i].gameObject;
            tweenobjs[i] = TweenPosition.Begin(obj, 0.5f, initposs[i]);
        }

        for(int i=0; i<rangeindexs.Count; i++)
        {
            rangeindexs[i] = -1;
        }
    }

    private void ObjectTweenFinish()
    {
        manager.EventLock(false, true);
    }
}

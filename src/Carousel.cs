/*
 * Lays out child objects as horizontal pages and scrolls them with one offset that is added to
 * every page's recorded start position. EasyTouch drags move the offset while the touch lies on
 * this object or one of its descendants. On release the carousel picks the current page or a
 * neighbour, and Update eases the offset until that page sits at the local origin. Init must fill
 * Pages first, which Start does from the direct children when AutoInitOnStart is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Carousel : MonoBehaviour
{
    /// <summary>
    /// Index into Pages of the page that Update pulls to the local origin. It is not range-checked,
    /// and an out-of-range value makes CurrentPage null, which stops the drag handlers and Update.
    /// </summary>
    public int CurrectPageId;
    public int StartPage;
    [HideInInspector]
    public List<Page> Pages = new List<Page>();
    public bool AutoInitOnStart = true;

    private const float Friction = 20;
    private const float Speed = 8;

    private Status _status;
    private Vector3 _startDragPos;
    private Vector3 _startTouchPos;

    private Vector3 _position;
    private Vector3 _touchPos;

    public Page CurrentPage
    {
        get
        {
            if (CurrectPageId < 0 || CurrectPageId >= Pages.Count)
            {
                return null;
            }

            return Pages[CurrectPageId];
        }
    }

    private Vector3 Position
    {
        get { return _position; }
        set
        {
            _position = value;

            foreach (var page in Pages)
            {
                page.GameObject.transform.localPosition = page.StartPosition + _position;
            }
        }
    }

    private void OnEnable()
    {
        EasyTouch.On_DragStart += On_SwipeStart;
        EasyTouch.On_DragEnd += On_SwipeEnd;
        EasyTouch.On_Drag += On_Swipe;
    }

    private void OnDisable()
    {
        EasyTouch.On_DragStart -= On_SwipeStart;
        EasyTouch.On_DragEnd -= On_SwipeEnd;
        EasyTouch.On_Drag -= On_Swipe;
    }

    private void OnDestroy()
    {
        EasyTouch.On_DragStart -= On_SwipeStart;
        EasyTouch.On_DragEnd -= On_SwipeEnd;
        EasyTouch.On_Drag -= On_Swipe;
    }

    private void Start()
    {
        if (!AutoInitOnStart)
        {
            return;
        }

        var list = new List<GameObject>();
        for (var i = 0; i < transform.childCount; i++)
        {
            list.Add(transform.GetChild(i).gameObject);
        }
        Init(StartPage, list);
    }

    public void Init(int startPageId, List<GameObject> pagesObjects)
    {
        Pages.Clear();
        CurrectPageId = startPageId;

        // StartPosition is read from each object's current localPosition, so any offset already
        // applied becomes part of it.
        foreach (var o in pagesObjects)
        {
            Pages.Add(new Page
                          {
                              GameObject = o,
                              StartPosition = o.transform.localPosition
                          });
        }
    }

    private void On_Swipe(Gesture gesture)
    {
        if (_status != Status.Drag)
        {
            return;
        }

        if (!Check(gesture.pickObject))
        {
            return;
        }

        if (CurrentPage == null)
        {
            return;
        }

        // _touchPos tracks the latest point, so On_SwipeEnd sees only the movement since this
        // event.
        _touchPos = gesture.GetTouchToWordlPoint(0, false);
        var p = gesture.GetTouchToWordlPoint(0, false);

        var delta = p - _startTouchPos;
        delta.Scale(transform.lossyScale.Inverted());
        delta.z = 0;
        delta.y = 0;

        var newPos = _startDragPos + delta;
        // Keeps the offset between minus the last page's start x and zero. With the last page
        // recorded at x = 6 the range is [-6, 0], so neither end can be dragged past the origin.
        newPos.x = Mathf.Max(newPos.x, -Pages.Last().StartPosition.x);
        newPos.x = Mathf.Min(newPos.x, 0);
        Position = newPos;
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        if (_status != Status.Drag)
        {
            return;
        }

        if (!Check(gesture.pickObject))
        {
            return;
        }

        if (CurrentPage == null)
        {
            return;
        }

        var p = gesture.GetTouchToWordlPoint(0, false);

        // Release velocity in world units per second, taken from the movement since the last drag
        // event.
        var delta = (p - _touchPos) / gesture.deltaTime;
        delta.Scale(transform.lossyScale.Inverted());
        delta.y = 0;

        _status = Status.Normal;

        var minLength = float.MaxValue;
        var id = 0;
        // Only the previous, current and next pages compete, so one release moves at most one
        // page. Each page's local position plus 1.1 times the velocity is measured from the
        // origin, and the smallest score wins. For example, a page at x = 0.5 with velocity x = -2
        // scores |0.5 - 2.2| = 1.7.
        for (var i = CurrectPageId - 1; i <= CurrectPageId + 1; i++)
        {
            if (i < 0 || i >= Pages.Count)
            {
                continue;
            }

            var page = Pages[i];
            var l = (page.GameObject.transform.localPosition + delta * 1.1f).magnitude; 

            if (l < minLength)
            {
                minLength = l;
                id = i;
            }
        }

        CurrectPageId = id;
    }

    private void On_SwipeStart(Gesture gesture)
    {
        if (!Check(gesture.pickObject))
        {
            return;
        }

        if (CurrentPage == null)
        {
            return;
        }

        _status = Status.Drag;
        _startTouchPos = gesture.GetTouchToWordlPoint(0, false);
        _startDragPos = Position;
        _touchPos = gesture.GetTouchToWordlPoint(0, false);
    }

    private bool Check(GameObject pickObject)
    {
        for (Transform p = pickObject.transform; p != null; p = p.parent)
        {
            if (p.gameObject == gameObject)
            {
                return true;
            }
        }

        return false;
    }

    public void Next()
    {
        CurrectPageId++;
        // With an empty Pages list this yields -1, which makes CurrentPage null.
        CurrectPageId = System.Math.Min(CurrectPageId, Pages.Count - 1);
    }

    public void Prev()
    {
        CurrectPageId--;
        CurrectPageId = System.Math.Max(CurrectPageId, 0);
    }

    private void Update()
    {
        if (_status != Status.Normal)
        {
            return;
        }

        if (CurrentPage == null)
        {
            return;
        }

        // Each frame covers Speed * deltaTime of the remaining distance. A page at x = 4 with
        // deltaTime 0.02 moves 0.64, to x = 3.36.
        var velocity = -CurrentPage.GameObject.transform.localPosition;
        Position += velocity * Speed * Time.deltaTime;
    }

    private enum Status
    {
        Normal,
        Drag
    }

    public class Page
    {
        public GameObject GameObject;
        public Vector3 StartPosition;
    }
}

// Stand-in for the EasyTouch plug-in: the host presses, moves and releases one touch, and the touch, tap and drag events follow.
using System;
using UnityEngine;

public class Gesture
{
    public GameObject pickObject;
    public float deltaTime;
    internal Vector3 Position;

    /// <summary>
    /// The host gives touches in world units, so the point is the touch itself at depth z.
    /// </summary>
    public Vector3 GetTouchToWordlPoint(float z, bool worldZ = false)
    {
        return new Vector3(Position.x, Position.y, z);
    }
}

public static class EasyTouch
{
    public static event Action<Gesture> On_TouchStart;
    public static event Action<Gesture> On_TouchDown;
    public static event Action<Gesture> On_TouchUp;
    public static event Action<Gesture> On_SimpleTap;
    public static event Action<Gesture> On_DragStart;
    public static event Action<Gesture> On_Drag;
    public static event Action<Gesture> On_DragEnd;

    private static GameObject _pick;
    private static Vector3 _pressPoint;
    private static bool _moved;
    private static float _lastTime;

    public static void Press(GameObject pick, Vector3 point)
    {
        _pick = pick;
        _pressPoint = point;
        _moved = false;
        _lastTime = Time.time;
        Raise(On_TouchStart, Gesture(point));
    }

    public static void Move(Vector3 point)
    {
        var gesture = Gesture(point);
        Raise(On_TouchDown, gesture);
        if (!_moved)
        {
            _moved = true;
            var start = Gesture(_pressPoint);
            start.deltaTime = gesture.deltaTime;
            Raise(On_DragStart, start);
        }
        Raise(On_Drag, gesture);
    }

    public static void Release(Vector3 point)
    {
        var gesture = Gesture(point);
        Raise(On_TouchUp, gesture);
        Raise(_moved ? On_DragEnd : On_SimpleTap, gesture);
    }

    /// <summary>
    /// Ends the touch over another object, or over nothing.
    /// </summary>
    public static void Release(Vector3 point, GameObject pick)
    {
        _pick = pick;
        Release(point);
    }

    private static Gesture Gesture(Vector3 point)
    {
        var gesture = new Gesture { pickObject = _pick, Position = point, deltaTime = Time.time - _lastTime };
        _lastTime = Time.time;
        return gesture;
    }

    private static void Raise(Action<Gesture> handler, Gesture gesture)
    {
        if (handler != null)
        {
            handler(gesture);
        }
    }
}

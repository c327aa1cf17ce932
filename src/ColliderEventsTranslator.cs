using System;
using UnityEngine;

/// <summary>
/// Passes a part's trigger and collision messages on as events, so the body that owns the part can
/// hear them.
/// </summary>
public class ColliderEventsTranslator : MonoBehaviour
{
    public event Action<Collider2D> On_TriggerEnter2D;
    public event Action<Collider2D> On_TriggerStay2D;
    public event Action<Collision2D> On_CollisionEnter2D;
    public event Action<Collision2D> On_CollisionStay2D;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (On_TriggerEnter2D != null)
        {
            On_TriggerEnter2D(other);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (On_TriggerStay2D != null)
        {
            On_TriggerStay2D(other);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (On_CollisionEnter2D != null)
        {
            On_CollisionEnter2D(collision);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (On_CollisionStay2D != null)
        {
            On_CollisionStay2D(collision);
        }
    }
}

using UnityEngine;

/// <summary>
/// A timer on Time.time: NormalizedTime is 0 just after a cast and 1 once ready again.
/// </summary>
public class Cooldown
{
    private readonly float _duration;
    private float _readyTime;

    public Cooldown(float duration, float normalizedTime)
    {
        _duration = duration;
        NormalizedTime = normalizedTime;
    }

    public float NormalizedTime
    {
        get
        {
            return _duration > 0 ? Mathf.Clamp01(1f - (_readyTime - Time.time) / _duration) : 1f;
        }

        set
        {
            _readyTime = Time.time + (1f - value) * _duration;
        }
    }

    public bool InCooldown()
    {
        return Time.time < _readyTime;
    }

    /// <summary>
    /// Starts the cooldown, unless it is already running.
    /// </summary>
    public bool Cast()
    {
        if (InCooldown())
        {
            return false;
        }

        _readyTime = Time.time + _duration;
        return true;
    }

    public void Reset()
    {
        _readyTime = Time.time;
    }
}

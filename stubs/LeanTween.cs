// Stand-in for the LeanTween plug-in: value tweens, eased linearly, advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject Owner;
    internal Action<float> OnUpdate;
    internal float From;
    internal float To;
    internal float Duration;
    internal float Elapsed;
    internal bool Cancelled;

    public void cancel()
    {
        Cancelled = true;
    }
}

public static class LeanTween
{
    private static LeanTweenRunner _runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        if (!_runner)
        {
            _runner = new GameObject("LeanTween").AddComponent<LeanTweenRunner>();
        }

        var tween = new LTDescr { Owner = gameObject, OnUpdate = callOnUpdate, From = from, To = to, Duration = time };
        _runner.Tweens.Add(tween);
        return tween;
    }
}

internal class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> Tweens = new List<LTDescr>();

    private void Update()
    {
        foreach (var tween in Tweens.ToArray())
        {
            if (tween.Cancelled || !tween.Owner)
            {
                Tweens.Remove(tween);
                continue;
            }

            tween.Elapsed += Time.deltaTime;
            var t = Mathf.Clamp01(tween.Elapsed / tween.Duration);
            tween.OnUpdate(Mathf.Lerp(tween.From, tween.To, t));
            if (t >= 1f)
            {
                Tweens.Remove(tween);
            }
        }
    }
}

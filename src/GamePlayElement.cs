using UnityEngine;

/// <summary>
/// A part of the run that hears GameManager's restarts while it is enabled.
/// </summary>
public abstract class GamePlayElement : MonoBehaviour
{
    private void OnEnable()
    {
        GameManager.OnRestart += OnRestart;
    }

    private void OnDisable()
    {
        GameManager.OnRestart -= OnRestart;
    }

    protected virtual void OnRestart()
    {
    }
}

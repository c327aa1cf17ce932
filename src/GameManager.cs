using System;
using UnityEngine;

/// <summary>
/// Runs the game: a touch jumps, Restart begins a run, prizes score, and the hero's death hands
/// over to the ragdoll, zooms the camera, keeps the record and shows the result panel.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public Transform StartPoint;
    public DeadCharacter DeadCharacter;
    public GameCamera GameCamera;
    /// <summary>
    /// The texture the screenshot camera renders into; null when there is none.
    /// </summary>
    public RenderTexture Screenshoot;

    public static bool IsPlay;

    public static event Action OnScoreAdd;
    public static event Action OnPanelShow;
    public static event Action OnRestart;

    public float Score { get; private set; }

    public bool NewBest { get; private set; }

    private void Start()
    {
        Character.Instance.OnDie += OnCharacterDie;
        EasyTouch.On_TouchStart += OnTouchStart;
        DeadCharacter.Prewarm();
        Singleton<ColorStyle>.Instance.GenerateNew(true);
    }

    private void OnDestroy()
    {
        if (Character.Instance)
        {
            Character.Instance.OnDie -= OnCharacterDie;
        }
        EasyTouch.On_TouchStart -= OnTouchStart;
    }

    private void OnTouchStart(Gesture gesture)
    {
        Character.Instance.Jump();
    }

    public void Restart()
    {
        Score = 0;
        NewBest = false;
        DeadCharacter.Hide();
        Singleton<ColorStyle>.Instance.GenerateNew();
        IsPlay = true;

        if (OnRestart != null)
        {
            OnRestart();
        }

        GameCamera.ResetPosition();
    }

    public void IncScore()
    {
        Score += 1;

        if (OnScoreAdd != null)
        {
            OnScoreAdd();
        }
    }

    /// <summary>
    /// The ragdoll's position while it is shown, else the hero's.
    /// </summary>
    public Vector3 GetCharacterPos()
    {
        return DeadCharacter.IsVisible ? DeadCharacter.GetPosition() : Character.Instance.GetPosition();
    }

    private void OnCharacterDie()
    {
        IsPlay = false;

        var character = Character.Instance;
        character.InitDeadCharacterPositionsAndRotations(DeadCharacter);
        character.InitDeadCharacterVelocities(DeadCharacter);
        DeadCharacter.Show();
        character.State = Character.StateOption.Hide;
        GameCamera.Zoom();

        var levelManager = Singleton<LevelManager>.Instance;
        NewBest = Score > levelManager.Score.Record;
        levelManager.EndLevel(Score);
        Singleton<SocialManager>.Instance.PostRecord(Mathf.RoundToInt(Score));

        if (OnPanelShow != null)
        {
            OnPanelShow();
        }
    }
}

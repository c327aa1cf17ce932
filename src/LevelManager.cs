using System.Collections.Generic;
using Soomla.Levelup;
using UnityEngine;

/// <summary>
/// Holds the infinite level and its record, and lays random pieces ahead of the hero while a level
/// runs. Prizes and jump triggers are used up in a run, so each run gets fresh pieces.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public bool AutoPassing;
    /// <summary>
    /// Prefabs, each PieceLength wide, with an obstacle, one prize and jump triggers.
    /// </summary>
    public List<GameObject> Pieces;
    public float PieceLength = 15;
    /// <summary>
    /// Placed at the prize that reaches the record; it removes itself on restart.
    /// </summary>
    public GameObject EdgeOfBestScore;

    public World World { get; private set; }
    public Level InfinityLevel { get; private set; }
    public Score Score { get; private set; }

    private readonly List<GameObject> _pieces = new List<GameObject>();
    private Level _currentLevel;
    private float _nextPieceX;

    private void Awake()
    {
        Score = new Score("best_score");
        InfinityLevel = new Level("infinity_level");
        InfinityLevel.AddScore(Score);
        World = new World("main_world");
        World.AddInnerWorld(InfinityLevel);
    }

    public void StartLevel(Level level)
    {
        level.Start();
        _currentLevel = level;

        foreach (var piece in _pieces)
        {
            Destroy(piece);
        }
        _pieces.Clear();
        _nextPieceX = Singleton<GameManager>.Instance.StartPoint.position.x;

        Singleton<GameManager>.Instance.Restart();
    }

    public void EndLevel(float score)
    {
        Score.SetTempScore(score);
        _currentLevel.End(true);
        _currentLevel = null;
    }

    private void Update()
    {
        if (_currentLevel == null)
        {
            return;
        }

        // Two pieces are kept ahead of the hero.
        while (_nextPieceX < Singleton<GameManager>.Instance.GetCharacterPos().x + 2 * PieceLength)
        {
            var startPoint = Singleton<GameManager>.Instance.StartPoint;
            var piece = Instantiate(Pieces.GetRandom(), new Vector3(_nextPieceX, startPoint.position.y, 0), Quaternion.identity);
            _pieces.Add(piece);
            _nextPieceX += PieceLength;

            // One prize per piece, so the piece numbered as the record holds the prize that reaches it.
            if (_pieces.Count == Mathf.RoundToInt(Score.Record))
            {
                var prize = piece.GetComponentsInChildren<Prize>()[0];
                Instantiate(EdgeOfBestScore, prize.transform.position, Quaternion.identity);
            }
        }
    }
}

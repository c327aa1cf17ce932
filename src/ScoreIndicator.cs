/*
 * Shows the current score in the attached Text every frame and fires the animator's ScoreAdd
 * trigger on each GameManager.OnScoreAdd while enabled.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ScoreIndicator : MonoBehaviour {

	private Animator _animator;
	private Text _text;

	public void OnEnable()
	{
		GameManager.OnScoreAdd += OnScoreAdd;
	}

	public void OnDestroy()
	{
		GameManager.OnScoreAdd -= OnScoreAdd;
	}

	public void OnDisable()
	{
		GameManager.OnScoreAdd -= OnScoreAdd;
	}

	public void Awake()
	{
		// Animator and Text must sit on this object; Awake caches them before OnEnable subscribes.
		_animator = GetComponent<Animator>();
		_text = GetComponent<Text>();
	}

	private void OnScoreAdd()
	{
		_animator.SetTrigger("ScoreAdd");
	}

	private void Update()
	{
		// Unlike the results panel, the score is shown without rounding.
		_text.text = Singleton<GameManager>.Instance.Score.ToString(CultureInfo.InvariantCulture);
	}
}

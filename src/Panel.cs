/*
 * Fills and animates the end-of-run results panel and shares its screenshot. While the panel is
 * enabled, each GameManager.OnPanelShow writes the rounded score and record, picks the new-best or
 * best label, shows the screenshot block only if GameManager holds a screenshot, and sets the
 * animator's Show flag. ShareScreenshot copies that render texture into a temporary Texture2D and
 * hands it to Sharing.Share with a localized message.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;

public class Panel : MonoBehaviour {

	public Text BestScore;
	public Text Score;
	public GameObject NewBestLabel;
	public GameObject BestLabel;

	public GameObject ScreenShootBlock;
	public RawImage Screenshoot;

	public string SharingStringKey;

	private void OnEnable()
	{
		// Each enable restarts the animator in its Default state before any Show flag is set.
		ComponentFastAccess.GetAnimator(this).Play("Default");
		GameManager.OnPanelShow += OnPanelShow;
	}

	private void OnDisable()
	{
		GameManager.OnPanelShow -= OnPanelShow;
	}

	private void OnDestroy()
	{
		GameManager.OnPanelShow -= OnPanelShow;
	}

	public void OnPanelShow()
	{
		#region Score
		Score.text = Mathf.RoundToInt(Singleton<GameManager>.Instance.Score).ToString(CultureInfo.InvariantCulture);
		BestScore.text = Mathf.RoundToInt(Singleton<LevelManager>.Instance.Score.Record).ToString(CultureInfo.InvariantCulture);
		#endregion

		ComponentFastAccess.GetAnimator(this).SetBool("Show", true);

		#region ScreenShoot
		ScreenShootBlock.SetActive(Singleton<GameManager>.Instance.Screenshoot != null);

		if (Singleton<GameManager>.Instance.Screenshoot != null)
		{
			Screenshoot.texture = Singleton<GameManager>.Instance.Screenshoot;
		}
		#endregion

		// Exactly one of the two labels is active, chosen by NewBest.
		NewBestLabel.SetActive(Singleton<GameManager>.Instance.NewBest);
		BestLabel.SetActive(!Singleton<GameManager>.Instance.NewBest);
	}

	public void Hide()
	{
		ComponentFastAccess.GetAnimator(this).SetBool("Show", false);
	}

	public void ShareScreenshot()
	{
		if (Singleton<GameManager>.Instance.Screenshoot == null) return;

		GoogleAnalyticsV4.instance.LogEvent("UI", "Share", string.Empty, 0);

		var texture = new Texture2D(Singleton<GameManager>.Instance.Screenshoot.width,
			Singleton<GameManager>.Instance.Screenshoot.height, TextureFormat.RGB24, false);

		// ReadPixels reads from the active render texture, so the screenshot must be made active
		// first.
		RenderTexture.active = Singleton<GameManager>.Instance.Screenshoot;
		texture.ReadPixels(new Rect(0, 0, Singleton<GameManager>.Instance.Screenshoot.width,
			Singleton<GameManager>.Instance.Screenshoot.height), 0, 0);
		texture.Apply();

		RenderTexture.active = null;

		var score = Mathf.RoundToInt(Singleton<GameManager>.Instance.Score).ToString(CultureInfo.InvariantCulture);
		var best = Mathf.RoundToInt(Singleton<LevelManager>.Instance.Score.Record).ToString(CultureInfo.InvariantCulture);

		// The localized text is a format string: {0} gets the score and {1} the record, both
		// rounded as on the panel.
		Sharing.Share(string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(SharingStringKey), score, best), string.Empty, string.Empty, texture);

		// Share has already encoded the texture to PNG by the time it returns.
		Destroy(texture);
	}

}

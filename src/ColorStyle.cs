/*
 * Holds the current foreground and background colours and rolls new ones from a random hue. The
 * foreground is dark and low in saturation, with its hue shifted by up to 0.5; the background is
 * near white on the base hue. GenerateNew either applies the colours at once or fades to them over
 * three seconds, and writes the foreground into both materials.
 */
using UnityEngine;
using System.Collections;
using System;

[ExecuteInEditMode]
public class ColorStyle : Singleton<ColorStyle> 
{
    public HSBColor FgColor;
    public HSBColor BgColor;
    public Material FgMaterial;
    public Material NinjaMaterial;

	void Start () 
    {
        // Start also runs in edit mode, and only there are both materials reset to black.
        if(Application.isPlaying)
        {
            return;
        }

        FgMaterial.color = Color.black;
        NinjaMaterial.color = Color.black;
	}
	

    public void GenerateNew(bool instant = false)
    {
        var h = UnityEngine.Random.value;
        var newFgColor = new HSBColor(h + UnityEngine.Random.Range(0f, 0.5f), UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.20f, 0.3f));
        var newBgColor = new HSBColor(h, UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.95f, 1f));
        
        // Stops any fade in progress so two fades never write the colours at once, and none
        // overwrites instant colours.
        StopAllCoroutines();
        if (!instant)
        {
            StartCoroutine(DoColor(newBgColor, newFgColor, 3));
        }
        else
        {
            BgColor = newBgColor;
            FgColor = newFgColor;
            FgMaterial.color = FgColor;
            NinjaMaterial.color = FgColor;
        }
    }

    private IEnumerator DoColor(HSBColor newBgColor, HSBColor newFgColor, float duration)
    {
        var oldBgColor = BgColor;
        var oldFgColor = FgColor;
        var start = Time.time;
        var t  = 0f;
        // t is held at 1 on the last pass, so the fade ends exactly on the new colours.
        while (true)
        {
            BgColor = HSBColor.Lerp(oldBgColor, newBgColor, t);
            FgColor = HSBColor.Lerp(oldFgColor, newFgColor, t);
            FgMaterial.color = FgColor;
            NinjaMaterial.color = FgColor;
            if (t >= 1)
            {
                yield break;
            }
            yield return null;
            // For example, in a three-second fade at 1.5 seconds, t is 0.5.
            t = Mathf.Min(1f, (Time.time - start) / duration);
        }
    }
}

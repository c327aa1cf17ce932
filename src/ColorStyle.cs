using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Runs in the editor too; outside play mode Start resets both materials to black.
/// </summary>
[ExecuteInEditMode]
public class ColorStyle : Singleton<ColorStyle> 
{
    public HSBColor FgColor;
    public HSBColor BgColor;
    public Material FgMaterial;
    public Material NinjaMaterial;

	void Start () 
    {
        if(Application.isPlaying)
        {
            return;
        }

        FgMaterial.color = Color.black;
        NinjaMaterial.color = Color.black;
	}
	

    public void GenerateNew(bool instant = false)
    {
        // Background and foreground share base hue h; the foreground hue is moved by up to 0.5 and
        // is darker, keeping contrast.
        var h = UnityEngine.Random.value;
        var newFgColor = new HSBColor(h + UnityEngine.Random.Range(0f, 0.5f), UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.20f, 0.3f));
        var newBgColor = new HSBColor(h, UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.95f, 1f));
        
        if (!instant)
        {
            // Stops any fade in progress so two fades never write the colours at once.
            StopAllCoroutines();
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
        // t can pass 1 on the last frame and the loop then ends, so the final colour reached may
        // be just short of the target.
        while (t <= 1)
        {
            BgColor = HSBColor.Lerp(oldBgColor, newBgColor, t);
            FgColor = HSBColor.Lerp(oldFgColor, newFgColor, t);
            FgMaterial.color = FgColor;
            NinjaMaterial.color = FgColor;
            yield return null;
            t = (Time.time - start) / duration;
        }
    }
}

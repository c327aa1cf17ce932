/*
 * Holds a colour as hue, saturation, brightness and alpha, blends two colours channel by channel,
 * and converts to Unity's RGB Color by the six-sector HSB formula.
 */
using System;
using UnityEngine;

/// <summary>
/// Hue, saturation and brightness, each 0 to 1; the hue wraps, so 1.25 is the same as 0.25.
/// </summary>
[Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        a = 1f;
    }

    /// <summary>
    /// Written so that t = 1 gives exactly the second colour.
    /// </summary>
    public static HSBColor Lerp(HSBColor from, HSBColor to, float t)
    {
        // Hue is blended straight, not round the circle: 0.9 to 0.1 at t = 0.5 gives 0.5.
        return new HSBColor(from.h * (1 - t) + to.h * t, from.s * (1 - t) + to.s * t, from.b * (1 - t) + to.b * t)
        {
            a = from.a * (1 - t) + to.a * t
        };
    }

    public static implicit operator Color(HSBColor color)
    {
        // Wraps negative hues too, then scales to 0 to 6: h = -0.25 gives 0.75, then 4.5, so
        // sector 4 and f = 0.5.
        var hue = (color.h % 1f + 1f) % 1f * 6f;
        var sector = (int)hue;
        var f = hue - sector;
        var p = color.b * (1 - color.s);
        var q = color.b * (1 - color.s * f);
        var t = color.b * (1 - color.s * (1 - f));
        switch (sector % 6)
        {
            case 0:
                return new Color(color.b, t, p, color.a);
            case 1:
                return new Color(q, color.b, p, color.a);
            case 2:
                return new Color(p, color.b, t, color.a);
            case 3:
                return new Color(p, q, color.b, color.a);
            case 4:
                return new Color(t, p, color.b, color.a);
            default:
                return new Color(color.b, p, q, color.a);
        }
    }
}

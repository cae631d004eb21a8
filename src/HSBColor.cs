using UnityEngine;

/// <summary>
/// Colour as hue, saturation and brightness, each 0..1 with hue a fraction of the circle, so that
/// lighting can blend round the colour wheel instead of through grey.
/// </summary>
[System.Serializable]
public struct HSBColor
{
	public float h;

	public float s;

	public float b;

	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	// Hue takes the short way round the circle, e.g. 0.9 to 0.1 passes through 0; t is clamped
	// to 0..1.
	public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
	{
		float hueStep = b.h - a.h;
		if (hueStep > 0.5f) {
			hueStep -= 1;
		} else if (hueStep < -0.5f) {
			hueStep += 1;
		}
		float hue = a.h + Mathf.Lerp(0, hueStep, t);
		if (hue < 0) {
			hue += 1;
		} else if (hue >= 1) {
			hue -= 1;
		}
		return new HSBColor(hue, Mathf.Lerp(a.s, b.s, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}

	public Color ToColor()
	{
		// The hue picks one of six sectors of the wheel; within it one channel rises or falls.
		float sector = h * 6;
		float fraction = sector - Mathf.Floor(sector);
		float low = b * (1 - s);
		float falling = b * (1 - s * fraction);
		float rising = b * (1 - s * (1 - fraction));
		switch ((int)Mathf.Floor(sector) % 6) {
			case 0: return new Color(b, rising, low, a);
			case 1: return new Color(falling, b, low, a);
			case 2: return new Color(low, b, rising, a);
			case 3: return new Color(low, falling, b, a);
			case 4: return new Color(rising, low, b, a);
			default: return new Color(b, low, falling, a);
		}
	}
}

/*
 * Checks HSBColor's hue interpolation across the wrap at 1, the clamping of the blend factor and
 * conversion of two known hues to RGB.
 */
using UnityEngine;
using Xunit;

public class HSBColorTests
{
	[Fact]
	public void lerpTakesTheShortWayRoundTheHue()
	{
		// From 0.9 to 0.1 the short way crosses 1, a gap of 0.2: a quarter gives 0.95, and three
		// quarters gives 1.05, which wraps to 0.05.
		HSBColor blend = HSBColor.Lerp(new HSBColor(0.9f, 1, 1, 1), new HSBColor(0.1f, 1, 1, 1), 0.25f);
		Assert.Equal(0.95f, blend.h, 4);
		blend = HSBColor.Lerp(new HSBColor(0.9f, 1, 1, 1), new HSBColor(0.1f, 1, 1, 1), 0.75f);
		Assert.Equal(0.05f, blend.h, 4);
		blend = HSBColor.Lerp(new HSBColor(0.1f, 1, 1, 1), new HSBColor(0.9f, 1, 1, 1), 0.25f);
		Assert.Equal(0.05f, blend.h, 4);
	}

	[Fact]
	public void lerpClampsT()
	{
		HSBColor from = new HSBColor(0.2f, 0.2f, 0.2f, 1);
		HSBColor to = new HSBColor(0.4f, 0.6f, 1, 0);
		// A factor of 3 must give the target exactly and -1 the start.
		HSBColor past = HSBColor.Lerp(from, to, 3);
		Assert.Equal(new[] { 0.4f, 0.6f, 1f, 0f }, new[] { past.h, past.s, past.b, past.a });
		Assert.Equal(0.2f, HSBColor.Lerp(from, to, -1).s);
	}

	[Fact]
	public void toColorGivesTheRGBOfKnownColours()
	{
		Color orange = new HSBColor(30 / 360f, 1, 1, 0.5f).ToColor();
		Assert.Equal(new[] { 1f, 0.5f, 0f, 0.5f }, new[] { orange.r, orange.g, orange.b, orange.a });
		// With brightness 0.8 and saturation 0.5 the top channel is 0.8 and the lowest 0.4, and
		// hue 270, thirty degrees past blue, lifts red halfway to 0.6.
		Color violet = new HSBColor(270 / 360f, 0.5f, 0.8f, 1).ToColor();
		Assert.Equal(0.6f, violet.r, 4);
		Assert.Equal(0.4f, violet.g, 4);
		Assert.Equal(0.8f, violet.b, 4);
	}
}

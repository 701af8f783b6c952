// Stand-in for the community HSBColor script: a colour as hue, saturation, brightness and alpha (all 0..1).
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a = 1f) { this.h = h; this.s = s; this.b = b; this.a = a; }
	public HSBColor(Color col) { this = FromColor(col); }

	static HSBColor FromColor(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = Mathf.Min(c.r, Mathf.Min(c.g, c.b)), d = max - min;
		float h = 0f;
		if (d > 0f) {
			if (max == c.r) h = (c.g - c.b) / d;
			else if (max == c.g) h = 2f + (c.b - c.r) / d;
			else h = 4f + (c.r - c.g) / d;
			h /= 6f;
			if (h < 0f) h += 1f;
		}
		return new HSBColor(h, max > 0f ? d / max : 0f, max, c.a);
	}

	public static Color ToColor(HSBColor hsb)
	{
		float v = hsb.b, s = Mathf.Clamp01(hsb.s), h = (hsb.h - (float)System.Math.Floor(hsb.h)) * 6f;
		int i = (int)h % 6;
		float f = h - (int)h, p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
		switch (i) {
			case 0: return new Color(v, t, p, hsb.a);
			case 1: return new Color(q, v, p, hsb.a);
			case 2: return new Color(p, v, t, hsb.a);
			case 3: return new Color(p, q, v, hsb.a);
			case 4: return new Color(t, p, v, hsb.a);
			default: return new Color(v, p, q, hsb.a);
		}
	}
}

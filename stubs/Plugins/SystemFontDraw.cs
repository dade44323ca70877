// Stand-in for the SystemFontDraw native plugin: a fixed-advance font computed from the font size
// (half the size for ASCII, the full size for other characters, a surrogate pair as one glyph).
// It measures, breaks and draws text as filled glyph boxes into an RGBA buffer, and makes and
// fills a Texture2D.
using System;
using UnityEngine;

public class SystemFontDraw
{
	private int width;
	private int height;
	private int fontSize;
	private byte[] buffer;

	public float ActualHeight { get; private set; }

	public void Initialize(int width, int height, int fontSize)
	{
		this.width = width;
		this.height = height;
		this.fontSize = fontSize;
		buffer = new byte[width * height * 4];
	}

	private int Advance(string text, int i)
	{
		return text[i] < 0x80 ? fontSize / 2 : fontSize;
	}

	private static int GlyphLength(string text, int i)
	{
		return i + 1 < text.Length && char.IsSurrogatePair(text[i], text[i + 1]) ? 2 : 1;
	}

	public int ChkWidth(string text)
	{
		int w = 0;
		for (int i = 0; i < text.Length; i += GlyphLength(text, i)) {
			w += Advance(text, i);
		}
		return w;
	}

	/// <summary>How many chars of text fit in the width (never half a surrogate pair).</summary>
	public int BreakString(string text, int limit)
	{
		int w = 0, i = 0;
		while (i < text.Length) {
			var a = Advance(text, i);
			if (w + a > limit) {
				break;
			}
			w += a;
			i += GlyphLength(text, i);
		}
		return i;
	}

	/// <summary>Draws each glyph as a box of the colour; answers the width drawn.</summary>
	public int DrawStringRGBA(string text, Color color)
	{
		Array.Clear(buffer, 0, buffer.Length);
		int x = 0;
		int glyphHeight = Math.Min(fontSize, height);
		for (int i = 0; i < text.Length; i += GlyphLength(text, i)) {
			var a = Advance(text, i);
			if (!char.IsWhiteSpace(text[i])) {
				for (int y = 0; y < glyphHeight; y++) {
					for (int gx = x + 1; gx < Math.Min(x + a - 1, width); gx++) {
						int p = (y * width + gx) * 4;
						buffer[p] = (byte)(color.r * 255f);
						buffer[p + 1] = (byte)(color.g * 255f);
						buffer[p + 2] = (byte)(color.b * 255f);
						buffer[p + 3] = (byte)(color.a * 255f);
					}
				}
			}
			x += a;
		}
		ActualHeight = glyphHeight;
		return Math.Min(x, width);
	}

	public static Texture2D CreateTexture(int width, int height)
	{
		return width > 0 && height > 0 ? new Texture2D(width, height) : null;
	}

	public void ApplyTexture(Texture2D tex, int width, int height)
	{
		tex.LoadRawTextureData(buffer);
		tex.Apply();
	}

	public void Release()
	{
		buffer = null;
	}
}

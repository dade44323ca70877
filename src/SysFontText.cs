/*
 * Draws a string into a Texture2D with SystemFontDraw and shows that texture on its own UITexture
 * and up to eight shadow UITextures, blanking the UILabel. Each SetText destroys the previous
 * texture and builds a temporary SystemFontDraw sized textureWidth by textureHeight at fontSize.
 * It may shorten the text with stringLimitation, then draws, copies into a new texture and
 * releases the drawer. RowSplitText separately wraps multi-line text into rows that fit a given
 * width.
 */
using UnityEngine;

[
AddComponentMenu("LKComponent/SysFontText")
]
public class SysFontText : MonoBehaviour
{
	public UILabel stText;
	
	public UITexture shadowL;
	public UITexture shadowR;
	public UITexture shadowU;
	public UITexture shadowD;
	public UITexture shadowLT;
	public UITexture shadowRT;
	public UITexture shadowLB;
	public UITexture shadowRB;
	
	/// <summary>
	/// Owned by this component: destroyed by Release and by the next SetText.
	/// </summary>
	private Texture2D texText;
	private UITexture icSprite;
	
	public int textureWidth = 1024;
	public int textureHeight = 64;
	public int fontSize = 50;
	public Color fontColor = Color.white;
	

	public Texture2D texture
	{
		get { return texText; }
	}


	void Awake()
	{
		icSprite = GetComponent<UITexture>();
		texText = null;
	}

	public void Release()
	{
		setuitexturesetup(icSprite, null);
		
		setuitexturesetup(shadowL, null);
		setuitexturesetup(shadowR, null);
		setuitexturesetup(shadowU, null);
		setuitexturesetup(shadowD, null);
		setuitexturesetup(shadowLT, null);
		setuitexturesetup(shadowRT, null);
		setuitexturesetup(shadowLB, null);
		setuitexturesetup(shadowRB, null);
		
		if (texText != null) {
			DestroyImmediate(texText);
			texText = null;
		}
	}

	/// <summary>
	/// Measures the pixel width the text would have after shortening to textureWidth with the given
	/// replace string, using a throwaway drawer.
	/// </summary>
	public int GetLength(string text,string replace)
	{
		int size;
		SystemFontDraw sfd;
		string drawText;

		size = 0;

		sfd = new SystemFontDraw();
		sfd.Initialize(textureWidth, textureHeight, fontSize);

		drawText = stringLimitation(sfd, textureWidth, text, replace);
		size = sfd.ChkWidth(drawText);

		sfd.Release();

		return size;
	}

	public int SetText(string text)
	{
		int width;
		SystemFontDraw sfd;
		int texWidth, texHeight;
		float actualHeight;

		string drawText;

		width = 0;

		if (texText != null) {
			DestroyImmediate(texText);
			texText = null;
		}

		// A null string is drawn as the literal text "null".
		if (text == null) text = "null";

		texWidth = textureWidth;
		
		texHeight = textureHeight;

		sfd = new SystemFontDraw();
		sfd.Initialize(texWidth, texHeight, fontSize);

		drawText = stringLimitation(sfd, texWidth, text, "…");
		width = sfd.DrawStringRGBA(drawText, fontColor);
		actualHeight = sfd.ActualHeight;

		texText = SystemFontDraw.CreateTexture(texWidth, texHeight);
		// When texture creation fails the drawer is still released and 0 is returned without
		// touching the UITextures.
		if (texText == null) {
			sfd.Release();
			return 0;
		}
		
		sfd.ApplyTexture(texText, texWidth, texHeight);
		sfd.Release();

		SetRawText(drawText, texText, width, actualHeight);
		
		return width;
	}

	/// <summary>
	/// Like SetText(string), but shortening is optional and the suffix appended on shortening is
	/// the caller's replace instead of "…".
	/// </summary>
	public int SetText(string text, bool enableOmit, string replace)
	{
		int width;
		SystemFontDraw sfd;
		int texWidth, texHeight;
		float actualHeight;

		string drawText;

		width = 0;

		if (texText != null) {
			DestroyImmediate(texText);
			texText = null;
		}

		if (text == null) text = "null";

		texWidth = textureWidth;
		
		texHeight = textureHeight;

		sfd = new SystemFontDraw();
		sfd.Initialize(texWidth, texHeight, fontSize);

		if (enableOmit == false) {
			drawText = text;
		} else {
			drawText = stringLimitation(sfd, textureWidth, text, replace);
		}
		width = sfd.DrawStringRGBA(drawText, fontColor);
		actualHeight = sfd.ActualHeight;

		texText = SystemFontDraw.CreateTexture(texWidth, texHeight);
		if (texText == null) {
			sfd.Release();
			return 0;
		}

		sfd.ApplyTexture(texText, texWidth, texHeight);
		sfd.Release();

		SetRawText(drawText, texText, width, actualHeight);
		
		return width;
	}

	public void SetRawText( string text, Texture2D tex, float actualWidth, float actualHeight)
	{
		if (text == null) text = "null";
		
		// The label is emptied so only the drawn texture shows.
		stText.text = string.Empty;
		
		setuitexturesetup(icSprite, tex);

		setuitexturesetup(shadowL, tex);
		setuitexturesetup(shadowR, tex);
		setuitexturesetup(shadowU, tex);
		setuitexturesetup(shadowD, tex);
		setuitexturesetup(shadowLT, tex);
		setuitexturesetup(shadowRT, tex);
		setuitexturesetup(shadowLB, tex);
		setuitexturesetup(shadowRB, tex);
	}

	/// <summary>
	/// Assigns the texture and sizes the UITexture only for a non-null texture. Every call also
	/// resets the label's font size and dimensions, whether or not uitex is null.
	/// </summary>
	private void setuitexturesetup(UITexture uitex, Texture2D tex)
	{
		if (uitex != null) {
			uitex.mainTexture = tex;
			if(tex != null) uitex.SetDimensions (textureWidth, textureHeight);
		}
		
		if (stText != null) {
			stText.fontSize = fontSize;
			stText.SetDimensions (textureWidth, textureHeight);
		}
	}


	/// <summary>
	/// Returns text unchanged if it already fits limit_size. Otherwise it starts from the prefix
	/// BreakString reports as fitting and drops characters one by one, appending replace and
	/// re-measuring until the width fits or the length reaches 0. If the loop ends at 0 while still
	/// too wide, the last attempt is returned.
	/// </summary>
	public string stringLimitation(SystemFontDraw sfd, int limit_size, string text, string replace)
	{
		int size;
		int actual_breaklength;
		string split, cutstr;

		size = sfd.ChkWidth(text);
		actual_breaklength = sfd.BreakString(text, limit_size);
		
		// Clamps the break length so Substring cannot run past the end.
		if (actual_breaklength > text.Length) actual_breaklength = text.Length;
		split = text.Substring(0, actual_breaklength);
		cutstr = split;
		while (size > limit_size && actual_breaklength > 0) {
			if (actual_breaklength >= 2 && cutstr.Length >= 2) {
				char[] cs = cutstr.ToCharArray();
				// A trailing surrogate pair is dropped as a unit so a character outside the basic
				// plane is never split in half.
				if (char.IsSurrogatePair(cs[cs.Length - 2], cs[cs.Length - 1])) {
					actual_breaklength -= 2;
				} else {
					actual_breaklength -= 1;
				}
			} else {
				actual_breaklength -= 1;
			}
			cutstr = cutstr.ResizeAndReplaceEnd(actual_breaklength);
			text = cutstr + replace;
			size = sfd.ChkWidth(text);
		}
		
		return text;
	}


	public static string[] RowSplitText(string msg, int texWidth, int texHeight, int size)
	{
		SystemFontDraw sfd;
		var alllist = new System.Collections.Generic.List<string>(30);
		
		sfd = new SystemFontDraw();
		sfd.Initialize(texWidth, texHeight, size);
		
		// CRLF and lone CR both become LF so each hard break splits exactly once.
		msg = msg.Replace("\r\n", "\n");
		msg = msg.Replace("\r", "\n");
		
		var list = msg.Split('\n');
		
		for (int count = 0; count < list.Length; count++) {
			string[] rows;
			
			// An empty line yields no rows, so blank lines do not appear in the result.
			rows = split_rowstext(sfd, list[count], texWidth);
			for (int i = 0; i < rows.Length; i++) {
				alllist.Add(rows[i]);
			}
		}
		
		sfd.Release();
		
		return alllist.ToArray();
	}
	
	static private string[] split_rowstext(SystemFontDraw sfd, string msg, int texWidth)
	{
		string substr = msg;
		
		int size = substr.Length;
		var rows = new System.Collections.Generic.List<string>();
		
		// Repeatedly takes the prefix that fits and continues with the rest; e.g. "abcdefgh" where
		// five characters fit gives "abcde" then "fgh". A BreakString result of 0 stops the loop
		// and drops the remainder.
		while (msg.Length > 0 && size > 0) {
			size = sfd.BreakString(substr, texWidth);
			if (size > 0) {
				rows.Add(substr.Substring(0, size));
				substr = substr.Substring(size);
				if (substr.Length <= 0)
					size = 0;
			}
		}
		return rows.ToArray();
	}
}

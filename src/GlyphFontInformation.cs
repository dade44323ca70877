/*
 * Marks a font prefab that carries glyph information beside its UIFont.
 */
using UnityEngine;

public class GlyphFontInformation : MonoBehaviour
{
}

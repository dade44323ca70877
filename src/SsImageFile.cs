/*
 * Holds one image's path, texture, size, bit depth and per-shader materials; the static
 * constructor builds invalidInstance once as an 8x8, 8-bit placeholder whose path is "INVALID".
 */
using System;
using UnityEngine;

[Serializable]
public class SsImageFile
{
	public static SsImageFile invalidInstance;

	public String 	path;
	public Texture2D 	texture;
	public Material[] materials;		// element is number of renderqueue mode or one enum
	public int width;
	public int height;
	public int bpp;
	
	static SsImageFile()
	{
		invalidInstance 		= new SsImageFile();
		invalidInstance.path 	= "INVALID";
		invalidInstance.width 	= 8;
		invalidInstance.height 	= 8;
		invalidInstance.bpp 	= 8;
	}

	/// <summary>
	/// Returns null when no materials are stored or when the shader type's serial index falls past
	/// the end of the array.
	/// </summary>
	public Material GetMaterial(SsShaderType t)
	{
		if( materials == null ){ return null; }
		int idx = SsShaderManager.ToSerial(t);
		
		if( idx >= materials.Length ){ return null; }
		
		return materials[ idx ];
	}
}

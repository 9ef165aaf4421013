/*
 * Groups an asset bundle name with three lists of texture names: plain, palette color and alpha.
 */
using System.Collections.Generic;

public class ActorTextureName
{
	public string assetBundleName = null;
	public List<string> textureNameList = new List<string>();
	public List<string> paletteColorTextureNameList = new List<string>();
	public List<string> alphaTextureNameList = new List<string>();
}

/*
 * Holds an asset bundle name with a list of animation names.
 */
using System.Collections.Generic;

public class ActorAnimationsName
{
	public string assetBundleName = null;
	public List<string> animationNameList = new List<string>();
}

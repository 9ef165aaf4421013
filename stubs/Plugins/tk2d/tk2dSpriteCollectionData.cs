// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprite-collection asset that
// tk2dRuntime.ISpriteCollectionForceBuild names; nothing in the game reads its contents.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

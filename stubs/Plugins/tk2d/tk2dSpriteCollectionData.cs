// Stands in for tk2d's tk2dSpriteCollectionData, the data of a sprite collection. Only named by
// the first-commit interface src/tk2dRuntime/ISpriteCollectionForceBuild.cs; nothing reads it.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

/*
 * Tile flip and rotation bit flags, and a force-rebuild interface for sprite collection users.
 */
using System;

[Flags]
public enum tk2dTileFlags {
    None = 0,
    /// <summary>
    /// Flags occupy bits 24 to 26.
    /// </summary>
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}

namespace tk2dRuntime {
    public interface ISpriteCollectionForceBuild {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}

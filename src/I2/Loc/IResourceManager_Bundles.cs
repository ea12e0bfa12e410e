/*
 * Loads an object of a given type from a bundle by path.
 */
using System;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle(string path, Type assetType);
    }
}

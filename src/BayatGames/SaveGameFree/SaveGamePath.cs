/*
 * Two base locations a save file can go under, numbered 0 and 1.
 */
namespace BayatGames.SaveGameFree
{
    public enum SaveGamePath
    {
        PersistentDataPath = 0,
        DataPath = 1
    }
}

/*
 * Encodes a string and decodes it back, both keyed by a password.
 */
namespace BayatGames.SaveGameFree.Encoders
{
    public interface ISaveGameEncoder
    {
        string Encode(string input, string password);
        string Decode(string input, string password);
    }
}

/*
 * Writes an object of any type to a stream and reads one back, using the given text encoding.
 */
using System.IO;
using System.Text;

namespace BayatGames.SaveGameFree.Serializers
{
    public interface ISaveGameSerializer
    {
        void Serialize<T>(T obj, Stream stream, Encoding encoding);
        T Deserialize<T>(Stream stream, Encoding encoding);
    }
}

/*
 * Stand-in for the Save Game Free plugin, not the plugin itself: SaveGame writes and reads one file
 * per identifier in Application.persistentDataPath through a JSON serializer that implements the
 * plugin's ISaveGameSerializer (System.Text.Json, public fields, the ObscuredTypes as plain values).
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using BayatGames.SaveGameFree.Serializers;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    /// <summary>
    /// Only Save and Load by identifier are given here, with no encode, password, save-path or
    /// serializer arguments and no Exists or Delete, all of which the plugin's SaveGame offers.
    /// </summary>
    public static class SaveGame
    {
        public static ISaveGameSerializer Serializer = new SaveGameJsonSerializer();
        public static Encoding DefaultEncoding = Encoding.UTF8;

        static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier);

        public static void Save<T>(string identifier, T obj)
        {
            using (var stream = File.Create(PathOf(identifier))) Serializer.Serialize(obj, stream, DefaultEncoding);
        }

        public static T Load<T>(string identifier)
        {
            if (!File.Exists(PathOf(identifier))) return default;
            using (var stream = File.OpenRead(PathOf(identifier))) return Serializer.Deserialize<T>(stream, DefaultEncoding);
        }
    }
}

namespace BayatGames.SaveGameFree.Serializers
{
    public class SaveGameJsonSerializer : ISaveGameSerializer
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            Converters = { new Plain<ObscuredInt, int>(v => v, v => v), new Plain<ObscuredULong, ulong>(v => v, v => v), new Plain<ObscuredString, string>(v => v, v => v) }
        };

        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            var writer = new StreamWriter(stream, encoding);
            writer.Write(JsonSerializer.Serialize(obj, options));
            writer.Flush();
        }

        public T Deserialize<T>(Stream stream, Encoding encoding) => JsonSerializer.Deserialize<T>(new StreamReader(stream, encoding).ReadToEnd(), options);

        class Plain<TObscured, TPlain> : JsonConverter<TObscured>
        {
            readonly Func<TObscured, TPlain> toPlain;
            readonly Func<TPlain, TObscured> fromPlain;
            public Plain(Func<TObscured, TPlain> to, Func<TPlain, TObscured> from) { toPlain = to; fromPlain = from; }
            public override TObscured Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions o) => fromPlain(JsonSerializer.Deserialize<TPlain>(ref reader));
            public override void Write(Utf8JsonWriter writer, TObscured value, JsonSerializerOptions o) => JsonSerializer.Serialize(writer, toPlain(value));
        }
    }
}

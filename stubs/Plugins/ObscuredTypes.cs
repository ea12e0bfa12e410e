/*
 * Stand-in for the Anti-Cheat Toolkit's ObscuredTypes, not the plugin itself: each type just holds
 * its value (nothing is hidden in memory) and converts to and from the plain type.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        /// <summary>
        /// The value sits here as a plain int, so a memory scan can find it and no cheating
        /// detection ever fires, unlike the toolkit, which keeps it encrypted with a random key.
        /// </summary>
        int value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { value = v };
        public static implicit operator int(ObscuredInt o) => o.value;
        public static explicit operator ulong(ObscuredInt o) => (ulong)o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
        public static ObscuredInt operator --(ObscuredInt o) => o.value - 1;
        public static bool operator ==(ObscuredInt a, ObscuredInt b) => a.value == b.value;
        public static bool operator !=(ObscuredInt a, ObscuredInt b) => a.value != b.value;
        public override bool Equals(object o) => o is ObscuredInt x && x.value == value || o is int i && i == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    public struct ObscuredULong
    {
        ulong value;
        public static implicit operator ObscuredULong(ulong v) => new ObscuredULong { value = v };
        public static implicit operator ulong(ObscuredULong o) => o.value;
        public static ObscuredULong operator ++(ObscuredULong o) => o.value + 1;
        public static ObscuredULong operator --(ObscuredULong o) => o.value - 1;
        public static bool operator ==(ObscuredULong a, ObscuredULong b) => a.value == b.value;
        public static bool operator !=(ObscuredULong a, ObscuredULong b) => a.value != b.value;
        public override bool Equals(object o) => o is ObscuredULong x && x.value == value || o is ulong u && u == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string v) { value = v; }
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString o) => o?.value;
        public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
        public static bool operator !=(ObscuredString a, ObscuredString b) => (string)a != (string)b;
        public override bool Equals(object o) => o is ObscuredString x && x.value == value || o is string s && s == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }
}

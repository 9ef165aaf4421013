// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): Encrypt
// and Decrypt XOR with the crypto key set last; ObscuredFloat holds its value as it was set.

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static int _cryptoKey = 0x5A3C;

        public static void SetNewCryptoKey(int newKey) { _cryptoKey = newKey; }

        public static int Encrypt(int value) { return value ^ _cryptoKey; }

        public static int Decrypt(int value) { return value ^ _cryptoKey; }
    }

    public struct ObscuredFloat
    {
        static int _cryptoKey;

        readonly float _value;

        ObscuredFloat(float value) { _value = value; }

        public static void SetNewCryptoKey(int newKey) { _cryptoKey = newKey; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value._value; }

        public override string ToString() { return _value.ToString(); }
    }

    public static class ObscuredString
    {
        static string _cryptoKey = "stand-in";

        public static void SetNewCryptoKey(string newKey) { _cryptoKey = newKey; }

        /// <summary>XORs the bytes with the key (the crypto key set last when the key is empty); the same call undoes it.</summary>
        public static byte[] EncryptDecrypt(byte[] value, string key)
        {
            if (value == null) return null;
            if (string.IsNullOrEmpty(key)) key = _cryptoKey;
            byte[] result = new byte[value.Length];
            for (int i = 0; i < value.Length; i++) result[i] = (byte)(value[i] ^ key[i % key.Length]);
            return result;
        }
    }
}

/*
 * Represents a license key of 30 symbols, stored as 30 indexes into a 32-character alphabet and
 * written as six dash-separated groups of five. NewKey builds a key from random bytes and Parse
 * builds one from its text form. Both pass raw bytes to the internal constructor, which copies
 * them and reduces each modulo 32, so every stored byte is a valid alphabet index. ToString maps
 * the indexes back to characters, so Parse(key.ToString()) gives an equal key. Equality compares
 * all 30 indexes, and the hash is built from the same bytes, so equal keys hash alike.
 */
using System;
using System.Security.Cryptography;

namespace Renrivan.Licensing
{
    public sealed class LicenseKey : IEquatable<LicenseKey>
    {
        /// <summary>
        /// The alphabet holds 32 characters: the letters without L and O, plus the digits 2 to 9.
        /// Any index therefore fits in five bits.
        /// </summary>
        private static readonly char[] KeyValues =
        {
            'A','B','C','D','E','F','G','H','I','J','K','M',
            'N','P','Q','R','S','T','U','V','W','X','Y','Z',
            '2','3','4','5','6','7','8','9',
        };

        private const int KeyLength = 30;
        private const int BlockLength = 5;

        private byte[] _key;

        internal LicenseKey(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length != KeyLength)
                throw new ArgumentException("Invalid key.", "value");

            var key = new byte[KeyLength];
            Array.Copy(value, key, LicenseKey.KeyLength);

            for (var i = 0; i < key.Length; i++)
            {
                // Because 256 is a multiple of 32, this reduction keeps every symbol equally
                // likely for random bytes. For example, byte 200 becomes 200 % 32 = 8, which is
                // 'I'.
                key[i] = (byte)(key[i] % KeyValues.Length);
            }

            _key = key;
        }

        public static LicenseKey NewKey()
        {
            var data = new byte[KeyLength];

            var rng = new RNGCryptoServiceProvider();
            rng.GetBytes(data);

            return new LicenseKey(data);
        }

        public static LicenseKey Parse(string value)
        {
            // Empty text is rejected with ArgumentNullException as well, not with
            // ArgumentException.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            var blocks = value.Split(new[] { '-' });
            // 30 / 5 gives six groups, so any other number of dashes fails before any character is
            // read.
            if (blocks.Length != (KeyLength / BlockLength))
                throw new ArgumentException("Invalid key.", "value");

            var data = new byte[KeyLength];
            for (var blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
            {
                if (blocks[blockIndex].Length != BlockLength)
                    throw new ArgumentException("Invalid key.", "value");

                for (var keyIndex = 0; keyIndex < BlockLength; keyIndex++)
                {
                    // The lookup is case-sensitive, so a lowercase letter or a character left out
                    // of the alphabet gives -1 and fails.
                    var index = Array.IndexOf(KeyValues, blocks[blockIndex][keyIndex]);
                    if (index < 0)
                        throw new ArgumentException("Invalid key.", "value");

                    data[(blockIndex * BlockLength) + keyIndex] = (byte)index;
                }
            }

            return new LicenseKey(data);
        }

        public override string ToString()
        {
            var blocks = new string[KeyLength / BlockLength];

            for (var blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
            {
                var block = new char[BlockLength];
                for (var keyIndex = 0; keyIndex < BlockLength; keyIndex++)
                {
                    var index = _key[(blockIndex * BlockLength) + keyIndex];

                    block[keyIndex] = KeyValues[index];
                }

                blocks[blockIndex] = new string(block);
            }

            return String.Join("-", blocks);
        }

        public static bool operator ==(LicenseKey left, LicenseKey right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);

            if (ReferenceEquals(right, null))
                return ReferenceEquals(left, null);

            return left.Equals(right);
        }

        public static bool operator !=(LicenseKey left, LicenseKey right)
        {
            return !(left == right);
        }

        public bool Equals(LicenseKey other)
        {
            // This goes through operator ==, which returns true only when other is null and never
            // calls back into Equals for a null argument.
            if (other == null)
                return false;

            for (var i = 0; i < KeyLength; i++)
            {
                if (_key[i] != other._key[i])
                    return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as LicenseKey);
        }

        public override int GetHashCode()
        {
            var hashCode = 0;

            // ceil(log2 30) = 5 bits per index. Shift counts on int wrap at 32, so from i = 7 on
            // the bytes overlap earlier bits: i = 7 shifts by 35, which acts as 3.
            var bits = (int)Math.Ceiling(Math.Log(KeyLength, 2));

            for (var i = 0; i < LicenseKey.KeyLength; i++)
            {
                hashCode ^= (_key[i] << (i * bits));
            }

            return hashCode;
        }
    }
}

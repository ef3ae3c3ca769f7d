/*
 * Wraps signature bytes as an activation key whose text form is colon-separated hex. Parse turns
 * each group into one byte, and ToString writes each byte back as two uppercase hex digits.
 * Equality compares the bytes one by one, and the hash is built from the same bytes, so equal keys
 * hash alike.
 */
using System;
using System.Globalization;

namespace Renrivan.Licensing {
    public sealed class ActivationKey : IEquatable<ActivationKey> {
        #region Fields
        private byte[] _signature;
        #endregion

        #region Constructors
        internal ActivationKey(byte[] signature) {
            if (signature == null) {
                throw new ArgumentNullException("signature");
            }

            _signature = signature;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hands out a fresh copy, so a caller can change the result without altering this key.
        /// </summary>
        internal byte[] LoadSignature() {
            byte[] r = new byte[_signature.Length];
            Array.Copy(_signature, r, r.Length);
            return r;
        }

        public static ActivationKey Parse(string value) {
            #region Validate Parameters
            if (String.IsNullOrEmpty(value)) {
                throw new ArgumentNullException("value");
            }
            #endregion

            // Example: "0A:ff" splits into "0A" and "ff" and yields the bytes 0x0A and 0xFF. An
            // empty group, a non-hex character or a value above FF makes Byte.Parse throw, so the
            // whole parse fails.
            string[] groups = value.Split(':');

            byte[] signature = new byte[groups.Length];
            for (int i = 0; i < groups.Length; i++) {
                signature[i] = Byte.Parse(groups[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return new ActivationKey(signature);
        }
        #endregion

        #region Public Members
        public override string ToString() {
            string[] bytes = new string[_signature.Length];

            for (int i = 0; i < bytes.Length; i++) {
                bytes[i] = _signature[i].ToString("X2", CultureInfo.InvariantCulture);
            }

            return String.Join(":", bytes);
        }

        /// <summary>
        /// Two nulls are equal, and null never equals a key; ReferenceEquals is used so this
        /// operator never calls itself.
        /// </summary>
        public static bool operator ==(ActivationKey left, ActivationKey right) {
            if (Object.ReferenceEquals(left, null)) {
                return Object.ReferenceEquals(right, null);
            }

            if (Object.ReferenceEquals(right, null)) {
                return Object.ReferenceEquals(left, null);
            }

            return left.Equals(right);
        }

        public static bool operator !=(ActivationKey left, ActivationKey right) {
            return !(left == right);
        }

        public bool Equals(ActivationKey other) {
            if (other == null) {
                return false;
            }

            if (_signature.Length != other._signature.Length) {
                return false;
            }

            for (int i = 0; i < _signature.Length; i++) {
                if (_signature[i] != other._signature[i]) {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj) {
            return Equals(obj as ActivationKey);
        }

        public override int GetHashCode() {
            int r = 0;
            for (int i = 0; i < _signature.Length; i++) {
                // Each byte moves eight bits further per index, but C# masks an int shift count to
                // five bits. So byte 4 shifts by 32, lands on the bits of byte 0, and the pattern
                // repeats every four bytes.
                r ^= (_signature[i] << (i * 8));
            }

            return r;
        }
        #endregion
    }
}

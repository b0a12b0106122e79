// Stand-in for TrueSync's TrueSync.FP (lockstep library not available here): a deterministic fixed-point number.
using System;

namespace TrueSync {
    /// <summary>
    /// Q32.32 fixed point held in a long: the same operations give the same bits on every machine.
    /// </summary>
    public struct FP {
        private const int FractionBits = 32;
        private const double RawPerUnit = 4294967296.0;

        private readonly long raw;

        public static readonly FP One = FromRaw(1L << FractionBits);

        private FP(long rawValue) {
            raw = rawValue;
        }

        /// <summary>
        /// The raw Q32.32 bits, for sending a value unchanged to another client.
        /// </summary>
        internal long RawValue {
            get { return raw; }
        }

        internal static FP FromRaw(long rawValue) {
            return new FP(rawValue);
        }

        public static implicit operator FP(int value) {
            return FromRaw((long)value << FractionBits);
        }

        /// <summary>
        /// Rounded to the nearest step of 2^-32; a float always maps to the same value.
        /// </summary>
        public static implicit operator FP(float value) {
            return FromRaw((long)Math.Round(value * RawPerUnit));
        }

        public float AsFloat() {
            return (float)(raw / RawPerUnit);
        }

        public static FP operator +(FP a, FP b) {
            return FromRaw(a.raw + b.raw);
        }

        public static FP operator -(FP a, FP b) {
            return FromRaw(a.raw - b.raw);
        }

        public static FP operator -(FP a) {
            return FromRaw(-a.raw);
        }

        public static FP operator *(FP a, FP b) {
            return FromRaw((long)(((Int128)a.raw * b.raw) >> FractionBits));
        }

        /// <summary>
        /// Throws DivideByZeroException when b is zero.
        /// </summary>
        public static FP operator /(FP a, FP b) {
            return FromRaw((long)(((Int128)a.raw << FractionBits) / b.raw));
        }

        public static bool operator ==(FP a, FP b) {
            return a.raw == b.raw;
        }

        public static bool operator !=(FP a, FP b) {
            return a.raw != b.raw;
        }

        public static bool operator <(FP a, FP b) {
            return a.raw < b.raw;
        }

        public static bool operator >(FP a, FP b) {
            return a.raw > b.raw;
        }

        public static bool operator <=(FP a, FP b) {
            return a.raw <= b.raw;
        }

        public static bool operator >=(FP a, FP b) {
            return a.raw >= b.raw;
        }

        public override bool Equals(object obj) {
            return obj is FP other && raw == other.raw;
        }

        public override int GetHashCode() {
            return raw.GetHashCode();
        }

        /// <summary>
        /// Printed as its float value, as the game shows it (e.g. health "87.5").
        /// </summary>
        public override string ToString() {
            return AsFloat().ToString();
        }
    }
}

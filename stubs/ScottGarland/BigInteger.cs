// Stand-in for Scott Garland's BigInteger library: an arbitrary-size integer class
// (reference type, so it can be null) whose arithmetic is handed on to System.Numerics.BigInteger.
using System;
using System.Globalization;
using Num = System.Numerics.BigInteger;

namespace ScottGarland
{
    [Serializable]
    public sealed class BigInteger
    {
        private readonly Num value;

        private BigInteger(Num value)
        {
            this.value = value;
        }

        public static implicit operator BigInteger(int value) { return new BigInteger(value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static implicit operator BigInteger(ulong value) { return new BigInteger(value); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(V(a) + V(b)); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(V(a) - V(b)); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(V(a) * V(b)); }
        public static BigInteger operator ++(BigInteger a) { return new BigInteger(V(a) + 1); }

        public static bool operator <(BigInteger a, BigInteger b) { return V(a) < V(b); }
        public static bool operator >(BigInteger a, BigInteger b) { return V(a) > V(b); }
        public static bool operator <=(BigInteger a, BigInteger b) { return V(a) <= V(b); }
        public static bool operator >=(BigInteger a, BigInteger b) { return V(a) >= V(b); }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, null) && ReferenceEquals(b, null);
            return a.value == b.value;
        }

        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return !ReferenceEquals(other, null) && value == other.value;
        }

        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }

        public static BigInteger Multiply(BigInteger a, BigInteger b) { return a * b; }

        /// a * round(factor * precision) / precision, with integer division.
        public static BigInteger Multiply(BigInteger a, float factor, int precision)
        {
            Num scaled = new Num(Math.Round((double)factor * precision, MidpointRounding.AwayFromZero));
            return new BigInteger(V(a) * scaled / precision);
        }

        private static Num V(BigInteger x)
        {
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            return x.value;
        }
    }
}

// Stand-in for Xamarin.Mac's System.nfloat: a plain double.
namespace System
{
    public struct nfloat
    {
        // Mono's JIT treats System.nfloat of an assembly named Xamarin.Mac as a native double held in a field named v.
        private readonly double v;

        private nfloat(double value)
        {
            v = value;
        }

        public static implicit operator nfloat(float value) => new nfloat(value);
        public static explicit operator nfloat(double value) => new nfloat(value);
        public static implicit operator double(nfloat value) => value.v;
        public static nfloat operator +(nfloat left, nfloat right) => new nfloat(left.v + right.v);
        public static nfloat operator -(nfloat left, nfloat right) => new nfloat(left.v - right.v);
    }
}

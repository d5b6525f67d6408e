// Stand-in for Mono.Android (Android.Util.ComplexUnitType): the units a text size is given in.
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }
}

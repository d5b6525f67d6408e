// Stand-in for Mono.Android (Java.Util.Date): the date-only constructor (year - 1900, month from 0, day).
namespace Java.Util
{
    public partial class Date
    {
        public Date(int year, int month, int date) : this(year, month, date, 0, 0, 0)
        {
        }
    }
}

namespace DORRIVIK.Droid
{
    /// <summary>
    /// A pair whose items can be replaced, for dialog data the dialog hands back changed (the user
    /// list in, the chosen user's ID out).
    /// </summary>
    public class WriteableTuple<T1, T2>
    {
        public WriteableTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }
}

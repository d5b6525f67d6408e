using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Asks the view to show the answer dialog for a question; Done is true only when the user
    /// confirmed the answer.
    /// </summary>
    public class OpenFragenAntwortArgs : ViewRequestArgs
    {
        public OpenFragenAntwortArgs(FragenBO fragen)
        {
            Fragen = fragen;
        }

        public FragenBO Fragen { get; set; }

        public bool Done { get; set; }
    }
}

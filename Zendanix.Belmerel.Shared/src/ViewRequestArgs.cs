namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Base of every request a view logic hands to the view that hosts it (see
    /// ViewLogicBase.RequestViewAction). The view sets Handled once it has dealt with the request;
    /// results travel back in the members of the derived request.
    /// </summary>
    public abstract class ViewRequestArgs
    {
        protected ViewRequestArgs() { }

        public bool Handled { get; set; }
    }
}

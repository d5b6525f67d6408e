namespace Zendanix.Belmerel.Android
{
    // Specifies the current execution mode of an application
    public enum ApplicationExecutionState
    {
        /// <summary>
        /// Values are explicit, so stored or compared numbers stay stable when members are added.
        /// </summary>
        NotRunning = 0,
        Running = 1,
        Suspended = 2,
        Terminated = 3,
        ClosedByUser = 4,
    }
}

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// One named value of a DynamicValueGroup; DynamicValueManager reads and writes it by name.
    /// </summary>
    public class DynamicValue
    {
        public string ValueName { get; set; }

        public object Value { get; set; }
    }
}

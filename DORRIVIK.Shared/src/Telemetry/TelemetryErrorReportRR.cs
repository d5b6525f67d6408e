namespace DORRIVIK.Shared.Telemetry
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Data sent to the diagnostics service as the JSON body of an error report; members marked
    /// JsonIgnore are not sent.
    /// </summary>
    public class TelemetryErrorReportRR
    {
        public int? ID { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so the JSON holds "" when the caller leaves
        /// it unset.
        /// </summary>
        public string ErrorCodeDescription { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the timestamp of the error event
        /// </summary>
        public DateTime ErrorTimestamp { get; set; }

        /// <summary>
        /// contains the ID of the error message, see Multilingual .. So, MQE which are the managed exception error ids (first 3 digits error area code (ramsession = 200) second 3 digits the own error id in the area (protocol not setup= 901)
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// contains a error description.
        /// </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// contains the call stack.
        /// </summary>
        public string CallStack { get; set; }

        /// <summary>
        /// get or sets the KundenID which can be null.
        /// </summary>
        public int? KundenId { get; set; }

        /// <summary>
        /// Not serialized; gives the customer name with every "\n" and "\r" removed, for example
        /// "A\r\nB" becomes "AB".
        /// </summary>
        [JsonIgnore]
        public string CustomerNameFlattened => this.CustomerName?.Replace("\n", string.Empty).Replace("\r", string.Empty);

        /// <summary>
        /// gets or sets the customer name that will be stored on the server-side. This review is useful when adminstrating errorreports if the errorreport does not contain a KundenID.
        /// </summary>
        public string CustomerName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the user id, who was currently logged in when this error occured.
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// contains the remote reporting IP.
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// contains the computer manufacturer & ID
        /// </summary>
        public string MandID { get; set; }

        /// <summary>
        /// contains the EasyDok Version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Left null unless the caller sets it; it is sent like every other non-ignored member.
        /// </summary>
        public string WhoIsIP { get; set; }
    }
}

namespace DORRIVIK.Shared.Telemetry
{
    using System;

    using Newtonsoft.Json;

    /// <summary>
    /// Data sent to the diagnostics service as the JSON body of a binary content upload; members
    /// marked JsonIgnore are not sent.
    /// </summary>
    public class BinaryContentRR
    {
        public int? ID { get; set; }

        /// <summary>
        /// contains the reference to the kunde who sent this error report. This property is null when the customer wasn't known or no data is available.
        /// </summary>
        public int? KundenId { get; set; }

        /// <summary>
        /// contains the customer name to the kunde who sent this error report
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// gets or sets the timestamp when the content was generated.
        /// </summary>
        /// <remarks>
        /// This is useful since a person could for example write a letter that isn't immediately sent.
        /// </remarks>
        public DateTime ContentDate { get; set; }

        public int ContentTypeID { get; set; }

        public string ContentTypeName { get; set; }

        /// <summary>
        /// Not serialized; gives the customer name with every line break removed, or null when
        /// CustomerName is null.
        /// </summary>
        [JsonIgnore]
        public string CustomerNameFlattened => this.CustomerName?.Replace("\n", string.Empty).Replace("\r", string.Empty);

        /// <summary>
        /// contains the binary content data
        /// </summary>
        public byte[] ContentData { get; set; }

        /// <summary>
        /// contains the original filename which can be null, but it can be very helpful
        /// to have a reference to the original filename.
        /// </summary>
        /// <remarks>
        /// If you have contant type 'OCR Batch ZIP' and 'OCR single page', you can deduct from the
        /// original filename what the user had in mind when submitting them and for example
        /// create a structure order like YYYYMMDD/PersonMatched/
        /// </remarks>
        public string OriginalFilename { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable, so a report built without it carries no value for InsDte rather than a default
        /// date.
        /// </summary>
        public DateTime? InsDte { get; set; }

        /// <summary>
        /// Defaults to Guid.Empty unless the caller sets it.
        /// </summary>
        public Guid RowGuid { get; set; }
    }
}

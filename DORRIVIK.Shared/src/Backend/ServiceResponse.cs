/*
 * Holds the error code and message that backend responses carry as data members, plus a HasError
 * flag. HasError has no data member attribute, so it is not serialized and is recomputed from
 * ErrorCode. MergeResponse adds three serialized Guid lists for download, upload and delete.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend
{
    [DataContract]
    public class MergeResponse : ServiceResponse
    {
        [DataMember]
        public System.Collections.Generic.List<Guid> DownloadList;
        [DataMember]
        public System.Collections.Generic.List<Guid> UploadList;
        [DataMember]
        public System.Collections.Generic.List<Guid> DeleteList;
    }

    [DataContract]
    public class ServiceResponse : DTOBase
    {
        public ServiceResponse()
        {
        }

        public ServiceResponse(ServiceErrorCodeEnum errorCode)
        {
            ErrorCode = errorCode;
            // With no message supplied, the enum member's name becomes the message text.
            ErrorMessage = errorCode.ToString();
        }

        public ServiceResponse(ServiceErrorCodeEnum errorCode, String errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        [DataMember]
        public ServiceErrorCodeEnum ErrorCode { get; set; }
        [DataMember]
        public String ErrorMessage { get; set; }
        /// <summary>
        /// Has an Service Response an error?
        /// </summary>
        public Boolean HasError
        {
            // Any code other than NoError counts as an error, even when ErrorMessage is empty.
            get { return ErrorCode != ServiceErrorCodeEnum.NoError; }
        }
    }
}

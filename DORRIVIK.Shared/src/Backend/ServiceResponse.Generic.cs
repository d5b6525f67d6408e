/*
 * Adds a typed payload to the base service response, serialized with the error code and message.
 * Constructors set the payload alone, forward an error to the base, or do both.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend
{
    [DataContract]
    public class ServiceResponse<T> : ServiceResponse
    {
        private T _payload;

        public ServiceResponse()
        {
        }

        /// <summary>
        /// ErrorCode keeps its default value here, so HasError is false only if that default equals
        /// NoError.
        /// </summary>
        public ServiceResponse(T payload)
        {
            Payload = payload;
        }

        public ServiceResponse(ServiceErrorCodeEnum errorCode)
            : base(errorCode)
        {
        }

        public ServiceResponse(ServiceErrorCodeEnum errorCode, string errorMessage)
            : base(errorCode, errorMessage)
        {
        }

        public ServiceResponse(ServiceErrorCodeEnum errorCode, string errorMessage, T payload)
            : base(errorCode, errorMessage)
        {
            Payload = payload;
        }

        [DataMember]
        public T Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }
    }
}

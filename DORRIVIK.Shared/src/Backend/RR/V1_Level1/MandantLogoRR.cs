/*
 * Serializable data contract wrapping a single byte array of image data.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
    public class MandantLogoRR : ResourceRepresentationBase
    {
        [DataMember]
        public Byte[] ImageData { get; set; }
    }

}

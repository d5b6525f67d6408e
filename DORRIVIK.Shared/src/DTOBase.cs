/*
 * Abstract data-contract base over BOBase; DORRIVIKData derives from it.
 */
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	[DataContract]
	public abstract class DTOBase : BOBase
	{
	}
}

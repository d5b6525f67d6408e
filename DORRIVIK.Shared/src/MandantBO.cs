using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// The business object
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {BO.Name}")]
	public class MandantBO : BOEnhancer<MandantDefBO, int>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MandantBO"/> class.
		/// </summary>
		/// <param name="origBO">The orig bo.</param>
		public MandantBO(MandantDefBO origBO)
			: base(origBO)
		{
		}
		#endregion

		public override string ToString()
		{
			return $"{BO.Name}";
		}
	}
}

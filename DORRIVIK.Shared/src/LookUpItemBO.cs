using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// The business object
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {BO.Bezeichnung}")]
	public class LookUpItemBO : BOEnhancer<LookUpItemDefBO, int>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="LookUpItemBO"/> class.
		/// </summary>
		/// <param name="origBO">The orig bo.</param>
		public LookUpItemBO(LookUpItemDefBO origBO)
			: base(origBO)
		{
		}
		#endregion

		public override string ToString()
		{
			return $"{BO.Bezeichnung}";
		}
	}
}

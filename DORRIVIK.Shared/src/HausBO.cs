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
	public class HausBO : BOEnhancer<HausDefBO, int>
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="HausBO"/> class.
		/// </summary>
		/// <param name="origBO">The orig bo.</param>
		public HausBO(HausDefBO origBO)
			: base(origBO)
		{
		}
		#endregion

		/// <summary>
		/// The interpolation yields an empty string when Name is null, so the text is never null.
		/// </summary>
		public override string ToString()
		{
			return $"{BO.Name}";
		}
	}
}

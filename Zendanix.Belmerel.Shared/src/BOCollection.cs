/*
 * Typed collection limited to BOBase items, taking all its behaviour from CloneableCollection.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Zendanix.Belmerel.Shared
{
	public class BOCollection<T> : CloneableCollection<T> where T: BOBase
	{
	    public BOCollection() { }

	    public BOCollection(IEnumerable<T> collection) : base(collection)
	    {
	    }
	}
}

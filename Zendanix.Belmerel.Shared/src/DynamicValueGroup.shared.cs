/*
 * A named list of DynamicValue entries. The constructor starts with an empty name and an empty
 * list, so neither property is null until it is reassigned.
 */
#region Using Directives


#endregion

namespace Zendanix.Belmerel.Shared
    {	
	public class DynamicValueGroup
		{
		public DynamicValueGroup()
			{
            Name = string.Empty;
            ValueDefinitions = new System.Collections.Generic.List<DynamicValue>();
			}		
		public string Name
			{
			get;
			set;
			}

      public System.Collections.Generic.List<DynamicValue> ValueDefinitions
			{
                get;
                set;

			}


		}
    }

/*
 * Holds shared data folder names and the Earth's radius in metres, each a property returning a
 * fixed value.
 */
namespace Zendanix.Shared
{
	public static class Constants
	{
	    public static string ZendanixDataFolderName => "ZendanixDataFiles";
	    public static string MemiesDataFolderName => "MemiesData";
	    public static string ExpenseSpyDataFolderName => "ExpenseSpyData";
        public static double EarthRadius => 6.378e+6;
    }
}

/*
 * Reads the minimum API level declared on a LookUpTypeEnum member through
 * LookUpTypeMinAPILevelAttribute, defaulting to ApiVersionEnum.V1 when the member carries no such
 * attribute.
 */
using System.Linq;
namespace DORRIVIK.Shared
{
  public static class LookUpTypeEnumExtensions
  {
    public static int GetMinAPILevel(this LookUpTypeEnum lut)
    {
      var attributes = typeof(LookUpTypeEnum).GetField(lut.ToString()).GetCustomAttributes(typeof(LookUpTypeMinAPILevelAttribute), false) as LookUpTypeMinAPILevelAttribute[];
      var retVal = attributes?.FirstOrDefault();
      if (retVal == null)
      {
        return (int)ApiVersionEnum.V1; 
      }
      else
      {
        return retVal.MinApiLevel;
      }
    }
  }
}

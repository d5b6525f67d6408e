/*
 * SplashVL subclass that switches the application into design mode when constructed.
 */
using DORRIVIK.Shared.Backend;      
namespace DORRIVIK.Shared.VL
{
    public class SplashDemoVL : DORRIVIK.Shared.VL.SplashVL
    {

      public SplashDemoVL() 
      {
		 EDKMApplicationSource.IsDesignMode=true;
      }
    }

}

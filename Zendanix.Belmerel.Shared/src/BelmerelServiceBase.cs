/*
 * Base for services that must each define a pre-call preparation step.
 */
namespace Zendanix.Belmerel.Shared
{
	public abstract class BelmerelServiceBase
	{
        protected BelmerelServiceBase() { }
        protected abstract void PrepareServiceCall();
    }
}

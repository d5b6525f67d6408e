/*
 * Gives shared code static access to the running application as IEDKMApplication, and a
 * design-mode flag that the converters check before touching it.
 */
using Zendanix.Belmerel.Shared;
using System;


namespace DORRIVIK.Shared
{
  public class DORRIVIKApplicationSource
  {
    /// <summary>
    /// Gets or sets a value indicating whether this instance is in design mode.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is in design mode; otherwise, <c>false</c>.
    /// </value>
    public static Boolean IsDesignMode { get; set; }

    /// <summary>
    /// Gets the application.
    /// </summary>
    /// <value>
    /// The application.
    /// </value>
    public static IEDKMApplication Application { 
      get
      {
        // Yields null when the current application does not implement IEDKMApplication, because as
        // does not throw.
        return Zendanix.Belmerel.Shared.BelmerelApplicationBase.Current as IEDKMApplication;
      }
    }

  }
}

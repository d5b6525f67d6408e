// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanner (camera scan): Scan returns what the host's scanner supplies through
// MobileBarcodeScanner.HostScanner; no host scanner, or a null text from it, means nothing was scanned (null result).
using System;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
  public class MobileBarcodeScanner
  {
    // Set by the host: asked once per Scan, returns the scanned text or null when the scan was cancelled.
    public static Func<Task<string>> HostScanner { get; set; }

    public async Task<ZXing.Result> Scan()
    {
      var host = HostScanner;
      if (host == null)
        return null;
      string text = await host();
      if (text == null)
        return null;
      return new ZXing.Result(text, System.Text.Encoding.UTF8.GetBytes(text), null, BarcodeFormat.QR_CODE);
    }
  }
}

// Stand-in for Microsoft App Center Crashes (Microsoft.AppCenter.Crashes): errors and their attachments are kept locally, sent nowhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
  public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

  public class ErrorReport
  {
    public Exception Exception { get; set; }
    public IDictionary<string, string> Properties { get; set; }
    public List<ErrorAttachmentLog> Attachments { get; } = new List<ErrorAttachmentLog>();
  }

  public class ErrorAttachmentLog
  {
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public byte[] Data { get; set; }

    public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
    {
      return new ErrorAttachmentLog { FileName = fileName, ContentType = "text/plain", Data = System.Text.Encoding.UTF8.GetBytes(text ?? "") };
    }
  }

  public static class Crashes
  {
    /// <summary>
    /// In this stub the callback is stored but never called. App Center calls it to gather
    /// attachments when it sends a crash report.
    /// </summary>
    public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }
    public static readonly List<ErrorReport> Reports = new List<ErrorReport>();

    public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
    {
      var report = new ErrorReport { Exception = exception, Properties = properties };
      if (attachments != null)
        report.Attachments.AddRange(attachments.Where(a => a != null));
      lock (Reports)
        Reports.Add(report);
    }
  }
}

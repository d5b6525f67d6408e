/*
 * Tests that the queue dialog's list of pending writes matches the header's up counter. The test
 * fills the shared WebQueue with POST and GET items in several states and reads both values from
 * WebQueueProcessor.Current.
 */
using System.Linq;
using System.Net.Http;
using Xunit;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// What the queue dialog lists beside the header's up counter.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class ScreenFaultsTests
    {
        [Fact]
        public void QueueDialogListsTheWritesTheCounterCounts()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var queue = host.App.Object.WebQueue;
                queue.Add(new WebQueueItem { ID = 1, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/Pflegeberichts", State = QueueItemStateEnum.Processing });
                queue.Add(new WebQueueItem { ID = 2, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/OfflineData", State = QueueItemStateEnum.Waiting });
                queue.Add(new WebQueueItem { ID = 3, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/Vitalwertes", State = QueueItemStateEnum.Done });
                queue.Add(new WebQueueItem { ID = 4, Method = HttpMethod.Get, Path = "/DACs/DAC/Hauses", State = QueueItemStateEnum.Waiting });

                // Only POSTs that are not Done count. ID 3 is a Done POST and ID 4 is a GET, so
                // only the Processing and Waiting POSTs 1 and 2 are left.
                var listed = WebQueueProcessor.Current.GetPendingWriteItems().Select(x => x.ID);
                Assert.Equal(new[] { 1, 2 }, listed);
                // The counter has to agree with the list, so a change to one filter must also be
                // made to the other.
                Assert.Equal(2, WebQueueProcessor.Current.GetPendingWritesCount());
            }
        }
    }
}

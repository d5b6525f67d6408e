/*
 * Exercises the shared EventBroadcaster.Current: delivery is by exact event type, a handler
 * subscribed twice runs once, unsubscribing stops delivery, and FireEventAsync reports a handler's
 * exception through its task.
 */
using System;
using System.Threading.Tasks;
using Xunit;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.Framework
{
    public class EventBroadcasterTests
    {
        class PingEvent : BroadcastEventArgs { }
        class DerivedPingEvent : PingEvent { }
        class FailEvent : BroadcastEventArgs { }

        [Fact]
        public void DeliversOnceToTheExactTypeUntilUnsubscribed()
        {
            int calls = 0;
            Action<Type, BroadcastEventArgs> handler = (t, e) => calls++;
            EventBroadcaster.Current.SubscribeEvent<PingEvent>(handler);
            // The second subscription of the same delegate does not add a second delivery.
            EventBroadcaster.Current.SubscribeEvent<PingEvent>(handler);

            EventBroadcaster.Current.FireEvent(new PingEvent());
            // A derived event type does not reach subscribers of its base type, so calls stays 1.
            EventBroadcaster.Current.FireEvent(new DerivedPingEvent());
            Assert.Equal(1, calls);

            EventBroadcaster.Current.UnsubscribeEvent<PingEvent>(handler);
            EventBroadcaster.Current.FireEvent(new PingEvent());
            Assert.Equal(1, calls);
        }

        [Fact]
        public async Task FireEventAsync_ReturnsTheHandlersFailureInItsTask()
        {
            Action<Type, BroadcastEventArgs> handler = (t, e) => throw new InvalidOperationException("boom");
            EventBroadcaster.Current.SubscribeEvent<FailEvent>(handler);
            try
            {
                // Firing does not throw at the call; the exception surfaces only when the task is
                // awaited.
                var task = EventBroadcaster.Current.FireEventAsync(new FailEvent());
                await Assert.ThrowsAsync<InvalidOperationException>(() => task);
            }
            finally
            {
                // Removes the throwing handler so it does not stay on the shared broadcaster after
                // the test.
                EventBroadcaster.Current.UnsubscribeEvent<FailEvent>(handler);
            }
        }
    }
}

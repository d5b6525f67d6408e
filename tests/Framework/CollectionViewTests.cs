/*
 * Follows a CollectionView over an ObservableCollection as its filter, sort key, order, parity and
 * source syncing change.
 */
using System.Collections.ObjectModel;
using Xunit;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.Framework
{
    public class CollectionViewTests
    {
        [Fact]
        public void FiltersSortsAndFollowsItsSource()
        {
            var source = new ObservableCollection<int> { 5, 1, 4, 2, 3 };
            var view = new CollectionView<int>(source, x => x > 1, x => x);
            Assert.Equal(new[] { 2, 3, 4, 5 }, view);

            view.Reverse = true;
            source.Add(6);
            Assert.Equal(new[] { 6, 5, 4, 3, 2 }, view);

            view.Filter = null;
            // Parity counts positions from one in the sorted, reversed list: 6,5,4,3,2,1 keeps
            // places 2, 4 and 6, giving 5, 3, 1.
            view.Parity = ParityEnum.Even;
            Assert.Equal(new[] { 5, 3, 1 }, view);

            // While paused the added 7 is not shown; resuming rebuilds, and 7,6,5,4,3,2,1 at even
            // places gives 6, 4, 2.
            view.PauseSourceSync();
            source.Add(7);
            Assert.Equal(new[] { 5, 3, 1 }, view);
            view.ResumeSourceSync();
            Assert.Equal(new[] { 6, 4, 2 }, view);
        }
    }
}

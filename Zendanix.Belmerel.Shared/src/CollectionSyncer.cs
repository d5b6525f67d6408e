/*
 * Mirrors two observable collections in both directions: each collection's CollectionChanged
 * handler replays the same change on the other collection, converting items with Convert going
 * from col1 to col2 and ConvertBack going the other way. Two flags stop the copy from echoing
 * back: before a handler edits the other collection, it sets that collection's flag, so the event
 * this raises is ignored. The constructors subscribe to both collections and then replay a Reset
 * from col1. Changes are replayed by index, so both lists must keep the same length and order.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Keeps two observable collections mirrored both ways, converting items with _cnv.
    /// </summary>
    public class CollectionSyncer<TItem1, TItem2>
    {
        #region Fields

        private ObservableCollection<TItem1> _col1;
        /// <summary>
        /// Set while this syncer changes _col1, so the resulting event is not mirrored back into
        /// _col2.
        /// </summary>
        private bool _col1_lock;
        private ObservableCollection<TItem2> _col2;
        /// <summary>
        /// Set while this syncer changes _col2, so the events that causes are not mirrored back
        /// into _col1.
        /// </summary>
        private bool _col2_lock;
        /// <summary>
        /// Used for every item copied in either direction; the default only passes items through.
        /// </summary>
        private IValueConverter<TItem1, TItem2> _cnv;

        #endregion Fields

        #region Constructors

        public CollectionSyncer(ObservableCollection<TItem1> col1, ObservableCollection<TItem2> col2)
        {
            if (col1 == null)
            {
                throw new ArgumentNullException("col1");
            }
            if (col2 == null)
            {
                throw new ArgumentNullException("col2");
            }

            _col1 = col1;
            _col2 = col2;

            // Default converter passes items through; it only works when both item types are equal
            // and otherwise throws on the first conversion.
            _cnv = new OneToOneConverter();

            // Both handlers are attached before the initial Reset, so the flags already guard the
            // events that the Reset raises on col2.
            _col1.CollectionChanged += new NotifyCollectionChangedEventHandler(_col1_CollectionChanged);
            _col2.CollectionChanged += new NotifyCollectionChangedEventHandler(_col2_CollectionChanged);

            // Initial sync copies col1 into col2, so col2's earlier contents are lost.
            _col1_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Same as the other constructor, except that items are converted with cnv.
        /// </summary>
        public CollectionSyncer(ObservableCollection<TItem1> col1, ObservableCollection<TItem2> col2, IValueConverter<TItem1, TItem2> cnv)
        {
            if (col1 == null)
            {
                throw new ArgumentNullException("col1");
            }
            if (col2 == null)
            {
                throw new ArgumentNullException("col2");
            }

            // A null converter falls back to the pass-through converter.
            if (cnv == null)
            {
                cnv = new OneToOneConverter();
            }

            _col1 = col1;
            _col2 = col2;
            _cnv = cnv;

            _col1.CollectionChanged += new NotifyCollectionChangedEventHandler(_col1_CollectionChanged);
            _col2.CollectionChanged += new NotifyCollectionChangedEventHandler(_col2_CollectionChanged);

            _col1_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Replays a change from _col1 onto _col2; the _col1_lock check ignores events that the
        /// other handler caused.
        /// </summary>
        private void _col1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_col1_lock)
            {
                return;
            }
            // Set before touching _col2, so the events _col2 raises below reach
            // _col2_CollectionChanged and return at once.
            _col2_lock = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // New items are inserted one after another from the starting index; for
                        // example, two items added at index 2 go to indices 2 and 3 of _col2.
                        var i = e.NewStartingIndex;
                        foreach (TItem1 item in e.NewItems)
                        {
                            // The language argument is the current culture's two-letter code; the
                            // parameter is always null.
                            _col2.Insert(i, _cnv.Convert(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName));
                            i++;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    {
                        for (var i = 0; i < e.OldItems.Count; i++)
                        {
                            // Removing at the same index repeatedly deletes a contiguous block,
                            // since later items shift down each time.
                            _col2.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    {
                        // Rebuilds _col2 from all of _col1's current items rather than from e,
                        // because a Reset event carries no item lists.
                        _col2.Clear();

                        foreach (TItem1 item in _col1)
                        {
                            _col2.Add(_cnv.Convert(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        var i = e.NewStartingIndex;
                        foreach (TItem1 item in e.NewItems)
                        {
                            // Assigns by index, so a Replace keeps _col2's positions lined up with
                            // _col1's.
                            _col2[i] = _cnv.Convert(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                            i++;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    {
                        // Uses only the old and new start indices, so a single item is moved.
                        _col2.Move(e.OldStartingIndex, e.NewStartingIndex);
                    }
                    break;

                default:
                    // Any other action is not handled; it throws, and the lock flag stays set,
                    // blocking later mirroring the other way.
                    throw new NotImplementedException();
            }
            _col2_lock = false;
        }

        /// <summary>
        /// Replays a change from _col2 onto _col1, with the same rules as the handler for _col1 but
        /// using ConvertBack.
        /// </summary>
        private void _col2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_col2_lock)
            {
                return;
            }
            // Set before touching _col1, so _col1_CollectionChanged ignores the events it raises
            // below.
            _col1_lock = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        var i = e.NewStartingIndex;
                        foreach (TItem2 item in e.NewItems)
                        {
                            // Indices match the source collection, which holds only while both
                            // lists stay in step.
                            _col1.Insert(i, _cnv.ConvertBack(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName));
                            i++;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    {
                        for (var i = 0; i < e.OldItems.Count; i++)
                        {
                            _col1.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    {
                        // A Reset on _col2, such as a Clear, rebuilds _col1 from _col2 through
                        // ConvertBack.
                        _col1.Clear();

                        foreach (TItem2 item in _col2)
                        {
                            _col1.Add(_cnv.ConvertBack(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        var i = e.NewStartingIndex;
                        foreach (TItem2 item in e.NewItems)
                        {
                            _col1[i] = _cnv.ConvertBack(item, null, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                            i++;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    {
                        _col1.Move(e.OldStartingIndex, e.NewStartingIndex);
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }
            _col1_lock = false;
        }
        #endregion Methods

        #region Classes

        /// <summary>
        /// The type check runs on every call, so a mismatch shows up at the first item converted,
        /// not when the syncer is built.
        /// </summary>
        private class OneToOneConverter : IValueConverter<TItem1, TItem2>
        {
            #region Methods

            public TItem2 Convert(TItem1 value, object parameter, string language)
            {
                if (typeof(TItem1).Equals(typeof(TItem2)))
                {
                    // Casting through object lets the compiler accept a conversion between two
                    // unrelated type parameters; it succeeds at run time because the check above
                    // has shown that the types are equal.
                    return (TItem2)(object)value;
                }
                throw new InvalidOperationException("Source and Target types must be equal.");
            }

            public TItem1 ConvertBack(TItem2 value, object parameter, string language)
            {
                if (typeof(TItem2).Equals(typeof(TItem1)))
                {
                    return (TItem1)(object)value;
                }
                throw new InvalidOperationException("Source and Target types must be equal.");
            }
            #endregion Methods
        }

        #endregion Classes
    }
}

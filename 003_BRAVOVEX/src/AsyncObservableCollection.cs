using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace BRAVOVEX
{
    /// <summary>
    /// Raises change notifications on the thread that built the collection. The context is captured
    /// at construction, so it must be created on the UI thread.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        //This Class is used for cross thread updates of EZMeasure COntrols Lists.
        //Adds or changes to collections are thrown onto seperate threads causing 
        //Exceptions to be thrown because they cant be accessed by the main UI Thread.
        //This collection resolves the issue by raising the change events on the creator thread.

        private SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Send blocks the calling thread until the handler has run on the creator thread, so a
            // creator thread that is blocked waiting on this caller deadlocks.
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // Execute the CollectionChanged event on the current thread
                RaiseCollectionChanged(e);
            }
            else
            {
                // Send the CollectionChanged event to the creator thread
                _synchronizationContext.Send(RaiseCollectionChanged, e);
            }
        }

        private void RaiseCollectionChanged(object param)
        {
            // We are in the creator thread, call the base implementation directly
            base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
        }

        /// <summary>
        /// Property notifications are marshalled the same way so Count and the indexer stay
        /// consistent with the collection event.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                // Execute the PropertyChanged event on the current thread
                RaisePropertyChanged(e);
            }
            else
            {
                // Send the PropertyChanged event to the creator thread
                _synchronizationContext.Send(RaisePropertyChanged, e);
            }
        }

        private void RaisePropertyChanged(object param)
        {
            // We are in the creator thread, call the base implementation directly
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }
    }
}

/*
 * A bulk observable collection whose change notifications are raised on a chosen
 * SynchronizationContext. When that context is set and isn't the current one, collection changes
 * are sent and wait for their handlers, while property changes are posted and return at once; both
 * run under a private lock. With no context, or on the context's own thread, events are raised
 * directly.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace CalvoMex.Collections
{
    public class SynchronizedObservableCollection<T> : BulkObservableCollection<T>, ISynchronizable
    {
        private readonly object _locker;

        private SynchronizationContext _synchronizationContext;
        public SynchronizationContext SynchronizationContext
        {
            get { return _synchronizationContext; }
            set { SetSynchronizationContext(value); }
        }
        public bool UseSynchronizationContext { get { return true; } }
        protected bool PostRequired
        {
            get
            {
                var required = true;
                if (SynchronizationContext == null)
                {
                    required = false;
                }
                else if (SynchronizationContext == SynchronizationContext.Current)
                {
                    required = false;
                }
                return required;
            }
        }

        /// <summary>
        /// Captures the constructing thread's current context, which is null where none is
        /// installed, and starts empty.
        /// </summary>
        public SynchronizedObservableCollection() : this(SynchronizationContext.Current)
        {
        }

        public SynchronizedObservableCollection(List<T> newItems) : base(newItems)
        {
            // _locker must exist before the context is assigned, since SetSynchronizationContext
            // locks on it and locking on null throws.
            _locker = new object();
            SynchronizationContext = SynchronizationContext.Current;
        }

        public SynchronizedObservableCollection(SynchronizationContext synchronizationContext)
        {
            _locker = new object();
            SynchronizationContext = synchronizationContext;
        }

        private void SetSynchronizationContext(SynchronizationContext value)
        {
            // A changed value raises PropertyChanged through the override below, whose
            // PostRequired already sees the new context.
            lock (_locker)        
            {
                if (SynchronizationContext != value)
                {
                    _synchronizationContext = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SynchronizationContext"));   
                }
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Send waits until the handlers have run, so the event arrives before any further
            // changes are made to the collection.
            if (PostRequired) SynchronizationContext.Send(delegate
            {
                lock (_locker) { base.OnCollectionChanged(e); }
            }, null);
            else base.OnCollectionChanged(e);
        }


        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Post does not wait, so a property-change handler may run after later changes to the
            // collection.
            if (PostRequired) SynchronizationContext.Post(delegate
            {
                lock (_locker) { base.OnPropertyChanged(e); }
            }, null);
            else base.OnPropertyChanged(e);
        }
    }
}

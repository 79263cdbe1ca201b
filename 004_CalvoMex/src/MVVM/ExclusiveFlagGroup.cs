/*
 * Tracks which single instance of T is current within a group, and gives each instance a boolean
 * flag that bindings can read and set. Flags write through to the group's Current, so turning one
 * flag on turns every other flag of the group off. Each change of Current runs the group's
 * callback together with every callback registered when a flag was created.
 */
using System;

namespace CalvoMex.MVVM
{
    public sealed class ExclusiveFlagGroup<T> where T : class
    {
        public T Current
        {
            get => _current;
            private set
            {
                // Reference comparison, so re-selecting the current instance raises no callback.
                if (_current != value)
                {
                    _current = value;
                    _onChanged?.Invoke();
                }
            }
        }

        public ExclusiveFlagGroup(Action onChanged = null)
        {
            _onChanged += onChanged;
        }

        public ExclusiveFlag CreateFlagFor(T instance, Action onChanged = null)
        {
            return new ExclusiveFlag(instance, group: this, onChanged);
        }

        private Action _onChanged;
        private T _current;

        public readonly struct ExclusiveFlag
        {
            private readonly ExclusiveFlagGroup<T> _group;
            private readonly T _self;

            public bool IsCurrent
            {
                get => _self.Equals(_group.Current);
                set
                {
                    if (value)
                    {
                        _group.Current = _self;
                    }
                    else if (IsCurrent)
                    {
                        // Clearing happens only when this flag is the current one, so turning off
                        // a flag that is already off leaves another flag's selection intact.
                        _group.Current = null;
                    }
                }
            }

            public ExclusiveFlag(T self, ExclusiveFlagGroup<T> group, Action onChanged = null)
            {
                _group = group ?? throw new ArgumentNullException(nameof(group));
                _self = self ?? throw new ArgumentNullException(nameof(self));
                if(onChanged != null) _group._onChanged += onChanged;
            }
        }
    }
}

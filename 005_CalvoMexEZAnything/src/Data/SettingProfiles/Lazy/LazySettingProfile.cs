/*
 * A setting profile whose name, date and settings come from AsyncLazy wrappers around abstract
 * subclass loaders. Each synchronous getter blocks on its wrapper's task, while the Async
 * properties return the task itself. When a loader finishes, it assigns its result through the
 * matching setter; a wrapper exists, so the setter stores the value and sets the wrapper to null,
 * and later reads then fall through to the base value. Assigning a value before loading also sets
 * the wrapper to null, so that loader never runs. A flag such as IsNameCreated is true once its
 * wrapper is gone or reports its value created.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.Utils;
using System;
using System.Threading.Tasks;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Lazy
{
    public abstract class LazySettingProfile : SettingProfile
    {
        #region Fields
        private AsyncLazy<string> _asyncName;
        private AsyncLazy<DateTimeOffset> _asyncDate;
        private DynamicSettingCollection _cacheSettings;
        private AsyncLazy<DynamicSettingCollection> _asyncSettings;
        #endregion

        #region Methods/Functions
        protected abstract Task<string> InitializeName();
        protected abstract Task<DateTimeOffset> InitializeDate();
        protected abstract Task<DynamicSettingCollection> InitializeSettings();
        #endregion

        #region Properties

        public sealed override string Name
        {
            // While a wrapper exists, this blocks on its task, and .Result wraps a loader failure
            // in AggregateException. Once the name is stored, the base name is returned.
            get => _asyncName?.Value.Result ?? base.Name;
            set
            {
                if (_asyncName != null)
                {
                    // Writes the backing field directly instead of going through the base setter.
                    _name = value;
                    _asyncName = null;
                }
                else base.Name = value;
            }
        }

        /// <summary>
        /// Returns the wrapper's task, or an already completed task holding the base name once the
        /// wrapper is gone.
        /// </summary>
        public Task<string> AsyncName => _asyncName?.Value ?? Task.FromResult(base.Name);

        /// <summary>
        /// Returns <see langword="true"/> if the lazy instance has been created; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsNameCreated => _asyncName?.IsValueCreated ?? true;



        public sealed override DateTimeOffset Date
        {
            get => _asyncDate?.Value.Result ?? base.Date;
            protected set
            {
                if (_asyncDate != null)
                {
                    _date = value;
                    _asyncDate = null;
                }
                else base.Date = value;
            }
        }

        public Task<DateTimeOffset> AsyncDate => _asyncDate?.Value ?? Task.FromResult(base.Date);

        /// <summary>
        /// Returns <see langword="true"/> if the lazy instance has been created; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsDateCreated => _asyncDate?.IsValueCreated ?? true;



        public sealed override DynamicSettingCollection Settings
        {
            // Read order: the loaded result, then a collection that is still being assigned, then
            // the base value.
            get => _asyncSettings?.Value.Result ?? _cacheSettings ?? base.Settings;
            protected set
            {
                // While the base setter runs, the getter already returns the new collection
                // through _cacheSettings; the cache is cleared once the base holds it.
                _cacheSettings = value;
                _asyncSettings = null;
                base.Settings = value;
                _cacheSettings = null;
            }
        }

        public Task<DynamicSettingCollection> AsyncSettings => _asyncSettings?.Value ?? Task.FromResult(base.Settings);

        /// <summary>
        /// Returns <see langword="true"/> if the lazy instance has been created; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsSettingsCreated => _asyncSettings?.IsValueCreated ?? true;
        #endregion

        /// <summary>
        /// The base gets the ID and checksum, with default or null for the remaining arguments. The
        /// wrappers created below fill in those values when they are needed.
        /// </summary>
        protected LazySettingProfile(ID uniqueID, DynamicSetting.Checksum checksum)
            : base(uniqueID, default, null, checksum, null)
        {
            _asyncName = new AsyncLazy<string>(async () =>
            {
                string name = await InitializeName().ConfigureAwait(false);
                // The assignment stores the name and sets the wrapper to null, and the assigned
                // name becomes the task's result.
                return Name = name;
            });
            _asyncDate = new AsyncLazy<DateTimeOffset>(async () =>
            {
                DateTimeOffset date = await InitializeDate().ConfigureAwait(false);
                return Date = date;
            });
            _asyncSettings = new AsyncLazy<DynamicSettingCollection>(async () =>
            {
                // A collection that is in the middle of being assigned is used instead of calling
                // InitializeSettings.
                DynamicSettingCollection settings = _cacheSettings ?? await InitializeSettings().ConfigureAwait(false);
                return Settings = settings;
            });
        }

        public override string ToString()
        {
            // A name or date that has not loaded prints as "Unknown", so formatting never starts a
            // blocking load, e.g. "\"Unknown\" id (Unknown) #checksum".
            string name = IsNameCreated ? Name: "Unknown";
            string id = UniqueID.ToString();
            string date = IsDateCreated ? Date.LocalDateTime.ToString(): "Unknown";
            string checksum = Checksum.ToString();
            return "\"" + name + "\" " + id + " (" + date + ") #" + checksum;
        }
    }
}

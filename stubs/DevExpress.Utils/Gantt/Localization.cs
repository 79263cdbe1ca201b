// Stand-in for DevExpress.Utils.Localization (outside assembly, not served): a string table per enum of string ids,
// a resource-backed variant that falls back to it, and the active-localizer switch.
using System;
using System.Collections.Generic;
using System.Resources;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.Utils.Localization {
    public abstract class DalratraLocalizer<T> where T : struct {
        static ActiveLocalizerProvider<T> activeLocalizerProvider;
        public static DalratraLocalizer<T> Active {
            get { return activeLocalizerProvider?.GetActiveLocalizer(); }
            set { activeLocalizerProvider?.SetActiveLocalizer(value); }
        }
        public static void SetActiveLocalizerProvider(ActiveLocalizerProvider<T> provider) {
            activeLocalizerProvider = provider;
        }
        Dictionary<T, string> stringTable;
        protected void AddString(T id, string value) {
            stringTable[id] = value;
        }
        protected abstract void PopulateStringTable();
        public abstract DalratraLocalizer<T> CreateResXLocalizer();
        /// <summary>
        /// The text added for the id; the id's name when none was added.
        /// </summary>
        public virtual string GetLocalizedString(T id) {
            if(stringTable == null) {
                stringTable = new Dictionary<T, string>();
                PopulateStringTable();
            }
            string result;
            return stringTable.TryGetValue(id, out result) ? result : id.ToString();
        }
    }
    /// <summary>
    /// Looks each id up by name in the resources and falls back to the given localizer when the resources lack it.
    /// </summary>
    public abstract class DalratraResXLocalizer<T> : DalratraLocalizer<T> where T : struct {
        readonly DalratraLocalizer<T> fallback;
        ResourceManager manager;
        protected DalratraResXLocalizer(DalratraLocalizer<T> fallback) {
            this.fallback = fallback;
        }
        protected abstract ResourceManager CreateResourceManagerCore();
        protected override void PopulateStringTable() { }
        public override DalratraLocalizer<T> CreateResXLocalizer() => this;
        public override string GetLocalizedString(T id) {
            string result = null;
            try {
                result = (manager ?? (manager = CreateResourceManagerCore())).GetString(id.ToString());
            } catch(MissingManifestResourceException) {
            }
            return result ?? fallback.GetLocalizedString(id);
        }
    }
}
namespace DevExpress.Utils.Localization.Internal {
    public abstract class ActiveLocalizerProvider<T> where T : struct {
        public abstract DalratraLocalizer<T> GetActiveLocalizer();
        public abstract void SetActiveLocalizer(DalratraLocalizer<T> localizer);
    }
    public class DefaultActiveLocalizerProvider<T> : ActiveLocalizerProvider<T> where T : struct {
        DalratraLocalizer<T> active;
        public DefaultActiveLocalizerProvider(DalratraLocalizer<T> defaultLocalizer) {
            active = defaultLocalizer;
        }
        public override DalratraLocalizer<T> GetActiveLocalizer() => active;
        public override void SetActiveLocalizer(DalratraLocalizer<T> localizer) { active = localizer; }
    }
}

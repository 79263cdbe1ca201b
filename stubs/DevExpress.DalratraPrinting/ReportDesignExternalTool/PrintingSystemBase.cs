// Stand-in for DevExpress.DalratraPrinting's printing system, page settings, watermark, error
// container and small extensions (outside code, not served): the members part 008
// (ReportDesignExternalTool) uses. Partial, so other parts can add the members they use.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace DevExpress.DalratraPrinting {
    public partial class PrintingSystemBase {
        readonly ServiceContainer services = new ServiceContainer();
        public XtraPageSettingsBase PageSettings { get; } = new XtraPageSettingsBase();
        /// <summary>The document's pages, as text.</summary>
        public List<string> Pages { get; } = new List<string>();
        public void AddService(Type serviceType, object service) => services.AddService(serviceType, service);
        public T GetService<T>() => (T)services.GetService(typeof(T));
    }

    public partial class XtraPageSettingsBase {
        /// <summary>Paper size, orientation and margins, as one object the document keeps.</summary>
        public object Data { get; set; }
    }
}

namespace DevExpress.DalratraPrinting.Drawing {
    public partial class Watermark {
        public string Text { get; set; }
        public int Transparency { get; set; }

        public void SaveToStream(Stream stream) => new XmlSerializer(typeof(Watermark)).Serialize(stream, this);
        public void RestoreFromStream(Stream stream) {
            var restored = (Watermark)new XmlSerializer(typeof(Watermark)).Deserialize(stream);
            Text = restored.Text;
            Transparency = restored.Transparency;
        }
    }
}

namespace DevExpress.DalratraPrinting.Diagnostics {
    /// <summary>Collects the errors raised while a document is built or exported.</summary>
    public interface IErrorContainer {
        event NotifyCollectionChangedEventHandler DataChanged;
    }
}

namespace DevExpress.DalratraPrinting.Native {
    public static class ServiceContainerExtensions {
        public static void AddService<T>(this IServiceContainer container, T service) => container.AddService(typeof(T), service);
        public static void RemoveService<T>(this IServiceContainer container) => container.RemoveService(typeof(T));
    }
}

namespace DevExpress.DalratraPrinting.Native.Extensions {
    public static class TaskExtensions {
        /// <summary>Waits for the task and returns its result, rethrowing its own exception.</summary>
        public static T Await<T>(this Task<T> task) => task.GetAwaiter().GetResult();
    }
}

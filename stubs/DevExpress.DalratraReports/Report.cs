// Stand-in for DevExpress.DalratraReports' report classes (outside code, not served): a plain report
// that loads an XML layout of parameters and labels and builds text pages from it, reporting the
// label errors it meets to its error container. Not the real report engine.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.Diagnostics;
using DevExpress.DalratraReports.Diagnostics;
using DevExpress.DataAccess;

namespace DevExpress.DalratraReports {
    /// <summary>
    /// Loads an XML layout into parameters and label controls; CreateDocument then turns each label
    /// into a line of text on the current page, replaces every [Name] with that parameter's value,
    /// starts a new page at each page break, and reports any unknown parameter name to the
    /// IErrorContainer service the report holds, if it holds one. ErrorContainer keeps those errors
    /// in the order they are added and raises DataChanged for each one.
    /// </summary>
    public interface IReport {
        void ApplyPageSettings(XtraPageSettingsBase pageSettings);
    }
}

namespace DevExpress.DalratraReports.Security {
    public enum ExecutionMode { Deny, Unrestricted }

    public class ScriptPermissionManager {
        public ScriptPermissionManager(ExecutionMode mode) { Mode = mode; }
        public ExecutionMode Mode { get; }
        public static ScriptPermissionManager GlobalInstance { get; set; } = new ScriptPermissionManager(ExecutionMode.Deny);
    }
}

namespace DevExpress.DalratraReports.Parameters {
    public class Parameter {
        public string Name { get; set; }
        public string Description { get; set; }
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
        public List<KeyValuePair<object, string>> LookUpValues { get; } = new List<KeyValuePair<object, string>>();
    }
}

namespace DevExpress.DalratraReports.UI {
    public class XRControl {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A report: its layout is XML, &lt;Report Name PaperKind Landscape&gt; holding &lt;Parameter Name Description
    /// Value Visible&gt; (with &lt;LookUpValue Value Description/&gt;), &lt;Label Name Text/&gt; and
    /// &lt;PageBreak/&gt;. A label's [Name] is replaced by that parameter's value.
    /// </summary>
    public partial class DalratraReport : XRControl, IServiceContainer, IReport, IDisposable {
        readonly ServiceContainer services = new ServiceContainer();
        public List<XRControl> Controls { get; } = new List<XRControl>();
        public List<DevExpress.DalratraReports.Parameters.Parameter> Parameters { get; } = new List<DevExpress.DalratraReports.Parameters.Parameter>();
        public List<DataComponentBase> DataSources { get; } = new List<DataComponentBase>();
        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();
        public event EventHandler AfterPrint;

        public void LoadLayout(Stream stream) {
            var root = XElement.Load(stream);
            Name = (string)root.Attribute("Name");
            PaperKind = (string)root.Attribute("PaperKind") ?? "Letter";
            Landscape = (bool?)root.Attribute("Landscape") ?? false;
            Controls.Clear();
            Parameters.Clear();
            foreach(var element in root.Elements()) {
                if(element.Name == "Parameter") {
                    var parameter = new DevExpress.DalratraReports.Parameters.Parameter {
                        Name = (string)element.Attribute("Name"),
                        Description = (string)element.Attribute("Description"),
                        Value = (string)element.Attribute("Value"),
                        Visible = (bool?)element.Attribute("Visible") ?? true
                    };
                    parameter.LookUpValues.AddRange(element.Elements("LookUpValue").Select(v => new KeyValuePair<object, string>((string)v.Attribute("Value"), (string)v.Attribute("Description"))));
                    Parameters.Add(parameter);
                } else
                    Controls.Add(new XRControl { Name = element.Name == "PageBreak" ? null : (string)element.Attribute("Name"), Text = (string)element.Attribute("Text") });
            }
        }

        /// <summary>Builds the pages into the printing system, then raises AfterPrint.</summary>
        public void CreateDocument() {
            var pages = new List<string> { "" };
            foreach(var control in Controls) {
                if(control.Name == null) {
                    pages.Add("");
                    continue;
                }
                string text = Regex.Replace(control.Text ?? "", @"\[(\w+)\]", m => {
                    var parameter = Parameters.FirstOrDefault(p => p.Name == m.Groups[1].Value);
                    if(parameter == null)
                        GetService<IErrorContainer>()?.Add(new ControlErrorData(control, "Unknown parameter '" + m.Groups[1].Value + "'."));
                    return Convert.ToString(parameter?.Value);
                });
                pages[pages.Count - 1] += text + Environment.NewLine;
            }
            PrintingSystem.Pages.Clear();
            PrintingSystem.Pages.AddRange(pages);
            AfterPrint?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<T> GetDataSources<T>(bool includeSubReports) => DataSources.OfType<T>();

        public string PaperKind { get; set; } = "Letter";
        public bool Landscape { get; set; }

        public void ApplyPageSettings(XtraPageSettingsBase pageSettings) {
            pageSettings.Data = PaperKind + ";" + (Landscape ? "Landscape" : "Portrait");
        }

        public T GetService<T>() => (T)GetService(typeof(T));
        public object GetService(Type serviceType) => services.GetService(serviceType);
        public void AddService(Type serviceType, object serviceInstance) => services.AddService(serviceType, serviceInstance);
        public void AddService(Type serviceType, object serviceInstance, bool promote) => services.AddService(serviceType, serviceInstance, promote);
        public void AddService(Type serviceType, ServiceCreatorCallback callback) => services.AddService(serviceType, callback);
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) => services.AddService(serviceType, callback, promote);
        public void RemoveService(Type serviceType) => services.RemoveService(serviceType);
        public void RemoveService(Type serviceType, bool promote) => services.RemoveService(serviceType, promote);
        public void Dispose() => services.Dispose();
    }
}

namespace DevExpress.DalratraReports.Diagnostics {
    public enum ErrorSource { Control, Script }
    public enum ErrorType { Error, Warning }

    public interface IScriptData {
        int Line { get; }
        int Column { get; }
        string Error { get; }
    }

    public class ErrorData {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public ErrorSource ErrorSource { get; set; }
        public ErrorType ErrorType { get; set; }
        public object Data { get; set; }
    }

    public class ControlErrorData : ErrorData {
        public ControlErrorData(DevExpress.DalratraReports.UI.XRControl control, string message) {
            Data = control;
            Message = message;
            ErrorSource = ErrorSource.Control;
        }
    }

    /// <summary>Errors in the order they were added; each addition is announced.</summary>
    public class ErrorContainer : IErrorContainer {
        readonly List<ErrorData> errors = new List<ErrorData>();
        public event NotifyCollectionChangedEventHandler DataChanged;
        public IReadOnlyList<ErrorData> Errors => errors;
        public void Add(ErrorData error) {
            errors.Add(error);
            DataChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<ErrorData> { error }));
        }
    }

    public static class ErrorContainerExtensions {
        public static void Add(this IErrorContainer container, ErrorData error) => ((ErrorContainer)container).Add(error);
    }
}

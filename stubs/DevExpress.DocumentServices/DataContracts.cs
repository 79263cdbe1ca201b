// Stand-in for DevExpress.DocumentServices' service-model data contracts (outside code, not served):
// plain serializable types with the members part 008 (ReportDesignExternalTool) uses.
using System;

namespace DevExpress.DocumentServices.ServiceModel.DataContracts {
    public class InstanceIdentity { }

    public abstract class IdBase {
        public string Value { get; set; } = Guid.NewGuid().ToString("N");
        public override string ToString() => Value;
        public override bool Equals(object obj) => obj is IdBase id && id.GetType() == GetType() && id.Value == Value;
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
    public class DocumentId : IdBase { }
    public class PrintId : IdBase { }
    public class ExportId : IdBase { }

    public enum TaskStatus { InProgress, Complete, Fault }
    public class BuildStatus {
        public TaskStatus Status { get; set; }
        public int PageCount { get; set; }
        public string Fault { get; set; }
    }
    public class PrintStatus {
        public TaskStatus Status { get; set; }
        public string Fault { get; set; }
    }
    public class ExportStatus {
        public TaskStatus Status { get; set; }
        public string Fault { get; set; }
    }
    public enum PageCompatibility { Silverlight, WPF, HTML }
    public class DocumentData {
        public int PageCount { get; set; }
        public byte[] SerializedPageData { get; set; }
    }
    public class ReportParameter {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public object Value { get; set; }
        public bool Visible { get; set; }
    }
    public class ReportParameterContainer {
        public ReportParameter[] Parameters { get; set; }
    }
    public class ReportBuildArgs {
        public ReportParameter[] Parameters { get; set; }
    }
    public class LookUpValue {
        public object Value { get; set; }
        public string Description { get; set; }
    }
    public class ParameterLookUpValues {
        public string Path { get; set; }
        public LookUpValue[] LookUpValues { get; set; }
    }
    public class DocumentExportArgs {
        public string Format { get; set; }
    }
}

namespace DevExpress.DocumentServices.ServiceModel.DataContracts.Native {
    /// <summary>A report service that takes its reports from instance identities.</summary>
    public interface IReportServiceEx { }
}

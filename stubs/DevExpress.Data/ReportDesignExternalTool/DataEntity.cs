// Stand-in for DevExpress.Data's connection-string contracts and criteria operand (outside code, not
// served): the members part 008 (ReportDesignExternalTool) uses.
namespace DevExpress.Data.Entity {
    public interface IConnectionStringInfo {
        string Name { get; }
        string ProviderName { get; }
        string RunTimeConnectionString { get; }
    }

    public class ConnectionStringInfo : IConnectionStringInfo {
        public string Name { get; set; }
        public string ProviderName { get; set; }
        public string RunTimeConnectionString { get; set; }
    }

    public interface IConnectionStringsProvider {
        IConnectionStringInfo[] GetConnections();
        IConnectionStringInfo[] GetConfigFileConnections();
        IConnectionStringInfo GetConnectionStringInfo(string connectionStringName);
        string GetConnectionString(string connectionStringName);
    }
}

namespace DevExpress.Data.Filtering {
    /// <summary>A named value handed to a query or stored procedure.</summary>
    public class OperandParameter {
        public OperandParameter() { }
        public OperandParameter(string parameterName, object value) {
            ParameterName = parameterName;
            Value = value;
        }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }
}

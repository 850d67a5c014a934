// Stand-in for DevExpress.DataAccess.ConnectionParameters (DevExpress isn't served): connection settings
// of dashboard data sources, kept as set.
namespace DevExpress.DataAccess.ConnectionParameters
{
    public abstract class DataConnectionParametersBase
    {
    }

    public class MsSqlConnectionParameters : DataConnectionParametersBase
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ExtractDataSourceConnectionParameters : DataConnectionParametersBase
    {
        public string FileName { get; set; }
    }

    public class UpdateExtractDataSourceConnectionParameters : ExtractDataSourceConnectionParameters
    {
    }
}

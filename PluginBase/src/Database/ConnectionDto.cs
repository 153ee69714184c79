/*
 * Holds the values EntityBase.Open places into a SQL Server connection string, each kept as text.
 */
namespace PluginBase.Database
{
    public class ConnectionDto
    {
        public string Server { get; set; }

        public string Database { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string IntegratedSecurity { get; set; }
    }
}

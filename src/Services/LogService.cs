/*
 * Reads and writes rows of a SQL Server Logs table through Dapper. Each instance stamps the
 * entries it writes with the machine name and version given to its constructor. Each call opens
 * and disposes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedLibrary.Model;
using Dapper;
using System.Data.SqlClient;

namespace SharedLibrary.Services
{
    public class LogService
    {
        /// <summary>
        /// Read once by the static initializer, so changing the variable later has no effect on a
        /// running process.
        /// </summary>
        private static readonly string CONNECTION_STRING = Environment.GetEnvironmentVariable("SHAREDLIBRARY_CONNECTION_STRING") ?? "Data Source=sqlserver.example; Initial Catalog=certificateselector;";

        private string MachineName = "";
        private string ApplicationVersion = "";
        
        public LogService(string machineName, string applicationVersion)
        {
            MachineName = machineName;
            ApplicationVersion = applicationVersion;
        }

        public async Task<List<LogModel>> GetLogs()
        {
            var query = @"SELECT message, insertedOn FROM [Logs] ";

            using (var connection = new SqlConnection(CONNECTION_STRING))
            {
                // Dapper maps columns to properties by name, so MachineName and ApplicationVersion
                // stay null in the returned logs.
                var logs = await connection.QueryAsync<LogModel>(query).ConfigureAwait(false);
                return logs.ToList();
            }
        }

        /// <summary>
        /// Because the method is async void, the caller gets no task to await. Any failure,
        /// including a bad connection string or an insert error, is caught here and dropped.
        /// </summary>
        public async void AddLog(string message)
        {
            try
            {

                var log = new LogModel()
                {
                    Message = message,
                    InsertedOn = DateTime.UtcNow,
                    ApplicationVersion = this.ApplicationVersion,
                    MachineName = this.MachineName
                };

                using (var connection = new SqlConnection(CONNECTION_STRING))
                {
                    await connection.ExecuteAsync("INSERT INTO [Logs] ([message],[insertedOn],machineName,applicationVersion) Values (@message, @insertedOn ,@machineName, @applicationVersion);", log).ConfigureAwait(false);

                }
            }
            catch (Exception)
            {
            }
        }
    }
}

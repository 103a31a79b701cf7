using MeldeRix.Engine.Base;
using System;
using System.Data;
using System.Data.SQLite;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// One SQLite database file: the connection and the plain statements the record classes run.
    /// Each call opens the connection when it is closed.
    /// </summary>
    public class cSQliteCore
    {
        public SQLiteConnection DatabaseConnection;

        /// <summary>
        /// Builds the connection to a database file; a password encrypts it where the provider
        /// supports that.
        /// </summary>
        public bool CreateConnection(string sDbPath, bool bPooling, bool bFailIfMissing, string sPassword, string sVersion)
        {
            try
            {
                SQLiteConnectionStringBuilder oBuilder = new SQLiteConnectionStringBuilder
                {
                    DataSource = sDbPath,
                    Pooling = bPooling,
                    FailIfMissing = bFailIfMissing
                };
                if (!string.IsNullOrEmpty(sPassword))
                    oBuilder.Password = sPassword;
                if (!string.IsNullOrEmpty(sVersion))
                    oBuilder.Version = Convert.ToInt32(sVersion);
                DatabaseConnection = new SQLiteConnection(oBuilder.ConnectionString);
                return true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("cSQliteCore.CreateConnection", ex);
                return false;
            }
        }

        private void EnsureOpen()
        {
            if (DatabaseConnection.State != ConnectionState.Open)
                DatabaseConnection.Open();
        }

        public DataSet SelectCommand(string sQuery)
        {
            DataSet oDataSet = new DataSet();
            EnsureOpen();
            using (SQLiteDataAdapter oAdapter = new SQLiteDataAdapter(sQuery, DatabaseConnection))
            {
                oAdapter.Fill(oDataSet);
            }
            return oDataSet;
        }

        /// <summary>
        /// Runs an insert or update; the number of rows it changed.
        /// </summary>
        public int InsertData(string sQuery)
        {
            return ExecuteNonQuery(sQuery);
        }

        /// <summary>
        /// Runs any statement that returns no rows (delete, drop, create).
        /// </summary>
        public int deleteData(string sQuery)
        {
            return ExecuteNonQuery(sQuery);
        }

        private int ExecuteNonQuery(string sQuery)
        {
            EnsureOpen();
            using (SQLiteCommand oCommand = new SQLiteCommand(sQuery, DatabaseConnection))
            {
                return oCommand.ExecuteNonQuery();
            }
        }
    }
}

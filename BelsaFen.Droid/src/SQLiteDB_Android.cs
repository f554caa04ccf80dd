using System;
using BelsaFen.Droid;
using Xamarin.Forms;
using System.IO;
using SQLite;

[assembly: Dependency(typeof(SQLiteDB_Android))]
namespace BelsaFen.Droid
{
    /// <summary>
    /// SQLiteDB_Android class to get SQLile database connection and path
    /// </summary>
    public class SQLiteDB_Android : ISQLiteDB
    {
        /// <summary>
        /// GetConnection
        /// </summary>
        /// <returns>SQLiteConnection platform specific connection</returns>
        public SQLite.SQLiteConnection GetConnection()
        {
            // The database file sits in the app's private Personal folder, so it is opened from
            // the same path on every call.
            var dbName = "SQLiteDB.db3";
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var path = Path.Combine(documentsPath, dbName);

            // The true flag stores DateTime values as ticks; changing it later would misread rows
            // already written.
            return new SQLite.SQLiteConnection(path, true);
        }
    }
}

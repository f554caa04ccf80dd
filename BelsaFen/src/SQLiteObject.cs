using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// A row of the table named after T. Every call opens its own connection from the platform's
	/// ISQLiteDB and closes it afterwards, so nothing is kept between calls.
	/// </summary>
	public class SQLiteObject<T> where T : SQLiteObject<T>, new()
	{
		/// <summary>
		/// Opens a connection with T's table created, so the first use of a table needs no setup.
		/// </summary>
		static SQLiteConnection OpenConnection()
		{
			var connection = DependencyService.Get<ISQLiteDB>().GetConnection();
			connection.CreateTable<T>();
			return connection;
		}

		/// <summary>
		/// Runs the given SQL as is and maps each row to a T.
		/// </summary>
		public static List<T> Query(string sql)
		{
			using (var connection = OpenConnection())
			{
				return connection.Query<T>(sql);
			}
		}

		public static List<T> FetchAll()
		{
			using (var connection = OpenConnection())
			{
				return connection.Table<T>().ToList();
			}
		}

		/// <summary>
		/// Rows not yet uploaded, those whose Dirty column is true.
		/// </summary>
		public static List<T> DirtyItems()
		{
			using (var connection = OpenConnection())
			{
				var tableName = connection.GetMapping<T>().TableName;
				return connection.Query<T>("select * from \"" + tableName + "\" where Dirty = ?", true);
			}
		}

		/// <summary>
		/// Inserts this row; an auto-increment primary key is filled in on the object.
		/// </summary>
		public virtual int Insert()
		{
			using (var connection = OpenConnection())
			{
				return connection.Insert(this, typeof(T));
			}
		}

		public int Update()
		{
			using (var connection = OpenConnection())
			{
				return connection.Update(this, typeof(T));
			}
		}
	}
}

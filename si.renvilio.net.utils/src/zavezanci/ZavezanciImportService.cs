/*
 * Copies the whole zall table from an Access .mdb file, read through ODBC, into a freshly
 * recreated tempZavezanci table on SQL Server. Setup stores the file path and server settings and
 * builds both connection strings, so it has to be called before Run. The import reads every row
 * into one in-memory DataTable, drops and recreates the target table, then bulk-copies the rows
 * under a table lock.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;


namespace si.renvilio.net.utils.zavezanci {
	// ---------------------------------
	// --- ZavezanciImport
	// ---------------------------------

	// COM
	[Guid("D2801DB3-68B3-4050-8168-58077F3DEBBE")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class ZavezanciImport : _ZavezanciImport {

		private string odbcConnectionString;
		private string fileName;

		private string sqlConnectionString;
		private string sqlName;
		private bool sqlIntegrated;
		private string sqlUser;
		private string sqlPass;

		public ZavezanciImport() {}

		/// <summary>
		/// With sqlIntegrated true, sqlUser and sqlPass are stored but left out of the connection
		/// string. All values are concatenated as given.
		/// </summary>
		public void Setup(string fileName, string sqlName, string sqlDatabase = "Renvilio", bool sqlIntegrated = true, string sqlUser = "", string sqlPass = "") {
			this.fileName = fileName;
			this.sqlName = sqlName;
			this.sqlIntegrated = sqlIntegrated;
			this.sqlUser = sqlUser;
			this.sqlPass = sqlPass;

			// Connects through the Access ODBC driver as the Admin user with an empty password.
			this.odbcConnectionString = "Driver={Microsoft Access Driver (*.mdb)};Dbq=" + this.fileName + ";Uid=Admin;Pwd=;";

			if (sqlIntegrated)
				this.sqlConnectionString = "Data Source=" + this.sqlName + ";Initial Catalog=" + sqlDatabase + ";Integrated Security=true;Persist Security Info=True;";
			else
				this.sqlConnectionString = "Data Source=" + this.sqlName + ";Initial Catalog=" + sqlDatabase + ";Integrated Security=false;User Id=" + this.sqlUser
					+ ";Password=" + this.sqlPass + ";Persist Security Info=True;";
		}

		public void Run() {
			importToTemp();
		}

		private void importToTemp() {
			// Get the zall access table
			DataTable dt = new DataTable();
			using (System.Data.Odbc.OdbcConnection odbcConnection = new System.Data.Odbc.OdbcConnection(this.odbcConnectionString)) {
				odbcConnection.Open();
				using (System.Data.Odbc.OdbcDataAdapter dataAdapter = new System.Data.Odbc.OdbcDataAdapter("select * from zall", odbcConnection)) {
					dataAdapter.Fill(dt);
				}
				odbcConnection.Close();
			}

			// Write to the sql database
			using (var sqlConnection = new System.Data.SqlClient.SqlConnection(this.sqlConnectionString)) {
				sqlConnection.Open();

				// The table is dropped first so the create below cannot fail on an existing one;
				// rows from any earlier import are lost.
				using (var sqlCommandCheckTable = new System.Data.SqlClient.SqlCommand(this.sqlCheckTempZavezanci(), sqlConnection)) {
					sqlCommandCheckTable.ExecuteNonQuery();
				}

				using (var sqlCommandCreateTable = new System.Data.SqlClient.SqlCommand(this.sqlCreateTempZavezanci(), sqlConnection)) {
					sqlCommandCreateTable.ExecuteNonQuery();
				}

				// SqlBulkCopy opens its own connection from the string rather than using
				// sqlConnection. With no column mappings it matches columns by position, so zall's
				// column order has to line up with the table created here.
				using (System.Data.SqlClient.SqlBulkCopy bulkCopy = new System.Data.SqlClient.SqlBulkCopy(this.sqlConnectionString, System.Data.SqlClient.SqlBulkCopyOptions.TableLock)) {
					bulkCopy.DestinationTableName = "tempZavezanci";
					bulkCopy.WriteToServer(dt);
				}

				// Cleanup
				dt.Dispose();

				sqlConnection.Close();
			}

			// Forces a full collection after the large DataTable has been released.
			GC.Collect();
		}



		private string sqlCheckTempZavezanci() {
			// object_id returns null when no such table exists, so the drop runs only if the table
			// is present.
			return "if (object_id('tempZavezanci') is not null) drop table tempZavezanci";
		}

		private string sqlCreateTempZavezanci() {
			// Apart from the ID identity, every column is a nullable varchar. A source value
			// longer than its column makes WriteToServer throw.
			return "create table tempZavezanci (" +
				"\t[ID] [int] IDENTITY(1,1) NOT NULL, " +
				"\t[Davcna][varchar](8) NULL, " +
				"\t[Maticna] [varchar](15) NULL, " +
				"\t[Naziv] [varchar](150) NULL, " +
				"\t[Naslov] [varchar](150) NULL, " +
				"\t[Kraj] [varchar](100) NULL, " +
				"\t[Dejavnost] [varchar](10) NULL, " +
				"\t[Vrsta] [varchar](5) NULL, " +
				"\t[Ddv] [varchar](10) NULL, " +
				"\t[Banka] [varchar](50) NULL, " +
				"\t[Trr] [varchar](50) NULL, " +
				"\t[VrstaRacuna] [varchar](255) NULL, " +
				"\t[NeporavnaneObveznosti] [varchar](255) NULL)";
		}

		private string sqlDropTempZavezanci() {
			return "drop table tempZavezanci";
		}



	}

}

// Stand-in for the remote application server, which cannot be had here. It serves
// IAppServerService over net.tcp, a session per client, from one in-memory SQLite database that
// is shared by the whole server. A provider is a table of that database; a data packet is a
// DataTable written as XML with its schema, carried as byte[].
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using KNmRcertBD.ServiceReference;
using Mono.Data.Sqlite;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private static readonly SqliteConnection db = OpenDatabase();
        private static string user;
        private static string password;
        private string company = "";

        /// <summary>Opens the host on net.tcp://localhost:port/KNmRcertWCF for the given login.</summary>
        public static ServiceHost Open(int port, string user, string password)
        {
            AppServerService.user = user;
            AppServerService.password = password;
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmRcertWCF");
            host.Open();
            return host;
        }

        private static SqliteConnection OpenDatabase()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            return connection;
        }

        private void Log(string member, params object[] args)
        {
            Console.WriteLine(member + " [" + company + "] " + string.Join(", ", args.Select(Show)));
        }

        private static string Show(object value)
        {
            if (value is byte[])
            {
                return "<packet of " + ((byte[])value).Length + " bytes>";
            }
            if (value is object[])
            {
                return "{" + string.Join(", ", ((object[])value).Select(Show)) + "}";
            }
            return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs sql with values bound to its parameters in order, and reads the result.</summary>
        private static T Run<T>(string sql, IEnumerable<object> values, Func<SqliteDataReader, T> read)
        {
            lock (db)
            {
                using (SqliteCommand command = new SqliteCommand(sql, db))
                {
                    foreach (object value in values)
                    {
                        command.Parameters.Add(new SqliteParameter { Value = value });
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        return read(reader);
                    }
                }
            }
        }

        /// <summary>Reads at most count rows (all of them when count is negative).</summary>
        private static DataTable Table(SqliteDataReader reader, string name, int count)
        {
            DataTable table = new DataTable(name);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
            }
            while ((count < 0 || table.Rows.Count < count) && reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                table.Rows.Add(values);
            }
            return table;
        }

        private static DataTable WholeTable(string name, int count)
        {
            return Run("SELECT * FROM \"" + name + "\"", new object[0], r => Table(r, name, count));
        }

        public static byte[] Packet(DataTable table)
        {
            MemoryStream stream = new MemoryStream();
            table.WriteXml(stream, XmlWriteMode.WriteSchema);
            return stream.ToArray();
        }

        public static DataTable FromPacket(object packet)
        {
            DataTable table = new DataTable();
            table.ReadXml(new MemoryStream((byte[])packet));
            return table;
        }

        /// <summary>The table's current rows whose first column is one of the keys.</summary>
        private static byte[] Matching(string name, IEnumerable<object> keys)
        {
            HashSet<string> wanted = new HashSet<string>(keys.Select(k => Convert.ToString(k, CultureInfo.InvariantCulture)));
            DataTable table = WholeTable(name, -1);
            foreach (DataRow row in table.Select())
            {
                if (!wanted.Contains(Convert.ToString(row[0], CultureInfo.InvariantCulture)))
                {
                    table.Rows.Remove(row);
                }
            }
            return Packet(table);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            DataTable rows = FromPacket(Delta);
            DataTable failed = rows.Clone();
            string sql = "INSERT OR REPLACE INTO \"" + ProviderName + "\" (" +
                string.Join(", ", rows.Columns.Cast<DataColumn>().Select(c => "\"" + c.ColumnName + "\"")) +
                ") VALUES (" + string.Join(", ", rows.Columns.Cast<DataColumn>().Select(c => "?")) + ")";
            ErrorCount = 0;
            foreach (DataRow row in rows.Rows)
            {
                if (MaxErrors >= 0 && ErrorCount > MaxErrors)
                {
                    break;
                }
                try
                {
                    Run(sql, row.ItemArray, r => r.RecordsAffected);
                }
                catch (SqliteException e) when (e.ErrorCode != SQLiteErrorCode.Error)
                {
                    // A row that breaks a constraint fails alone; an unknown table or bad SQL
                    // fails the whole call.
                    ErrorCount++;
                    failed.ImportRow(row);
                }
            }
            return ErrorCount == 0 ? null : Packet(failed);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            DataTable table = CommandText == "" ? WholeTable(ProviderName, Count)
                : Run(CommandText, Params ?? new object[0], r => Table(r, ProviderName, Count));
            RecsOut = table.Rows.Count;
            return Packet(table);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Matching(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return Packet(Run("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name", new object[0],
                r => Table(r, "Providers", -1)));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            return Packet(WholeTable(ProviderName, 0));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Matching(ProviderName, FromPacket(Row).Rows.Cast<DataRow>().Select(r => r[0]));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = Run(CommandText, new[] { Params }, r => r.RecordsAffected);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN.Length == 2 && Equals(pDataIN[0], user) && Equals(pDataIN[1], password))
            {
                pDataOUT = new object[] { user };
                return 0;
            }
            pStError = "Invalid user or password";
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
            Run("CREATE TABLE IF NOT EXISTS SALIDAS (CODIGO TEXT, FECHA TEXT)", new object[0], r => 0);
            Run("INSERT INTO SALIDAS (CODIGO, FECHA) VALUES (?, ?)",
                new object[] { pStCodProg, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, r => 0);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            string folder = Path.GetDirectoryName(typeof(AppServerService).Assembly.Location);
            pDataOUT = pArrPrograma.Select(code => (object)(Path.Combine(folder, code + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
            company = Convert.ToString(pDataIN[0], CultureInfo.InvariantCulture);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            try
            {
                pDataOUT = new[] { Run((string)pDataIN[0], pDataIN.Skip(1),
                    r => r.FieldCount > 0 ? (object)Packet(Table(r, "Result", -1)) : r.RecordsAffected) };
                return 0;
            }
            catch (SqliteException e)
            {
                pStError = e.Message;
                return 1;
            }
        }

        public int ValidarQuerys(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("ValidarQuerys", (object)pDataIn);
            pDataOut = pDataIn.Select(sql => (object)Validate((string)sql)).ToArray();
            pStError = pDataOut.Cast<string>().FirstOrDefault(e => e != "") ?? "";
            return pDataOut.Count(e => (string)e != "");
        }

        /// <summary>Compiles the statement without running it: "" when valid, else the error.</summary>
        private static string Validate(string sql)
        {
            try
            {
                return Run("EXPLAIN " + sql, new object[0], r => "");
            }
            catch (SqliteException e)
            {
                return e.Message;
            }
        }

        public int CalcularVariable(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("CalcularVariable", (object)pDataIn);
            pDataOut = null;
            pStError = "";
            try
            {
                pDataOut = new[] { Run("SELECT " + pDataIn[0], new object[0], r => r.Read() ? r.GetValue(0) : null) };
                return 0;
            }
            catch (SqliteException e)
            {
                pStError = e.Message;
                return 1;
            }
        }
    }
}

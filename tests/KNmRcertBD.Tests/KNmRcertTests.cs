using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AppServer;
using Xunit;

namespace KNmRcertBD.Tests
{
    /// <summary>The jobs of KNmRcert, called through IKNmRcert and Midas.IAppServer as a COM client calls them.</summary>
    public class KNmRcertTests : IDisposable
    {
        private readonly ServerFixture server;
        private readonly KNmRcert client;
        private readonly IKNmRcert app;
        private readonly Midas.IAppServer midas;

        public KNmRcertTests()
        {
            server = new ServerFixture();
            client = server.Connect();
            app = client;
            midas = client;
        }

        public void Dispose()
        {
            client.Dispose();
            server.Dispose();
        }

        /// <summary>Creates a provider table with the rows (1, uno) and (2, dos).</summary>
        private void CreateTable(string name)
        {
            object dataOut;
            string error;
            Assert.Equal(0, app.EjecutarSQL(new object[] { "CREATE TABLE " + name + " (ID INTEGER PRIMARY KEY, NAME TEXT NOT NULL)" }, out dataOut, out error));
            // The four values after the statement bind to its four placeholders in order, giving
            // the rows (1, uno) and (2, dos).
            Assert.Equal(0, app.EjecutarSQL(new object[] { "INSERT INTO " + name + " VALUES (?, ?), (?, ?)", 1, "uno", 2, "dos" }, out dataOut, out error));
        }

        private static string[] Names(object packet)
        {
            // Reads the NAME column as text, so any result checked with this helper must have a
            // column called NAME.
            return AppServerService.FromPacket(packet).Rows.Cast<DataRow>().Select(r => (string)r["NAME"]).ToArray();
        }

        private static byte[] Packet(params object[][] rows)
        {
            DataTable table = new DataTable("Delta");
            table.Columns.Add("ID", typeof(long));
            table.Columns.Add("NAME", typeof(string));
            foreach (object[] row in rows)
            {
                // A null cell becomes a missing value in the packet, which is how the
                // AS_ApplyUpdates test makes one row break the NOT NULL column.
                table.Rows.Add(row);
            }
            return AppServerService.Packet(table);
        }

        [Fact]
        public void SetAppserver_BindsTheServerAtHostAndPort()
        {
            KNmRcert other = new KNmRcert();
            other.Set_Appserver("localhost", server.Port.ToString());
            object dataOut;
            // Generic echoes its input and returns its length, so 1 shows that the call reached
            // the server bound by Set_Appserver, even though this client never logs in.
            Assert.Equal(1, other.Generic(new object[] { "bound" }, out dataOut));
            other.Dispose();
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersCodeAndData()
        {
            object dataOut;
            string error;
            Assert.Equal(0, app.ProgramLogin(new object[] { ServerFixture.User, ServerFixture.Password }, out dataOut, out error));
            Assert.Equal(new object[] { ServerFixture.User }, dataOut);

            Assert.Equal(1, app.ProgramLogin(new object[] { ServerFixture.User, "wrong" }, out dataOut, out error));
            Assert.Equal("Invalid user or password", error);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            Assert.InRange(app.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQL_RunsTheStatementWithItsValues()
        {
            CreateTable("SQLJOB");
            object dataOut;
            string error;
            Assert.Equal(0, app.EjecutarSQL(new object[] { "UPDATE SQLJOB SET NAME = ? WHERE ID = ?", "one", 1 }, out dataOut, out error));
            // An UPDATE yields the count of changed rows, and a SELECT yields one packet, in each
            // case as the only element of dataOut.
            Assert.Equal(new object[] { 1 }, dataOut);
            Assert.Equal(0, app.EjecutarSQL(new object[] { "SELECT * FROM SQLJOB WHERE ID = ?", 1 }, out dataOut, out error));
            Assert.Equal(new[] { "one" }, Names(((object[])dataOut)[0]));

            Assert.Equal(1, app.EjecutarSQL(new object[] { "SELECT * FROM NOSUCH" }, out dataOut, out error));
            Assert.Contains("no such table: NOSUCH", error);
        }

        [Fact]
        public void ValidarQuerys_ReturnsAnErrorPerInvalidQuery()
        {
            object dataOut;
            string error;
            // The return is the number of invalid queries; each element of dataOut is "" or that
            // query's message, and error repeats the first message.
            Assert.Equal(1, app.ValidarQuerys(new object[] { "SELECT 1", "SELECT * FROM NOSUCH" }, out dataOut, out error));
            Assert.Equal("", ((object[])dataOut)[0]);
            Assert.Contains("no such table: NOSUCH", (string)((object[])dataOut)[1]);
            Assert.Contains("no such table: NOSUCH", error);
        }

        [Fact]
        public void CalcularVariable_ReturnsTheValue()
        {
            object dataOut;
            string error;
            Assert.Equal(0, app.CalcularVariable(new object[] { "6 * 7" }, out dataOut, out error));
            // SQLite computes 6 * 7 as a 64-bit integer, hence 42L rather than 42.
            Assert.Equal(new object[] { 42L }, dataOut);

            Assert.Equal(1, app.CalcularVariable(new object[] { "6 *" }, out dataOut, out error));
            Assert.Contains("incomplete input", error);
        }

        [Fact]
        public void AS_GetRecords_ConvertsItsInputAndReturnsTheRecords()
        {
            CreateTable("RECORDS");
            object parameters = DBNull.Value;
            object ownerData = null;
            int recsOut;
            // The test expects the client to hand parameters back as "" after both calls.
            Assert.Equal(new[] { "uno", "dos" }, Names(midas.AS_GetRecords("RECORDS", -1, out recsOut, 0, null, ref parameters, ref ownerData)));
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);

            parameters = 2;
            // The single value 2 reaches the query as its only parameter, so only the row with ID
            // 2 comes back.
            Assert.Equal(new[] { "dos" }, Names(midas.AS_GetRecords("RECORDS", -1, out recsOut, 0, "SELECT * FROM RECORDS WHERE ID = ?", ref parameters, ref ownerData)));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsDBNullWhenNoRowFails_ElseTheFailedRows()
        {
            CreateTable("UPDATES");
            object ownerData = null;
            int errorCount;
            // The server answers null when no row fails; the test expects the client to turn that
            // into DBNull.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("UPDATES", Packet(new object[] { 3L, "tres" }), -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            // Row 5 has no NAME and breaks the NOT NULL rule; with MaxErrors -1 there is no limit
            // on failures, so row 4 is written and only row 5 comes back as failed.
            object failed = midas.AS_ApplyUpdates("UPDATES", Packet(new object[] { 4L, "cuatro" }, new object[] { 5L, null }), -1, out errorCount, ref ownerData);
            Assert.Equal(1, errorCount);
            Assert.Equal(new object[] { 5L }, AppServerService.FromPacket(failed).Rows.Cast<DataRow>().Select(r => r["ID"]).ToArray());
            object parameters = DBNull.Value;
            int recsOut;
            Assert.Equal(new[] { "uno", "dos", "tres", "cuatro" }, Names(midas.AS_GetRecords("UPDATES", -1, out recsOut, 0, null, ref parameters, ref ownerData)));
        }

        [Fact]
        public void AS_GetProviderNames_ListsTheTables()
        {
            CreateTable("PROVIDERS");
            Assert.Contains("PROVIDERS", AppServerService.FromPacket(midas.AS_GetProviderNames()).Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void AS_GetParams_ReturnsTheColumnsAndOwnerData()
        {
            CreateTable("PARAMS");
            object ownerData = "mine";
            // The result has the table's columns but no rows, and ownerData comes back unchanged.
            DataTable table = AppServerService.FromPacket(midas.AS_GetParams("PARAMS", ref ownerData));
            Assert.Equal(new[] { "ID", "NAME" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Empty(table.Rows);
            Assert.Equal("mine", ownerData);
        }

        [Fact]
        public void AS_RowRequest_ReturnsTheCurrentRows()
        {
            CreateTable("ROWREQ");
            object ownerData = "mine";
            // The NAME "old" in the request is ignored: only the key in the first column is
            // matched, and the stored row comes back.
            Assert.Equal(new[] { "dos" }, Names(midas.AS_RowRequest("ROWREQ", Packet(new object[] { 2L, "old" }), 0, ref ownerData)));
            Assert.Equal("mine", ownerData);
        }

        [Fact]
        public void AS_DataRequest_ReturnsTheRowsOfTheKeys_AndSendsDBNullAsEmpty()
        {
            CreateTable("DATAREQ");
            Assert.Equal(new[] { "uno" }, Names(midas.AS_DataRequest("DATAREQ", new object[] { 1L })));
            // DBNull arrives at the server as an empty key list, which matches no row.
            Assert.Empty(Names(midas.AS_DataRequest("DATAREQ", DBNull.Value)));
        }

        [Fact]
        public void AS_Execute_ReturnsParamsAndOwnerDataFromTheServer()
        {
            CreateTable("EXECUTE");
            object parameters = "one";
            object ownerData = null;
            // The server puts the count of changed rows into ownerData, and "one" is bound to the
            // single placeholder.
            midas.AS_Execute("EXECUTE", "UPDATE EXECUTE SET NAME = ? WHERE ID = 1", ref parameters, ref ownerData);
            Assert.Equal(1, ownerData);
            Assert.Equal("one", parameters);
        }

        [Fact]
        public void Generic_ReturnsTheServersCodeAndData_AndSendsDBNullAsEmpty()
        {
            object dataOut;
            Assert.Equal(2, app.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, dataOut);
            // Sent as DBNull, the data arrives as one empty string, which the server echoes as
            // {""} and counts as one element.
            Assert.Equal(1, app.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void ActualizarSalidas_RecordsTheProgram()
        {
            app.ActualizarSalidas("PRG-SALIDAS");
            object dataOut;
            string error;
            // The column is renamed NAME so that the Names helper can read it.
            Assert.Equal(0, app.EjecutarSQL(new object[] { "SELECT CODIGO AS NAME FROM SALIDAS WHERE CODIGO = ?", "PRG-SALIDAS" }, out dataOut, out error));
            Assert.Equal(new[] { "PRG-SALIDAS" }, Names(((object[])dataOut)[0]));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsEachProgramsPath()
        {
            object dataOut;
            app.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "-x", "A", "U1", out dataOut);
            // The server builds the path from its own assembly's folder, which the test can
            // compute because that assembly is loaded here too.
            string folder = Path.GetDirectoryName(typeof(AppServerService).Assembly.Location);
            Assert.Equal(new object[] { Path.Combine(folder, "NOMINA.exe") + " -x" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCode()
        {
            Assert.Equal(3, app.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_SetsTheSessionsCompany()
        {
            app.AsignaEmpresa(new object[] { "ACME" });
            // The server logs each call to the console with the session's company in brackets;
            // Console.Out is restored in finally, even if the call throws.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                app.GenerarRMT(new object[] { "after" });
            }
            finally
            {
                Console.SetOut(console);
            }
            // An object[] argument is logged in braces, hence {after}.
            Assert.Contains("GenerarRMT [ACME] {after}", printed.ToString());
        }

        [Fact]
        public void ServiceFaults_BecomeCOMExceptionsWithTheirText()
        {
            object parameters = DBNull.Value;
            object ownerData = null;
            int recsOut;
            // The server puts the SQLite error in its fault, and the client raises it as a
            // COMException with that text.
            COMException e = Assert.Throws<COMException>(() => midas.AS_GetRecords("NOSUCH", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Contains("no such table: NOSUCH", e.Message);
            e = Assert.Throws<COMException>(() => midas.AS_Execute("NOSUCH", "DELETE FROM NOSUCH", ref parameters, ref ownerData));
            Assert.Contains("no such table: NOSUCH", e.Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KNmRcert other = server.Connect();
            other.Dispose();
            Assert.Throws<COMException>(() => other.BuscarFechaServidor());
        }

        [Fact]
        public void LostSession_IsRecoveredByReconnectingAndLoggingInAgain()
        {
            KNmRcert records = server.Connect();
            KNmRcert sql = server.Connect();
            KNmRcert execute = server.Connect();
            KNmRcert rejected = server.Connect();
            KNmRcert login = server.Connect();
            CreateTable("RECOVER");
            // A restart with the same password drops all five sessions, while the static database
            // keeps the table.
            server.Restart(ServerFixture.Password);

            object parameters = DBNull.Value;
            object ownerData = null;
            int recsOut;
            // These calls can succeed only if the client opens a new channel and logs in again
            // without being told to.
            Assert.Equal(new[] { "uno", "dos" }, Names(((Midas.IAppServer)records).AS_GetRecords("RECOVER", -1, out recsOut, 0, null, ref parameters, ref ownerData)));
            object dataOut;
            string error;
            Assert.Equal(0, ((IKNmRcert)sql).EjecutarSQL(new object[] { "SELECT * FROM RECOVER WHERE ID = ?", 2 }, out dataOut, out error));
            Assert.Equal(new[] { "dos" }, Names(((object[])dataOut)[0]));

            // ProgramLogin does not reconnect: a lost connection returns 1 with the message.
            Assert.Equal(1, ((IKNmRcert)login).ProgramLogin(new object[] { ServerFixture.User, ServerFixture.Password }, out dataOut, out error));
            // dataOut is then the integer 0, not null.
            Assert.Equal(0, dataOut);
            Assert.False(string.IsNullOrEmpty(error));

            // AS_Execute never reconnects; its faulted channel is aborted by Dispose.
            Assert.Throws<COMException>(() => ((Midas.IAppServer)execute).AS_Execute("RECOVER", "DELETE FROM RECOVER", ref parameters, ref ownerData));
            execute.Dispose();

            // With the password changed, the login that the rejected client makes while
            // reconnecting fails, and its error text becomes the exception's message.
            server.Restart("changed");
            try
            {
                COMException e = Assert.Throws<COMException>(() => ((IKNmRcert)rejected).EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal("Invalid user or password", e.Message);
            }
            finally
            {
                // The original password is restored even when an assertion above fails.
                server.Restart(ServerFixture.Password);
            }
        }
    }
}

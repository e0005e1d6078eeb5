// Example: does what a COM client of KNmRcertBD does. Logs in, shows the server's date, writes a
// table through AS_ApplyUpdates and reads it back through AS_GetRecords.
using System;
using System.Data;
using System.IO;
using KNmRcertBD;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exit code 2 marks a wrong argument count, apart from the 1 that a failed login
            // returns below.
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: Example.exe <host> <port> <user> <password>");
                return 2;
            }
            // Set_Appserver binds the client to the host and port before any other call; the same
            // object is then used through IKNmRcert for the program jobs and through
            // Midas.IAppServer for the data packets.
            KNmRcert client = new KNmRcert();
            client.Set_Appserver(args[0], args[1]);
            IKNmRcert app = client;
            Midas.IAppServer midas = client;
            object dataOut;
            string error;
            // Login counts as failed on a nonzero code or on any error text, so either one alone
            // disposes the client and ends the run with exit code 1.
            if (app.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0 || !string.IsNullOrEmpty(error))
            {
                Console.Error.WriteLine("Login failed: " + error);
                client.Dispose();
                return 1;
            }
            Console.WriteLine("Server date: " + app.BuscarFechaServidor());
            app.EjecutarSQL(new object[] { "CREATE TABLE IF NOT EXISTS EXAMPLE (ID INTEGER PRIMARY KEY, NAME TEXT)" }, out dataOut, out error);

            // A data packet is a DataTable written as XML with its schema.
            DataTable rows = new DataTable("EXAMPLE");
            rows.Columns.Add("ID", typeof(long));
            rows.Columns.Add("NAME", typeof(string));
            rows.Rows.Add(1L, "uno");
            rows.Rows.Add(2L, "dos");
            MemoryStream packet = new MemoryStream();
            // Writing the schema with the rows lets the reading side rebuild the long and string
            // column types, not just their text.
            rows.WriteXml(packet, XmlWriteMode.WriteSchema);
            object ownerData = null;
            int errorCount;
            midas.AS_ApplyUpdates("EXAMPLE", packet.ToArray(), -1, out errorCount, ref ownerData);
            Console.WriteLine("Rows written: " + rows.Rows.Count + ", errors: " + errorCount);

            // DBNull parameters with a null command text read the whole table, as the
            // AS_GetRecords test checks; Count -1 asks for every row.
            object parameters = DBNull.Value;
            int recsOut;
            DataTable read = new DataTable();
            read.ReadXml(new MemoryStream((byte[])midas.AS_GetRecords("EXAMPLE", -1, out recsOut, 0, null, ref parameters, ref ownerData)));
            Console.WriteLine("Rows read: " + recsOut);
            foreach (DataRow row in read.Rows)
            {
                Console.WriteLine(row["ID"] + " " + row["NAME"]);
            }
            client.Dispose();
            return 0;
        }
    }
}

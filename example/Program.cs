/*
 * Calls run in a fixed order on one KBiPrend: Set_Appserver first, then ProgramLogin, and a
 * non-zero login result ends the program before any other call is made. The using block disposes
 * the object both on that early return and at the end.
 */
using System;
using KBiPrendBD;

namespace Example
{
    /// <summary>
    /// Connects to the application server, logs in and prints what a few calls return.
    /// Usage: Example.exe server service user
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            using (KBiPrend bd = new KBiPrend())
            {
                bd.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                int login = bd.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login + " " + txtError);
                if (login != 0)
                    return;

                int recsOut;
                // AS_GetRecords takes its parameters and owner data as ref object, so the array
                // and the string are held in object variables rather than typed ones.
                object parametros = new object[] { "01" };
                object ownerData = "";
                object registros = bd.AS_GetRecords("dspEmpleados", 10, out recsOut, 0, "select * from empleados", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + registros + " (" + recsOut + ")");

                Console.WriteLine("BuscarFechaServidor: " + bd.BuscarFechaServidor());

                string stError;
                bd.EjecutarSQL(new object[] { "update empleados set activo = 1" }, out dataOut, out stError);
                Console.WriteLine("EjecutarSQL: " + string.Join(";", (object[])dataOut) + " " + stError);
            }
        }
    }
}

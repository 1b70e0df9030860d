using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KBiPrendBD;
using KBiPrendBD.ServiceReference;
using Xunit;

namespace KBiPrendBD.Tests
{
    /// <summary>
    /// Drives KBiPrend as a COM caller would, against the stand-in service hosted in-process.
    /// </summary>
    public class KBiPrendTests : IDisposable
    {
        const string Service = "KBiPrendWCF";
        int port;
        ServiceHost host;
        KBiPrend bd = new KBiPrend();

        public KBiPrendTests()
        {
            // Binding to port 0 makes the system pick a free port. The listener is stopped at once
            // so the service host can open that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KBiPrendServer.Program.Start(port, Service);
            bd.Set_Appserver("localhost:" + port, Service);
        }

        public void Dispose()
        {
            // The client is disposed before the host is closed.
            bd.Dispose();
            host.Close();
        }

        void Login()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, bd.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
        }

        [Fact]
        public void ProgramLogin()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, bd.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "ana", "clave" }, (object[])dataOut);

            Assert.NotEqual(0, bd.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario vacío", txtError);

            // A plain string instead of an array is expected to be rejected with a COMException,
            // not passed on.
            Assert.Throws<COMException>(() => bd.ProgramLogin("ana", out dataOut, out txtError));
        }

        [Fact]
        public void AS_GetRecords()
        {
            Login();
            int recsOut;
            object owner = "";
            object parametros = DBNull.Value;
            Assert.Equal("dspEmpleados;;", bd.AS_GetRecords("dspEmpleados", 5, out recsOut, 0, null, ref parametros, ref owner));
            Assert.Equal(5, recsOut);
            Assert.Equal("", parametros);

            parametros = new object[] { "01", "02" };
            // Worked case: "dspEmpleados", "select", "01" and "02" joined with ";" give
            // "dspEmpleados;select;01;02".
            Assert.Equal("dspEmpleados;select;01;02", bd.AS_GetRecords("dspEmpleados", 5, out recsOut, 0, "select", ref parametros, ref owner));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates()
        {
            Login();
            int errorCount;
            object owner = "";
            Assert.Equal(DBNull.Value, bd.AS_ApplyUpdates("dspEmpleados", "delta", -1, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
            Assert.Equal("delta", owner);
        }

        [Fact]
        public void AS_DataRequest()
        {
            Login();
            Assert.Equal("a;b", bd.AS_DataRequest("dspEmpleados", new object[] { "a", "b" }));
            // DBNull becomes a one-element array, and joining that single empty element gives "".
            Assert.Equal("", bd.AS_DataRequest("dspEmpleados", DBNull.Value));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Login();
            bd.AS_DataRequest("dspEmpleados", DBNull.Value);
            bd.AS_DataRequest("dspCargos", DBNull.Value);
            Assert.Equal("dspEmpleados,dspCargos", bd.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Login();
            object owner = "datos";
            Assert.Equal("datos", bd.AS_GetParams("dspEmpleados", ref owner));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Login();
            object owner = "";
            Assert.Equal(7, bd.AS_RowRequest("dspEmpleados", 7, 1, ref owner));
        }

        [Fact]
        public void AS_Execute()
        {
            Login();
            object parametros = "";
            object owner = "";
            bd.AS_Execute("dspEmpleados", "delete", ref parametros, ref owner);
            Assert.Equal("delete", owner);
        }

        [Fact]
        public void Generic()
        {
            Login();
            object dataOut;
            Assert.Equal(1, bd.Generic(DBNull.Value, out dataOut));
            // One element, an empty string, is what DBNull input turns into.
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login();
            Assert.InRange(bd.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_y_AsignaEmpresa()
        {
            Login();
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                bd.ActualizarSalidas("P01");
                bd.AsignaEmpresa(new object[] { "E01", "S01" });
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas(P01)", salida.ToString());
            Assert.Contains("AsignaEmpresa([E01, S01])", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login();
            object dataOut;
            bd.BuscarPathProgramaArreglo(new object[] { "nomina" }, "p", "T", "ana", out dataOut);
            Assert.Equal(new object[] { "nomina", "p", "T", "ana" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login();
            Assert.Equal(2, bd.GenerarRMT(new object[] { "a", "b" }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login();
            object dataOut;
            string stError;
            Assert.Equal(0, bd.EjecutarSQL(new object[] { "select 1" }, out dataOut, out stError));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal("", stError);
        }

        [Fact]
        public void Una_falla_del_servidor_llega_con_su_mensaje()
        {
            COMException e = Assert.Throws<COMException>(() => bd.BuscarFechaServidor());
            Assert.Equal("Debe ingresar con ProgramLogin antes de BuscarFechaServidor", e.Message);
        }

        [Fact]
        public void Reconecta_tras_perder_la_sesion()
        {
            Login();
            // Restarting the host drops the session. The new service instance starts logged out,
            // so the next call can only return 0 if the client connects and logs in again on its
            // own.
            host.Close();
            host = KBiPrendServer.Program.Start(port, Service);

            object dataOut;
            string stError;
            Assert.Equal(0, bd.EjecutarSQL(new object[] { "select 1" }, out dataOut, out stError));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);

            host.Close();
            host = KBiPrendServer.Program.Start(port, Service);
            int recsOut;
            object parametros = DBNull.Value;
            object owner = "";
            // DBNull parameters again add one empty field, giving "dsp;sel;".
            Assert.Equal("dsp;sel;", bd.AS_GetRecords("dsp", 1, out recsOut, 0, "sel", ref parametros, ref owner));
        }

        [Fact]
        public void AS_ApplyUpdates_no_repite_el_delta_tras_un_tiempo_agotado()
        {
            // The default host is replaced by one that carries the delaying inspector on the same
            // port. Set_Appserver then points the client at it again, and Login logs in on the new
            // session.
            host.Close();
            RespuestaDemorada demora = new RespuestaDemorada();
            host = new ServiceHost(typeof(KBiPrendServer.KBiPrendService));
            host.AddServiceEndpoint(typeof(IKBiPrendWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/" + Service).Behaviors.Add(demora);
            host.Open();
            bd.Set_Appserver("localhost:" + port, Service);
            Login();
            ((IContextChannel)typeof(KBiPrend).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd)).OperationTimeout = TimeSpan.FromSeconds(1);

            int errorCount;
            object owner = "";
            try
            {
                // The inspector holds the first reply for up to ten seconds, which is well past
                // the one-second timeout set through reflection above, so the call is expected to
                // fail.
                Assert.Throws<COMException>(() => bd.AS_ApplyUpdates("dspEmpleados", "delta", -1, out errorCount, ref owner));
            }
            finally
            {
                // Releasing the held reply lets the service thread finish, so closing the host
                // does not wait out the ten seconds.
                demora.Liberar.Set();
            }
            // The count is taken when requests arrive, so 1 means the service received the delta
            // exactly once and the client did not resend it after the timeout.
            Assert.Equal(1, demora.Llamadas);
        }

        /// <summary>
        /// Holds the reply to the first AS_ApplyUpdates, after the service has run it, until Liberar is set.
        /// </summary>
        class RespuestaDemorada : IEndpointBehavior, IDispatchMessageInspector
        {
            public int Llamadas;
            public ManualResetEvent Liberar = new ManualResetEvent(false);

            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                // The running count of AS_ApplyUpdates requests becomes the correlation state
                // handed to BeforeSendReply. Every other action gets null.
                return request.Headers.Action.EndsWith("/AS_ApplyUpdates") ? (object)Interlocked.Increment(ref Llamadas) : null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                // Only the boxed 1, the first AS_ApplyUpdates, matches. Null and later counts
                // reply at once, and the ten-second cap keeps the host from hanging if Liberar is
                // never set.
                if (1.Equals(correlationState))
                    Liberar.WaitOne(TimeSpan.FromSeconds(10));
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                // The inspector is attached only on the service side, which is why the other
                // behavior members are left empty.
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
            public void Validate(ServiceEndpoint endpoint) { }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Login();
            bd.Dispose();
            // The class's Dispose later calls bd.Dispose a second time, so this test also relies
            // on that repeated call not throwing.
            Assert.Throws<COMException>(() => bd.GenerarRMT(new object[] { "a" }));
        }
    }
}

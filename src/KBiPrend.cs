/*
 * Exposes a remote WCF service to COM clients as a Midas app server plus extra operations,
 * forwarding each call over the session channel held in com. Set_Appserver must run first to build
 * that channel, then ProgramLogin, whose input is kept so InicializaServer can rebuild the channel
 * and log in again. Several methods catch CommunicationException, reconnect that way and retry the
 * call once; the others only report the failure. Server faults are rethrown as COMException with
 * the fault text, and other errors usually with the exception type name prefixed. Some methods
 * replace a DBNull argument with the one-element array {""} before sending it.
 */
using System;

using System.Runtime.InteropServices;
//Referencias para el Inicializar Service Reference
using System.ServiceModel;
using KBiPrendBD.ServiceReference;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using KactusDiscovery;

namespace KBiPrendBD
{
    /// <summary>
    /// AutoDual builds the dual interface from the class's own public members, so adding or
    /// reordering public methods changes what early-bound COM clients see.
    /// </summary>
    [Guid("9C3CA7A0-88E6-4371-8A86-84C898B5D31D"), ProgId("KBiPrendBD.KBiPrend"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class KBiPrend : IKBiPrend, Midas.IAppServer, IDisposable
    {
        #region ---- Referencias Configuración -----
     
        /// <summary>
        /// Appended after the exception type name when a timeout or communication failure is
        /// reported, for example "System.TimeoutException" followed directly by this text, or by
        /// two spaces and this text in the later methods.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Null until Set_Appserver runs, so a remote call made before then dereferences null and
        /// ends in a general catch as a COMException; each reconnect replaces it with a new
        /// channel.
        /// </summary>
        IKBiPrendWCF com = null;
        /// <summary>
        /// The login input and endpoint values are kept so InicializaServer can replay
        /// Set_Appserver and ProgramLogin; g_data_out and g_Txterror only receive the replayed
        /// login's results.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_valueA;
        private string g_valueB;


        /// <summary>
        /// Parameterless so COM can create the object; no channel exists until Set_Appserver is
        /// called.
        /// </summary>
        public KBiPrend(){}

        /// <summary>
        /// Rebuilds the channel from the stored endpoint values and logs in again with the last
        /// ProgramLogin input, because the replaced channel's session is gone. A non-zero login
        /// result is thrown as COMException with the server's error text. ProgramLogin returns -1
        /// on a timeout, so a timed-out relogin also throws here.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }
        #endregion ---- Fin referencias Configuración
      
        #region ---- Set Appserver  ----
       
        /// <summary>
        /// Inicializa los parámetros del servidor de aplicaciones
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built, so InicializaServer reconnects to this same
            // endpoint.
            g_valueA = valueA;
            g_valueB = valueB;
            // The previous channel is aborted, which also ends its server session.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKBiPrendWCF>(valueA, valueB).Channel;
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        
        #endregion set_ appserver
        #region --- Metodos fundamentales ----
        /// <summary>
        /// On a communication failure, reconnects and retries once. An exception from the retry
        /// reaches the COM caller unwrapped. On a timeout the server may already have applied the
        /// delta, so it reconnects without sending it again and reports the timeout with the
        /// inactivity message. Server faults become COMException with only the fault message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply becomes DBNull.Value, which COM interop passes as a null variant
                // rather than an empty one.
                if (obj == null)
                    return DBNull.Value;
                return obj;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of that one or server faults would trigger a reconnect and a resend.
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return DBNull.Value;
                return obj;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName+e.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before sending: a null CommandText becomes "", and Params
        /// always becomes an object[] because the contract requires one. For example, DBNull
        /// becomes {""}, 5 becomes {5}, and an object[] passes unchanged. Both communication
        /// failures and timeouts reconnect and retry once, and an exception from the retry leaves
        /// unwrapped.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            // DBNull is first turned into "", so the else branch below wraps it as {""}.
            if (Params is DBNull)
                Params = "";

            object[] arreglo;
            if ((Params is object[]) && (!(Params is DBNull)))
            {
                arreglo = (object[])Params;

            }
            else
            {
                // Any non-array value, including the "" set above, is wrapped in a one-element
                // array.
                arreglo = new object[1];
                arreglo[0] = Params;
            }

            try
            {
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arreglo, ref OwnerData);
                // The caller always gets "" back in Params, so anything the server wrote into
                // arreglo is not returned.
                Params = "";
                return obj;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arreglo, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException e)
            {
                // Among the Midas methods, a timeout resends the request only here;
                // AS_ApplyUpdates reconnects on a timeout but does not resend.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arreglo, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Data must be DBNull or an object[]. The cast runs before the try, so any other value
        /// throws InvalidCastException straight to the COM caller. DBNull is sent as {""}. A
        /// communication failure reconnects and retries once, while a timeout only reports the
        /// inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arreglo;
            if (!(Data is DBNull))
            {
                arreglo = (object[])Data;

            }
            else
            {
                arreglo = new object[1];
                arreglo[0] = "";

            }
            try
            {
                return com.AS_DataRequest(ProviderName, arreglo);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arreglo);
                
                
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message); 
               
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
                
            }
        }
        /// <summary>
        /// Reconnects and retries once on a communication failure. A timeout is reported without
        /// reconnecting, so com is not replaced and the next call uses the same channel.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
                
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message); 
               
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
                
            }
        }
        /// <summary>
        /// Same recovery as AS_GetProviderNames: one reconnect and retry on a communication
        /// failure, and only a report on a timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
                
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message); 
               
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
                
            }
        }
        /// <summary>
        /// Row is forwarded as received, with no DBNull or array normalization; recovery follows
        /// the AS_GetProviderNames pattern.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
               
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message); 
               
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
                
            }
        }
        /// <summary>
        /// The only Midas method that never reconnects: a communication failure is reported with
        /// its own message and com is left as it was. Params is also passed through without the
        /// array wrapping AS_GetRecords applies.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message); 
                
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
                
            }
        }
        #endregion Metodos fundamentales

        #region Métodos adicionales
        /// <summary>
        /// The input is stored before the call, even if the login then fails, and InicializaServer
        /// replays it. This method never reconnects, since InicializaServer itself calls it. The
        /// cast sits inside the try, so a non-array input ends in the general catch as a
        /// COMException carrying only the exception message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] arregloOUT;
                int resultado = com.ProgramLogin((object[])p_data_in, out arregloOUT, out p_txtError);
                p_data_out = arregloOUT;
                
                return resultado;
            }
           
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                if (((IClientChannel)com).State != CommunicationState.Opened)
                {
                    throw new COMException(e.Message);
                }
                else
                {
                    throw new COMException(e.Message);
                }
            }
            catch (TimeoutException e)
            {
                // A timeout is reported as a failed login (-1) with the timeout text in p_txtError
                // and 0 in p_data_out.
                p_data_out = 0;
                p_txtError = e.Message;
                return -1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pArrayBD;
            // DBNull is sent as {""}. Any other value is cast to object[] outside the try, so a
            // value of another type escapes as InvalidCastException.
            if (pDataIN is DBNull){
                pArrayBD = new object[1];
                pArrayBD[0] = "";
            }
            else
                pArrayBD = (Object[])pDataIN;


            try
            {
                object[] arregloOUT;
                int resultado = com.Generic(pArrayBD, out arregloOUT);
                pDataOUT = arregloOUT;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // No retry here: a communication failure and a timeout both report the type name
                // followed directly by the inactivity message.
                throw new COMException(e.GetType().FullName + Message); 
                      
            }
            catch (TimeoutException e)
            {
               throw new COMException(e.GetType().FullName + Message);               
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Neither this method nor the ones after it up to AsignaEmpresa reconnect. A failure
        /// becomes a COMException with the type name, two spaces, and either the inactivity message
        /// or the exception's own text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code is forwarded unchanged, and nothing is returned to confirm the
                // update.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arregloOUT;
                // pArrPrograma must be an object[]; the cast is inside the try, so another type
                // ends as a COMException naming InvalidCastException. pDataOUT is only assigned
                // when the call succeeds.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out arregloOUT);
                pDataOUT = arregloOUT;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The server's integer result is returned unchanged, with no local interpretation
                // of its value.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        //Asigna Empresa
        //param pDataIN codemp y/o codescuela y/o codsitio
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // pDataIN must be an object[]; any other type ends as a COMException naming
                // InvalidCastException.
                com.AsignaEmpresa((object[])pDataIN);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
 
        /// <summary>
        /// The only non-Midas method that reconnects. Both communication failures and timeouts run
        /// InicializaServer and send the request once more. Unlike AS_ApplyUpdates, a timeout
        /// therefore resends a request the server may already have carried out. An exception from
        /// the retry reaches COM unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arregloOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out arregloOUT, out pStError);
                pDataOUT = arregloOUT;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] arregloOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out arregloOUT, out pStError);
                pDataOUT = arregloOUT;
                return resultado;
                
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] arregloOUT;
                int resultado = com.EjecutarSQL((object[])pDataIN, out arregloOUT, out pStError);
                pDataOUT = arregloOUT;
                return resultado;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion Métodos Adicionales

        /// <summary>
        /// A faulted WCF channel throws if closed gracefully, so it is aborted instead. Otherwise
        /// Close lets pending calls finish and ends the session. com is not cleared afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }


        }
    }
}

/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach
 * ProgramLogin, Generic, EjecutarSQL and the other operations KBiPrend forwards to the remote
 * service. Arrays are typed as object so they can cross COM as variants.
 */
using System;

using System.Runtime.InteropServices;

namespace KBiPrendBD
{
    /// <summary>
    /// Registered COM clients bind to this GUID and member order, so changing either breaks them.
    /// </summary>
    [ComVisible(true), Guid("83A1EBA3-8E76-4855-8451-5AA9EB92B2DD")]
    public interface IKBiPrend 
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        
    }
}

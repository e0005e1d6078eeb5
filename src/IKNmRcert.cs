/*
 * Declares the COM-visible application contract that KNmRcert exposes alongside the Midas members.
 * It covers endpoint setup, login and server operations, all taking variant object arguments that
 * the implementation converts to the arrays the service expects.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRcertBD
{
    [ComVisible(true)]
    [Guid("129C90E1-C3B7-44E6-8589-D9A9D9EDB4E3")]
    public interface IKNmRcert
    {
        /// <summary>
        /// Must be called before any other member, because it records the endpoint used for the
        /// first channel and for every later reconnect.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns 1 when the server rejects the login. On connection errors it also returns 1, with
        /// the message in p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int ValidarQuerys(object pDataIn, out object pDataOut, out string pStError);
        int CalcularVariable(object pDataIn, out object pDataOut, out string pStError);
    }
}

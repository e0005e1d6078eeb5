/*
 * Bridges COM clients to a sessionful WCF application server. Each public method reshapes the
 * variant arguments COM passes (object, DBNull) into the object[] forms that IAppServerService
 * expects, calls the channel held in com, and maps WCF exceptions to COMException. Set_Appserver
 * must run first to build the channel and record host and port. ProgramLogin then records its
 * input so that InicializaServer can rebuild the channel and log in again. Some methods retry once
 * after such a rebuild, while the rest report the failure with the inactivity text in Message;
 * Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRcertBD.ServiceReference;
using KactusDiscovery;

namespace KNmRcertBD
{
    /// <summary>
    /// AutoDual makes COM generate a dual interface from the class members, in addition to
    /// IKNmRcert; the ProgId is the name COM clients use to create the object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]               
    [Guid("467259C1-A717-42D8-888B-F02BC5A96C8E")]
    [ProgId("KNmRcertBD.KNmRcert")]
    public class KNmRcert : IKNmRcert, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The WCF channel for the current session. It is null until Set_Appserver runs and is
        /// replaced whenever Set_Appserver or InicializaServer rebuilds it, so methods read it
        /// again after a reconnect instead of keeping a local copy.
        /// </summary>
        private IAppServerService com;
        /// <summary>
        /// Fixed inactivity text that several methods append to the exception type name when a
        /// communication failure or timeout is reported instead of retried.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input kept from the last ProgramLogin call, which InicializaServer replays to open
        /// a new session.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login; g_Txterror becomes the message of the
        /// COMException thrown when that re-login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values saved by Set_Appserver so that InicializaServer can rebuild the channel
        /// to the same server.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// COM creation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver is called, so a service call made before then throws a
        /// NullReferenceException inside its try and reaches the caller as a COMException.
        /// </summary>
        public KNmRcert()
        {}

        #region Interfaz Forlm Local
        /*======================================================================================================================
          •	Nombre				:	InicializaServer
          •	Descripción   :	Procedimiento permite lanzar nuevamente el wcf cuando el usuario permanece inactivo por un
          *               tiempo casi indefinido
          •	Fecha					:	13/07/2011
        *=======================================================================================================================*/
        private void InicializaServer()
        {
            // The channel is rebuilt first so that ProgramLogin below runs on the new session and
            // not the faulted one. The stored g_host and g_port are reused, so Set_Appserver
            // must have run at least once.
            Set_Appserver(g_host, g_port);
            // A return of 1 is a failed re-login: a rejected one, or one that could not reach the
            // server, for which ProgramLogin returns 1 with the exception text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the endpoint values before building the channel, so that later reconnects target
        /// the same server. Calling it again aborts the previous channel before replacing com.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            // Host and port are stored before the channel is built, so a later reconnect uses
            // these values even if building the channel below throws.
            g_host = host;
            g_port = port;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // Later calls go through this new channel. Because the contract requires sessions it
            // is a new session, and InicializaServer logs in again on it right after calling this.
            com = new ServiceWrapper<IAppServerService>(host, port).Channel;
        }

/*======================================================================================================================
    •Nombre				:	OnChannelFaulted
    •Fecha				:	13/07/2011
*=======================================================================================================================*/
        private void OnChannelFaulted(object sender, EventArgs e)
        {           
        }
#endregion

#region Interfaz Midas
/*======================================================================================================================
    •	Nombre				:	AS_ApplyUpdates
    •	Parámetros			:	ProviderName As String, Delta As OleVariant, MaxErrors As Long, ErrorCount As Long, OwnerData As OleVariant
*=======================================================================================================================*/
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			// FaultException derives from CommunicationException, so its catch must stay first.
			// Server-reported faults then become a COMException and are never retried, while other
			// communication failures and timeouts rebuild the session and repeat the call once.
			try
			{
				object vAS_ApplyUpdates =com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				// A null result is returned as DBNull.Value, which COM receives as a Null variant
				// rather than an empty reference.
				if (vAS_ApplyUpdates == null)
				{
					return DBNull.Value;
				}
				else
				{
				    return vAS_ApplyUpdates;
				}				
			}
			catch(FaultException ex)
			{
				// For a FaultException the message is the fault reason sent by the server, passed
				// through without the type name.
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				InicializaServer();
				// The retry runs inside the catch block, so an exception it throws is not caught
				// by the sibling catch clauses and reaches the caller unwrapped. ErrorCount is
				// assigned by this second call.
				object vAS_ApplyUpdates =com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				if (vAS_ApplyUpdates == null)
				{
					return DBNull.Value;
				}
				else
				{
					return vAS_ApplyUpdates;
				}
				
            }
            catch (TimeoutException ex)
            {
				InicializaServer();
				object vAS_ApplyUpdates =com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
						if (vAS_ApplyUpdates == null)
						{
							return DBNull.Value;
						}
						else
						{
						    return vAS_ApplyUpdates;
						}
            }
            catch (Exception ex)
            {
                // Any other exception, for example the NullReferenceException raised when
                // Set_Appserver has not run, becomes a COMException whose text is the type's full
                // name followed directly by the message, with no separator.
                throw new COMException(ex.GetType().FullName+ ex.Message);
            }
        }

        /*======================================================================================================================
    •	Nombre				:	AS_GetRecords
    •	Parámetros			:	ProviderName As String, Count As Long, RecsOut As Long, Options As Long, CommandText As String, Params As OleVariant, OwnerData As OleVariant
*=======================================================================================================================*/
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// Null and DBNull inputs are normalised before the call: a null CommandText becomes an
			// empty string, and a DBNull Params becomes an empty string so that it is wrapped
			// below.
			if (CommandText == null)
			{
				CommandText = "";
			}
			if (Params is DBNull)
			{
				Params = "";
			}
			object[] vParams;
			// The contract takes Params as object[]. An array from COM is passed through and any
			// other value is wrapped, so the empty string from DBNull becomes { "" } and a single
			// value 5 becomes { 5 }.
			if (Params is object[] && !(Params is DBNull))
			{
				vParams = (object[])Params;
			}
			else
			{
				vParams = new object[1];
				vParams[0] = Params;
			}
			
			try
			{
				
				object vAS_GetRecords =com.AS_GetRecords(ProviderName,Count,out RecsOut,Options,CommandText,ref vParams,ref OwnerData);
				 // The caller's Params is replaced by an empty string once the call returns;
				 // vParams, which the server may change, is never assigned back to it.
				 Params = "";
				return vAS_GetRecords;
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			 catch (CommunicationException ex)
            {
                // As in AS_ApplyUpdates, both communication failures and timeouts are retried once
                // after a re-login. The methods that follow differ in which of the two they retry.
                InicializaServer();
                object vAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = "";
                return vAS_GetRecords;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object vAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
				 Params = "";
                return vAS_GetRecords;
            }
            catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	AS_DataRequest
    •	Parámetros			:	ProviderName As String, Data As OleVariant
*=======================================================================================================================*/
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] vData;
			// Data must be an object[] or DBNull, and DBNull is sent as the one-element array { ""
			// }. This cast sits before the try, so a failed cast is not turned into a
			// COMException.
			if (!(Data is DBNull))
			{
				vData = (object[])Data;
			}
			else
			{
				vData = new object[1];
				vData[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName,vData);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			 catch (CommunicationException ex)
            {
                // A communication failure is retried once on the rebuilt session.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried here: the caller gets the exception type name followed
                // directly by the inactivity text.
                throw new COMException(ex.GetType().FullName+ Message);
            }			
            catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	AS_GetProviderNames
*=======================================================================================================================*/
		public object AS_GetProviderNames()
		{
			
			try
			{
				return(com.AS_GetProviderNames());
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
                // Same policy as AS_DataRequest: one retry after a re-login for a communication
                // failure, none for a timeout.
                InicializaServer();
                return(com.AS_GetProviderNames());
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName+ Message);
            }			
            catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	AS_GetParams
    •	Parámetros			:	ProviderName As String, OwnerData As OleVariant
*=======================================================================================================================*/
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			
			try
			{
				return(com.AS_GetParams(ProviderName,ref OwnerData));
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
                // OwnerData is passed by reference to the retried call as well, so the caller sees
                // whatever that call assigns to it.
                InicializaServer();
                return (com.AS_GetParams(ProviderName, ref OwnerData));
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName+ Message);
            }		
            catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	AS_RowRequest
    •	Parámetros			:	ProviderName As String, Row As OleVariant, RequestType As Long, OwnerData As OleVariant
*=======================================================================================================================*/
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			
			try
			{
				return(com.AS_RowRequest(ProviderName,Row,RequestType,ref OwnerData));
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
                // The retry sends the same Row and RequestType again on the new session.
                InicializaServer();
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName+ Message);
            }			
            catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	AS_Execute
    •	Parámetros			:	ProviderName As String, CommandText As String, Params As OleVariant, OwnerData As OleVariant
*=======================================================================================================================*/
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			
			try
			{
				com.AS_Execute(ProviderName,CommandText,ref Params,ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// AS_Execute does not reconnect. A communication failure becomes a COMException
				// carrying only that exception's own message, and a timeout uses the inactivity
				// text.
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+ Message);
			}				
			
			catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}
		#endregion
		
		#region Interfaz Aplicacion

        /*======================================================================================================================
    •	Nombre				:	ProgramLogin
    •	Parámetros			:	p_data_in As Object, p_data_out As Object, p_txtError As String
*=======================================================================================================================*/
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			
			try
			{
				// The input is stored before the cast and the call, so even a login that later
				// fails or is rejected replaces what InicializaServer will replay.
				this.g_data_in = p_data_in;
				// p_data_in must be an object[]. Any other value throws InvalidCastException,
				// which the last catch turns into a COMException.
				object[] vProgramLogin = (object[])p_data_in;
				object[] auxOut;
				// The server's return code and error text are passed back unchanged. auxOut is
				// needed because the contract's out parameter is object[], while the COM one is
				// object.
				int retVal = com.ProgramLogin(vProgramLogin, out auxOut, out p_txtError);
				p_data_out = auxOut;
				return retVal;

			}
			catch(FaultException ex)
			{
				// Server faults are still thrown, unlike the communication failures and timeouts
				// handled below.
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// Connection problems during login are not thrown. The method returns 1, as for a
				// rejected login, with the exception text in p_txtError and 0 in p_data_out.
				p_data_out = 0;
				p_txtError = ex.Message;
				
				return 1;
			}
			catch(TimeoutException ex)
			{
				// Timeouts are treated like communication failures, so InicializaServer also
				// throws for them, using the timeout message.
				p_data_out = 0;
				p_txtError = ex.Message;
				
				return 1;
			}
			
			catch(Exception ex)
			{
				// Other errors, such as a failed cast of p_data_in, are thrown with only the
				// exception message and without the type name used by the other methods.
				throw new COMException(ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	Generic
    •	Parámetros			:	pDataIN As Object, pDataOUT As Object
*=======================================================================================================================*/
		public int Generic(object pDataIN, out object pDataOUT)
		{
			
			object[] varDataIN;
			// A DBNull input is sent as the one-element array { "" }; any other input must already
			// be an object[].
			if (pDataIN is DBNull)
			{
				varDataIN = new object[1];
				varDataIN[0]="";
			}
			else
			{
				varDataIN = (object[])pDataIN;
			}
			try
			{
				object[] auxOut;
				int retVal = com.Generic(varDataIN, out auxOut);
				pDataOUT = auxOut;
				return retVal;
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				// Generic does not reconnect. Communication failures and timeouts both become a
				// COMException of the type name followed directly by the inactivity text, and the
				// channel in com is left as it is until Set_Appserver runs again.
				throw new COMException(ex.GetType().FullName +Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ Message);
            }
			catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	BuscarFechaServidor
*=======================================================================================================================*/
		public DateTime BuscarFechaServidor()
		{
			try
			{
				// Returns the server's DateTime as received. Neither this method nor the ones that
				// follow, up to EjecutarSQL, rebuilds the session.
				return(com.BuscarFechaServidor());
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				// This group of methods puts two spaces between the type name and the text, for
				// example "System.TimeoutException" then two spaces then the inactivity text.
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }
			catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	ActualizarSalidas
    •	Parámetros			:	pStCodProg As String
*=======================================================================================================================*/
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				// No value comes back, so failures are visible to the caller only as COMException.
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	BuscarPathProgramaArreglo
    •	Parámetros			:	pArrPrograma As Object, pStParams As String, pStTipUsua As String, pStCodUsua As String, pDataOUT As Object
*=======================================================================================================================*/
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// pArrPrograma must be an object[]. Unlike in Generic and AS_DataRequest, DBNull
				// is not converted here, so it fails this cast and ends in the last catch with the
				// InvalidCastException type name and message.
				object[] vBuscarPathProgramaArreglo = (object[])pArrPrograma;				
				object[] auxOut;
				com.BuscarPathProgramaArreglo(vBuscarPathProgramaArreglo, pStParams, pStTipUsua, pStCodUsua, 
				out auxOut);
				// The server's array is returned through the object out parameter so that COM
				// receives it as a variant.
				pDataOUT = auxOut;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  "  + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + Message);
			}				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}
		}

        /*======================================================================================================================
    •	Nombre				:	GenerarRMT
    •	Parámetros			:	pDataIN As Object
*=======================================================================================================================*/
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				// The cast is inside the try, so a wrong input type also becomes a COMException.
				// The server's integer result is returned unchanged.
				object[] vGenerarRMT = (object[])pDataIN;
				return com.GenerarRMT(vGenerarRMT);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}			
		}

        /*======================================================================================================================
    •	Nombre				:	AsignaEmpresa
    •	Parámetros			:	pDataIN As Object
*=======================================================================================================================*/
		public void AsignaEmpresa(object pDataIN)
		{
			try{
				object[] vAsignaEmpresa = (object[])pDataIN;
				// Sends the array and returns nothing, so success is known only from the absence
				// of an exception.
				com.AsignaEmpresa(vAsignaEmpresa);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }				
			catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}			
		}

        /*======================================================================================================================
    •	Nombre				:	EjecutarSQL
    •	Parámetros			:	pDataIN As Object, pDataOUT As Object, pStError As String
*=======================================================================================================================*/
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
				// EjecutarSQL is the only method in the application section that rebuilds the
				// session and retries, and it does so for both communication failures and
				// timeouts.
				object[] vEjecutarSQL = (object[])pDataIN;
				object[] auxOut;
				int retVal = com.EjecutarSQL(vEjecutarSQL, out auxOut, out pStError);
				pDataOUT = auxOut;
				return retVal;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				InicializaServer();
				// The cast is repeated because the variable from the try block is out of scope
				// here. The retried call's return code, output array and error text replace
				// anything from the failed attempt.
				object[] vEjecutarSQL = (object[])pDataIN;
				object[] auxOut;
				int retVal = com.EjecutarSQL(vEjecutarSQL, out auxOut, out pStError);
				pDataOUT = auxOut;
				return retVal;
            }
            catch (TimeoutException ex)
            {
				InicializaServer();
				object[] vEjecutarSQL = (object[])pDataIN;
				object[] auxOut;
				int retVal = com.EjecutarSQL(vEjecutarSQL, out auxOut, out pStError);
				pDataOUT = auxOut;
				return retVal;
            }				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}			
		}

        /*======================================================================================================================
    •	Nombre				:	ValidarQuerys
    •	Parámetros			:	pDataIn As Object, pDataOut As Object, pStError As String
*=======================================================================================================================*/
		public int ValidarQuerys(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				object[] vValidarQuerys = (object[])pDataIn;
				object[] auxOut;
				int retVal = com.ValidarQuerys(vValidarQuerys, out auxOut, out pStError);
				pDataOut = auxOut;
				return retVal;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				// No retry here, unlike EjecutarSQL above; a lost connection is reported with the
				// inactivity text, and the channel is left in place.
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}			
		}

        /*======================================================================================================================
    •	Nombre				:	CalcularVariable
    •	Parámetros			:	pDataIn As Object, pDataOut As Object, pStError As String
*=======================================================================================================================*/
		public int CalcularVariable(object pDataIn, out object pDataOut, out string pStError)
		{
			try
			{
				// pDataIn must be an object[]. The server's code and error text are returned
				// unchanged, and its array is handed to COM through the object out parameter.
				object[] vCalcularVariable = (object[])pDataIn;
				object[] auxOut;
				int retVal = com.CalcularVariable(vCalcularVariable, out auxOut, out pStError);
				pDataOut = auxOut;
				return retVal;

			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
            {
				throw new COMException(ex.GetType().FullName + "  "  + Message);
            }
            catch (TimeoutException ex)
            {
				throw new COMException(ex.GetType().FullName+ "  " + Message);
            }				
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
			}			
		}
		#endregion

        /*======================================================================================================================
    •	Nombre				:	Dispose
*=======================================================================================================================*/
		public void Dispose()
		{
			// A faulted WCF channel cannot be closed cleanly, so it is aborted. Any other state
			// gets an orderly Close, and is aborted when the Close fails. The cast assumes com was
			// produced by a channel factory.
			if(com != null)
			{
				if (((IClientChannel)com).State == CommunicationState.Faulted) 
				{
						((IClientChannel)com).Abort();
				}
				else
				{
					// Only CommunicationException and TimeoutException from Close fall back to
					// Abort; any other exception propagates out of Dispose.
					try
					{
						((IClientChannel)com).Close();
					}
					catch (CommunicationException)
					{
						((IClientChannel)com).Abort();
					}
					catch (TimeoutException)
					{
						((IClientChannel)com).Abort();
					}
				}
			}
		}
    }
}

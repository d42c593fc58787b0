/*
 * Carries a message for the user, a result category, optional data and an error list alongside the
 * normal exception message. Each constructor sets Resultado, which is ErrorControlado unless one
 * is passed, copies the message into MensajeUsuario and records a type name. The constructor that
 * takes an Exception copies that exception's message, type name and stack trace instead of nesting
 * it as InnerException.
 */
using System;
using System.Collections.Generic;

namespace Invite.Util
{
	public class TelvirexException : Exception
	{
	    public string MensajeUsuario { get; set; }
		public TelvirexExceptionResult Resultado { get; set; }
		public List<object> ErrorList { get; set; }
		public object Datos { get; set; }
		private string _stackTrace;
		/// <summary>
		/// Returns only the captured field, so StackTrace is null unless the wrapping constructor
		/// filled it, even after this exception is thrown.
		/// </summary>
		public override string StackTrace
		{
			get
			{
				return _stackTrace;
			}
		}
		public string TipoExcepcion { get; set; }

		public TelvirexException()
		{
			Resultado = TelvirexExceptionResult.ErrorControlado;
			MensajeUsuario = "Error desconocido.";
			// GetType() gives the runtime type, so a subclass reports its own name here.
			TipoExcepcion = GetType().Name;
		}

		public TelvirexException(string message) : base(message)
		{
			Resultado = TelvirexExceptionResult.ErrorControlado;
			MensajeUsuario = message;
			TipoExcepcion = GetType().Name;
		}

		public TelvirexException(TelvirexExceptionResult resultado, string message) : base(message)
		{
			Resultado = resultado;
			MensajeUsuario = message;
			TipoExcepcion = GetType().Name;
		}

		public TelvirexException(TelvirexExceptionResult resultado, string message, object datos) : base(message)
		{
			Resultado = resultado;
			MensajeUsuario = message;
			Datos = datos;
			TipoExcepcion = GetType().Name;
		}

		public TelvirexException(Exception ex) : base(ex.Message)
		{
			Resultado = TelvirexExceptionResult.ErrorControlado;
			MensajeUsuario = ex.Message;
			TipoExcepcion = ex.GetType().Name;
			_stackTrace = ex.StackTrace;
		}
	}
}

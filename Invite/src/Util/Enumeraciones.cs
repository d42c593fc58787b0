using System;

namespace Invite.Util
{
    /// <summary>
    /// Enumeraciones disponibles para las reglas de validación
    /// </summary>
    public enum AVRuleType
    {
        Required,
        MaxLength,
        EMail,
        Number,
        Url
    }

    /// <summary>
    /// Tipos de excepción que vamos a utilizar
    /// </summary>
	public enum TelvirexExceptionResult
	{
	    /// <summary>
	    /// Zero means success and negative values are error kinds, so callers can test for a result
	    /// below zero.
	    /// </summary>
	    Exito = 0,
	    ErrorControlado = -1,
	    ErrorFormulario = -2
	}

    /// <summary>
    /// Returns true when the property value passes the custom rule; data carries extra context.
    /// </summary>
    public delegate Boolean CustomValidationRuleDelegate(object propertyValue, object data);
}

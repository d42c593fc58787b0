/*
 * Common response envelope with a numeric code, a message, per-field messages and a service
 * timestamp; GenericResponseVO adds a typed Data payload.
 */
using System;

namespace Invite.VO.Base
{
    // Valores posibles del elemento ResponseCode 
    //
    public enum ResponseCode
    {
        ErrorControlado = -1,
        Incorrecto = 0,
        Correcto = 1
    }

    public class ResponseVO
    {
        #region Properties
        /// <summary>
        /// Stored as an int rather than as the enum of the same name, so comparisons need a cast;
        /// for example, (int)ResponseCode.Correcto is 1 and ErrorControlado is -1.
        /// </summary>
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public ResponseMessageVO[] Messages { get; set; }
        public DateTime? FechaHoraServicio { get; set; }
        #endregion
    }

    public class ResponseMessageVO
    {
        #region Properties
        public string Field { get; set; }
        public string Message { get; set; }
        #endregion
    }

    public class GenericResponseVO<TElement> : ResponseVO
    {
        #region Properties
        public TElement Data { get; set; }
        #endregion
    }
}

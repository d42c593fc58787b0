/*
 * Request with an optional key, position, text, total and service timestamp for filtering lists;
 * every field may be null.
 */
using System;

namespace Invite.VO.Base
{
    public class ListFilterVO : RequestVO
    {
        #region Properties
        public int? Clave { get; set; }
        public int? Posicion { get; set; }
        public string Texto { get; set; }
        public int? Total { get; set; }
        public DateTime? FechaHoraServicio { get; set; }
        #endregion
    }
}

using System;

namespace Invite.VO.Catalogos
{
    /// <summary>
    /// Enum para los tipos de permiso al solicitar recursos
    /// </summary>
    public enum RecursoTipoPermisoSolicita : byte
    {
        /// <summary>
        /// Stored as a byte and starts at 1, so 0 is not a defined member.
        /// </summary>
        Todos = 1,
        SoloLista = 2,
        ExceptoLista = 3,
    }
}

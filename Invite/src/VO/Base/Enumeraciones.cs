namespace Invite.VO.Base
{
    /// <summary>
    /// Una enumeración que contiene Si y No.
    /// </summary>
    public enum SiNo
    {
        /// <summary>
        /// Explicit 0 and 1 so the values convert directly to and from a boolean-like flag.
        /// </summary>
        No = 0,
        Si = 1
    }

    /// <summary>
    /// Una enumeración que contiene Activo e Inactivo.
    /// </summary>
    public enum Estatus
    {
        /// <summary>
        /// Implicit numbering gives Inactivo 0 and Activo 1; reordering swaps the stored meaning.
        /// </summary>
        Inactivo,
        Activo
    }
}

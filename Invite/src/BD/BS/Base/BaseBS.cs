using Invite.BD.BS.Base;

namespace Invite.BD.BS.Base
{
    /// <summary>
    /// Modelo base del cual heredaran las demás clase y los métodos
    /// </summary>
    internal class BaseBS
    {
        public IModel DBModel { get; set; } //Modelo en donde tenemos las funciones de consulta
        /// <summary>
        /// Every business object gets its own DBModel instance rather than a shared one.
        /// </summary>
        public BaseBS()
        {
            DBModel = new Invite.BD.Model.Base.DBModel();
        }
    }
}

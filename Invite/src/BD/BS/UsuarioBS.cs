using Invite.BD.BS.Base;
using Invite.BD.Model;
using Invite.VO.Usuario;

namespace Invite.BD.BS
{
    /// <summary>
    /// Keeps one local user record, so saving either creates it or overwrites it.
    /// </summary>
    internal class UsuarioBS : BaseBS
    {

        private UsuarioModel Model; //Modelo para lo local
        public UsuarioBS() : base()
        {
            // The base constructor runs first, so DBModel is already set when its context is
            // passed to the model here.
            Model = new UsuarioModel(DBModel.GetContext());
        }

        /// <summary>
        /// Al guardar si no existe se crea y si existe se actualiza
        /// </summary>
        /// <param name="miVO"></param>
        /// <returns></returns>
        public int SaveUsuario(UsuarioVO miVO)
        {
            // No stored user means the first save inserts; any later save updates the single
            // existing record.
            if (Model.GetUsuario() == null)
            {
                return Model.CreateUsuario(miVO);
            }
            return Model.UpdateUsuario(miVO);
        }

        /// <summary>
        /// Te permite obtener el usuario actual
        /// </summary>
        /// <returns></returns>
        public UsuarioVO GetUsuario()
        {
            return Model.GetUsuario();
        }

        /// <summary>
        /// Elimina el registro de usuario actual en local
        /// </summary>
        /// <returns></returns>
        public int DeleteUsuario()
        {
            return Model.DeleteUsuario();
        }
    }
}

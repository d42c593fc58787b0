/*
 * Treats the Usuario table as holding one user: every read, update and delete acts on the first
 * row the table returns. Update and delete throw a controlled TelvirexException when the table is
 * empty.
 */
using Invite.BD.Entity;
using Invite.BD.Model.Base;
using Invite.Util;
using Invite.VO.Usuario;
using SQLite;

namespace Invite.BD.Model
{
    internal class UsuarioModel : BaseModel
    {
        public UsuarioModel(SQLiteConnection context) : base(context)
        {

        }

        public UsuarioVO GetUsuario()
        {
            UsuarioVO miVO = null;

            // An empty table gives null rather than an exception.
            Usuario entity = this.Context.Table<Usuario>().FirstOrDefault();

            if (entity != null)
            {
                miVO = new UsuarioVO();
                miVO.Clave = entity.clave;
                miVO.Usuario = entity.usuario;
                miVO.Contrasenia = entity.contrasenia;
            }

            return miVO;
        }

        /// <summary>
        /// Always inserts, so if a row already exists a second one is added while the other methods
        /// keep acting on the first. Returns Insert's row count.
        /// </summary>
        public int CreateUsuario(UsuarioVO miVO)
        {
            Usuario entity = new Usuario();
            entity.usuario = miVO.Usuario;
            entity.contrasenia = miVO.Contrasenia;

            return Context.Insert(entity);
        }

        public int UpdateUsuario(UsuarioVO miVO)
        {
            Usuario entity = this.Context.Table<Usuario>().FirstOrDefault();

            if (entity == null)
            {
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, "No se encuentra el usuario a editar.");
            }

            entity.usuario = miVO.Usuario;
            entity.contrasenia = miVO.Contrasenia;
            Context.Update(entity);

            return entity.clave;
        }

        public int DeleteUsuario()
        {
            Usuario entity = this.Context.Table<Usuario>().FirstOrDefault();

            if (entity == null)
            {
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, "No se encuentra el usuario a eliminar.");
            }

            Context.Delete(entity);
            // clave stays readable on the entity after Delete, so the removed row's key is
            // returned.
            return entity.clave;
        }
    }
}

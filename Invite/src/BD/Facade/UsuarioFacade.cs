/*
 * Gives the app access to the stored user through UsuarioBS, opening a connection before each call
 * and closing it after. Save and delete run between Begin and Commit, and a failed save is rolled
 * back before the error is rethrown.
 */
using Invite.BD.BS;
using Invite.BD.Facade.Base;
using Invite.VO.Usuario;
using System;

namespace Invite.BD.Facade
{
    public class UsuarioFacade : BaseFacade
    {
        public UsuarioFacade() : base()
        {
            // OpenConnection creates a UsuarioBS from this type, which the casts below rely on.
            this.bussinesType = typeof(UsuarioBS);
        }

        public int SaveUsuario(UsuarioVO miVO)
        {
            try
            {
                OpenConnection();
                Begin();
                int result = ((UsuarioBS)this.bussines).SaveUsuario(miVO);
                Commit();
                return result;
            }
            catch (Exception)
            {
                RollBack();
                throw;
            }
            finally
            {
                CloseConnection();
            }
        }

        public UsuarioVO GetUsuario()
        {
            try
            {
                OpenConnection();
                return ((UsuarioBS)this.bussines).GetUsuario();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CloseConnection();
            }
        }

        public int DeleteUsuario()
        {
            try
            {
                OpenConnection();
                Begin();
                // Any failure here skips Commit and reaches the caller; finally still closes the
                // connection.
                int result = ((UsuarioBS)this.bussines).DeleteUsuario();
                Commit();
                return result;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CloseConnection();
            }
        }

    }
}

/*
 * Exposes settings reads and saves to the app, wrapping each ConfiguracionBS call in BaseFacade's
 * open and close steps. Saves also run inside a transaction that commits on success, and on any
 * exception it is rolled back before the error is rethrown.
 */
using Invite.BD.BS;
using Invite.BD.Facade.Base;
using Invite.VO.Configuracion;
using System;
using System.Collections.Generic;

namespace Invite.BD.Facade
{
    public class ConfiguracionFacade : BaseFacade
    {
        public ConfiguracionFacade() : base()
        {
            // Required before any call: OpenConnection builds the business object from this type,
            // and the casts below depend on it.
            this.bussinesType = typeof(ConfiguracionBS);
        }

        public List<ConfiguracionVO> GetConfiguracionList()
        {
            try
            {
                OpenConnection();
                return ((ConfiguracionBS)this.bussines).GetConfiguracionList();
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

        public ConfiguracionVO GetConfiguracionPorCodigo(string codigo)
        {
            try
            {
                OpenConnection();
                return ((ConfiguracionBS)this.bussines).GetConfiguracionPorCodigo(codigo);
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

        public int SaveConfiguracion(ConfiguracionVO miVO)
        {
            try
            {
                OpenConnection();
                Begin();
                int result = ((ConfiguracionBS)this.bussines).SaveConfiguracion(miVO);
                Commit();
                return result;
            }
            catch (Exception)
            {
                // Runs before the finally block's CloseConnection, while the connection is still
                // open.
                RollBack();
                throw;
            }
            finally
            {
                CloseConnection();
            }
        }

    }
}

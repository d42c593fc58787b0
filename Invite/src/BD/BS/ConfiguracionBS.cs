/*
 * Serves the app's settings on top of ConfiguracionModel. Reads fall back to a built-in REST URL
 * when no row is stored under IConfiguracion.URL_REST. Saves choose insert or update by first
 * checking whether the code already has a row.
 */
using Invite.BD.BS.Base;
using Invite.BD.Model;
using Invite.VO.Configuracion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Invite.BD.BS
{
    class ConfiguracionBS : BaseBS
    {
        ConfiguracionModel Model;

        public ConfiguracionBS()
        {
            this.Model = new ConfiguracionModel(DBModel.GetContext());
        }

        public List<ConfiguracionVO> GetConfiguracionList()
        {
            List<ConfiguracionVO> list = new List<ConfiguracionVO>();
            ConfiguracionVO url_rest = this.Model.GetConfiguracionPorCodigo(IConfiguracion.URL_REST);

            // A stored row wins; otherwise an unsaved VO carrying the default URL is returned, and
            // nothing is written to the database.
            list.Add(url_rest==null ?new ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = "https://server.example/admin/rest/" }:url_rest);
            return list;
        }

        public ConfiguracionVO GetConfiguracionPorCodigo(String codigo)
        {
            // Searches only the list built above, so any code other than IConfiguracion.URL_REST
            // yields null even if a row for it is stored.
            return GetConfiguracionList().FirstOrDefault(m => m.Codigo == codigo);
        }

        public int SaveConfiguracion(ConfiguracionVO miVO)
        {
            if (this.Model.GetConfiguracionPorCodigo(miVO.Codigo) == null)
            {
                return this.Model.CreateConfiguracion(miVO);
            }
            else
            {
                return this.Model.UpdateConfiguracion(miVO);
            }
        }
    }
}

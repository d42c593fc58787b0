/*
 * Maps rows of the Configuracion table to and from ConfiguracionVO, always finding a row by codigo
 * rather than by Clave. Lookups return null for a missing code, while updates throw.
 */
using Invite.BD.Entity;
using Invite.BD.Model.Base;
using Invite.Util;
using Invite.VO.Configuracion;
using SQLite;
using System;

namespace Invite.BD.Model
{
    class ConfiguracionModel : BaseModel
    {
        public ConfiguracionModel(SQLiteConnection context) : base(context)
        {
        }
        
        public ConfiguracionVO GetConfiguracionPorCodigo(String codigo)
        {
            ConfiguracionVO miVO = null;

            // With duplicate codes, FirstOrDefault returns whichever matching row the query yields
            // first.
            Configuracion entity = this.Context.Table<Configuracion>().FirstOrDefault(m => m.codigo == codigo);

            if (entity != null)
            {
                miVO = new ConfiguracionVO();
                miVO.Clave = entity.clave;
                miVO.Codigo = entity.codigo;
                miVO.Valor = entity.valor;
            }

            return miVO;
        }

        public int CreateConfiguracion(ConfiguracionVO miVO)
        {
            // Clave is not copied, so AutoIncrement assigns it; the returned int is Insert's row
            // count, not the new key.
            Configuracion entity = new Configuracion();
            entity.codigo = miVO.Codigo;
            entity.valor = miVO.Valor;
            return Context.Insert(entity);
        }

        public int UpdateConfiguracion(ConfiguracionVO miVO)
        {
            // The VO's Clave is ignored. A code with no row throws TelvirexException, so callers
            // check with GetConfiguracionPorCodigo first, as ConfiguracionBS does.
            Configuracion entity = this.Context.Table<Configuracion>().FirstOrDefault(m => m.codigo == miVO.Codigo);

            if (entity==null)
            {
                throw new TelvirexException("No se encuentra la configuración a editar.");
            }

            entity.valor = miVO.Valor;
            Context.Update(entity);

            return entity.clave;
        }
    }
}

/*
 * sqlite-net row for one setting: codigo names it, valor holds it, and clave is assigned on
 * insert.
 */
using SQLite;
using System;

namespace Invite.BD.Entity
{
    public class Configuracion
    {
        [PrimaryKey, AutoIncrement]
        public int clave { get; set; }
        public String codigo { get; set; }
        public String valor { get; set; }
    }
}

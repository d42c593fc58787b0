/*
 * sqlite-net row for the stored user, holding usuario and contrasenia strings and a clave assigned
 * on insert.
 */
using System;
using SQLite;

namespace Invite.BD.Entity
{
    public class Usuario
    {
        [PrimaryKey, AutoIncrement]
        public int clave { get; set; }
        public String usuario { get; set; }
        public String contrasenia { get; set; }
    }
}

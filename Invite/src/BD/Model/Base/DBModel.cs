/*
 * Opens Invite.db3 in the directory that the platform's IConfig supplies and makes sure both
 * entity tables exist. The transaction helpers check IsInTransaction, so a repeated Begin, or a
 * Commit or RollBack with no open transaction, does nothing.
 */
using Invite.BD.BS.Base;
using Invite.BD.Entity;
using SQLite;
using System.IO;
using Xamarin.Forms;

namespace Invite.BD.Model.Base
{
    class DBModel : IModel
    {
        SQLiteConnection _context;
        public DBModel()
        {
            IConfig config = DependencyService.Get<IConfig>();
            this._context = new SQLiteConnection(Path.Combine(config.DirectorioDB, "Invite.db3"));
            // sqlite-net's CreateTable creates a missing table and keeps an existing one with its
            // rows, so this runs on every construction.
            this._context.CreateTable<Configuracion>();
            this._context.CreateTable<Usuario>();
        }

        public SQLiteConnection GetContext()
        {
            return _context;
        }

        public void OpenConnection()
        {

        }

        public void CloseConnection()
        {
            // Once closed and disposed, this connection cannot serve further calls; a new DBModel
            // is needed.
            this._context.Close();
            this._context.Dispose();
        }

        public void Begin()
        {
            if (!this._context.IsInTransaction)
            {
                this._context.BeginTransaction();
            }
        }

        public void Commit()
        {
            if (this._context.IsInTransaction)
            {
                this._context.Commit();
            }
        }

        public void RollBack()
        {
            if (this._context.IsInTransaction)
            {
                this._context.Rollback();
            }
        }
    }
}

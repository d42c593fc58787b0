/*
 * Base for table models: keeps the SQLiteConnection it is given and exposes it to subclasses as
 * the read-only Context.
 */
using SQLite;

namespace Invite.BD.Model.Base
{
    class BaseModel
    {
        private SQLiteConnection _context;
        protected SQLiteConnection Context
        {
            get
            {
                return this._context;
            }
        }

        public BaseModel(SQLiteConnection context)
        {
            this._context = context;
        }
    }
}

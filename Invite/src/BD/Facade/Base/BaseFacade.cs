/*
 * Base for facades that make one business-object call per connection. A subclass sets
 * bussinesType, and OpenConnection builds a fresh instance of that type. The other helpers forward
 * transaction and close steps to the instance's DBModel and do nothing when DBModel is null.
 */
using Invite.BD.BS.Base;
using System;

namespace Invite.BD.Facade.Base
{
    public class BaseFacade
    {
        internal BaseBS bussines;
        internal Type bussinesType;

        public BaseFacade()
        {

        }

        protected void OpenConnection()
        {
            try
            {
                // When bussinesType is null, the instance from an earlier call, if any, is reused;
                // with neither, the DBModel check below throws NullReferenceException.
                if (this.bussinesType != null)
                {
                    this.bussines = (BaseBS)Activator.CreateInstance(this.bussinesType);
                }
                if (this.bussines.DBModel != null)
                {
                    this.bussines.DBModel.OpenConnection();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Like RollBack and CloseConnection, ignores failures so cleanup in catch and finally never
        /// throws over the original error; OpenConnection and Commit pass theirs to the caller.
        /// </summary>
        protected void Begin()
        {
            try
            {
                if (this.bussines.DBModel != null)
                {
                    this.bussines.DBModel.Begin();
                }
            }
            catch (Exception)
            {
            }
        }

        protected void RollBack()
        {
            try
            {
                if (this.bussines.DBModel != null)
                {
                    this.bussines.DBModel.RollBack();
                }
            }
            catch (Exception)
            {

            }
        }

        protected void Commit()
        {
            try
            {
                if (this.bussines.DBModel != null)
                {
                    this.bussines.DBModel.Commit();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void CloseConnection()
        {
            try
            {
                // Facades call this from finally blocks, so it runs after any RollBack in their
                // catch; the connection is then closed and disposed.
                if (this.bussines.DBModel != null)
                {
                    this.bussines.DBModel.CloseConnection();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

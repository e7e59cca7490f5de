/*
 * Each BeginTransaction reuses the open transaction, so several repository calls can join one unit
 * of work until Commit or Rollback ends it.
 */
using NHibernate;
using NHibernateUsingApp.DataAccess.Repositories.SessionFactory;

namespace NHibernateUsingApp.DataAccess.Repositories.UnityOfWork
{
    /// <summary>
    /// Holds one session and at most one transaction; Commit or Rollback disposes the session, and
    /// the next BeginTransaction opens a new one, so an instance serves one unit of work at a time.
    /// </summary>
    public class NhibernateUnitOfWork : INhibernateUnitOfWork
    {
        /// <summary>
        /// Not cleared by Commit or Rollback; BeginTransaction replaces it once it finds the
        /// session closed.
        /// </summary>
        ITransaction _transaction;
        private readonly INhibernateSessionFactory _nhibernateSessionFactory;
        public ISession CurrentSession { get; private set; }

        public NhibernateUnitOfWork(INhibernateSessionFactory nhibernateSessionFactory)
        {
            _nhibernateSessionFactory = nhibernateSessionFactory;
            CurrentSession = _nhibernateSessionFactory.OpenSession();
        }
        public ITransaction BeginTransaction()
        {
            // Commit and Rollback dispose the session, so the next call finds it closed, opens a
            // new one and drops the old session's transaction.
            if (!CurrentSession.IsOpen)
            {
                CurrentSession = _nhibernateSessionFactory.OpenSession();
                _transaction = null;
            }
            if (_transaction == null)
            {
                _transaction = CurrentSession.BeginTransaction();
            }
            return _transaction;
        }
        public void Commit()
        {
            try
            {
                // With no active transaction nothing is committed, but the session is still
                // disposed in finally.
                if (_transaction != null && _transaction.IsActive)
                    _transaction.Commit();
            }
            catch
            {
                // A failed commit is rolled back and rethrown; the session is disposed either way.
                if (_transaction != null && _transaction.IsActive)
                    _transaction.Rollback();
                throw;
            }
            finally
            {
                CurrentSession.Dispose();
            }
        }
        public void Rollback()
        {
            try
            {
                if (_transaction != null && _transaction.IsActive)
                    _transaction.Rollback();
            }
            finally
            {
                CurrentSession.Dispose();
            }
        }
    }
}

using NHibernate;

namespace NHibernateUsingApp.DataAccess.Repositories.UnityOfWork
{
    public interface INhibernateUnitOfWork
    {
        /// <summary>
        /// Opened when the unit of work is created, disposed by Commit or Rollback and opened again
        /// by the next BeginTransaction.
        /// </summary>
        ISession CurrentSession { get; }
        ITransaction BeginTransaction();
        void Commit();
        void Rollback();
    }
}

using NHibernate;

namespace NHibernateUsingApp.DataAccess.Repositories.UnityOfWork
{
    public interface INhibernateUnitOfWork
    {
        /// <summary>
        /// Opened when the unit of work is created and disposed by Commit or Rollback.
        /// </summary>
        ISession CurrentSession { get; }
        ITransaction BeginTransaction();
        void Commit();
        void Rollback();
    }
}

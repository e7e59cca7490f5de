/*
 * Gives access to one shared NHibernate session factory and opens sessions from it.
 */
using System;
using NHibernate;

namespace NHibernateUsingApp.DataAccess.Repositories.SessionFactory
{
    public interface INhibernateSessionFactory : IDisposable
    {
        ISessionFactory CurrentSessionFactory { get; }
        ISession OpenSession();
    }

}

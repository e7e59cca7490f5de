/*
 * Checks the session layer on its own. The first test covers the session factory: two instances
 * share one built factory, the five tables exist, and sessions open. The second covers OpenSession
 * after disposal. The last two cover the unit of work: BeginTransaction gives back one
 * transaction, Commit keeps the saved row and Rollback drops it, and both close the session.
 */
using NHibernateUsingApp.DataAccess.Entities.Entities;
using NHibernateUsingApp.DataAccess.Repositories.SessionFactory;
using NHibernateUsingApp.DataAccess.Repositories.UnityOfWork;
using Xunit;

namespace NHibernateUsingApp.DataAccess.Tests
{
    public class SessionTests
    {
        [Fact]
        public void SessionFactory_IsBuiltOnce_MakesTheTables_AndOpensSessions()
        {
            var sessionFactory = new NhibernateSessionFactory();
            // Two instances expose the same object, so the factory is built once and shared.
            Assert.Same(sessionFactory.CurrentSessionFactory, new NhibernateSessionFactory().CurrentSessionFactory);
            using (var session = sessionFactory.OpenSession())
            {
                Assert.True(session.IsOpen);
                // Counts the five mapped tables by name; count(*) comes back as a long, hence 5L.
                var tables = session.CreateSQLQuery(
                    "SELECT count(*) FROM information_schema.tables WHERE table_name IN ('authors', 'books', 'ganres', 'book_authors', 'book_ganres')")
                    .UniqueResult();
                Assert.Equal(5L, tables);
            }
        }

        [Fact]
        public void OpenSession_AfterDispose_GivesNull()
        {
            // Dispose() would also end the factory that every instance shares, so the tests take the
            // finalizer's path, which sets the same flag and leaves the shared factory alone.
            var sessionFactory = new NhibernateSessionFactory();
            sessionFactory.Dispose(isDisposing: false);
            Assert.Null(sessionFactory.OpenSession());
        }

        [Fact]
        public void UnitOfWork_SharesOneTransaction_AndCommitSaves_AndDisposesTheSession()
        {
            var unitOfWork = new NhibernateUnitOfWork(new NhibernateSessionFactory());
            var transaction = unitOfWork.BeginTransaction();
            // A second BeginTransaction returns the same transaction and does not start a new one.
            Assert.Same(transaction, unitOfWork.BeginTransaction());
            var author = new AuthorEntity { AuthorName = "Committed" };
            unitOfWork.CurrentSession.Save(author);
            unitOfWork.Commit();

            Assert.False(unitOfWork.CurrentSession.IsOpen);
            // The row is read back through a separate unit of work, which shows that it was
            // committed.
            Assert.NotNull(RepositoryTests.Read<AuthorEntity, AuthorEntity>(r => r.GetEntityById(author.AuthorId)));
        }

        [Fact]
        public void UnitOfWork_Rollback_LeavesNothingSaved_AndDisposesTheSession()
        {
            var unitOfWork = new NhibernateUnitOfWork(new NhibernateSessionFactory());
            unitOfWork.BeginTransaction();
            var author = new AuthorEntity { AuthorName = "Rolled back" };
            unitOfWork.CurrentSession.Save(author);
            unitOfWork.Rollback();

            Assert.False(unitOfWork.CurrentSession.IsOpen);
            // Save set AuthorId, yet after Rollback no row with that id exists.
            Assert.Null(RepositoryTests.Read<AuthorEntity, AuthorEntity>(r => r.GetEntityById(author.AuthorId)));
        }
    }
}

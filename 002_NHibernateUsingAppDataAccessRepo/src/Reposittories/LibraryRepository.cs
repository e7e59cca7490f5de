/*
 * Generic repository that runs each operation on the unit of work's current session inside its
 * transaction. Writes begin, act and commit, and any exception makes them roll back without
 * passing it on to the caller. Reads begin a transaction but never end it, so it stays open until
 * a later Commit or Rollback disposes the session.
 */
using NHibernateUsingApp.DataAccess.Repositories.UnityOfWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Linq;
using NHibernateUsingApp.DataAccess.Repositories.Interfaces;
using NHibernateUsingApp.DataAccess.Repositories.Conerter;

namespace NHibernateUsingApp.DataAccess.Repositories.Reposittories
{
    public class LibraryRepository<TEntity, TModel> : ILibraryRepository<TEntity, TModel>
    {
        private readonly INhibernateUnitOfWork _nhibernateUOW;
        /// <summary>
        /// Read on every use because the unit of work swaps in a new session after each Commit or
        /// Rollback.
        /// </summary>
        protected ISession Session => _nhibernateUOW.CurrentSession;
        public LibraryRepository(INhibernateUnitOfWork nhibernateUOW)
        {
            _nhibernateUOW = nhibernateUOW;
        }

        public void Create(TEntity entity)
        {
            try
            {
                _nhibernateUOW.BeginTransaction();
                Session.Save(entity);
                _nhibernateUOW.Commit();
            }
            catch (Exception)
            {
                _nhibernateUOW.Rollback();
            }
        }

        public IEnumerable<TEntity> GetAllEntities()
        {
            _nhibernateUOW.BeginTransaction();
            // Returns a deferred query that runs only when enumerated, so it must be enumerated
            // before the session is disposed.
            return Session.Query<TEntity>();
        }

        public IEnumerable<TEntity> GetByPredicate(Expression<Func<TModel, bool>> expression)
        {
            // Maps the model predicate onto the entity type; ToList then runs the query at once.
            var predicate = ExpressionConverter.PredicateConvert<TModel, TEntity>(expression);

            _nhibernateUOW.BeginTransaction();
            return Session.Query<TEntity>().Where(predicate).ToList();
        }

        public TEntity GetEntityById(int id)
        {
            _nhibernateUOW.BeginTransaction();
            return Session.Get<TEntity>(id);
        }

        public void Update(TEntity entity)
        {
            try
            {
                _nhibernateUOW.BeginTransaction();
                Session.Update(entity);
                _nhibernateUOW.Commit();
            }
            catch (Exception)
            {
                _nhibernateUOW.Rollback();
            }
        }

        public void Delete(int id)
        {
            try
            {
                _nhibernateUOW.BeginTransaction();
                // Load may hand back a proxy without a database read, so a missing id fails during
                // delete or commit and is caught below.
                Session.Delete(Session.Load<TEntity>(id));
                _nhibernateUOW.Commit();
            }
            catch (Exception)
            {
                _nhibernateUOW.Rollback();
            }
        }
    }
}

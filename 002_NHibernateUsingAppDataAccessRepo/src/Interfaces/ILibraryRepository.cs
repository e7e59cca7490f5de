/*
 * Repository contract for create, update, delete and lookup by integer id, plus filtering with a
 * predicate written against TModel that yields TEntity results.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace NHibernateUsingApp.DataAccess.Repositories.Interfaces
{
    public interface ILibraryRepository<TEntity, TModel>
    {
        void Create(TEntity entity);
        void Update(TEntity entity);
        void Delete(int id);
        TEntity GetEntityById(int id);
        IEnumerable<TEntity> GetAllEntities();
        IEnumerable<TEntity> GetByPredicate(Expression<Func<TModel, bool>> expression);
    }
}

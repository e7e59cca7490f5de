/*
 * Book record with an id, title, price and count, linked to author and GanreEntity sets that are
 * created empty on first read.
 */
using System.Collections.Generic;

namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public class BookEntity : IEntity
    {
        public BookEntity()
        {
        }

        private ISet<AuthorEntity> _authors;

        private ISet<GanreEntity> _ganres;

        public virtual int BookId { get; set; }

        public virtual string Title { get; set; }

        public virtual decimal Price { get; set; }

        public virtual double Count { get; set; }

        public virtual ISet<AuthorEntity> Authors
        {
            // A null field, whether never set or assigned null, becomes a new empty HashSet here,
            // so callers can add without a null check.
            get => _authors ?? (_authors = new HashSet<AuthorEntity>());
            set => _authors = value;
        }

        public virtual ISet<GanreEntity> Ganres
        {
            get => _ganres ?? (_ganres = new HashSet<GanreEntity>());
            set => _ganres = value;
        }
    }
}

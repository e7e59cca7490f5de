/*
 * Genre record with an id, a Ganre text and its books, whose set is created empty when read while
 * unset or null.
 */
using System.Collections.Generic;

namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public class GanreEntity : IEntity
    {
        public GanreEntity()
        {
        }

        private ISet<BookEntity> _books;

        public virtual int GanreId { get; set; }

        public virtual string Ganre { get; set; }

        public virtual ISet<BookEntity> Books
        {
            get => _books ?? (_books = new HashSet<BookEntity>());
            set => _books = value;
        }
    }
}

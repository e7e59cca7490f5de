/*
 * Author record with an id, a name, an optional birth date and its set of books.
 */
using System;
using System.Collections.Generic;

namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public class AuthorEntity : IEntity
    {
        public AuthorEntity()
        {
        }

        private ISet<BookEntity> _books;

        public virtual int AuthorId { get; set; }

        public virtual string AuthorName { get; set; }

        public virtual DateTime? DateOfBirth { get; set; }

        public virtual ISet<BookEntity> Books
        {
            // Never yields null: a missing or null-assigned set is replaced by a new empty HashSet
            // on read.
            get => _books ?? (_books = new HashSet<BookEntity>());
            set => _books = value;
        }
    }
}

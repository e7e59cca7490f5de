/*
 * Link row that pairs an author id with a book id and is compared by that pair of values rather
 * than by reference.
 */
namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public class BookAuthorRelations : IEntity
    {
        public BookAuthorRelations()
        {
        }

        public virtual int AuthorId { get; set; }

        public virtual int BookId { get; set; }

        public override bool Equals(object obj)
        {
            // Both ids must match in their own roles: AuthorId 3 with BookId 5 equals another 3/5
            // row but not AuthorId 5 with BookId 3.
            return obj is BookAuthorRelations other && other.AuthorId == AuthorId && other.BookId == BookId;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(AuthorId, BookId);
        }
    }
}

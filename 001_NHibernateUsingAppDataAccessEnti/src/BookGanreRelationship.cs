/*
 * Link row that pairs a GanreId with a book id, with value equality over both ids so duplicate
 * pairs match.
 */
namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public class BookGanreRelationship : IEntity
    {
        public BookGanreRelationship()
        {
        }

        public virtual int GanreId { get; set; }

        public virtual int BookId { get; set; }

        public override bool Equals(object obj)
        {
            return obj is BookGanreRelationship other && other.GanreId == GanreId && other.BookId == BookId;
        }

        public override int GetHashCode()
        {
            // The hash uses the same two ids as Equals, so rows that compare equal also hash alike
            // in hash-based sets.
            return System.HashCode.Combine(GanreId, BookId);
        }
    }
}

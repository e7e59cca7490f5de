namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    /// <summary>
    /// Holds one author-book pairing by ids only; one instance per link.
    /// </summary>
    public class BookAuthorRelations : IEntity
    {
        public BookAuthorRelations()
        {
        }

        public virtual int AuthorId { get; set; }

        public virtual int BookId { get; set; }
    }
}

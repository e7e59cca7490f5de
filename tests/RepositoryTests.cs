/*
 * Checks LibraryRepository, NhibernateUnitOfWork and ExpressionConverter the way a caller uses
 * them, against the real database. Writes go through Repository, which builds a new unit of work
 * for each call. Reads go through Read, which commits after the lambda runs, so list results are
 * turned into arrays inside it. Each book gets a Guid title and every assertion looks up its own
 * ids, so rows left by other tests do not change the outcome.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using NHibernateUsingApp.DataAccess.Entities.Entities;
using NHibernateUsingApp.DataAccess.Repositories.Conerter;
using NHibernateUsingApp.DataAccess.Repositories.Reposittories;
using NHibernateUsingApp.DataAccess.Repositories.SessionFactory;
using NHibernateUsingApp.DataAccess.Repositories.UnityOfWork;
using Xunit;

namespace NHibernateUsingApp.DataAccess.Tests
{
    /// <summary>
    /// The model that GetByPredicate filters are written against; only Title is used.
    /// </summary>
    public class BookModel
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// Joins the library's classes as a caller does; every test makes rows of its own.
    /// </summary>
    public class RepositoryTests
    {
        /// <summary>
        /// Each call builds a new NhibernateSessionFactory, yet SessionTests shows that all
        /// instances share one underlying factory.
        /// </summary>
        private static LibraryRepository<TEntity, BookModel> Repository<TEntity>() =>
            new LibraryRepository<TEntity, BookModel>(new NhibernateUnitOfWork(new NhibernateSessionFactory()));

        /// <summary>
        /// Internal so that SessionTests can read rows through it as well.
        /// </summary>
        internal static T Read<TEntity, T>(Func<LibraryRepository<TEntity, BookModel>, T> read)
        {
            var unitOfWork = new NhibernateUnitOfWork(new NhibernateSessionFactory());
            var result = read(new LibraryRepository<TEntity, BookModel>(unitOfWork));
            unitOfWork.Commit();
            return result;
        }

        private static BookEntity CreateBook(AuthorEntity author = null, GanreEntity ganre = null)
        {
            // A Guid title is unique, so a title filter matches exactly this book.
            var book = new BookEntity { Title = Guid.NewGuid().ToString(), Price = 12.5m, Count = 2 };
            if (author != null)
                book.Authors.Add(author);
            if (ganre != null)
                book.Ganres.Add(ganre);
            // BookId is read after Create returns, so Create has to assign it.
            Repository<BookEntity>().Create(book);
            return book;
        }

        private static (AuthorEntity, GanreEntity) CreateAuthorAndGanre()
        {
            var author = new AuthorEntity { AuthorName = "Author", DateOfBirth = new DateTime(1828, 9, 9) };
            Repository<AuthorEntity>().Create(author);
            var ganre = new GanreEntity { Ganre = "Novel" };
            Repository<GanreEntity>().Create(ganre);
            return (author, ganre);
        }

        [Fact]
        public void Create_SavesLinkRecords_IntoTheBooksSets()
        {
            var (author, ganre) = CreateAuthorAndGanre();
            var book = CreateBook();
            // The links are written as separate relation rows after both the author and the book
            // exist.
            Repository<BookAuthorRelations>().Create(new BookAuthorRelations { AuthorId = author.AuthorId, BookId = book.BookId });
            Repository<BookGanreRelationship>().Create(new BookGanreRelationship { GanreId = ganre.GanreId, BookId = book.BookId });

            var read = Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId));
            Assert.Equal(author.AuthorId, Assert.Single(read.Authors).AuthorId);
            Assert.Equal(ganre.GanreId, Assert.Single(read.Ganres).GanreId);
        }

        [Fact]
        public void Create_OfALinkToAMissingBook_IsRolledBack_WithoutThrowing()
        {
            var (author, _) = CreateAuthorAndGanre();
            // No book has id -1, so the link cannot be stored; Create rolls it back and does not
            // throw.
            Repository<BookAuthorRelations>().Create(new BookAuthorRelations { AuthorId = author.AuthorId, BookId = -1 });

            Assert.Empty(Read<AuthorEntity, AuthorEntity>(r => r.GetEntityById(author.AuthorId)).Books);
        }

        [Fact]
        public void GetEntityById_LoadsTheSetsOnBothSides()
        {
            var (author, ganre) = CreateAuthorAndGanre();
            var book = CreateBook(author, ganre);

            var read = Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId));
            Assert.Equal(book.Title, read.Title);
            Assert.Equal(12.5m, read.Price);
            Assert.Equal("Author", Assert.Single(read.Authors).AuthorName);
            Assert.Equal("Novel", Assert.Single(read.Ganres).Ganre);
            // The many-to-many links are seen from the author's side and the genre's side as well.
            Assert.Equal(book.BookId, Assert.Single(Read<AuthorEntity, AuthorEntity>(r => r.GetEntityById(author.AuthorId)).Books).BookId);
            Assert.Equal(book.BookId, Assert.Single(Read<GanreEntity, GanreEntity>(r => r.GetEntityById(ganre.GanreId)).Books).BookId);
        }

        [Fact]
        public void MissingIds_ReadAsNull_AndTheirDeleteIsRolledBackWithoutThrowing()
        {
            Assert.Null(Read<BookEntity, BookEntity>(r => r.GetEntityById(-1)));
            // Passes as long as Delete on a missing id does not throw.
            Repository<BookEntity>().Delete(-1);
        }

        [Fact]
        public void GetAllEntities_ListsEveryRow()
        {
            var first = CreateBook();
            var second = CreateBook();

            // Contains is used because the table also holds books made by other tests.
            var ids = Read<BookEntity, int[]>(r => r.GetAllEntities().Select(b => b.BookId).ToArray());
            Assert.Contains(first.BookId, ids);
            Assert.Contains(second.BookId, ids);
        }

        [Fact]
        public void GetByPredicate_WrittenAgainstTheModel_ReturnsTheMatchingEntitiesOnly()
        {
            var book = CreateBook();
            // A second book with a different title, which the filter must leave out.
            CreateBook();
            // Copied into a local so that the filter's right side is a captured value and not a
            // constant.
            string title = book.Title;

            var found = Read<BookEntity, BookEntity[]>(r => r.GetByPredicate(m => m.Title == title).ToArray());
            Assert.Equal(book.BookId, Assert.Single(found).BookId);
        }

        [Fact]
        public void Update_SavesTheChange()
        {
            var book = CreateBook();
            book.Price = 30m;
            // book was saved by an earlier unit of work, and Update writes it through a new one.
            Repository<BookEntity>().Update(book);

            Assert.Equal(30m, Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId)).Price);
        }

        [Fact]
        public void OneRepository_CreatesUpdatesAndFilters_InTurn()
        {
            // The same repository is used again after Create and Update have ended its unit of
            // work, so this checks that later calls still work.
            var repository = Repository<BookEntity>();
            var book = new BookEntity { Title = Guid.NewGuid().ToString(), Price = 12.5m, Count = 2 };
            repository.Create(book);
            book.Price = 30m;
            repository.Update(book);

            Assert.Equal(30m, Assert.Single(repository.GetByPredicate(m => m.Title == book.Title)).Price);
        }

        [Fact]
        public void Delete_RemovesTheRow()
        {
            var (author, _) = CreateAuthorAndGanre();
            var book = CreateBook(author);
            Repository<BookEntity>().Delete(book.BookId);

            Assert.Null(Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId)));
        }

        [Fact]
        public void GetLeftAndRightProperty_ReadTheFiltersParts()
        {
            string title = "War and Peace";
            // m.Title is the left side, and the captured local title is the right side.
            Expression<Func<BookModel, bool>> filter = m => m.Title == title;

            Assert.Equal("Title", ExpressionConverter.GetLeftProperty(filter));
            // GetRightProperty returns the object that holds the captured local; its value is read
            // by reflection from the field named title.
            var holder = ExpressionConverter.GetRightProperty(filter);
            Assert.Equal(title, holder.GetType().GetField("title").GetValue(holder));
        }

        [Fact]
        public void GetLeftAndRightProperty_RefuseBodiesThatAreNotComparisonsOfMembers()
        {
            // StartsWith is a method call, not a comparison, so the left side is refused.
            Assert.Throws<ArgumentException>(() => ExpressionConverter.GetLeftProperty<BookModel>(m => m.Title.StartsWith("W")));
            // "W" is a constant, not a member, so the right side is refused.
            Assert.Throws<ArgumentException>(() => ExpressionConverter.GetRightProperty<BookModel>(m => m.Title == "W"));
        }
    }
}

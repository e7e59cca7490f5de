/*
 * Runs the data-access classes end to end against the database. It creates an author, a genre and
 * two books, links them in two ways, reads them back by id, as a full list and through a filter,
 * changes a price and deletes a book. Every write goes through a new LibraryRepository over its
 * own NhibernateUnitOfWork, and every read goes through Read. All of these share the one static
 * session factory, so disposing it has to come last.
 */
using System;
using System.Linq;
using NHibernateUsingApp.DataAccess.Entities.Entities;
using NHibernateUsingApp.DataAccess.Repositories.Reposittories;
using NHibernateUsingApp.DataAccess.Repositories.SessionFactory;
using NHibernateUsingApp.DataAccess.Repositories.UnityOfWork;

namespace NHibernateUsingApp.Example
{
    /// <summary>
    /// The caller's own view of a book; GetByPredicate filters are written against it.
    /// </summary>
    public class BookModel
    {
        public string Title { get; set; }
    }

    public static class Program
    {
        /// <summary>
        /// Shared by every unit of work that Main creates; it is disposed only at the end of Main.
        /// </summary>
        private static readonly NhibernateSessionFactory _sessionFactory = new NhibernateSessionFactory();

        // Create, Update and Delete end their unit of work and dispose its session; each call here
        // gets a unit of work of its own.
        private static LibraryRepository<TEntity, BookModel> Repository<TEntity>() =>
            new LibraryRepository<TEntity, BookModel>(new NhibernateUnitOfWork(_sessionFactory));

        // Reads leave their unit of work open; the caller commits it once the result is read.
        private static T Read<TEntity, T>(Func<LibraryRepository<TEntity, BookModel>, T> read)
        {
            var unitOfWork = new NhibernateUnitOfWork(_sessionFactory);
            var result = read(new LibraryRepository<TEntity, BookModel>(unitOfWork));
            // Commit closes the session, so read must finish all its work before this line; that
            // is why the list reads call ToArray inside the lambda.
            unitOfWork.Commit();
            return result;
        }

        public static void Main()
        {
            var author = new AuthorEntity { AuthorName = "Leo Tolstoy", DateOfBirth = new DateTime(1828, 9, 9) };
            Repository<AuthorEntity>().Create(author);
            var ganre = new GanreEntity { Ganre = "Novel" };
            Repository<GanreEntity>().Create(ganre);
            var book = new BookEntity { Title = "War and Peace", Price = 25.50m, Count = 3 };
            // The author and genre are added to the book's sets before Create, so the links are
            // saved together with the book.
            book.Authors.Add(author);
            book.Ganres.Add(ganre);
            Repository<BookEntity>().Create(book);
            var second = new BookEntity { Title = "Anna Karenina", Price = 19.90m, Count = 2 };
            Repository<BookEntity>().Create(second);
            // The second book is linked through a relation row of its own, which needs the ids
            // that the two earlier Create calls set.
            Repository<BookAuthorRelations>().Create(new BookAuthorRelations { AuthorId = author.AuthorId, BookId = second.BookId });
            Console.WriteLine($"Created author {author.AuthorId}, genre {ganre.GanreId}, books {book.BookId} and {second.BookId}");

            var read = Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId));
            Console.WriteLine($"Book {read.BookId}: {read.Title} by {string.Join(", ", read.Authors.Select(a => a.AuthorName))}, genres {string.Join(", ", read.Ganres.Select(g => g.Ganre))}");
            var readAuthor = Read<AuthorEntity, AuthorEntity>(r => r.GetEntityById(author.AuthorId));
            // Books lists both titles: War and Peace through book.Authors, and Anna Karenina
            // through the relation row made above.
            Console.WriteLine($"{readAuthor.AuthorName} wrote {string.Join(", ", readAuthor.Books.Select(b => b.Title))}");

            var all = Read<BookEntity, BookEntity[]>(r => r.GetAllEntities().ToArray());
            // The table may already hold rows from earlier runs, so this checks for the two ids
            // and does not expect exactly two books.
            Console.WriteLine($"All books: {all.Length}, among them {book.BookId} and {second.BookId}: {all.Count(b => b.BookId == book.BookId || b.BookId == second.BookId) == 2}");

            // The title sits in a local on purpose, because GetByPredicate's right side must be a
            // captured value; a literal there is refused with ArgumentException.
            string title = "Anna Karenina";
            var found = Read<BookEntity, BookEntity[]>(r => r.GetByPredicate(m => m.Title == title).ToArray());
            Console.WriteLine($"Ids of books titled {title}: {string.Join(", ", found.Select(b => b.BookId))}");

            read.Price = 30m;
            // read comes from a unit of work that is already committed, and it is saved through a
            // new one.
            Repository<BookEntity>().Update(read);
            Console.WriteLine($"Price of book {book.BookId} after Update: {Read<BookEntity, BookEntity>(r => r.GetEntityById(book.BookId)).Price}");

            Repository<BookEntity>().Delete(second.BookId);
            // GetEntityById gives null for the deleted id, so this prints "gone".
            Console.WriteLine($"Book {second.BookId} after Delete: {Read<BookEntity, BookEntity>(r => r.GetEntityById(second.BookId))?.Title ?? "gone"}");

            _sessionFactory.Dispose();
            // After Dispose, OpenSession gives null, and that is printed as "null".
            Console.WriteLine($"OpenSession after Dispose: {_sessionFactory.OpenSession()?.ToString() ?? "null"}");
        }
    }
}

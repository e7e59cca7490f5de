/*
 * Builds one NHibernate session factory from an XML configuration file and five mapping files
 * under the application's base directory, and opens sessions from it. The factory sits in a static
 * Lazy, so it is built on first use and shared by every instance; in the default Lazy mode,
 * concurrent first calls still build it once. The disposed flag belongs to each instance while the
 * factory is shared, so disposing one instance disposes the factory the others still open sessions
 * from.
 */
using System;
using System.IO;
using NHibernate;
using NHibernate.Cfg;

namespace NHibernateUsingApp.DataAccess.Repositories.SessionFactory
{
    public class NhibernateSessionFactory : INhibernateSessionFactory
    {
        private bool isDisposed = false;
        static readonly string configurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Configuration", "nhibernate.config.xml");
        static readonly string authorConfigurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Mapper", "authorentity.mapper.xml");
        static readonly string bookConfigurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Mapper", "bookentity.mapper.xml");
        static readonly string ganreConfigurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Mapper", "ganreentity.mapper.xml");
        static readonly string bookganreConfigurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Mapper", "bookganreentity.mapper.xml");
        static readonly string bookauthorConfigurePath = Path.Combine(AppContext.BaseDirectory, "Nhibernate", "Mapper", "bookauthorentity.mapper.xml");

        private static readonly Lazy<ISessionFactory> _curentSessionFactory =
            new Lazy<ISessionFactory>(() => Configuration.BuildSessionFactory());

        /// <summary>
        /// Creates a new Configuration on each read; only the Lazy reads it, so this runs once.
        /// </summary>
        private static Configuration Configuration
        {
            get
            {
                var configuration = new Configuration();
                configuration.Configure(configurePath);
                configuration.AddFile(authorConfigurePath);
                configuration.AddFile(bookConfigurePath);
                configuration.AddFile(ganreConfigurePath);
                configuration.AddFile(bookganreConfigurePath);
                configuration.AddFile(bookauthorConfigurePath);
                return configuration;
            }
        }
        public ISessionFactory CurrentSessionFactory => _curentSessionFactory.Value;
        public ISession OpenSession()
        {
            // Once this instance is disposed, callers get null instead of a session.
            return !isDisposed ? _curentSessionFactory.Value.OpenSession() : null;
        }

        public void Dispose()
        {
            Dispose(isDisposing: true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    // Reading Value builds the factory first if no session was ever opened.
                    _curentSessionFactory.Value.Dispose();
                }
                isDisposed = true;
            }
        }

        ~NhibernateSessionFactory()
        {
            Dispose(isDisposing: false);
        }
    }
}

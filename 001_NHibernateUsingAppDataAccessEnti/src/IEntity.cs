/*
 * Declares IEntity, an interface with no members.
 */
namespace NHibernateUsingApp.DataAccess.Entities.Entities
{
    public interface IEntity
    {
    }
}

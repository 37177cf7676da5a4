/*
 * Work bracketed by Start and Finish, within which transactions are opened.
 */
namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    public interface IUnitOfWork
    {
        void Start();
        void Finish();
        ITransaction BeginTransaction();
    }
}

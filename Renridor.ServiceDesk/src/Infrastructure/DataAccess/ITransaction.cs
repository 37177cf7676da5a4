using System;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// Disposing a transaction that was not committed rolls it back.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }
}

/*
 * Declares a SQLite connection source and socket operations: a multicast join with a result
 * callback, a TCP connection to an MFD, and stopping.
 */
using System;
using System.Threading.Tasks;

namespace BelsaFen
{
    public interface ISQLiteDB
    {
        SQLite.SQLiteConnection GetConnection();
    }

    public interface ISocketManager
    {
        Task JoinMulticast(string ipAddress, short port, Action<string> receivedResult);
        Task<MFD> TCPConnectToMFD(string ip);
        void StopListening();
    }
}

// Stand-in for the control system's S+ runtime: encodings, synchronization types and host-name
// resolution, over System.Threading and System.Net.
namespace Crestron.SimplSharp
{
    using System;
    using System.Threading;

    public enum CrestronStringEncoding
    {
        eEncodingASCII
    }

    /// <summary>
    /// Created by the module but never entered, so it holds nothing.
    /// </summary>
    public class CCriticalSection
    {
    }

    /// <summary>
    /// An event that stays set until Reset.
    /// </summary>
    public class CEvent
    {
        private readonly ManualResetEvent handle = new ManualResetEvent( false );

        public bool Set()
        {
            return handle.Set();
        }

        public bool Reset()
        {
            return handle.Reset();
        }

        public bool Wait( int timeOutInMs )
        {
            return handle.WaitOne( timeOutInMs );
        }

        public void Close()
        {
            handle.Close();
        }
    }

    public class CMutex
    {
        private readonly Mutex handle = new Mutex();

        public bool WaitForMutex()
        {
            return handle.WaitOne();
        }

        public void ReleaseMutex()
        {
            handle.ReleaseMutex();
        }

        public void Close()
        {
            handle.Close();
        }
    }

    public static class InitialParametersClass
    {
        public static Func<string, string> ResolveHostName;
    }
}

namespace Crestron.SimplSharp.CrestronSockets
{
    using System.Net;
    using Crestron.Logos.SplusObjects;

    public class SocketInfo
    {
        public SocketInfo( int id, SplusObject owner )
        {
        }

        /// <summary>
        /// Gives the first address that the host name resolves to.
        /// </summary>
        public string ResolveHostName( string hostName )
        {
            return Dns.GetHostAddresses( hostName )[0].ToString();
        }
    }
}

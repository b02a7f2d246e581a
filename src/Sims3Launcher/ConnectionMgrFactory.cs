/*
 * Maps a connection-manager kind to its implementation: kDirtysock yields the shared
 * DirtysockConnectionManager.Instance, and kUnknown or any other value yields null, so callers
 * must check for null.
 */
namespace Sims3Launcher
{
    public static class ConnectionMgrFactory
    {
        public enum MgrType
        {
            kDirtysock,
            kUnknown
        }

        public static IConnectionManager GetConnectionMgr(MgrType type)
        {
            switch (type)
            {
                case MgrType.kDirtysock:
                    return DirtysockConnectionManager.Instance;
                    
                default:
                    return null;
            }
        }
    }
}

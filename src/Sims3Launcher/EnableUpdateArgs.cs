/*
 * Pairs a package id with the enabled flag that goes with it.
 */
namespace Sims3Launcher
{
    class EnableUpdateArgs
    {
        public EnableUpdateArgs(string id, bool enabled)
        {
            PackageId = id;
            Enabled = enabled;
        }

        public string PackageId;
        public bool Enabled;

    }
}

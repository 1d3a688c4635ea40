/*
 * Event payload holding a VersionInfo array; the getter hands back the stored reference rather
 * than a copy, so holders share its items.
 */
using System;
using Control;

namespace Capture
{
    internal sealed class VersionsEventArgs : EventArgs
    {
        private VersionInfo[] versions;

        public VersionInfo[] GetVersions()
        {
            return this.versions;
        }

        private void SetVersions(VersionInfo[] value)
        {
            this.versions = value;
        }

        public VersionsEventArgs(VersionInfo[] versions)
        {
            this.SetVersions(versions);
        }
    }
}

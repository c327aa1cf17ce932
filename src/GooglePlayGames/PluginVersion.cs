namespace GooglePlayGames
{
    /// <summary>
    /// Compile-time constants: C# copies const values into every assembly that reads them, so
    /// changing one takes effect there only after those assemblies are rebuilt.
    /// </summary>
    public class PluginVersion
    {
        /**
         * The version of this plugin. This corresponds to the git tag that
         * was applied at build time.  See below for the string version of this.
         */
        public const string VersionKeyCPP = "00911";

        /*
         * The version of this plugin which should be shared with other platform-specific
         * (e.g. Android/iOS) plugins.
         */
        public const string VersionKeyU5 = "00915";

        /**
         * The numeric representation of this plugins version for non-string comparison.
         */
        public const int VersionInt = 2325;


        /**
         * The string version of this plugins version.  For published versions, this is
         * the git tag for this plugin version.
         */
        public const string VersionString = "0.9.15";

        /**
        * The VersionKey to be used by all platforms, e.g. Android and iOS.
        */
        public const string VersionKey = "00915";

        /**
         * The minimum version of gms core that we require.
         */
        public const int MinGmsCoreVersionCode = 0;
    }
}

namespace System {
    internal static class AssemblyVersionInformation {
        /// <summary>
        /// Each of the four InternalsVisibleTo constants names one assembly that is allowed to see
        /// internal members.
        /// </summary>
        internal const string InternalsVisibleTo = "UnitTests";
        internal const string InternalsVisibleTo_1 = "UnitTests.Mono";
        internal const string InternalsVisibleTo_2 = "UnitTests.Windows";
        internal const string InternalsVisibleTo_3 = "AlveNix";
        internal const string AssemblyProduct = "Tray_Mac";
        internal const string AssemblyCompany = "AlveNix";
        internal const string AssemblyCopyright = "AlveNix &#x00A9; 2008";
        /// <summary>
        /// AssemblyVersion and AssemblyFileVersion hold the same four-part value.
        /// </summary>
        internal const string AssemblyVersion = "4.4.11994.11994";
        internal const string AssemblyFileVersion = "4.4.11994.11994";
        internal const string AssemblyTitle = "AlveNix Tray_Mac";
    }
}

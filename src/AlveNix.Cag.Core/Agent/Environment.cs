using System;
using System.IO;

namespace AlveNix.Cag.Core.Agent
{
    public static class Environment
    {
        // The brand's files: the folder Brand beside the program.
        public static string GetBrandDir()
        {
            // This is BaseDirectory, not the working directory, so the folder is found wherever
            // the program is started from.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brand");
        }
    }
}

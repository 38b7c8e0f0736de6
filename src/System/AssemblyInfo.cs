using System;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle(AssemblyVersionInformation.AssemblyTitle)]
[assembly: AssemblyProduct(AssemblyVersionInformation.AssemblyProduct)]
[assembly: AssemblyCompany(AssemblyVersionInformation.AssemblyCompany)]
[assembly: AssemblyCopyright(AssemblyVersionInformation.AssemblyCopyright)]
[assembly: AssemblyVersion(AssemblyVersionInformation.AssemblyVersion)]
[assembly: AssemblyFileVersion(AssemblyVersionInformation.AssemblyFileVersion)]
[assembly: InternalsVisibleTo(AssemblyVersionInformation.InternalsVisibleTo)]
[assembly: InternalsVisibleTo(AssemblyVersionInformation.InternalsVisibleTo_1)]
[assembly: InternalsVisibleTo(AssemblyVersionInformation.InternalsVisibleTo_2)]
[assembly: InternalsVisibleTo(AssemblyVersionInformation.InternalsVisibleTo_3)]

using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("MeldeRix")]
[assembly: AssemblyDescription("Expert")]
[assembly: AssemblyCompany("MeldeRix")]
[assembly: AssemblyProduct("MeldeRix")]
[assembly: AssemblyCopyright("Copyright © MeldeRix 2026")]
[assembly: ComVisible(false)]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

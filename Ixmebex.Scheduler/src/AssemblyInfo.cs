using System.Runtime.CompilerServices;
using System;

#pragma warning disable CS8019

using System.Reflection;

[assembly: AssemblyTitle("Scheduler")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Ixmebex International Ltd 2008")]
[assembly: AssemblyProduct("INS Scheduler")]
[assembly: AssemblyCopyright("Copyright © Ixmebex International Ltd. 2008")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
// 
[assembly: AssemblyVersion("6.4.0.7520")]
[assembly: AssemblyFileVersion("6.4.0.7520")]

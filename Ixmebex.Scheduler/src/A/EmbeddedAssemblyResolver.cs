/*
 * The static constructor hooks the domain's assembly and resource resolve events. It then loads a
 * companion assembly named after the executing assembly's simple name plus '&'. Assembly requests
 * starting with that string are answered from the manifest resource of the same name, passed
 * through ZC.K and loaded from memory. Resource requests get the companion assembly only when it
 * holds a resource of exactly that name. Initialize is empty; calling it forces the static
 * constructor to run.
 */
using System;
using System.CodeDom;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.IO;

namespace A
{
    // A class to handle Assembly Resolving...
    class EmbeddedAssemblyResolver
	{
		static readonly Assembly m_ResourceAssembly;

		static EmbeddedAssemblyResolver()
		{
			// The handlers are attached before the Assembly.Load below, so that load can itself be
			// answered by OnAssemblyResolve.
			AppDomain.CurrentDomain.ResourceResolve +=new ResolveEventHandler(OnResourceResolve);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

			Assembly aThisExecutingAssembly = Assembly.GetExecutingAssembly();
			string SearchString = MakeSearchString(aThisExecutingAssembly);
			m_ResourceAssembly = Assembly.Load(SearchString);
		}
		internal static void Initialize()
		{
		}
		static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly aBExecutingAssembly = Assembly.GetExecutingAssembly();
			string SearchString = MakeSearchString(aBExecutingAssembly);
			if (args.Name.StartsWith(SearchString))
			{
				Stream eavFileStream = aBExecutingAssembly.GetManifestResourceStream(SearchString);
				byte[] bFileFromResourceStream = ZC.K(0x61, eavFileStream);
				return Assembly.Load(bFileFromResourceStream);
			}
			return null;
		}

		static string MakeSearchString(Assembly aAssembly)
		{
			String FullName = aAssembly.FullName;  //FullName gets name and version
			int index = FullName.IndexOf(',');
			if (index >= 0)
			{
				FullName = FullName.Substring(0, index);  //Give us just name 
			}
			return FullName + '&';  //Attach the Name + '&'
		}

		static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
		{

			Assembly bAssy = EmbeddedAssemblyResolver.m_ResourceAssembly;   	//Search through our assembly resource
			if (bAssy != null)
			{
				String[] MachineResourceNames = bAssy.GetManifestResourceNames();
				foreach (String idResourceName in MachineResourceNames)
				{
					if (idResourceName == args.Name)							//Is the resource in question one of ours?
					{
						return bAssy;
					}
				}
				return null;						//Not ours, return null to let some other assembly resolve
			}
			return bAssy;								//If Assembly is null return as is.
		}
	}
}

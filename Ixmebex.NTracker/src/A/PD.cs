/*
 * Its static constructor registers AppDomain handlers for resource and assembly resolution and
 * then loads an assembly whose name is the executing assembly's short name followed by '&'. When
 * the loader cannot find that name itself, OnAssemblyResolve builds the assembly from the bytes
 * ND.K returns for the embedded manifest resource of that name. OnResourceResolve then answers
 * resource lookups from the loaded assembly. Calling the empty EntryPoint is enough to run the
 * static constructor.
 */
using System;
using System.Reflection;
using System.IO;


namespace A
{
    class PD
    {
        #region Private Member

        /// <summary>
        /// Set once by the static constructor and read by OnResourceResolve.
        /// </summary>
        static readonly Assembly Assem;

        #endregion

        #region PD Constructor 

        //---------------------------------------------------------------
        // PD Constructor
        //---------------------------------------------------------------
        static PD()
        {
            // Both handlers must be registered before the Load call below, because that load
            // depends on them.
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            Assembly assem = Assembly.GetExecutingAssembly();
            string resName = GetShortName(assem);
            Assem = Assembly.Load(resName);
        }

        #endregion 

        #region Dummy methods

        //---------------------------------------------------------------
        // Dummy method to call type initializers
        //---------------------------------------------------------------
        internal static void EntryPoint()
        {
        }

        #endregion 

        #region Event Handling 

        //---------------------------------------------------------------
        // OnAssemblyResolve handler
        //---------------------------------------------------------------
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            string resName = GetShortName(assem);

            // Matches the requested name by prefix and returns null for any other name, so the
            // default resolution goes on.
            if (e.Name.StartsWith(resName))
            {
                Stream st = assem.GetManifestResourceStream(resName);
                byte[] b = ND.K(97, st);
                return Assembly.Load(b);
            }

            return null;
        }

        //---------------------------------------------------------------
        // OnResourceResolve handler
        //---------------------------------------------------------------
        private static Assembly OnResourceResolve(object sender,
            ResolveEventArgs e)
        {
            // Returns Assem only when one of its manifest resource names equals the requested name
            // exactly; when Assem is null, the else branch returns null.
            if (Assem != null)
            {
                foreach (string s in Assem.GetManifestResourceNames())
                {
                    if (s == e.Name)
                    {
                        return Assem;
                    }
                }
                return null;
            }
            else return Assem;
        }

        #endregion 

        #region Helper Method 

        //---------------------------------------------------------------
        // Helper method to cut off the version info and the strong name
        // info from the assembly full name 
        //---------------------------------------------------------------
        private static string GetShortName(Assembly A)
        {
            // For a full name like "Asm, Culture=neutral", the text before the first comma is kept
            // and '&' is added, giving "Asm&"; a name without a comma is kept whole.
            string fullName = A.FullName;

            int pos = fullName.IndexOf(',');
            if (pos >= 0)
            {
                fullName = fullName.Substring(0, pos);
            }

            return fullName + '&';
        }

        #endregion 

    }
}

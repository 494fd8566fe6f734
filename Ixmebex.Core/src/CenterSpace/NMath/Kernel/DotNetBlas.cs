/*
 * Asks the current MathNet linear algebra provider to free the resources it holds.
 */
using MathNet.Numerics.Providers.LinearAlgebra;
using System;

namespace CenterSpace.NMath.Kernel
{
    public class DotNetBlas
    {
        public void MklFreeBuffers()
        {
            MathNet.Numerics.Providers.LinearAlgebra.LinearAlgebraControl.Provider.FreeResources();
        }
    }

}

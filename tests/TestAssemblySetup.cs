/*
 * Every device manager made by a test starts the device property controller's endless thread-pool
 * loop, and super delegates deliver on the thread pool: the pool starts wide enough that deliveries
 * are not held back behind those loops while the whole suite runs in one process.
 */
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public static class TestAssemblySetup
    {
        [AssemblyInitialize]
        public static void WidenThreadPool(TestContext context)
        {
            ThreadPool.SetMinThreads(64, 64);
        }
    }
}

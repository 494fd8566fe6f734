/*
 * Test dialog that loads the process on purpose. At construction it starts one background thread
 * per processor, each running an endless trigonometric loop. Its buttons add memory, add idle
 * threads, or make that loop pause less often. Every worker thread polls m_bFormClosing, which
 * OnFormClosing sets, as its only exit signal.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public partial class TestResourceMonitorForm : Form
    {
        /// <summary>
        /// Holds every allocated batch, so the batches stay reachable for as long as the form is
        /// referenced.
        /// </summary>
        private readonly List<List<ConsumingThing>> m_Memory = new List<List<ConsumingThing>>();
        /// <summary>
        /// The CPU loop sleeps 10 ms every m_nCPUControl iterations, so a larger value means more
        /// work between pauses.
        /// </summary>
        private int m_nCPUControl;
        private bool m_bFormClosing = false;
        private IUserTransactionLog m_UserTransactionLog = null;

        public TestResourceMonitorForm( IUserTransactionLog log )
        {
            m_UserTransactionLog = log;
            InitializeComponent();

            // At 100, each thread sleeps on iterations 0, 100, 200 and so on.
            this.m_nCPUControl = 100;

            // Give it just enough to keep all cores busy: only gets harder with more cores or faster CPUs!
            for ( int i = 0; i < Environment.ProcessorCount; i++ )
            {
                // The threads are background threads, so they do not keep the process alive once
                // the main window exits.
                Start( UseCPU );
            }
        }

        protected override void OnFormClosing( FormClosingEventArgs e )
        {
            m_bFormClosing = true;
            base.OnFormClosing( e );
        }

        private void ForegroundThread()
        {
            do
            {
                // This thread only adds to the thread count. It wakes every 200 ms to check
                // whether the form is closing.
                Thread.Sleep( 200 );
            } while ( !m_bFormClosing );
        }

        /// <summary>
        /// Never ends on its own. It sums sine and cosine terms into k, and its only exit is
        /// m_bFormClosing, which is checked every iteration. When it returns, the value is 0.
        /// </summary>
        private double DoStuff(  ref double k )
        {
            k = 0;
            double x = 8.0f;
            while ( true )
            {
                for ( int i = 0; i < 1000 * 1000 * 1000; i++ )
                {
                    // i = 0 also matches, so every pass of the inner loop begins with a sleep.
                    if ( ( i % this.m_nCPUControl ) == 0 )
                    {
                        Thread.Sleep( 10 );
                    }

                    double cos1 = ( i * Math.Cos( x ) ) + ( x * Math.Sin( i ) );
                    double cos2 = ( i * Math.Cos( 3 * x ) ) + ( x * Math.Sin( 4 * i ) );
                    double cos3 = ( 4 * Math.Cos( 7 * x ) ) + ( 5 * x * Math.Sin( 8 * i ) );
                    double cos4 = ( 4 * Math.Cos( 4 * x ) ) - ( 5 * x * Math.Sin( 9 * i ) );
                    double cos5 = ( 4 * Math.Cos( 79 * x ) ) - ( 8 * x * Math.Sin( 7 * i ) );

                    k += cos1 + cos2 + cos3 + cos4 + cos5;

                    if ( this.m_bFormClosing )
                    {
                        return 0;
                    }
                }
                // After a billion iterations, x moves to the next whole number and the inner loop
                // starts over.
                x++;
            }
        }

        public void UseCPU()
        {
            double k = 0;
            // The result and k are discarded. The call only uses processor time.
            DoStuff( ref k );
        }

        private void GrowMemoryButton_Click( object sender, EventArgs e )
        {
            m_UserTransactionLog.LogUserTransaction( "FORCED TO GROW MEMORY" );

            // Each click adds 1500 × 70 = 105,000 objects, and each one allocates its own six-slot
            // array. The string literals themselves are interned and shared.
            for ( int i = 0; i < 1500; i++ )
            {
                List<ConsumingThing> list = new List<ConsumingThing>();
                for ( int t = 0; t < 70; t++ )
                    list.Add( new ConsumingThing() );

                m_Memory.Add( list );
            }
        }

        private void GrowThreadsButton_Click( object sender, EventArgs e )
        {
            for ( int i = 0; i < 7; i++ )
            {
                // Each click adds seven threads, and each one sleeps until the form closes.
                Start( ForegroundThread );
            }
        }

        private void GrowCPUButton_Click( object sender, EventArgs e )
        {
            // The guard keeps the doubled value below int.MaxValue / 2, so it cannot overflow. For
            // example, 100 → 200 → 400 halves how often the loop sleeps with each click.
            if ( m_nCPUControl < int.MaxValue / 4 )
            {
                m_nCPUControl *= 2;
            }
        }

        /// <summary>
        /// Threads are background threads by default, so the process can exit while they still run.
        /// </summary>
        private Thread Start( ThreadStart tp, bool bRunInBackground = true )
        {
            Thread t = new Thread( tp )
            {
                IsBackground = bRunInBackground
            };
            t.Start();
            return t;
        }

        private Thread Start( ParameterizedThreadStart tp, object o, bool bRunInBackground = true )
        {
            Thread t = new Thread( tp )
            {
                IsBackground = bRunInBackground
            };
            t.Start( o );
            return t;
        }

        private void CloseButton_Click( object sender, EventArgs e )
        {
            // Close raises OnFormClosing, which sets the flag that stops the CPU loops and the
            // idle threads.
            Close();
        }
    }

    /// <summary>
    /// Exists only to take up heap space. Each instance holds an array of six long strings.
    /// </summary>
    public class ConsumingThing
    {
        private string[] names = new string[] { "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr", "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr", "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr", "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr", "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr", "asd;lkajdfpoqeiruqpweriou0298347109384721/z.c,vm;lkasjdpoaiuer982374sjkfj/c,vmz/.xc,v;laksdjfqpwerpoiefr" };
    }
}

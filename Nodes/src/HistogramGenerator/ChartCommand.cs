/*
 * Defines the command whose UID selects which histogram to clear.
 */
using Nodes.Communication;
using Newtonsoft.Json;


namespace HistogramGenerator
{
    public class ChartCommand
    {
        public long UID { get; set; }
    }
}

/*
 * Stand-in for the plotting library's collections (Iocomp.Classes): ordered lists of channels,
 * axes, data views, data cursors, legends and labels. Adding returns the new index and ties the
 * item to its plot; any change redraws the plot.
 */
using System.Collections;
using System.Collections.Generic;
using Iocomp.Instrumentation.Plotting;

namespace Iocomp.Classes
{
    public class PlotObjectCollection<T> : IEnumerable<T> where T : PlotObject
    {
        private readonly List<T> m_Items = new List<T>();

        internal PlotObjectCollection(Plot plot)
        {
            Plot = plot;
        }

        internal Plot Plot { get; }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public T this[int index]
        {
            get { return m_Items[index]; }
        }

        /// <summary>The item with this name, or null.</summary>
        public T this[string name]
        {
            get { return m_Items.Find(item => item.Name == name); }
        }

        public int Add(T item)
        {
            m_Items.Add(item);
            Attach(item, Plot);
            Plot.Repaint();
            return m_Items.Count - 1;
        }

        public void Remove(T item)
        {
            if (m_Items.Remove(item))
            {
                Attach(item, null);
                Plot.Repaint();
            }
        }

        public void RemoveAt(int index)
        {
            Attach(m_Items[index], null);
            m_Items.RemoveAt(index);
            Plot.Repaint();
        }

        public void Clear()
        {
            foreach (T item in m_Items)
            {
                Attach(item, null);
            }
            m_Items.Clear();
            Plot.Repaint();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        private static void Attach(T item, Plot plot)
        {
            if (item is PlotAxis axis)
            {
                axis.Plot = plot;
            }
            else if (item is PlotChannelBase channel)
            {
                channel.Plot = plot;
            }
        }
    }

    public class PlotChannelBaseCollection : PlotObjectCollection<PlotChannelBase>
    {
        internal PlotChannelBaseCollection(Plot plot) : base(plot)
        {
            Trace = new TypedView<PlotChannelTrace>(this);
            TraceXY = new TypedView<PlotChannelTraceXY>(this);
        }

        /// <summary>Channels seen as trace channels (null where the channel is of another kind).</summary>
        public TypedView<PlotChannelTrace> Trace { get; }

        public TypedView<PlotChannelTraceXY> TraceXY { get; }

        public class TypedView<TChannel> where TChannel : PlotChannelBase
        {
            private readonly PlotChannelBaseCollection m_Owner;

            internal TypedView(PlotChannelBaseCollection owner)
            {
                m_Owner = owner;
            }

            public TChannel this[int index]
            {
                get { return m_Owner[index] as TChannel; }
            }
        }
    }

    public abstract class PlotAxisCollection<TAxis> : PlotObjectCollection<TAxis> where TAxis : PlotAxis
    {
        internal PlotAxisCollection(Plot plot) : base(plot)
        {
        }

        /// <summary>Puts every axis back to the default range 0..100 with tracking on.</summary>
        public void Reset()
        {
            foreach (TAxis axis in this)
            {
                axis.Min = 0;
                axis.Span = 100;
                axis.Tracking.Enabled = true;
            }
        }
    }

    public class PlotXAxisCollection : PlotAxisCollection<PlotXAxis>
    {
        internal PlotXAxisCollection(Plot plot) : base(plot)
        {
        }
    }

    public class PlotYAxisCollection : PlotAxisCollection<PlotYAxis>
    {
        internal PlotYAxisCollection(Plot plot) : base(plot)
        {
        }
    }
}

/*
 * Stand-in for the table library's table model (XPTable.Models): the rows shown by a table, their
 * height and the selection. Any change to the rows tells the tables showing the model to redraw;
 * a change of selection raises SelectionChanged with the old and new selected row indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XPTable.Events;

namespace XPTable.Models
{
    public class TableModel
    {
        public TableModel()
        {
            Rows = new RowCollection(this);
            Selections = new Selection(this);
        }

        public event SelectionEventHandler SelectionChanged;

        internal event EventHandler Changed;

        public RowCollection Rows { get; }
        public Selection Selections { get; }
        public int RowHeight { get; set; } = 15;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void OnSelectionChanged(int[] oldIndices, int[] newIndices)
        {
            SelectionChanged?.Invoke(this, new SelectionEventArgs(oldIndices, newIndices));
            OnChanged();
        }
    }

    public class RowCollection : IEnumerable<Row>
    {
        private readonly List<Row> m_Rows = new List<Row>();
        private readonly TableModel m_Owner;

        internal RowCollection(TableModel owner)
        {
            m_Owner = owner;
        }

        public int Count
        {
            get { return m_Rows.Count; }
        }

        public Row this[int index]
        {
            get { return m_Rows[index]; }
        }

        public int IndexOf(Row row)
        {
            return m_Rows.IndexOf(row);
        }

        public void Add(Row row)
        {
            Insert(m_Rows.Count, row);
        }

        public void Insert(int index, Row row)
        {
            row.Owner = m_Owner;
            m_Rows.Insert(index, row);
            m_Owner.OnChanged();
        }

        public void RemoveAt(int index)
        {
            Row row = m_Rows[index];
            m_Owner.Selections.Forget(row);
            m_Rows.RemoveAt(index);
            row.Owner = null;
            m_Owner.OnChanged();
        }

        public void Clear()
        {
            foreach (Row row in m_Rows.ToList())
            {
                m_Owner.Selections.Forget(row);
                row.Owner = null;
            }
            m_Rows.Clear();
            m_Owner.OnChanged();
        }

        internal void Sort(Comparison<Row> comparison)
        {
            // Stable: equal rows keep their order.
            List<Row> sorted = m_Rows.Select((row, i) => new { row, i })
                .OrderBy(x => x.row, Comparer<Row>.Create(comparison)).ThenBy(x => x.i)
                .Select(x => x.row).ToList();
            m_Rows.Clear();
            m_Rows.AddRange(sorted);
            m_Owner.OnChanged();
        }

        public IEnumerator<Row> GetEnumerator()
        {
            return m_Rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Rows.GetEnumerator();
        }
    }

    /// <summary>The selected rows of a model (a selected cell selects its row).</summary>
    public class Selection
    {
        private readonly TableModel m_Owner;
        private readonly List<Row> m_Selected = new List<Row>();

        internal Selection(TableModel owner)
        {
            m_Owner = owner;
        }

        internal int[] SelectedIndicies
        {
            get { return m_Selected.Select(r => r.Index).Where(i => i >= 0).OrderBy(i => i).ToArray(); }
        }

        internal Row[] SelectedItems
        {
            get { return SelectedIndicies.Select(i => m_Owner.Rows[i]).ToArray(); }
        }

        internal bool IsSelected(Row row)
        {
            return m_Selected.Contains(row);
        }

        public void Clear()
        {
            SetSelection(new Row[0]);
        }

        public void SelectCell(int row, int column)
        {
            SelectCells(row, column, row, column);
        }

        /// <summary>Selects the rows from row1 to row2 (the columns only mark the cells' span).</summary>
        public void SelectCells(int row1, int column1, int row2, int column2)
        {
            int first = Math.Max(0, Math.Min(row1, row2));
            int last = Math.Min(m_Owner.Rows.Count - 1, Math.Max(row1, row2));
            List<Row> rows = new List<Row>();
            for (int i = first; i <= last; i++)
            {
                rows.Add(m_Owner.Rows[i]);
            }
            SetSelection(rows);
        }

        internal void Toggle(Row row)
        {
            List<Row> rows = new List<Row>(m_Selected);
            if (!rows.Remove(row))
            {
                rows.Add(row);
            }
            SetSelection(rows);
        }

        internal void Forget(Row row)
        {
            m_Selected.Remove(row);
        }

        internal void SetSelection(IEnumerable<Row> rows)
        {
            int[] before = SelectedIndicies;
            m_Selected.Clear();
            m_Selected.AddRange(rows.Distinct());
            int[] after = SelectedIndicies;
            if (!before.SequenceEqual(after))
            {
                m_Owner.OnSelectionChanged(before, after);
            }
        }
    }
}

/*
 * Event data carrying a value from before and after a change; the setters are protected, so only
 * derived classes can alter either value after construction.
 */
using System;

namespace Ixmebex.UIControls
{


	public class OldNewEventArgs<T> : EventArgs
	{

		T m_oldValue = default(T);
		T m_newValue = default(T);

		public OldNewEventArgs(T oldValue, T newValue)
		{
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}

		public T OldValue
		{
			get { return m_oldValue; }
			protected set { m_oldValue = value; }
		}

		public T NewValue
		{
			get { return m_newValue; }
			protected set { m_newValue = value; }

		}
	}
}

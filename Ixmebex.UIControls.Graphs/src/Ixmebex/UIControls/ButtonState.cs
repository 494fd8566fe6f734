/*
 * Holds a name paired with an on/off flag, serializable, set at construction and writable
 * afterwards.
 */
using System;

namespace Ixmebex.UIControls
{
  [Serializable]
  public class ButtonState
  {
    public string Name { get; set; }
    public bool Pushed { get; set; }

		public ButtonState(string name, bool bPushed)
		{
      this.Name = name;
      this.Pushed = bPushed;
		}
	}
}

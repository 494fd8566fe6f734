/*
 * A labelled box for a speed, held in metres per second and shown in the user's speed unit.
 * SpeedBoxFocusEvent is raised when the box receives the focus, so a screen can select the
 * option the box belongs to as soon as the user starts on it.
 */
using System;

namespace Ixmebex.UIControls
{
    public class SpeedBox : UnitBoxBase
    {
        public SpeedBox()
            : base(UnitType.Speed, "Speed")
        {
        }

        public event EventHandler SpeedBoxFocusEvent;

        public double Speed
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public string SpeedLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }

        protected override void OnBoxEnter(EventArgs e)
        {
            EventHandler handler = SpeedBoxFocusEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

/*
 * Keeps a tick box in step with a selection flag on the object held in Tag, and picks which flag
 * by m_InstrumentType. The constructors copy the flag into the box and then subscribe to the box's
 * change event. After that, a user tick goes through m_CheckBox_CheckChanged, which writes the
 * flag back and re-raises the change as CheckChangedEvent. The IsChecked setter writes the box and
 * the flag directly. IsSelected is a separate notifying flag, and a mouse-up on the label raises
 * OnClickEvent. Every handler logs exceptions with its own code and swallows them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Ixmebex.Casius;
using Ixmebex.Helpers;

namespace CASIUS6
{
    public partial class CheckableTreeViewItem : UserControl, INotifyPropertyChanged
    {
        public delegate void CheckChangedDelegate(object sender, bool bNewState);
        public event CheckChangedDelegate CheckChangedEvent;

        public delegate void OnClickDelegate(object sender, EventArgs eventArgs);
        public event OnClickDelegate OnClickEvent;

        /// <summary>
        /// Chooses which flag the tick mirrors: Selected on an instrument, or PitchRollSelected or
        /// HeadingSelected on an AHRS object.
        /// </summary>
        public InstrumentType m_InstrumentType;

        public CheckableTreeViewItem()
        {
            InitializeComponent();

            // Points bindings on this control at its own properties, so IsSelected changes reach
            // them through PropertyChanged.
            this.DataContext = this;
            m_CheckBox.CheckChangedEvent += m_CheckBox_CheckChanged;
        }

        /// <summary>
        /// m_InstrumentType is not set here and keeps the enum's default value, which decides the
        /// flag that later ticks write to.
        /// </summary>
        public CheckableTreeViewItem(Object o)
        {
            try
            {
                // If Tag is not a Casius2XMLInstrument, or is null, the box keeps its XAML
                // default.
                Tag = o;
                InitializeComponent();

                this.DataContext = this;
                
                // Populate the ticks so the opening state here is correct.
                Casius2XMLInstrument inst = o as Casius2XMLInstrument;

                if (inst != null)
                {
                    m_CheckBox.IsChecked = inst.Selected;
                }

                // Subscribing only after the tick is seeded keeps the seeding from reaching
                // m_CheckBox_CheckChanged. An exception earlier in the try leaves the box
                // unsubscribed, so ticks would then update neither the object nor listeners.
                m_CheckBox.CheckChangedEvent += m_CheckBox_CheckChanged;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81055);
            }
        }
        /// <summary>
        /// The same AHRS object can back two entries, one built with PitchRoll and one with
        /// Heading, and each reads and writes its own flag.
        /// </summary>
        public CheckableTreeViewItem(Object o, InstrumentType instrumentType)
        {
            try
            {
                Tag = o;
                InitializeComponent();

                this.DataContext = this;

                m_InstrumentType = instrumentType;

                // Populate the ticks so the opening state here is correct.
                if (instrumentType == InstrumentType.Instrument)
                {
                    Casius2XMLInstrument inst = o as Casius2XMLInstrument;

                    if (inst != null)
                    {
                        m_CheckBox.IsChecked = inst.Selected;
                    }
                }
                else if (instrumentType == InstrumentType.PitchRoll)
                {
                    Casius2XMLFileAHRS ahrs = o as Casius2XMLFileAHRS;

                    if (ahrs != null)
                    {
                        m_CheckBox.IsChecked = ahrs.PitchRollSelected;
                    }
                }
                else if (instrumentType == InstrumentType.Heading)
                {
                    Casius2XMLFileAHRS ahrs = o as Casius2XMLFileAHRS;

                    if (ahrs != null)
                    {
                        m_CheckBox.IsChecked = ahrs.HeadingSelected;
                    }
                }

                m_CheckBox.CheckChangedEvent += m_CheckBox_CheckChanged;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81056);
            }
        }
        /// <summary>
        /// Writes back m_CheckBox.IsChecked, not bnewstate. When Tag does not match the expected
        /// type, the write-back is skipped but CheckChangedEvent still fires.
        /// </summary>
        void m_CheckBox_CheckChanged(object sender, bool bnewstate)
        {
            try
            {
                if (m_InstrumentType == InstrumentType.Instrument)
                {
                    Casius2XMLInstrument inst = this.Tag as Casius2XMLInstrument;
                    if (inst != null)
                    {
                        inst.Selected = m_CheckBox.IsChecked;
                    }
                }
                else if (m_InstrumentType == InstrumentType.PitchRoll)
                {
                    Casius2XMLFileAHRS ahrs = this.Tag as Casius2XMLFileAHRS;
                    if (ahrs != null)
                    {
                        ahrs.PitchRollSelected = m_CheckBox.IsChecked;
                    }
                }
                else if (m_InstrumentType == InstrumentType.Heading)
                {
                    Casius2XMLFileAHRS ahrs = this.Tag as Casius2XMLFileAHRS;
                    if (ahrs != null)
                    {
                        ahrs.HeadingSelected = m_CheckBox.IsChecked;
                    }
                }


                // Listeners run after the tagged object is updated, so they see the new selection.
                if (CheckChangedEvent != null) CheckChangedEvent(this, bnewstate);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81057);
            }
        }
        public string Text
        {
            get { return m_TextBlock.Text; }
            set
            {
                m_TextBlock.Text = value;
            }

        }
        /// <summary>
        /// The setter updates the box and then the tagged flag itself, and it never raises
        /// CheckChangedEvent directly.
        /// </summary>
        public bool IsChecked
        {
            get { return m_CheckBox.IsChecked; }
            set
            {
                try
                {
                    m_CheckBox.IsChecked = value;
                    if (m_InstrumentType == InstrumentType.Instrument)
                    {
                        Casius2XMLInstrument inst = this.Tag as Casius2XMLInstrument;
                        if (inst != null)
                        {
                            inst.Selected = value;
                        }
                    }
                    else if (m_InstrumentType == InstrumentType.PitchRoll)
                    {
                        Casius2XMLFileAHRS ahrs = this.Tag as Casius2XMLFileAHRS;
                        if (ahrs != null)
                        {
                            ahrs.PitchRollSelected = value;
                        }
                    }
                    else if (m_InstrumentType == InstrumentType.Heading)
                    {
                        Casius2XMLFileAHRS ahrs = this.Tag as Casius2XMLFileAHRS;
                        if (ahrs != null)
                        {
                            ahrs.HeadingSelected = value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81058);
                }
            }
        }
        bool m_Selected;
        /// <summary>
        /// Independent of the tick: setting it changes neither the box nor the tagged object, only
        /// notifies PropertyChanged.
        /// </summary>
        public bool IsSelected
        {
            get { return m_Selected; }
            set
            {
                m_Selected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Does nothing with no subscribers, and an exception thrown by a subscriber is logged
        /// instead of reaching the caller.
        /// </summary>
        public void RaisePropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                try
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81059);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Hooked to the label only, so clicks on the tick box never raise OnClickEvent. The event
        /// is not marked handled, so the mouse-up keeps routing to the tree.
        /// </summary>
        private void m_TextBlock_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (OnClickEvent != null)
            {
                try
                {
                    OnClickEvent(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81060);
                }
            }           
        }


    }
}

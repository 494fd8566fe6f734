/*
 * Holds one display line: a label, a data value, an image type and age timing values, linked to
 * its NavTextGroup through Parent. The setters for image type, label, data, visibility and forced
 * colour call Parent.StringModified only when the value really changes. For text, they call it
 * only when the length change matters for layout. IsBeingCloned silences those calls while Clone
 * copies fields.
 */
using System;
using System.Drawing;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
	public class NavTextString
	{
		private ImageProvider.ImageType m_CurrentImageType = ImageProvider.ImageType.None;
		private bool m_bAgeAffectsStopwatch = true;
		private double m_dAgeSeconds = 0.0;
		private double m_dUpdateRateSeconds = 0.0;
		private double m_dTimeToInvalidSeconds = 7.0;
		private string m_DataText = " ";
		private string m_LabelText = "Info Label";
		private bool m_bVisible = true;
		private bool m_bUseForcedAlwaysNewColour = false;
		private ObservationUID m_ObservationUID;
		private NavTextField m_Field;
		private NavTextGroup m_Parent;
		/// <summary>
		/// Longest recent data-text length, used to decide when the text width changed enough to
		/// report.
		/// </summary>
		private int m_nPeakDataTextCharacters;

		public NavTextString()
		{
			IsBeingCloned = false;
			HideDataWhenOld = false;
			NavTextAttribute = NavTextAttribute.None;
		}

		/// <summary>
		/// Parent is still null here, so neither assignment calls StringModified.
		/// </summary>
		public NavTextString(string sDefaultValue)
			: this()
		{
			DefaultDataText = sDefaultValue;
			DataText = sDefaultValue;
		}

		public NavTextString Clone()
		{
			NavTextString clone = new NavTextString();
			// Raised first so the change-detecting setters below never call StringModified, even
			// once Parent has been assigned.
			clone.IsBeingCloned = true;

			clone.CurrentImageType = this.CurrentImageType;
			clone.AgeAffectsStopwatch = this.AgeAffectsStopwatch;
			clone.AgeSeconds = this.AgeSeconds;
			clone.UpdateRateSeconds = this.UpdateRateSeconds;
			clone.TimeToInvalidSeconds = this.TimeToInvalidSeconds;
			clone.DefaultDataText = this.DefaultDataText;
			clone.DataText = this.DataText;
			clone.LabelText = this.LabelText;
			clone.Visible = this.Visible;
			clone.UseForcedAlwaysNewColour = this.UseForcedAlwaysNewColour;
			clone.ObservationUID = this.ObservationUID;
			clone.Field = this.Field;
			clone.Parent = this.Parent;
			// Copied after DataText because the DataText setter resets the peak from the text
			// length; this restores the source's peak.
			clone.PeakDataTextCharacters = this.PeakDataTextCharacters;
			clone.HideDataWhenOld = this.HideDataWhenOld;
			clone.NavTextAttribute = this.NavTextAttribute;
			clone.IsBeingCloned = false;
			return clone;
		}

		/// <summary>
		/// Sometimes we clone strings and so need to block anything from happening
		/// until we have finished cloning. We simply set this member to true while we are
		/// cloning so that no recalculations happen. We set it false after the cloning is
		/// complete.
		/// </summary>
		public bool IsBeingCloned { get; set; }

		public int PeakDataTextCharacters
		{
			get { return m_nPeakDataTextCharacters; }
			set { m_nPeakDataTextCharacters = value; }
		}

		public bool HideDataWhenOld { get; set; }

		public NavTextAttribute NavTextAttribute { get; set; }

		public ImageProvider.ImageType CurrentImageType
		{
			get { return m_CurrentImageType; }
			set
			{
				if (m_CurrentImageType != value)
				{
					m_CurrentImageType = value;
					if (Parent != null && !IsBeingCloned)
					{
						Parent.StringModified(this);
					}
				}
			}
		}

		public Image Image24x24
		{
			get
			{
				// A fresh lookup on every read, always in the Undamaged state.
				return ImageProvider.GetJobImage(m_CurrentImageType, ImageProvider.ImageSize.Size24x24, ImageProvider.ImageState.Undamaged);
			}
		}

		public Image Image16x16
		{
			get
			{
				return ImageProvider.GetJobImage(m_CurrentImageType, ImageProvider.ImageSize.Size16x16, ImageProvider.ImageState.Undamaged);
			}
		}

		public NavTextGroup Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		public string LabelText
		{
			get { return m_LabelText; }
			set
			{
				if (m_LabelText != value)
				{
					bool bUpdateTextBoundsNeeded = false;
					// Only a change of length reports to the parent: "Roll" to "Yaw!" stays
					// silent, while "Roll" to "Pitch" notifies. The value must not be null, since
					// its Length is read.
					if (m_LabelText.Length != value.Length)
					{
						bUpdateTextBoundsNeeded = true;
					}

					m_LabelText = value;

					if (bUpdateTextBoundsNeeded)
					{
						if ((Parent != null) && !IsBeingCloned)
						{
							Parent.StringModified(this);
						}
					}
				}
			}
		}

		public string DefaultDataText { get; set; }

		public string DataText
		{
			get { return m_DataText; }
			set
			{
				if (m_DataText != value)
				{
					// Checked before the overwrite: moving away from the default text always
					// resets the peak and reports, whatever the new length.
					bool bWasDefaultText = m_DataText == DefaultDataText;
					m_DataText = value;

					bool bUpdateTextBoundsNeeded = false;
					// Growth always reports; shrinking reports only once the text is at least two
					// characters shorter than the peak. Example: with peak 10, a new length of 9
					// keeps peak 10 silently, while a new length of 8 sets peak 8 and notifies. A
					// one-character wobble therefore never triggers a new layout.
					if (value.Length > m_nPeakDataTextCharacters || bWasDefaultText)
					{
						m_nPeakDataTextCharacters = value.Length;
						bUpdateTextBoundsNeeded = true;
					}
					else if (value.Length <= m_nPeakDataTextCharacters - 2)
					{
						m_nPeakDataTextCharacters = value.Length;
						bUpdateTextBoundsNeeded = true;
					}

					if (bUpdateTextBoundsNeeded)
					{
						if ((Parent != null) && !IsBeingCloned)
						{
							Parent.StringModified(this);
						}
					}
				}
			}
		}

		public bool Visible
		{
			get { return m_bVisible; }
			set
			{
				if (m_bVisible != value)
				{
					m_bVisible = value;

					if ((Parent != null) && !IsBeingCloned)
					{
						Parent.StringModified(this);
					}
				}
			}
		}

		public bool UseForcedAlwaysNewColour
		{
			get { return m_bUseForcedAlwaysNewColour; }
			set
			{
				if (m_bUseForcedAlwaysNewColour != value)
				{
					m_bUseForcedAlwaysNewColour = value;
					if (Parent != null && !IsBeingCloned)
					{
						Parent.StringModified(this);
					}
				}
			}
		}

		public ObservationUID ObservationUID
		{
			get { return m_ObservationUID; }
			set { m_ObservationUID = value; }
		}

		public Type ObservationType
		{
			get
			{
				Type oType = null;
				// Compared through BaseUID's equality operator; returns null when no UID is set.
				if ((BaseUID)m_ObservationUID != (BaseUID)null)
				{
					oType = m_ObservationUID.GetType();
				}
				return oType;
			}
		}

		public NavTextField Field
		{
			get { return m_Field; }
			set { m_Field = value; }
		}

		/// <summary>
		/// Plain storage: changing the age or timing values does not notify the parent.
		/// </summary>
		public double AgeSeconds
		{
			get { return m_dAgeSeconds; }
			set { m_dAgeSeconds = value; }
		}

		public bool AgeAffectsStopwatch
		{
			get { return m_bAgeAffectsStopwatch; }
			set { m_bAgeAffectsStopwatch = value; }
		}

		public double UpdateRateSeconds
		{
			get { return m_dUpdateRateSeconds; }
			set { m_dUpdateRateSeconds = value; }
		}

		public double TimeToInvalidSeconds
		{
			get { return m_dTimeToInvalidSeconds; }
			set { m_dTimeToInvalidSeconds = value; }
		}
	}
}

/*
 * Describes one estimation-filter state: its primary and secondary reference frames and its state
 * type, held together in a RefFrameStateTypePair, plus a time order, an optional with-respect-to
 * frame, a fixed flag and a filter-specific status. Every constructor and every write of the type
 * recomputes the fixed flag, which is true only for X_OFFSET, Y_OFFSET and Z_OFFSET. Both classes
 * compare by value: two StateInfo objects are equal when their pairs (both frames and the type)
 * and their time orders match, while the WRT frame, status and fixed flag are ignored. ToString
 * joins the same fields with '|', giving each UID in Base64 or as "null".
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
	/// <summary>
	/// The frames and type live in a RefFrameStateTypePair created by a field initializer, so the
	/// frame and type properties always have an object to write into until RefFrameStateType is
	/// assigned another one.
	/// </summary>
	[Serializable]
	public class StateInfo
	{
        /// <summary>
        /// Status values: an original state is good to publish; a reseeding state (-1) waits for
        /// the next cycle to seed it again and is not published meanwhile.
        /// </summary>
        public static class STATETRACKINGSTATUS
        {
            public const int ORIGINAL = 0;
            public const int RESEEDING = -1;
        }

        /// <summary>
        /// Store the Reference Frame / Type pair within the state info
        /// </summary>
        private RefFrameStateTypePair m_RefFrameStateType = new RefFrameStateTypePair();

        /// <summary>
        /// Store the time dependency for the state info
        /// </summary>
        private StateTimeDependency m_TimeDependency;

        /// <summary>
        /// Set a reference value for the State value.
        /// The WRT reference frame must match a referenceFrameUID or SecondaryReferenceFrameUID of another StateInfo object within the filter
        /// </summary>
        private ReferenceFrameUID m_WRTreferenceFrameUID;

        /// <summary>
        /// A fixed state will not be updated within a filter
        /// </summary>
        private bool m_bFixed;

        /// <summary>
        /// The status of the state.
        /// This is filter specific and depends upon the use and meaning of the state within the filter
        /// </summary>
        private int m_nStatus;

		/// <summary>
		/// Builds a state with only a primary frame; the secondary and WRT frames start null. The
		/// Type setter already derives Fixed, and the switch below derives it again from the same
		/// type, so the flag ends up true only for the three offset types.
		/// </summary>
		public StateInfo(
			ReferenceFrameUID rfuid,
			StateTypes type,
			StateTimeDependency TimeDep)
		{
			referenceFrameUID = rfuid;
			Type = type; 
			TimeDependency = TimeDep;
			SecondaryReferenceFrameUID = null;
            WRTReferenceFrameUID = null;
			// Cleared first so that any type outside the offset group leaves the state free to be
			// updated by the filter.
			m_bFixed = false;

			switch(type)
			{
				case StateTypes.X_OFFSET:
				case StateTypes.Y_OFFSET:
				case StateTypes.Z_OFFSET:
				{
					m_bFixed = true;
					break;
				}
			}
		}

		/// <summary>
		/// Same as the first constructor but with a secondary frame, which takes part in equality
		/// and hashing through the pair.
		/// </summary>
		public StateInfo(
			ReferenceFrameUID rfuid,
			StateTypes type,
			StateTimeDependency TimeDep,
			ReferenceFrameUID rfuid2)
		{
			referenceFrameUID = rfuid;
			Type = type;
			TimeDependency = TimeDep;
			SecondaryReferenceFrameUID = rfuid2;
			WRTReferenceFrameUID = null;
            m_bFixed = false;

			switch(type)
			{
				case StateTypes.X_OFFSET:
				case StateTypes.Y_OFFSET:
				case StateTypes.Z_OFFSET:
				{
					m_bFixed = true;
					break;
				}
			}
		}

        /// <summary>
        /// The WRT frame given here is stored outside the pair, so it appears in ToString but
        /// not in Equals or GetHashCode.
        /// </summary>
        public StateInfo(
            ReferenceFrameUID rfuid,
            StateTypes type,
            StateTimeDependency TimeDep,
            ReferenceFrameUID rfuid2,
            ReferenceFrameUID wRTreferenceFrameUID)
        {
            referenceFrameUID = rfuid;
            Type = type;
            TimeDependency = TimeDep;
            SecondaryReferenceFrameUID = rfuid2;
            WRTReferenceFrameUID = wRTreferenceFrameUID;
            m_bFixed = false;

            switch (type)
            {
                case StateTypes.X_OFFSET:
                case StateTypes.Y_OFFSET:
                case StateTypes.Z_OFFSET:
                    {
                        m_bFixed = true;
                        break;
                    }
            }
        }

		/// <summary>
		/// Output order is primary|type|time|secondary|wrt; for example, a state with only a
		/// primary frame, type EASTING and VELOCITY prints as
		/// "&lt;base64&gt;|EASTING|VELOCITY|null|null". Status and Fixed are not included.
		/// </summary>
		public override string ToString()
		{
            string retVal = "";

            // Each UID is null-checked because ValueAsBase64String is called on the instance
            // itself.
            if (referenceFrameUID == null)
			{
                retVal += "null";
			}
			else
			{
				retVal += referenceFrameUID.ValueAsBase64String();
			}

			retVal += "|" +
				Type.ToString() + "|" +
				TimeDependency.ToString() + "|";

            if (SecondaryReferenceFrameUID == null)
			{
				retVal += "null";
			}
			else
			{
                retVal += SecondaryReferenceFrameUID.ValueAsBase64String();
			}
            retVal += "|";

            if (WRTReferenceFrameUID == null)
            {
                retVal += "null";
            }
            else
            {
                retVal += WRTReferenceFrameUID.ValueAsBase64String();
            }
            return retVal;
		}

		#region properties

        /// <summary>
        /// Stores the object passed in, not a copy, so later changes made through that object also
        /// change this state's frames and type, but they do not recompute Fixed.
        /// </summary>
        public RefFrameStateTypePair RefFrameStateType
        {
            get
            {
                return m_RefFrameStateType;
            }
            set
            {
                // The reference is stored before its Type is read, so assigning null leaves the
                // field null and then throws NullReferenceException in the switch.
                m_RefFrameStateType = value;
                m_bFixed = false;
                switch (m_RefFrameStateType.Type)
                {
                    case StateTypes.X_OFFSET:
                    case StateTypes.Y_OFFSET:
                    case StateTypes.Z_OFFSET:
                    {
                        m_bFixed = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only; the flag changes only through the constructors, RefFrameStateType and Type.
        /// </summary>
        public bool Fixed
		{
			get
			{
				return m_bFixed;
			}
		}

        /// <summary>
        /// Plays no part in equality, hashing or ToString; each filter gives the value its own
        /// meaning.
        /// </summary>
        public int Status
		{
			get
			{
				return m_nStatus;
			}
			set
			{
				m_nStatus = value;
			}
		}

        /// <summary>
        /// UID; reference frame to which the state value belongs
        /// </summary>
        public ReferenceFrameUID referenceFrameUID
		{
            get
            {
                return m_RefFrameStateType.referenceFrameUID;
            }
            set
			{
                // Written into the pair, so setting it changes this state's equality and hash.
                m_RefFrameStateType.referenceFrameUID = value;
			}
        }

        /// <summary>
        /// UID; secondary reference frame to which the state value belongs
        /// </summary>
        public ReferenceFrameUID SecondaryReferenceFrameUID
		{
            get
            {
                return m_RefFrameStateType.SecondaryReferenceFrameUID;
            }
            set
            {
                m_RefFrameStateType.SecondaryReferenceFrameUID = value;
            }
        }

		/// <summary>
		/// UID; reference value for the state, the state is with respect to a certain reference frame E|N|H
		/// </summary>
        public ReferenceFrameUID WRTReferenceFrameUID
		{
			get
			{
				return m_WRTreferenceFrameUID;
			}
			set
			{
				m_WRTreferenceFrameUID = value;
			}
		}

		/// <summary>
		/// Type associated with the UID's
		/// </summary>
        public StateTypes Type
		{
            get
            {
                return m_RefFrameStateType.Type;
            }
            set
			{
                // Changing the type re-derives Fixed; for example, switching from X_OFFSET to
                // EASTING clears it.
                m_RefFrameStateType.Type = value;
                m_bFixed = false;
                switch (m_RefFrameStateType.Type)
                {
                    case StateTypes.X_OFFSET:
                    case StateTypes.Y_OFFSET:
                    case StateTypes.Z_OFFSET:
                        {
                            m_bFixed = true;
                            break;
                        }
                }
			}
		}

		/// <summary>
		/// Time Filter order associated with the states, i.e. Scalar|Velocity|Acceleration|RateOfChangeOfAcceleration
		/// </summary>
        public StateTimeDependency TimeDependency
		{
			get
			{
				return m_TimeDependency;
			}
			set
			{
				m_TimeDependency = value;
			}
		}

		#endregion

		#region overloaded operators

		/// <summary>
		///	Overloaded equality operator.
		/// </summary>
		/// <param name="A">First state info</param>
		/// <param name="B">Second state info</param>
		/// <returns>true if the left hand side parameter is equal to the right hand side, false otherwise</returns>
		public static bool operator == (StateInfo A, StateInfo B)
		{
			// Both operands are cast to object so that the null tests compare references instead
			// of calling this operator again. Two nulls are equal; a null and a non-null are not,
			// because Equals returns false for a null argument.
			if((object)A == null)
				return (object)B == null;
			
			return A.Equals(B);
		}

		/// <summary>
		///	Overloaded not equal operator.
		/// </summary>
		/// <param name="A">First state info</param>
		/// <param name="B">Second state info</param>
		/// <returns>false if the left hand side parameter is equal to the right hand side, true otherwise</returns>
		public static bool operator != (StateInfo A, StateInfo B)
		{
			return !(A == B);
		}
		#endregion

		#region additional overrides

		/// <summary>
		/// Overridden equals comparison.
		/// </summary>
		/// <param name="o">The StateInfo to compare</param>
		/// <returns>True if the two StateInfo are the same, False otherwise</returns>
		public override bool Equals(object o)
		{
			// The 'as' cast yields null for null or for any other type, so those compare unequal
			// instead of throwing.
			StateInfo stateInfo = o as StateInfo;
			if (null == stateInfo)
				return false;
			// Uses the pair's overloaded != operator, which compares both frames and the type
			// rather than the two references.
			if(RefFrameStateType != stateInfo.RefFrameStateType)
				return false;			
			if(TimeDependency != stateInfo.TimeDependency)
				return false;			

			return true;
		}

		/// <summary>
        /// Get the hash code for the StateInfo
		/// </summary>
		/// <returns>The hash code value</returns>
		public override int GetHashCode()
		{
            // Uses 1 for a null pair, then XORs the pair hash with the time order's integer
            // value; the WRT frame is left out, as in Equals. Example: a pair hash h and
            // VELOCITY (1) give h ^ 1.
            int retVal = 1;

            if (m_RefFrameStateType != null)
            {
                retVal = m_RefFrameStateType.GetHashCode();
            }

            retVal ^= (Int32)m_TimeDependency;

			return retVal;
		}

		#endregion
	}

    /// <summary>
    /// Defines a generic pair of reference frame and state type
    /// </summary>
    [Serializable]
    public class RefFrameStateTypePair
    {
        /// <summary>
        /// Reference frame
        /// </summary>
        private ReferenceFrameUID m_ReferenceFrame;

        /// <summary>
        /// Secondary reference frame
        /// </summary>
        private ReferenceFrameUID m_SecondaryReferenceFrame;

        /// <summary>
        /// Reference type
        /// </summary>
        StateTypes m_Type;

        /// <summary>
        /// Default constructor
        /// </summary>
        public RefFrameStateTypePair()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RefFrameStateTypePair(ReferenceFrameUID rfuid, StateTypes type, ReferenceFrameUID rfuid2)
        {
            // Sets the three parts directly; a pair made with the parameterless constructor has
            // null frames and type EASTING, the enum's default value 0.
            referenceFrameUID = rfuid;
            Type = type;
            SecondaryReferenceFrameUID = rfuid2;
        }


        /// <summary>
        /// Reference frame
        /// </summary>
        public ReferenceFrameUID referenceFrameUID
        {
            get
            {
                return m_ReferenceFrame;
            }
            set
            {
                m_ReferenceFrame = value;
            }
        }

        /// <summary>
        /// Secondary reference frame
        /// </summary>
        public ReferenceFrameUID SecondaryReferenceFrameUID
        {
            get
            {
                return m_SecondaryReferenceFrame;
            }
            set
            {
                m_SecondaryReferenceFrame = value;
            }
        }

        /// <summary>
        /// Reference type
        /// </summary>
        public StateTypes Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        ///	Overloaded equality operator.
        /// </summary>
        /// <param name="A">First reference type</param>
        /// <param name="B">Second reference type</param>
        /// <returns>true if the left hand side parameter is equal to the right hand side, false otherwise</returns>
        public static bool operator ==(RefFrameStateTypePair A, RefFrameStateTypePair B)
        {
            // The reference null tests keep this operator from calling itself; the comparison
            // itself is done by Equals.
            if ((object)A == null)
                return (object)B == null;

            return A.Equals(B);
        }

        /// <summary>
        ///	Overloaded not equal operator.
        /// </summary>
        /// <param name="A">First reference type</param>
        /// <param name="B">Second reference type</param>
        /// <returns>false if the left hand side parameter is equal to the right hand side, true otherwise</returns>
        public static bool operator !=(RefFrameStateTypePair A, RefFrameStateTypePair B)
        {
            return !(A == B);
        }

        /// <summary>
        /// Overridden equals comparison.
        /// </summary>
        /// <param name="o">The RefFrameStateTypePair to compare</param>
        /// <returns>True if the two RefFrameStateTypePair objects are the same, False otherwise</returns>
        public override bool Equals(object o)
        {
            // Compares the primary frame, the type and the secondary frame in turn, using
            // ReferenceFrameUID's own != operator for the frames; the first difference returns
            // false.
            RefFrameStateTypePair RefFrameStateType = o as RefFrameStateTypePair;
            if (null == RefFrameStateType)
                return false;
            if (referenceFrameUID != RefFrameStateType.referenceFrameUID)
                return false;
            if (Type != RefFrameStateType.Type)
                return false;
            if (SecondaryReferenceFrameUID != RefFrameStateType.SecondaryReferenceFrameUID)
                return false;

            return true;
        }

        /// <summary>
        /// Get the hash code for the RefFrameStateTypePair
        /// </summary>
        /// <returns>The hash code value</returns>
        public override int GetHashCode()
        {
            // XORs the two frame hashes and the type, using 1 for a null frame. Example: both
            // frames null and type X_OFFSET (5) give 1 ^ 1 ^ 5 = 5. Because XOR is symmetric,
            // swapping the primary and secondary frames leaves the hash unchanged, though Equals
            // treats those two pairs as different.
            int retVal = 1;

            if (m_ReferenceFrame != null)
            {
                retVal = m_ReferenceFrame.GetHashCode();
            }
            int nTmp = 1;
            if (m_SecondaryReferenceFrame != null)
            {
                nTmp = m_SecondaryReferenceFrame.GetHashCode();
            }
            retVal ^= nTmp;
            retVal ^= (Int32)m_Type;
            return retVal;
        }
    }

}

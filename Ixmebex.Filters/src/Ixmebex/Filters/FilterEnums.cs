/*
 * Lists the kinds of observation, observation equation, state and time order that the filters use,
 * and numbers the symbols of the observation equations. The values are written out because other
 * code converts them to integers; StateInfo and RefFrameStateTypePair put StateTimeDependency and
 * StateTypes into their hashes as Int32.
 */
namespace Ixmebex.Filters
{
    /// <summary>
    /// Kinds of observation handled by the filters
    /// </summary>
    public enum ObsType
    {
        Heading = 0,
        Eastings = 1,
        Northings = 2,
        L = 3,
        M = 4,
        N = 5,
        Range1Way = 6,
        Range2Way = 7,
        Depth = 8,
        USBL_East = 9,
        USBL_North = 10,
        BEACON_USBL_East = 11,
        BEACON_USBL_North = 12,
        BEACON_USBL_N = 13,
    }

    /// <summary>
    /// Kinds of observation equation
    /// </summary>
    public enum ObservationEquationTypes
    {
        THREE_NODE_RANGE = 0,
        TWO_NODE_RANGE = 1,
        USBL_L = 2,
        USBL_M = 3,
        USBL_N = 4,
        HEADING = 5,
        POSITION_E = 6,
        POSITION_N = 7,
        POSITION_Z = 8,
        /// <summary>
        /// Values 9 to 13 have the same names and numbers as the matching ObsType members.
        /// </summary>
        USBL_East = 9,
        USBL_North = 10,
        BEACON_USBL_East = 11,
        BEACON_USBL_North = 12,
        BEACON_USBL_N = 13,
    }

    /// <summary>
    /// Time order of a state
    /// </summary>
    public enum StateTimeDependency
    {
        /// <summary>
        /// Values rise with the time order, from SCALAR at 0 to RATE_OF_CHANGE_OF_ACCELERATION at
        /// 3.
        /// </summary>
        SCALAR = 0,
        VELOCITY = 1,
        ACCELERATION = 2,
        RATE_OF_CHANGE_OF_ACCELERATION = 3,
    }

    /// <summary>
    /// Kinds of state
    /// </summary>
    public enum StateTypes
    {
        EASTING = 0,
        NORTHING = 1,
        HEIGHT = 2,
        HEADING = 3,
        SCALAR = 4,
        /// <summary>
        /// X_OFFSET through Z_OFFSET are the types that StateInfo marks as fixed.
        /// </summary>
        X_OFFSET = 5,
        Y_OFFSET = 6,
        Z_OFFSET = 7,
    }

    /// <summary>
    /// Indices of the symbols used in the observation equations
    /// </summary>
    public enum SymbolIndex
    {
        e1 = 0,
        n1 = 1,
        z1 = 2,
        h1 = 3,
        e2 = 4,
        n2 = 5,
        z2 = 6,
        h2 = 7,
        ve0 = 8,
        vn0 = 9,
        vz0 = 10,
        ve1 = 11,
        vn1 = 12,
        vz1 = 13,
        ve2 = 14,
        vn2 = 15,
        vz2 = 16,
        e0 = 17,
        n0 = 18,
        z0 = 19,
        h0 = 20,
        dx1c = 21,
        dy1c = 22,
        dz1c = 23,
        deltaT = 24,
        dt1 = 25,
        dt2 = 26,
        tat = 27,
        dx0t = 28,
        dy0t = 29,
        dz0t = 30,
        dx1r = 31,
        dy1r = 32,
        dz1r = 33,
        dx1t = 34,
        dy1t = 35,
        dz1t = 36,
        dx2r = 37,
        dy2r = 38,
        dz2r = 39,
        sv1 = 40,
        sv2 = 41,
        dx = 42,
        dy = 43,
        dz = 44,
        /// <summary>
        /// END is one past the last symbol, so its value, 45, equals the number of symbols listed
        /// before it.
        /// </summary>
        END = 45,
    }
}

/*
 * Keeps all per-fix working values of the attitude calibration in one matrix and exposes each
 * column, or group of columns, as a named vector or matrix view. Row 0 holds parameters such as
 * the default installation matrix and the W and B values, while rows 1 to Size hold one fix each.
 * The single-column properties go through PartCol and so see only the fix rows, whereas the Full
 * properties slice every row and include the parameter row. The solved attitude, its error and the
 * solution statistics are kept as plain fields beside the matrix, set from outside once a solution
 * exists.
 */
using System.Text;
using CenterSpace.NMath.Core;

namespace CASIUS
{
	/// <summary>
	/// The fix count is given once to the constructor, and neither m_nSize nor m_Matrix is
	/// reassigned afterwards, so the row count is fixed for the object's lifetime.
	/// </summary>
	internal class AttitudeMathsStore
	{
        /// <summary>
        /// Backing table of Size + 1 rows by 58 columns (AtLastCol + 1). Every vector and matrix
        /// property reads and writes this storage, so a change through one view shows in every
        /// overlapping view; for example, writing APy changes the middle element of the Ay row and
        /// of the AP column.
        /// </summary>
        private DoubleMatrix m_Matrix;
        /// <summary>
        /// Number of fixes, which is the length of every PartCol view and the row count of
        /// BackPlotEN.
        /// </summary>
        private int m_nSize;
        /// <summary>
        /// Stays null until a caller stores a solution, so readers must check for null before using
        /// Pitch, Roll or Heading, and the same holds for the error below.
        /// </summary>
        private AtObs m_AtObsResult = null;
        private AtObs m_AtObsError = null;
        /// <summary>
        /// Solution statistics are held exactly as callers set them; nothing in this class computes
        /// or checks them.
        /// </summary>
        private int m_nAtIterations;
        private int m_nAtFixes;
        private int m_nAtDepthAided;
        private double m_dAtResidual;

        public AtObs AtObsResult
        {
            get
            {
                return m_AtObsResult;
            }
            set
            {
                m_AtObsResult = value;
            }
        }

        public AtObs AtObsError
        {
            get
            {
                return m_AtObsError;
            }
            set
            {
                m_AtObsError = value;
            }
        }

        public int AtIterations
        {
            get
            {
                return m_nAtIterations;
            }
            set
            {
                m_nAtIterations = value;
            }
        }

        public int AtFixes
        {
            get
            {
                return m_nAtFixes;
            }
            set
            {
                m_nAtFixes = value;
            }
        }

        public int AtDepthAided
        {
            get
            {
                return m_nAtDepthAided;
            }
            set
            {
                m_nAtDepthAided = value;
            }
        }

        public double AtResidual
        {
            get
            {
                return m_dAtResidual;
            }
            set
            {
                m_dAtResidual = value;
            }
        }
        /// <summary>
        /// Column numbers of the backing matrix, counted from 0 in declaration order. Each member
        /// assigned from a StartCol member shares its number, and the next member carries on from
        /// it: AtAStartCol and AtAPxCol are both 17 and AtARxCol is 18. This gives contiguous
        /// blocks of nine A columns (17 to 25) and of three for W (31 to 33), B (34 to 36), B2W (37
        /// to 39) and each AW row (40 to 48). AtLastCol aliases AtTemp5Col, 57, so inserting a
        /// column shifts every later index and the matrix width together.
        /// </summary>
        private enum ColNamesAMS
        {
            AtBeaconFromTransceiverEastingCol, AtBeaconFromTransceiverNorthingCol,
            AtBeaconFromTransceiverXCol, AtBeaconFromTransceiverYCol,
            AtTransceiverFromDatumStabilisedXCol, AtTransceiverFromDatumStabilisedYCol,
            AtTransceiverFromDatumStabilisedZCol, AtBeaconFromTiltedTransceiverFaceXCol,
            AtBeaconFromTiltedTransceiverFaceYCol, AtBeaconFromTiltedTransceiverFaceZCol,
            AtBeaconFromStabilisedTransceiverFaceXCol, AtBeaconFromStabilisedTransceiverFaceYCol,
            AtBeaconFromStabilisedTransceiverFaceZCol, AtDepthAidingPythagScaleCol, AtDepthAidedXCol,
            AtDepthAidedYCol, AtDepthAidedZCol, AtAStartCol, AtAPxCol = AtAStartCol, AtARxCol,
            AtAHxCol, AtAPyCol, AtARyCol, AtAHyCol, AtAPzCol, AtARzCol, AtAHzCol, AtIgnoreFixCol,
            AtDepthAidCol, AtAngularErrorXpsreCol, AtAngularErrorYpsreCol, AtAngularErrorZpsreCol,
            AtWStartCol, AtWxCol = AtWStartCol, AtWyCol, AtWzCol,
            AtBStartCol, AtBxCol = AtBStartCol, AtByCol, AtBzCol,
            AtB2WStartCol, AtB2WxCol = AtB2WStartCol, AtB2WyCol, AtB2WzCol,
            AtAWxStartCol, AtAWPxCol = AtAWxStartCol, AtAWRxCol, AtAWHxCol,
            AtAWyStartCol, AtAWPyCol = AtAWyStartCol, AtAWRyCol, AtAWHyCol,
            AtAWzStartCol, AtAWPzCol = AtAWzStartCol, AtAWRzCol, AtAWHzCol,
            AtBackPlotECol, AtBackPlotNCol, AtBackPlotDCol,
            AtResidualCol, AtTemp1Col, AtTemp2Col, AtTemp3Col, AtTemp4Col, AtTemp5Col, AtLastCol = AtTemp5Col
        }


        /// <summary>
        /// For Size = 10 this allocates an 11 by 58 matrix, with row 0 for parameters and rows 1 to
        /// 10 for fixes. Only row 0 is given values here; the fix rows are left for callers to fill
        /// through the properties.
        /// </summary>
        public AttitudeMathsStore(int Size)
        {
            m_nSize = Size;
            m_Matrix = new DoubleMatrix(Size + 1, (int)ColNamesAMS.AtLastCol + 1); // always one extra row to allow elements
                                                                                   // of the first row to be parameters.
            Slice Row1 = new Slice(0, 1);					// this first row
            // Columns 17 to 25 hold the whole installation matrix, stored row-major as x, y and z
            // rows of P, R and H entries. The next line zeroes them in row 0 before the diagonal
            // is set.
            Slice AttWZBCols = new Slice((int)ColNamesAMS.AtAStartCol, 9); // the installation angle matrix parameters
            m_Matrix[Row1, AttWZBCols] = new DoubleMatrix(1, 9, 0);
            // default installation matrix = identity
            m_Matrix[0, (int)ColNamesAMS.AtAPxCol] = 1.0;
            // Read as a 3 by 3 of x, y, z rows and P, R, H columns, the ones fall on APx (17), ARy
            // (21) and AHz (25), which are block positions 0, 4 and 8, the diagonal.
            m_Matrix[0, (int)ColNamesAMS.AtARyCol] = 1.0;
            m_Matrix[0, (int)ColNamesAMS.AtAHzCol] = 1.0;
            // default W and B parameters = 0
            m_Matrix[0, (int)ColNamesAMS.AtWxCol] = 0;
            m_Matrix[0, (int)ColNamesAMS.AtWyCol] = 0;
            m_Matrix[0, (int)ColNamesAMS.AtWzCol] = 0;
            m_Matrix[0, (int)ColNamesAMS.AtBxCol] = 0;
            m_Matrix[0, (int)ColNamesAMS.AtByCol] = 0;
            m_Matrix[0, (int)ColNamesAMS.AtBzCol] = 0;
            m_AtObsResult = null; // a fix is not done yet.            
            m_AtObsError = null; // a fix is not done yet.
        }

        /// <summary>
        /// Scratch column for intermediate per-fix values. Like the other single-column properties,
        /// it spans rows 1 to Size only. The setter copies into the existing column instead of
        /// replacing it, so an assigned vector is expected to hold Size values.
        /// </summary>
        public DoubleVector Temp1
        {
            get { return PartCol((int)ColNamesAMS.AtTemp1Col); }
            set { PartCol((int)ColNamesAMS.AtTemp1Col)[Slice.All] = value; }
        }
        public DoubleVector Temp2
        {
            get { return PartCol((int)ColNamesAMS.AtTemp2Col); }
            set { PartCol((int)ColNamesAMS.AtTemp2Col)[Slice.All] = value; }
        }
        public DoubleVector Temp3
        {
            get { return PartCol((int)ColNamesAMS.AtTemp3Col); }
            set { PartCol((int)ColNamesAMS.AtTemp3Col)[Slice.All] = value; }
        }
        public DoubleVector Temp4
        {
            get { return PartCol((int)ColNamesAMS.AtTemp4Col); }
            set { PartCol((int)ColNamesAMS.AtTemp4Col)[Slice.All] = value; }
        }
        public DoubleVector Temp5
        {
            get { return PartCol((int)ColNamesAMS.AtTemp5Col); }
            set { PartCol((int)ColNamesAMS.AtTemp5Col)[Slice.All] = value; }
        }
        /// <summary>
        /// Each getter returns a view of the fix rows of one column, so writing elements of the
        /// returned vector also changes the shared matrix.
        /// </summary>
        public DoubleVector BeaconFromTransceiverEasting
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTransceiverEastingCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTransceiverEastingCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTransceiverNorthing
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTransceiverNorthingCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTransceiverNorthingCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTransceiverX
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTransceiverXCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTransceiverXCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTransceiverY
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTransceiverYCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTransceiverYCol)[Slice.All] = value; }
        }
        public DoubleVector TransceiverFromDatumStabilisedX
        {
            get { return PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedXCol); }
            set { PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedXCol)[Slice.All] = value; }
        }
        public DoubleVector TransceiverFromDatumStabilisedY
        {
            get { return PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedYCol); }
            set { PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedYCol)[Slice.All] = value; }
        }
        public DoubleVector TransceiverFromDatumStabilisedZ
        {
            get { return PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedZCol); }
            set { PartCol((int)ColNamesAMS.AtTransceiverFromDatumStabilisedZCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTiltedTransceiverFaceX
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceXCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceXCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTiltedTransceiverFaceY
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceYCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceYCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromTiltedTransceiverFaceZ
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceZCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromTiltedTransceiverFaceZCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromStabilisedTransceiverFaceX
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceXCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceXCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromStabilisedTransceiverFaceY
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceYCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceYCol)[Slice.All] = value; }
        }
        public DoubleVector BeaconFromStabilisedTransceiverFaceZ
        {
            get { return PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceZCol); }
            set { PartCol((int)ColNamesAMS.AtBeaconFromStabilisedTransceiverFaceZCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Kept as doubles in the shared matrix like every other column; nothing in this class
        /// reads or interprets them.
        /// </summary>
        public DoubleVector IgnoreFix
        {
            get { return PartCol((int)ColNamesAMS.AtIgnoreFixCol); }
            set { PartCol((int)ColNamesAMS.AtIgnoreFixCol)[Slice.All] = value; }
        }
        public DoubleVector DepthAid
        {
            get { return PartCol((int)ColNamesAMS.AtDepthAidCol); }
            set { PartCol((int)ColNamesAMS.AtDepthAidCol)[Slice.All] = value; }
        }
        public DoubleVector DepthAidingPythagScale
        {
            get { return PartCol((int)ColNamesAMS.AtDepthAidingPythagScaleCol); }
            set { PartCol((int)ColNamesAMS.AtDepthAidingPythagScaleCol)[Slice.All] = value; }
        }
        /// <summary>
        /// DepthAided X, Y and Z sit in adjacent columns 14 to 16, but only these single-column
        /// views reach them.
        /// </summary>
        public DoubleVector DepthAidedX
        {
            get { return PartCol((int)ColNamesAMS.AtDepthAidedXCol); }
            set { PartCol((int)ColNamesAMS.AtDepthAidedXCol)[Slice.All] = value; }
        }
        public DoubleVector DepthAidedY
        {
            get { return PartCol((int)ColNamesAMS.AtDepthAidedYCol); }
            set { PartCol((int)ColNamesAMS.AtDepthAidedYCol)[Slice.All] = value; }
        }
        public DoubleVector DepthAidedZ
        {
            get { return PartCol((int)ColNamesAMS.AtDepthAidedZCol); }
            set { PartCol((int)ColNamesAMS.AtDepthAidedZCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Element views of the installation matrix for the fix rows only; row 0 of these columns,
        /// which holds the identity default, is reachable only through the Full properties.
        /// </summary>
        public DoubleVector APx
        {
            get { return PartCol((int)ColNamesAMS.AtAPxCol); }
            set { PartCol((int)ColNamesAMS.AtAPxCol)[Slice.All] = value; }
        }
        public DoubleVector ARx
        {
            get { return PartCol((int)ColNamesAMS.AtARxCol); }
            set { PartCol((int)ColNamesAMS.AtARxCol)[Slice.All] = value; }
        }
        public DoubleVector AHx
        {
            get { return PartCol((int)ColNamesAMS.AtAHxCol); }
            set { PartCol((int)ColNamesAMS.AtAHxCol)[Slice.All] = value; }
        }
        public DoubleVector APy
        {
            get { return PartCol((int)ColNamesAMS.AtAPyCol); }
            set { PartCol((int)ColNamesAMS.AtAPyCol)[Slice.All] = value; }
        }
        public DoubleVector ARy
        {
            get { return PartCol((int)ColNamesAMS.AtARyCol); }
            set { PartCol((int)ColNamesAMS.AtARyCol)[Slice.All] = value; }
        }
        public DoubleVector AHy
        {
            get { return PartCol((int)ColNamesAMS.AtAHyCol); }
            set { PartCol((int)ColNamesAMS.AtAHyCol)[Slice.All] = value; }
        }
        public DoubleVector APz
        {
            get { return PartCol((int)ColNamesAMS.AtAPzCol); }
            set { PartCol((int)ColNamesAMS.AtAPzCol)[Slice.All] = value; }
        }
        public DoubleVector ARz
        {
            get { return PartCol((int)ColNamesAMS.AtARzCol); }
            set { PartCol((int)ColNamesAMS.AtARzCol)[Slice.All] = value; }
        }
        public DoubleVector AHz
        {
            get { return PartCol((int)ColNamesAMS.AtAHzCol); }
            set { PartCol((int)ColNamesAMS.AtAHzCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Slice(17, 3, 3) takes three columns starting at 17 with stride 3, that is APx, APy and
        /// APz (17, 20, 23). This gives a (Size + 1) by 3 matrix whose row 0 is the default 1, 0,
        /// 0.
        /// </summary>
        public DoubleMatrix APFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            // Copies through the strided view into the existing columns, so the assigned matrix
            // needs Size + 1 rows, parameter row included, and three columns.
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Same stride-3 pattern starting at 18, giving ARx, ARy and ARz (18, 21, 24); row 0
        /// defaults to 0, 1, 0.
        /// </summary>
        public DoubleMatrix ARFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtARxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtARxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Stride-3 columns 19, 22 and 25, giving AHx, AHy and AHz; row 0 defaults to 0, 0, 1.
        /// </summary>
        public DoubleMatrix AHFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAHxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAHxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Slice(17, 3) has unit stride, so it takes the contiguous x row of the installation
        /// matrix, APx, ARx and AHx (17 to 19); row 0 defaults to 1, 0, 0.
        /// </summary>
        public DoubleMatrix AxFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPxCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPxCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Contiguous columns 20 to 22; row 0 defaults to 0, 1, 0.
        /// </summary>
        public DoubleMatrix AyFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPyCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPyCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Contiguous columns 23 to 25; row 0 defaults to 0, 0, 1.
        /// </summary>
        public DoubleMatrix AzFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPzCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAPzCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        public DoubleVector AngularErrorXpsre
        {
            get { return PartCol((int)ColNamesAMS.AtAngularErrorXpsreCol); }
            set { PartCol((int)ColNamesAMS.AtAngularErrorXpsreCol)[Slice.All] = value; }
        }
        public DoubleVector AngularErrorYpsre
        {
            get { return PartCol((int)ColNamesAMS.AtAngularErrorYpsreCol); }
            set { PartCol((int)ColNamesAMS.AtAngularErrorYpsreCol)[Slice.All] = value; }
        }
        public DoubleVector AngularErrorZpsre
        {
            get { return PartCol((int)ColNamesAMS.AtAngularErrorZpsreCol); }
            set { PartCol((int)ColNamesAMS.AtAngularErrorZpsreCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Write-only switch that touches just the row-0 Wz parameter, setting 1.0e9 when true and
        /// 0.0 when false. The constructor's zero therefore matches false, and the per-fix Wz
        /// values are left alone.
        /// </summary>
        public bool HeadingCorrectionKnown
        {
            set { if (value == true) { m_Matrix[0, (int)ColNamesAMS.AtWzCol] = 1.0e9; } else { m_Matrix[0, (int)ColNamesAMS.AtWzCol] = 0.0; } }
        }

        /// <summary>
        /// Read-only view of columns 31 to 33 over all rows. Row 0 shows the W parameters, which
        /// are zero unless HeadingCorrectionKnown was set, above the per-fix values written through
        /// Wx, Wy and Wz.
        /// </summary>
        public DoubleMatrix WFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtWStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
        }
        public DoubleVector Wx
        {
            get { return PartCol((int)ColNamesAMS.AtWxCol); }
            set { PartCol((int)ColNamesAMS.AtWxCol)[Slice.All] = value; }
        }
        public DoubleVector Wy
        {
            get { return PartCol((int)ColNamesAMS.AtWyCol); }
            set { PartCol((int)ColNamesAMS.AtWyCol)[Slice.All] = value; }
        }
        public DoubleVector Wz
        {
            get { return PartCol((int)ColNamesAMS.AtWzCol); }
            set { PartCol((int)ColNamesAMS.AtWzCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Columns 34 to 36 over all rows; unlike Bx, By and Bz, this view includes the row-0
        /// parameters.
        /// </summary>
        public DoubleMatrix BFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtBStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
        }
        public DoubleVector Bx
        {
            get { return PartCol((int)ColNamesAMS.AtBxCol); }
            set { PartCol((int)ColNamesAMS.AtBxCol)[Slice.All] = value; }
        }
        public DoubleVector By
        {
            get { return PartCol((int)ColNamesAMS.AtByCol); }
            set { PartCol((int)ColNamesAMS.AtByCol)[Slice.All] = value; }
        }
        public DoubleVector Bz
        {
            get { return PartCol((int)ColNamesAMS.AtBzCol); }
            set { PartCol((int)ColNamesAMS.AtBzCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Whole column including row 0, as a vector of Size + 1 elements, so the setter expects
        /// one more value than Bx does.
        /// </summary>
        public DoubleVector BxFull
        {
            get { return m_Matrix.Col((int)ColNamesAMS.AtBxCol); }
            set { m_Matrix.Col((int)ColNamesAMS.AtBxCol)[Slice.All] = value; }
        }
        public DoubleVector ByFull
        {
            get { return m_Matrix.Col((int)ColNamesAMS.AtByCol); }
            set { m_Matrix.Col((int)ColNamesAMS.AtByCol)[Slice.All] = value; }
        }
        public DoubleVector BzFull
        {
            get { return m_Matrix.Col((int)ColNamesAMS.AtBzCol); }
            set { m_Matrix.Col((int)ColNamesAMS.AtBzCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Reads or writes only the row-0 Bz parameter and leaves the fix rows unchanged.
        /// </summary>
        public double Bz0
        {
            get { return m_Matrix[0, (int)ColNamesAMS.AtBzCol]; }
            set { m_Matrix[0, (int)ColNamesAMS.AtBzCol] = value; }
        }
        /// <summary>
        /// Columns 37 to 39 over all rows; this block has no single-column properties, so it is
        /// reached only through this matrix view.
        /// </summary>
        public DoubleMatrix B2WFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtB2WStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtB2WStartCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        /// <summary>
        /// Contiguous AW x row, columns 40 to 42 (P, R, H), over all rows; AWyFull and AWzFull take
        /// 43 to 45 and 46 to 48 the same way.
        /// </summary>
        public DoubleMatrix AWxFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWxStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWxStartCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        public DoubleMatrix AWyFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWyStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWyStartCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        public DoubleMatrix AWzFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWzStartCol, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWzStartCol, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }

        /// <summary>
        /// The stride-3 slice from 40 picks AWPx, AWPy and AWPz (40, 43, 46), matching how APFull
        /// reads the A block; AWRFull starts at 41 and AWHFull at 42.
        /// </summary>
        public DoubleMatrix AWPFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWPxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWPxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }
        public DoubleMatrix AWRFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWRxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWRxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }

        public DoubleMatrix AWHFull
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWHxCol, 3, 3);
                return m_Matrix[Slice.All, PartialCols];
            }
            set
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtAWHxCol, 3, 3);
                m_Matrix[Slice.All, PartialCols][Slice.All, Slice.All] = value;
            }
        }

        public DoubleVector BackPlotE
        {
            get { return PartCol((int)ColNamesAMS.AtBackPlotECol); }
            set { PartCol((int)ColNamesAMS.AtBackPlotECol)[Slice.All] = value; }
        }
        public DoubleVector BackPlotN
        {
            get { return PartCol((int)ColNamesAMS.AtBackPlotNCol); }
            set { PartCol((int)ColNamesAMS.AtBackPlotNCol)[Slice.All] = value; }
        }
        public DoubleVector BackPlotD
        {
            get { return PartCol((int)ColNamesAMS.AtBackPlotDCol); }
            set { PartCol((int)ColNamesAMS.AtBackPlotDCol)[Slice.All] = value; }
        }
        /// <summary>
        /// Two adjacent columns, BackPlotE and BackPlotN (49 and 50), over the fix rows only,
        /// leaving out the parameter row and the D column. Slice(1, m_nSize) is a start and a
        /// length, so Size = 10 yields rows 1 to 10 and a 10 by 2 matrix. There is no setter.
        /// </summary>
        public DoubleMatrix BackPlotEN
        {
            get
            {
                Slice PartialCols = new Slice((int)ColNamesAMS.AtBackPlotECol, 2);
                Slice AllRows = new Slice(1, m_nSize);
                return m_Matrix[AllRows, PartialCols];
            }
        }

        /// <summary>
        /// Per-fix residuals; the single AtResidual value is a separate field and is not derived
        /// from this column here.
        /// </summary>
        public DoubleVector Residual
        {
            get { return PartCol((int)ColNamesAMS.AtResidualCol); }
            set { PartCol((int)ColNamesAMS.AtResidualCol)[Slice.All] = value; }
        }

        /// <summary>
        /// Slice(1, n, m_nSize, 1, 0) starts at row 1, column n, and takes m_nSize elements,
        /// stepping one row and zero columns each time, so it walks down column n over the fix rows
        /// only. For Size = 10 and n = 52, it covers the residuals of rows 1 to 10 and skips row 0.
        /// The result shares storage with m_Matrix, which lets the setters copy values in with
        /// [Slice.All].
        /// </summary>
        private DoubleVector PartCol(int n)
        {
            return m_Matrix.Slice(1, n, m_nSize, 1, 0);
        }
        /// <summary>
        /// DEBUG
        /// </summary>
        public void Debug()
        {
            // Visits every column from 0 to AtLastCol and formats its index and its first-fix
            // value (row 1, not the parameter row) separated by a tab, such as 17 followed by APx
            // of the first fix.
            for (int C = 0; C <= (int)ColNamesAMS.AtLastCol; C++)
            {
                StringBuilder Str = new StringBuilder();
                Str.AppendFormat("{0}\t{1}",
                    C, m_Matrix[1, C]);
            }
        }
	}
}

/*
 * Keeps every working quantity of the box-in calibration in one NMath matrix, with one column per
 * quantity and six extra rows on top. Rows 0–5 hold one pseudo-observation row per unknown, in Obs
 * order, and rows 6 onward hold one row per fix. The short accessors go through PartCol and see
 * only the fix rows. The Full accessors, BTopSet and WTopSet also reach the top six rows, so
 * AFull, BFull, WFull and AWFull give the complete stacked least-squares system. Obs names the six
 * elements of a solution or error vector, and fix times sit in a separate ArrayList.
 */
using CenterSpace.NMath.Core;
using System.Collections;
namespace CASIUS
{
    /// <summary>
    /// A six-element vector whose properties index fixed positions 0–5. That order matches the A
    /// and AW column blocks and the rows BTopSet and WTopSet fill, so element k of an Obs lines up
    /// with top row k and with column k of each block.
    /// </summary>
    public class Obs : DoubleVector
    {
        public Obs(double dBeaconEasting,
            double dBeaconNorthing,
            double dBeaconDepth,
            double dSoundVelocity,
            double dTransceiverStarboardOfAntenna,
            double dTransceiverForwardOfAntenna)
            :base(dBeaconEasting,
                    dBeaconNorthing,
                    dBeaconDepth,
                    dSoundVelocity,
                    dTransceiverStarboardOfAntenna,
                    dTransceiverForwardOfAntenna)
        {
        }

        /// <summary>
        /// Copies only elements 0 to 5 of the given vector and ignores any further elements.
        /// </summary>
        public Obs(DoubleVector vector)
            :base(vector[0], vector[1], vector[2], vector[3], vector[4], vector[5])
        {
        }

        public double BeaconEasting
        {
            get {return this[0];}
            set {this[0] = value;}
        }
        public double BeaconNorthing
        {
            get {return this[1];}
            set {this[1] = value;}
        }
        public double BeaconDepth
        {
            get {return this[2];}
            set {this[2] = value;}
        }
        public double SoundVelocity
        {
            get {return this[3];}
            set {this[3] = value;}
        }
        public double TransceiverStarboardOfAntenna
        {
            get {return this[4];}
            set {this[4] = value;}
        }
        public double TransceiverForwardOfAntenna
        {
            get {return this[5];}
            set {this[5] = value;}
        }
    }

    /// <summary>
    /// Sized once for a maximum fix count. m_nSize sets how many fix rows PartCol and BackPlotEN
    /// expose, while the Full accessors always span the whole matrix height.
    /// </summary>
    class MathsStore
    {
        /// <summary>
        /// Values are column indices into m_Matrix, 43 columns from 0 to LastCol = 42. The A_ block
        /// (19–24) and the AW_ block (28–33) must stay six contiguous members in Obs order, because
        /// the constructor, AFull and AWFull take 6-wide slices from their start. BackPlotE and
        /// BackPlotN must stay adjacent for BackPlotEN, and LastCol must name the final member.
        /// </summary>
        private enum ColNamesMS
        {
            SlantRangeCol,
            RawXCol,
            RawYCol,
            RawZCol,
            PitchCol,
            RollCol,
            HeadingCol,
            QuailityCol,
            AntennaEastingCol,
            AntennaNorthingCol,
            TransceiverEastFromAntennaCol,
            TransceiverNorthFromAntennaCol,
            TransceiverHeightFromAntennaCol,
            TransceiverEastingCol,
            TransceiverNorthingCol,
            CalculatedSlantRangeCol,
            H2R2Col,
            LimitedH2R2Col,
            RangeGateErrorCol,
            A_StartCol,
            A_BeaconEastingCol = A_StartCol,
            A_BeaconNorthingCol,
            A_BeaconDepthCol,
            A_SoundVelocityCol,
            A_AntennaStarboardOffsetCol,
            A_AntennaForwardOffsetCol,
            BCol,
            WCol,
            B2WCol,
            AW_StartCol,
            AW_BeaconEastingCol = AW_StartCol,
            AW_BeaconNorthingCol,
            AW_BeaconDepthCol,
            AW_SoundVelocityCol,
            AW_AntennaStarboardOffsetCol,
            AW_AntennaForwardOffsetCol,
            BackPlotECol,
            BackPlotNCol,
            ResidualCol,
            TempXCol,
            TempYCol,
            TempZCol,
            TempX2Col,
            TempY2Col,
            TempZ2Col,
            LastCol = TempZ2Col
        }
        /// <summary>
        /// The single backing store, with the fix capacity plus 6 rows and LastCol+1 columns.
        /// </summary>
        private DoubleMatrix m_Matrix;
        /// <summary>
        /// Fix times, held apart from the matrix and created empty with capacity maxsize.
        /// </summary>
        private ArrayList m_Time;

        /// <summary>
        /// The number of fix rows that PartCol and BackPlotEN expose, counted from row 6.
        /// </summary>
        private int m_nSize;

        /// <summary>
        /// Null until assigned through ObsError.
        /// </summary>
        private Obs m_ObsError;
        public Obs ObsResult
        {
            get {return m_ObsResult;}
            set {m_ObsResult=value;}
        }
        /// <summary>
        /// Null until assigned through ObsResult.
        /// </summary>
        private Obs m_ObsResult;
        public Obs ObsError
        {
            get {return m_ObsError;}
            set {m_ObsError=value;}
        }

        /// <summary>
        /// Plain stored values, separate from the matrix; nothing in this class reads them.
        /// </summary>
        public double TransceiverForwardOffset
        {
            get {return m_dTransceiverForwardOffset;}
            set {m_dTransceiverForwardOffset=value;}
        }
        public double TransceiverStarboardOffset
        {
            get {return m_dTransceiverStarboardOffset;}
            set {m_dTransceiverStarboardOffset=value;}
        }
        public double SoundVelocityScale
        {
            get {return m_dSoundVelocityScale;}
            set {m_dSoundVelocityScale=value;}
        }

        private double m_dTransceiverForwardOffset;
        private double m_dTransceiverStarboardOffset;
        /// <summary>
        /// Set to 0.0 in the constructor; the two offsets start at the field default of 0.
        /// </summary>
        private double m_dSoundVelocityScale;
        /// <summary>
        /// Stored counters and residual with no link to the matrix contents.
        /// </summary>
        public int BoxIterations
        {
            get {return m_nBoxIterations;}
            set {m_nBoxIterations=value;}
        }
        public int BoxFixes
        {
            get {return m_nBoxFixes;}
            set {m_nBoxFixes=value;}
        }
        public double BoxResidual
        {
            get {return m_dBoxResidual;}
            set {m_dBoxResidual=value;}
        }
        private int m_nBoxIterations;
        private int m_nBoxFixes;
        private double m_dBoxResidual;

        /// <summary>
        /// For maxsize 100 the matrix is 106 × 43. The 6×6 identity goes into rows 0–5 of the A
        /// columns 19–24, which makes each pseudo-observation row constrain exactly one unknown.
        /// </summary>
        public MathsStore(int maxsize)
        {
            m_Matrix=new DoubleMatrix(maxsize+6, (int)ColNamesMS.LastCol+1);
            Slice slA=new Slice(0, 6);
            Slice slB=new Slice((int)ColNamesMS.A_BeaconEastingCol, 6);

            m_Matrix[slA, slB]=DoubleMatrix.Identity(6);
            // Overwrites the diagonal 1 that was just written at row 3, column 22, so the
            // sound-velocity pseudo-observation gets coefficient -1.0 while the other five keep
            // +1. It must run after the identity assignment, or the identity would replace it.
            m_Matrix[3, (int)ColNamesMS.A_SoundVelocityCol]=-1.0;

            m_Time=new ArrayList(maxsize);
            m_nSize=maxsize;

            m_ObsResult=null;
            m_ObsError=null;

            m_dSoundVelocityScale=0.0;
        }

        /// <summary>
        /// Adds 6 so the reserved top rows stay in place, and updates m_nSize so PartCol and
        /// BackPlotEN then cover exactly newsize fix rows.
        /// </summary>
        public void Resize(int newsize)
        {
            m_Matrix.Resize(newsize+6, (int)ColNamesMS.LastCol+1);
            m_nSize=newsize;
        }

        public ArrayList Time {get {return m_Time;}}
        /// <summary>
        /// Each of these views covers only rows 6 to 6+m_nSize-1 of its column. With m_nSize 50,
        /// for example, SlantRange is rows 6–55 of column 0.
        /// </summary>
        public DoubleVector SlantRange {get {return PartCol((int)ColNamesMS.SlantRangeCol);}}
        public DoubleVector RawX {get {return PartCol((int)ColNamesMS.RawXCol);}}
        public DoubleVector RawY {get {return PartCol((int)ColNamesMS.RawYCol);}}
        public DoubleVector RawZ {get {return PartCol((int)ColNamesMS.RawZCol);}}
        public DoubleVector Pitch {get {return PartCol((int)ColNamesMS.PitchCol);}}
        public DoubleVector Roll {get {return PartCol((int)ColNamesMS.RollCol);}}
        public DoubleVector Heading {get {return PartCol((int)ColNamesMS.HeadingCol);}}
        public DoubleVector Quality {get {return PartCol((int)ColNamesMS.QuailityCol);}}


        public DoubleVector AntennaEasting {get {return PartCol((int)ColNamesMS.AntennaEastingCol);}}
        public DoubleVector AntennaNorthing {get {return PartCol((int)ColNamesMS.AntennaNorthingCol);}}
        public DoubleVector TransceiverEastFromAntenna {get {return PartCol((int)ColNamesMS.TransceiverEastFromAntennaCol);}}
        public DoubleVector TransceiverNorthFromAntenna {get {return PartCol((int)ColNamesMS.TransceiverNorthFromAntennaCol);}}
        public DoubleVector TransceiverHeightFromAntenna {get {return PartCol((int)ColNamesMS.TransceiverHeightFromAntennaCol);}}
        /// <summary>
        /// The setters copy values into the existing fix-row strip through [Slice.All] rather than
        /// replacing a reference, so the value should hold m_nSize elements.
        /// </summary>
        public DoubleVector TransceiverEasting
        {
            get {return PartCol((int)ColNamesMS.TransceiverEastingCol);}
            set {PartCol((int)ColNamesMS.TransceiverEastingCol)[Slice.All]=value;}
        }
        public DoubleVector TransceiverNorthing
        {
            get {return PartCol((int)ColNamesMS.TransceiverNorthingCol);}
            set {PartCol((int)ColNamesMS.TransceiverNorthingCol)[Slice.All]=value;}
        }
        public DoubleVector CalculatedSlantRange
        {
            get {return PartCol((int)ColNamesMS.CalculatedSlantRangeCol);}
            set {PartCol((int)ColNamesMS.CalculatedSlantRangeCol)[Slice.All]=value;}
        }
        public DoubleVector H2R2
        {
            get {return PartCol((int)ColNamesMS.H2R2Col);}
            set {PartCol((int)ColNamesMS.H2R2Col)[Slice.All]=value;}
        }
        public DoubleVector LimitedH2R2
        {
            get {return PartCol((int)ColNamesMS.LimitedH2R2Col);}
            set {PartCol((int)ColNamesMS.LimitedH2R2Col)[Slice.All]=value;}
        }
        public DoubleVector RangeGateError
        {
            get {return PartCol((int)ColNamesMS.RangeGateErrorCol);}
            set {PartCol((int)ColNamesMS.RangeGateErrorCol)[Slice.All]=value;}
        }
        /// <summary>
        /// The fix-row part of the design columns. The top six rows of these columns hold the
        /// constraint coefficients set in the constructor, and only AFull shows them.
        /// </summary>
        public DoubleVector A_BeaconEasting
        {
            get {return PartCol((int)ColNamesMS.A_BeaconEastingCol);}
            set{PartCol((int)ColNamesMS.A_BeaconEastingCol)[Slice.All]=value;}
        }
        public DoubleVector A_BeaconNorthing
        {
            get {return PartCol((int)ColNamesMS.A_BeaconNorthingCol);}
            set{PartCol((int)ColNamesMS.A_BeaconNorthingCol)[Slice.All]=value;}
        }
        public DoubleVector A_BeaconDepth
        {
            get {return PartCol((int)ColNamesMS.A_BeaconDepthCol);}
            set {PartCol((int)ColNamesMS.A_BeaconDepthCol)[Slice.All]=value;}
        }
        public DoubleVector A_SoundVelocity
        {
            get {return PartCol((int)ColNamesMS.A_SoundVelocityCol);}
            set {PartCol((int)ColNamesMS.A_SoundVelocityCol)[Slice.All]=value;}
        }

        public DoubleVector A_AntennaStarboardOffset
        {
            get {return PartCol((int)ColNamesMS.A_AntennaStarboardOffsetCol);}
            set {PartCol((int)ColNamesMS.A_AntennaStarboardOffsetCol)[Slice.All]=value;}
        }
        public DoubleVector A_AntennaForwardOffset
        {
            get {return PartCol((int)ColNamesMS.A_AntennaForwardOffsetCol);}
            set {PartCol((int)ColNamesMS.A_AntennaForwardOffsetCol)[Slice.All]=value;}
        }
        /// <summary>
        /// All rows of the six contiguous A columns: the 6 pseudo-observation rows plus the full
        /// fix capacity, giving a (capacity+6)×6 matrix in Obs column order.
        /// </summary>
        public DoubleMatrix AFull
        {
          get
          {
                Slice sl=new Slice((int)ColNamesMS.A_BeaconEastingCol, 6);
                return m_Matrix[Slice.All, sl];
          }
        }
        public DoubleVector B
        {
            get {return PartCol((int)ColNamesMS.BCol);}
            set {PartCol((int)ColNamesMS.BCol)[Slice.All]=value;}
        }
        /// <summary>
        /// The full column, including rows 0–5 written by BTopSet; B itself starts at row 6.
        /// </summary>
        public DoubleVector BFull {get {return m_Matrix.Col((int)ColNamesMS.BCol);}}
        /// <summary>
        /// Fills the six pseudo-observation rows of the B column with one value per unknown in Obs
        /// order. Row 3 pairs with the -1.0 design coefficient set in the constructor.
        /// </summary>
        public void BTopSet(double BeaconEasting,
                                 double BeaconNorthing,
                                 double BeaconDepth,
                                 double SoundVelocity,
                                 double AntennaStarboardOffset,
                                 double AntennaForwardOffset)
        {
            m_Matrix[0, (int)ColNamesMS.BCol]=BeaconEasting;
            m_Matrix[1, (int)ColNamesMS.BCol]=BeaconNorthing;
            m_Matrix[2, (int)ColNamesMS.BCol]=BeaconDepth;
            m_Matrix[3, (int)ColNamesMS.BCol]=SoundVelocity;
            m_Matrix[4, (int)ColNamesMS.BCol]=AntennaStarboardOffset;
            m_Matrix[5, (int)ColNamesMS.BCol]=AntennaForwardOffset;
        }
        public DoubleVector W
        {
            get {return PartCol((int)ColNamesMS.WCol);}
            set {PartCol((int)ColNamesMS.WCol)[Slice.All]=value;}
        }
        /// <summary>
        /// The full weight column, including rows 0–5 written by WTopSet.
        /// </summary>
        public DoubleVector WFull {get {return m_Matrix.Col((int)ColNamesMS.WCol);}}
        /// <summary>
        /// Uses the same row layout as BTopSet, giving the weights of the six pseudo-observations
        /// in Obs order.
        /// </summary>
        public void WTopSet(double BeaconEasting,
                                 double BeaconNorthing,
                                 double BeaconDepth,
                                 double SoundVelocity,
                                 double AntennaStarboardOffset,
                                 double AntennaForwardOffset)
        {
            m_Matrix[0, (int)ColNamesMS.WCol]=BeaconEasting;
            m_Matrix[1, (int)ColNamesMS.WCol]=BeaconNorthing;
            m_Matrix[2, (int)ColNamesMS.WCol]=BeaconDepth;
            m_Matrix[3, (int)ColNamesMS.WCol]=SoundVelocity;
            m_Matrix[4, (int)ColNamesMS.WCol]=AntennaStarboardOffset;
            m_Matrix[5, (int)ColNamesMS.WCol]=AntennaForwardOffset;
        }
        /// <summary>
        /// Exposes fix rows only; unlike B and W, this column has no full-height accessor for rows
        /// 0–5.
        /// </summary>
        public DoubleVector B2W
        {
            get {return PartCol((int)ColNamesMS.B2WCol);}
            set {PartCol((int)ColNamesMS.B2WCol)[Slice.All]=value;}
        }

        /// <summary>
        /// Unlike the A_ accessors, the AW columns are read and written at full height. Assigning
        /// one therefore takes a vector of capacity+6 elements that also covers the
        /// pseudo-observation rows.
        /// </summary>
        public DoubleVector AWFull_BeaconEasting
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_BeaconEastingCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_BeaconEastingCol)[Slice.All]=value;}
        }
        public DoubleVector AWFull_BeaconNorthing
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_BeaconNorthingCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_BeaconNorthingCol)[Slice.All]=value;}
        }
        public DoubleVector AWFull_BeaconDepth
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_BeaconDepthCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_BeaconDepthCol)[Slice.All]=value;}
        }
        public DoubleVector AWFull_SoundVelocity
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_SoundVelocityCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_SoundVelocityCol)[Slice.All]=value;}
        }
        public DoubleVector AWFull_AntennaStarboardOffset
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_AntennaStarboardOffsetCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_AntennaStarboardOffsetCol)[Slice.All]=value;}
        }
        public DoubleVector AWFull_AntennaForwardOffset
        {
            get {return m_Matrix.Col((int)ColNamesMS.AW_AntennaForwardOffsetCol);}
            set {m_Matrix.Col((int)ColNamesMS.AW_AntennaForwardOffsetCol)[Slice.All]=value;}
        }
        /// <summary>
        /// The six contiguous AW columns at full height, with the same row and column layout as
        /// AFull.
        /// </summary>
        public DoubleMatrix AWFull
        {
          get
          {
                Slice sl=new Slice((int)ColNamesMS.AW_BeaconEastingCol, 6);
                return m_Matrix[Slice.All, sl];
          }
        }
        public DoubleVector BackPlotE
        {
            get {return PartCol((int)ColNamesMS.BackPlotECol);}
            set {PartCol((int)ColNamesMS.BackPlotECol)[Slice.All]=value;}
        }
        public DoubleVector BackPlotN
        {
            get {return PartCol((int)ColNamesMS.BackPlotNCol);}
            set {PartCol((int)ColNamesMS.BackPlotNCol)[Slice.All]=value;}
        }
        /// <summary>
        /// A two-column matrix of BackPlotE and BackPlotN, which relies on those columns being
        /// adjacent. It spans rows 6 to 6+m_nSize-1, like PartCol.
        /// </summary>
        public DoubleMatrix BackPlotEN
        {
          get
          {
                Slice sln=new Slice((int)ColNamesMS.BackPlotECol, 2);
                Slice slr=new Slice(6, m_nSize);
                return m_Matrix[slr, sln];
          }
        }
        /// <summary>
        /// Fix-row extent only, like the other PartCol accessors.
        /// </summary>
        public DoubleVector Residual
        {
            get {return PartCol((int)ColNamesMS.ResidualCol);}
            set {PartCol((int)ColNamesMS.ResidualCol)[Slice.All]=value;}
        }
        /// <summary>
        /// Scratch columns with fix-row extent; nothing here gives them a fixed meaning.
        /// </summary>
        public DoubleVector TempX
        {
            get {return PartCol((int)ColNamesMS.TempXCol);}
            set {PartCol((int)ColNamesMS.TempXCol)[Slice.All]=value;}
        }
        public DoubleVector TempY
        {
            get {return PartCol((int)ColNamesMS.TempYCol);}
            set {PartCol((int)ColNamesMS.TempYCol)[Slice.All]=value;}
        }
        public DoubleVector TempZ
        {
            get {return PartCol((int)ColNamesMS.TempZCol);}
            set {PartCol((int)ColNamesMS.TempZCol)[Slice.All]=value;}
        }
        public DoubleVector TempX2
        {
            get {return PartCol((int)ColNamesMS.TempX2Col);}
            set {PartCol((int)ColNamesMS.TempX2Col)[Slice.All]=value;}
        }
        public DoubleVector TempY2
        {
            get {return PartCol((int)ColNamesMS.TempY2Col);}
            set {PartCol((int)ColNamesMS.TempY2Col)[Slice.All]=value;}
        }
        public DoubleVector TempZ2
        {
            get {return PartCol((int)ColNamesMS.TempZ2Col);}
            set {PartCol((int)ColNamesMS.TempZ2Col)[Slice.All]=value;}
        }


        /// <summary>
        /// Takes m_nSize elements of column n from row 6 with row stride 1 and column stride 0. It
        /// therefore walks straight down one column and skips the six pseudo-observation rows.
        /// Every short accessor goes through it.
        /// </summary>
        private DoubleVector PartCol(int n)
        {
            return m_Matrix.Slice(6, n, m_nSize, 1, 0);
        }
    }
}

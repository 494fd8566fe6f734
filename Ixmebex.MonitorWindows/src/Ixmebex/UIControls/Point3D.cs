/*
 * Holds a three-element tagged vector whose elements are exposed as X, Y and Z with a valid flag
 * each. Setting a coordinate through its property or the three-number constructor marks it valid,
 * while the parameterless constructor leaves all three invalid. The copy constructors keep the
 * source's flags, unlike the base copy. XML saving names the children X, Y and Z, but loading
 * reads the children by position through the base loader.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixmebex.UIControls
{
    [Serializable]
    public class Point3D : TaggedDoubleVector
    {
        #region Constructors and Destructors
        /// <summary>
        /// base(3) already clears every flag; this call clears them again.
        /// </summary>
        public Point3D() : base(3) { MakeAllInValid();  }

        public Point3D(SerializationInfo info, StreamingContext context) : base ( info, context ){ }
        /// <summary>
        /// Each Value write raises its flag, so a point built from three numbers is fully valid.
        /// </summary>
        public Point3D(double dX, double dY, double dZ) : base(3)
        {
            Value[0] = dX;
            Value[1] = dY;
            Value[2] = dZ;
        }

        /// <summary>
        /// The base constructor marks all elements valid; an array of any length other than 3 then
        /// throws.
        /// </summary>
        public Point3D(double[] vals) : base(vals)
        {
            if (vals.Length != 3)
            {
                throw new IndexOutOfRangeException("Error constructing PositionXYZ() with an array length != 3");
            }

            // The base constructor will make it all valid. This assumes the user knows
            // what he is doing...
        }

        /// <summary>
        /// The values are written through Value, which sets every flag, and are then overwritten
        /// with the source's flags, so invalid coordinates stay invalid in the copy.
        /// </summary>
        public Point3D(Point3D val) : base(3)
        {
            Value[0] = val.X;
            Value[1] = val.Y;
            Value[2] = val.Z;
            ValidArray[0] = val.XValid;
            ValidArray[1] = val.YValid;
            ValidArray[2] = val.ZValid;
        }

        public Point3D(ref Point3D val) : base(3)
        {
            Value[0] = val.X;
            Value[1] = val.Y;
            Value[2] = val.Z;
            ValidArray[0] = val.XValid;
            ValidArray[1] = val.YValid;
            ValidArray[2] = val.ZValid;
        }

        public override void LoadFromXML(XmlElement e)
        {
            base.LoadFromXML(e);
        }

        /// <summary>
        /// The base loader ignores child names and fills elements in document order, so X, Y and Z
        /// must stay in that order.
        /// </summary>
        public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
        {
            XmlElement root = doc.CreateElement(GetType().ToString());
            e.AppendChild(root);

            XmlElement itemX = doc.CreateElement("X");
            root.AppendChild(itemX);
            SaveToVectorItemXML(0, ref doc, ref itemX);

            XmlElement itemY = doc.CreateElement("Y");
            root.AppendChild(itemY);
            SaveToVectorItemXML(1, ref doc, ref itemY);

            XmlElement itemZ = doc.CreateElement("Z");
            root.AppendChild(itemZ);
            SaveToVectorItemXML(2, ref doc, ref itemZ);
        }

        public Point3D(XmlElement e) : base(e) { }

        /// <summary>
        /// Starts from an all-invalid point, then Clone(p) copies all three values and their flags.
        /// </summary>
        public virtual Point3D Clone()
        {
            Point3D p = new Point3D();
            Clone(p);
            return p;
        }
        #endregion

        #region Data Members
        /// <summary>
        /// The setter goes through Value, so assigning X also makes XValid true.
        /// </summary>
        [Description("X Position")]
        [Category("PositionXYZ")]
        [DefaultValue(0)]
        public virtual double X
        {
            get { return Value[0]; }
            set { Value[0] = value; }
        }

        [Description("Y Position")]
        [Category("PositionXYZ")]
        [DefaultValue(0)]
        public virtual double Y
        {
            get { return Value[1]; }
            set { Value[1] = value; }
        }

        [Description("Z Position")]
        [Category("PositionXYZ")]
        [DefaultValue(0)]
        public virtual double Z
        {
            get { return Value[2]; }
            set { Value[2] = value; }
        }

        [Description("X Position Valid")]
        [Category("PositionXYZ")]
        [ReadOnly(true)]
        [DefaultValue(0)]
        public virtual bool XValid
        {
            get { return Valid[0]; }
            set { Valid[0] = value; }
        }

        [Description("Y Position Valid")]
        [Category("PositionXYZ")]
        [ReadOnly(true)]
        [DefaultValue(0)]
        public virtual bool YValid
        {
            get { return Valid[1]; }
            set { Valid[1] = value; }
        }

        [Description("Z Position Valid")]
        [Category("PositionXYZ")]
        [ReadOnly(true)]
        [DefaultValue(0)]
        public virtual bool ZValid
        {
            get { return Valid[2]; }
            set { Valid[2] = value; }
        }
        #endregion
    }
}

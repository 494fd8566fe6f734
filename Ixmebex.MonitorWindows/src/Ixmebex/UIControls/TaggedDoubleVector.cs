/*
 * Extends the NMath DoubleVector with a parallel bool array that marks each element valid or
 * invalid. Writing through the Value indexer also marks that element valid, and Valid reads or
 * sets only the flag; plain base indexing never touches the flags. The flags go into binary
 * serialization as an extra "ValidArray" entry. In XML they are stored per element as Item
 * children with Value and Valid attributes, under an element named after the runtime type.
 * Equality compares both the values and the flags.
 */
using System;
using CenterSpace.NMath.Core;
using System.Xml;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Globalization;

namespace Ixmebex.UIControls
{
    [Serializable]
    public class TaggedDoubleVector : DoubleVector
    {
        public bool[] ValidArray
        {
            get { return m_ValidArray; }
        }

        #region Constructors for Serilization
        /// <summary>
        /// Leaves the flag array and both indexer helpers null.
        /// </summary>
        private TaggedDoubleVector() { }

        /// <summary>
        /// Copies the stored flags into a fresh array. If the stored entry is null,
        /// m_ValidArray is not assigned here.
        /// </summary>
        public TaggedDoubleVector(SerializationInfo si, StreamingContext context) : base( si, context)
        {

            bool[] bValid = si.GetValue( "ValidArray", typeof(bool[])) as bool[];
            if ( bValid != null )
            {
                m_ValidArray = new bool[bValid.Length];
                for (int index = 0; index < bValid.Length; index++)
                {
                    m_ValidArray[index] = bValid[index];
                }
            }
            // GetObjectData does not write the indexer helpers, so they must be rebuilt after
            // deserialization.
            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        /// <summary>
        /// Goes through the copy constructor, which copies the values but resets every flag to
        /// valid, so the source's invalid flags are not carried into the copy.
        /// </summary>
        public virtual TaggedDoubleVector Clone()
        {
            return new TaggedDoubleVector(this);
        }
        /// <summary>
        /// Copies dest.Length values and flags into an existing vector, so dest must be no longer
        /// than this one. Point3D.Clone relies on this to keep flags intact.
        /// </summary>
        protected virtual void Clone(TaggedDoubleVector dest)
        {
            int nLen = dest.Length;
            for (int index = 0; index < nLen; index++)
            {
                dest[index] = base[index];
                dest.ValidArray[index] = ValidArray[index];
            }
        }

        /// <summary>
        /// The flags are copied into a new array under "ValidArray", the key the deserialization
        /// constructor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
            base.GetObjectData(si, ctx);
            bool[] bValid = new bool[m_ValidArray.Length];
            for ( int i = 0; i < m_ValidArray.Length; i++)
                bValid[i] = m_ValidArray[i];
            si.AddValue("ValidArray", bValid, bValid.GetType());
        }

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Every element starts out valid.
        /// </summary>
        public TaggedDoubleVector(double[] vals) : base(vals)
        {
            // AllValid by default...
            m_ValidArray = new bool[vals.Length];
            MakeAllValid();

            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        /// <summary>
        /// Values are copied one element at a time after Resize, but the flags are rebuilt as all
        /// valid whatever the source's flags were.
        /// </summary>
        public TaggedDoubleVector(TaggedDoubleVector val)
        {
            TaggedDoubleVector _valid = val;
            int nLen = _valid.Length;
            Resize(nLen);
            for (int index = 0; index < nLen; index++)
            {
                this[index] = _valid[index];
            }

            // AllValid by default...
            m_ValidArray = new bool[nLen];
            MakeAllValid();

            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        /// <summary>
        /// Behaves exactly like the non-ref copy constructor: it copies the values and makes all
        /// flags valid.
        /// </summary>
        public TaggedDoubleVector(ref TaggedDoubleVector val)
        {
            TaggedDoubleVector _valid = val;
            int nLen = _valid.Length;
            Resize(nLen);
            for (int index = 0; index < nLen; index++)
            {
                this[index] = _valid[index];
            }

            // AllValid by default...
            m_ValidArray = new bool[nLen];
            MakeAllValid();

            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        /// <summary>
        /// Creates a vector with the given number of elements.
        /// </summary>
        public TaggedDoubleVector(int nSize)
        {
            Resize(nSize);
            for (int index = 0; index < nSize; index++)
            {
                this[index] = 0.0;
            }

            // Normally AllValid in base but callers know how many to expect.
            // Assume the callers mean NONE are valid and they only want to 
            // set what they mean...
            m_ValidArray = new bool[nSize];
            MakeAllInValid();

            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        /// <summary>
        /// If the element's name does not match this runtime type, LoadFromXML loads nothing.
        /// </summary>
        public TaggedDoubleVector(XmlElement e)
        {
            LoadFromXML(e);
            m_arrayIndexerValid = new ArrayIndexerValid(this);
            m_arrayIndexerValue = new ArrayIndexerValue(this);
        }

        virtual public void LoadFromXML(XmlElement e)
        {
            // Only an element named with the full runtime type name, as SaveToXML writes it, is
            // read. This means a Point3D instance expects an element named after Point3D, not
            // after this base class.
            if (e.Name.Equals(GetType().ToString()) == true)
            {
                LoadVectorFromXML(e);
            }
        }

        virtual public void SaveToXML(ref XmlDocument doc, ref XmlElement e)
        {
            // The wrapper element's name is what LoadFromXML later matches. One Item child is
            // written per flag entry, in index order.
            XmlElement root = doc.CreateElement(GetType().ToString());
            e.AppendChild(root);

            for (int index = 0; index < m_ValidArray.Length; index++)
            {
                XmlElement item = doc.CreateElement("Item");
                root.AppendChild(item);

                SaveToVectorItemXML(index, ref doc, ref item);
            }
        }

        /// <summary>
        /// Flags are ignored, and each value uses the given format in the current culture followed
        /// by four spaces. For example, "F1" on [1, 2] gives "[ 1.0    2.0    ]" where '.' is the
        /// decimal separator.
        /// </summary>
        virtual public string ToString(string sFormat)
        {
            string buff = "[ ";
            for (int i = 0; i < m_ValidArray.Length; i++)
            {
                buff += this[i].ToString(sFormat) + "    ";
            }
            buff += "]";
            return buff;
        }
        #endregion

        #region Data Members

        /// <summary>
        /// Holds one flag per element. SaveToXML, ToString and AllValid take their element count
        /// from this array's length.
        /// </summary>
        private bool[] m_ValidArray;
        #endregion

        #region 
        /// <summary>
        /// Setting through this helper writes the value and raises its flag. For example, Value[1]
        /// = 3.5 stores 3.5 and makes Valid[1] true.
        /// </summary>
        public class ArrayIndexerValue
        {
            public ArrayIndexerValue(TaggedDoubleVector arrayOwner)
            {
                m_arrayOwner = arrayOwner;
            }

            public double this[int index]
            {
                get { return (m_arrayOwner[index]); }
                set {
                    m_arrayOwner[index] = value;
                    m_arrayOwner.m_ValidArray[index] = true;
                }
            }

            private TaggedDoubleVector m_arrayOwner = null;
        }
        private ArrayIndexerValue m_arrayIndexerValue = null;

        [Description("Value")]
        [Category("ValidDoubleVector")]
        [DefaultValue(0)]
        public ArrayIndexerValue Value { get { return m_arrayIndexerValue; } }
        #endregion

        #region 
        /// <summary>
        /// Reads or writes only the flag, leaving the stored value alone.
        /// </summary>
        public class ArrayIndexerValid
        {
            public ArrayIndexerValid(TaggedDoubleVector arrayOwner)
            {
                m_arrayOwner = arrayOwner;
            }

            public bool this[int index]
            {
                get { return (m_arrayOwner.m_ValidArray[index]); }
                set { m_arrayOwner.m_ValidArray[index] = value; }
            }

            private TaggedDoubleVector m_arrayOwner = null;
        }
        private ArrayIndexerValid m_arrayIndexerValid = null;


        [Description("Valid")]
        [Category("ValidDoubleVector")]
        [ReadOnly(true)]
        [DefaultValue(false)]
        public ArrayIndexerValid Valid { get { return m_arrayIndexerValid; } }
        #endregion

        /// <summary>
        /// An empty flag array yields true.
        /// </summary>
        [Description("All Values are Valid")]
        [Category("ValidDoubleVector")]
        [ReadOnly(true)]
        [DefaultValue(0)]
        public bool AllValid
        {
            get
            {
                for (int index = 0; index < m_ValidArray.Length; index++)
                {
                    if (m_ValidArray[index] == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #region Utility Methods
        protected void MakeAllValid()
        {
            for (int i = 0; i < m_ValidArray.Length; i++)
            {
                m_ValidArray[i] = true;
            }
        }

        protected void MakeAllInValid()
        {
            for (int i = 0; i < m_ValidArray.Length; i++)
            {
                m_ValidArray[i] = false;
            }
        }

        /// <summary>
        /// The "R" round-trip format with the invariant culture lets the value reload exactly. The
        /// flag is written as lowercase "true" or "false", which bool.TryParse accepts because it
        /// ignores case.
        /// </summary>
        protected void SaveToVectorItemXML(int nIndex, ref XmlDocument doc, ref XmlElement e)
        {
            XmlAttribute xmlValue = doc.CreateAttribute("Value");
            xmlValue.Value = this[nIndex].ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            e.Attributes.Append(xmlValue);

            xmlValue = doc.CreateAttribute("Valid");
            xmlValue.Value = m_ValidArray[nIndex].ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            e.Attributes.Append(xmlValue);

        }

        /// <summary>
        /// Resizes to the count of all child nodes, and non-element children such as comments are
        /// skipped, leaving their slots unset. Loading stops at the first item that lacks an
        /// attribute or fails to parse. That slot and all later ones keep a false flag, and the
        /// method then returns false.
        /// </summary>
        protected virtual bool LoadVectorFromXML(XmlElement e)
        {
            int nSize = e.ChildNodes.Count;
            Resize(nSize);
            
            // Make space for the buffer
            m_ValidArray = new bool[nSize];

            XmlNodeList list = e.ChildNodes;
            bool bDone = true;
            for ( int index = 0; index < nSize && bDone; index++)
            {


                XmlElement itemElement = list[index] as XmlElement;
                if ( itemElement != null )
                {
                    double dValue = -1;
                    bool bValid = false;
                    if (itemElement.Attributes["Value"] != null 
                        &&
                        itemElement.Attributes["Valid"] != null )
                    {
                        // NumberStyles.Any with the invariant culture reads back the "R" text that
                        // SaveToVectorItemXML writes.
                        bDone = double.TryParse(itemElement.Attributes["Value"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
                        bDone &= bool.TryParse(itemElement.Attributes["Valid"].Value, out bValid);
                    }
                    else
                    {
                        bDone = false;
                    }

                    if (bDone == true)
                    {
                        this[index] = dValue;
                        m_ValidArray[index] = bValid;
                    }
                }
            }

            return bDone;
        }
        #endregion

        #region Comparisons
        /// <summary>
        /// Values are compared by the base class first, then the flags pairwise up to this vector's
        /// flag count. A null argument gives false.
        /// </summary>
        public virtual bool Equals(TaggedDoubleVector v)
        {
            bool bRet = false;

            TaggedDoubleVector w = v;
            if (w != null)
            {
                bRet = base.Equals(w);
                for (int index = 0; index < m_ValidArray.Length && bRet == true; index++)
                {
                    if (m_ValidArray[index] != w.ValidArray[index])
                    {
                        bRet = false;
                    }
                }
            }

            return (bRet);
        }


        /// <summary>
        /// The object casts keep the null checks from calling this operator again. Two nulls
        /// compare equal, and a null v with a non-null w gives w.Equals(null), which is false.
        /// </summary>
        public static bool operator ==(TaggedDoubleVector v, TaggedDoubleVector w)
        {

            if ((object)w != null)
                return w.Equals(v);
            else
                return ((object)v == null);

        }

        public static bool operator !=(TaggedDoubleVector v, TaggedDoubleVector w)
        {

            return !(v == w);

        }


        public override bool Equals(object o)
        {
            if (o == null)
                return false;
            TaggedDoubleVector iobj = o as TaggedDoubleVector;
            if (iobj == null)
                return false;

            return Equals(iobj);
        }
        public override int GetHashCode()
        {
            int nHash = base.GetHashCode();
            for (int index = 0; index < m_ValidArray.Length; index++)
                nHash = unchecked(nHash * 31 + (m_ValidArray[index] ? 1 : 0));
            return nHash;
        }
        #endregion
    }
}

/*
 * Static helpers for a measurement application: HSV and fixed-palette colours, XML element
 * creation, time-of-day parsing that rolls past midnight, CSV splitting, NaN-aware number text,
 * and rotation of points by pitch, roll and heading. Every vector overload of PitchRollHeading,
 * and Rotate, loops over elements and calls the scalar PitchRollHeading, which holds the only
 * rotation arithmetic. The matrix overload builds a 3 by 3 rotation from that scalar call.
 * UnPitchRollHeading reads angles back out of such a matrix and uses fmod to fold pitch into plus
 * or minus 180 degrees. No method keeps state between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Ixmebex.Utilities
{
	/// <summary>
	/// Contains some functions which may not be explicitly logging specific
	/// but are not maintained by MS as part of the standard .Net framework
	/// </summary>
	public class GARLATIXUtils
	{
		/// <summary>
		/// Create a colour based on it's Hue (colour), Saturation (purity) and Value (brightness)
		/// </summary>
		/// <param name="nHue">Hue to use. Range 0-360 (the degree on the colour wheel)</param>
		/// <param name="nSaturation">Saturation of colour. Range 0 - 255 (0 == grey)</param>
		/// <param name="nValue">Value of colour. Range 0 - 255 (0 == black)</param>
		/// <returns>new colour</returns>
		public static Color HSVColour(int nHue, int nSaturation, int nValue)
		{
			Color colour = Color.Black;
			double S = (double)nSaturation / 255;
			double V = (double)nValue / 255;
			// The hue is split into six 60-degree sectors. A hue of 360 or more gives a sector
			// above 5, so it is wrapped first: 400 becomes 40, in sector 0.
			int nQuadrant = Convert.ToInt32(Math.Floor((double)nHue / 60));
			if (nQuadrant > 5)
			{
				nHue %= 360;
				nQuadrant = nHue / 60;
			}
			// F is the position inside the sector, from 0 to 1. Hue 90 at full saturation and
			// value gives sector 1 and F 0.5, so p is 0 and q and t are 0.5.
			double F = (double)nHue / (double)60 - (double)nQuadrant;
			double p = V * (1 - S);
			double q = V * (1 - F * S);
			double t = V * (1 - (1 - F) * S);

			// Each sector picks which channel sits at V, which at the floor p, and which ramps
			// through q or t. The hue-90 example gives (127, 255, 0). A sector that matches no
			// case leaves the colour black.
			switch (nQuadrant)
			{
				case 0: colour = Color.FromArgb((int)(V * 255), (int)(t * 255), (int)(p * 255)); break;
				case 1: colour = Color.FromArgb((int)(q * 255), (int)(V * 255), (int)(p * 255)); break;
				case 2: colour = Color.FromArgb((int)(p * 255), (int)(V * 255), (int)(t * 255)); break;
				case 3: colour = Color.FromArgb((int)(p * 255), (int)(q * 255), (int)(V * 255)); break;
				case 4: colour = Color.FromArgb((int)(t * 255), (int)(p * 255), (int)(V * 255)); break;
				case 5: colour = Color.FromArgb((int)(V * 255), (int)(p * 255), (int)(q * 255)); break;
			}
			return colour;
		}

		/// <summary>
		/// Create an XML element with text and add it to the parent
		/// </summary>
		/// <param name="document">XML document</param>
		/// <param name="parent">XmlElement to which to add the newline</param>
		/// <param name="sElementName">Name of the new element to create</param>
		/// <param name="sText">text of new element</param>
		public static void XmlAppendAndCreateElement(System.Xml.XmlDocument document, System.Xml.XmlElement parent, string sElementName, string sText)
		{
			// Both new nodes are made by document, which must be the document that owns parent for
			// AppendChild to accept them.
			System.Xml.XmlText text = document.CreateTextNode(sText);
			System.Xml.XmlElement newElement = document.CreateElement(sElementName);
			newElement.AppendChild(text);
			parent.AppendChild(newElement);
		}


		/// <summary>
		/// Parse a date/time. Decode various formats.
		/// </summary>
		/// <param name="sDateTime">text string to decode</param>
		/// <param name="sFormats">list of formats to try</param>
		/// <param name="dt">resulting datetime</param>
		/// <param name="LastTime">last time parsed (use to determine date overflow)</param>
		/// <returns></returns>
		public static bool DecodeDateTime(string sDateTime, string[] sFormats, out DateTime dt, DateTime LastTime)
		{
			bool
				bSuccess = false;

			// NoCurrentDateDefault puts a time-only string on 1 January of year 1 rather than
			// today. The null provider means the current culture's formats are used, and spaces
			// before, after and inside the text are accepted.
			if (DateTime.TryParseExact(sDateTime, sFormats, null, System.Globalization.DateTimeStyles.AllowLeadingWhite | System.Globalization.DateTimeStyles.AllowTrailingWhite | System.Globalization.DateTimeStyles.AllowInnerWhite | System.Globalization.DateTimeStyles.NoCurrentDateDefault, out dt))
			{
				// Only time-only results, which land on year 1 day 1, are shifted; a string that
				// carries its own date is returned as parsed.
				if (dt < new DateTime(1, 1, 2))
				{
					TimeSpan
						myOffset = new TimeSpan(1, 0, 0);

					// predict is how far the new time lies after LastTime, plus one hour of slack
					// so a small step backwards is not read as a new day. With LastTime 10:30 on
					// day 1, a parse of 10:00 gives +0:30 and stays on day 1.
					TimeSpan predict = (dt - LastTime) + myOffset;
					if (predict < TimeSpan.Zero)
					{
						// Adding 1 minus predict.Days keeps counting days. LastTime 23:30 on day 1
						// and a parse of 00:15 gives predict -22:15, whose Days is 0, so one day
						// is added. With LastTime 23:30 on day 3, predict is -2 days 22:15, so
						// three days are added and the time lands on day 4.
						dt = dt.AddDays(1 - predict.Days);
					}
				}
				bSuccess = true;
			}
			return bSuccess;
		}


		/// <summary>
		/// Split a string up at its commas. Handle the commas that are actually inside the string as 
		/// per MS Excel outputs, where these are escaped with "".
		/// </summary>
		/// <param name="sLine">string to split into comma separeted list</param>
		/// <returns>seprated and parsed string</returns>
		public static string[] SplitCSVLine(string sLine)
		{
			try
			{
				// The lookahead accepts a comma only when an even number of quote characters
				// follows it up to the end of the line, meaning the comma lies outside any quoted
				// field. The line a,"b,c",d therefore splits into a, "b,c" and d.
				System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");

				string[] data = rgx.Split(sLine);

				for (int i = 0; i < data.Length; i++)
				{
					string s = data[i];

					// One pair of surrounding quotes is removed, so "b,c" becomes b,c.
					if (s.StartsWith("\"") && s.EndsWith("\""))
					{
						data[i] = s.Substring(1, s.Length - 2);
					}
				}
				return data;
			}
			catch (Exception)
			{
				// Any failure, such as a null line, returns null instead of throwing, so callers
				// must test the result.
				return null;
			}
		}

		/// <summary>
		/// Get one of a list of 21 contrasting colours.
		/// Note that it throws an exception if colnum is negative.
		/// </summary>
		/// <param name="colnum">Column of interest</param>
		/// <returns></returns>
		public static Color GetContrastingColour(int colnum)
		{
			// The palette repeats every 21 columns, so column 24 uses entry 3. A negative column
			// stays negative after the remainder and indexes outside the array.
			colnum %= 21;
			string[] colours = {"#E41A1C", "#0000FF", "#00FF00", "#FFA500", "#E7298A",
				"#000080", "#00FFFF", "#008000", "#999999", "#800080", "#008080",
				"#000000", "#FF4500", "#FFFF00", "#4DAF4A", "#800000", "#A65628",
				"#F781BF", "#1B9E77", "#808000", "#377EB8"};

			string s = colours[colnum];
			// Each entry is #RRGGBB text, and each pair of hex digits becomes one channel, so
			// #FFA500 gives 255, 165, 0.
			int red = Convert.ToInt32(s.Substring(1, 2), 16);
			int green = Convert.ToInt32(s.Substring(3, 2), 16);
			int blue = Convert.ToInt32(s.Substring(5, 2), 16);

			return Color.FromArgb(red, green, blue);

		}
		/// <summary>
		/// Turns each point (x[i], y[i]) about the vertical by Heading[i] degrees, with pitch and
		/// roll zero. The scalar call then reduces to newx = x cos h + y sin h and newy = y cos h -
		/// x sin h, so heading 90 sends (1, 0) to about (0, -1). Heading sets the count, so x and y
		/// must be at least as long. A null output vector is skipped.
		/// </summary>
		public static void Rotate(CenterSpace.NMath.Core.DoubleVector Heading, CenterSpace.NMath.Core.DoubleVector x, CenterSpace.NMath.Core.DoubleVector y, CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy)
		{
			for (int i = 0; i < Heading.Length; i++)
			{
				PitchRollHeading(0, 0, Heading[i], x[i], y[i], 0, true, out  double _x, out  double _y, out  double _h);
				if (newx is not null) { newx[i] = _x; }
				if (newy is not null) { newy[i] = _y; }
			}
		}

		/// <summary>
		/// Convert a double to a string, returning an empty string if the double is NaN
		/// </summary>
		/// <param name="dbl">source</param>
		/// <param name="format">format for the output</param>
		/// <returns></returns>
		public static string Double2String(double dbl, string format)
		{
			// Together with String2Double, this makes NaN and the empty string stand for each
			// other, so a missing value survives a write and read. Formatting uses the current
			// culture.
			if (double.IsNaN(dbl))
				return "";
			return dbl.ToString(format);
		}

		/// <summary>
		/// Convert a string to a double, returning NaN if it cannot be parsed
		/// </summary>
		/// <param name="instring">source</param>
		/// <returns></returns>
		public static double String2Double(string instring)
		{
			// Parsing uses the current culture. Null, empty or unparsable text gives NaN.
			if (!double.TryParse(instring, out double d))
				d = double.NaN;
			return d;
		}


		/// <summary>
		/// Get the new position after a pitch roll and heading operation
		/// </summary>
		/// <param name="Pitch">pitch</param>
		/// <param name="Roll">roll</param>
		/// <param name="Heading">heading</param>
		/// <param name="x">initial x</param>
		/// <param name="y">initial y</param>
		/// <param name="height">initial height</param>
		/// <param name="prFirst">Apply PR before Heading</param>
		/// <param name="newx">adjusted x</param>
		/// <param name="newy">adjusted y</param>
		/// <param name="newheight">adjusted height</param>
		public static void PitchRollHeading(CenterSpace.NMath.Core.DoubleVector Pitch, CenterSpace.NMath.Core.DoubleVector Roll, CenterSpace.NMath.Core.DoubleVector Heading,
		double x, double y, double height,
		bool prFirst,
		CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy, CenterSpace.NMath.Core.DoubleVector newheight)
		{
			// One fixed point is turned by each orientation in turn, giving one result per
			// element. Pitch sets the count; Roll, Heading and any non-null outputs must be at
			// least as long.
			for (int i = 0; i < Pitch.Length; i++)
			{
				PitchRollHeading(Pitch[i], Roll[i], Heading[i],
					x, y, height,
					prFirst,
					out double _x, out double _y, out double _h);

				if (newx is not null) { newx[i] = _x; }
				if (newy is not null) { newy[i] = _y; }
				if (newheight is not null) { newheight[i] = _h; }
			}
		}
		public static void PitchRollHeading(double Pitch, double Roll, double Heading,
			CenterSpace.NMath.Core.DoubleVector x, CenterSpace.NMath.Core.DoubleVector y, CenterSpace.NMath.Core.DoubleVector height,
			bool prFirst,
			CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy, CenterSpace.NMath.Core.DoubleVector newheight)
		{
			// One orientation is applied to every point. Unlike the other vector overloads, the
			// outputs are written without null checks, so all three must be supplied and be at
			// least as long as x.
			for (int i = 0; i < x.Length; i++)
			{
				PitchRollHeading(Pitch, Roll, Heading,
					x[i], y[i], height[i],
					prFirst,
					out double _x, out double _y, out double _h);
				newx[i] = _x;
				newy[i] = _y;
				newheight[i] = _h;
			}
		}
		public static void PitchRollHeading(CenterSpace.NMath.Core.DoubleVector Pitch, CenterSpace.NMath.Core.DoubleVector Roll, CenterSpace.NMath.Core.DoubleVector Heading,
		CenterSpace.NMath.Core.DoubleVector x, CenterSpace.NMath.Core.DoubleVector y, CenterSpace.NMath.Core.DoubleVector height,
		bool prFirst,
		CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy, CenterSpace.NMath.Core.DoubleVector newheight)
		{
			// Point i is turned by orientation i. x sets the count for every other vector, and
			// null outputs are skipped.
			for (int i = 0; i < x.Length; i++)
			{
				PitchRollHeading(Pitch[i], Roll[i], Heading[i],
					x[i], y[i], height[i],
					prFirst,
						out double _x, out double _y, out double _h);

				if (newx is not null) { newx[i] = _x; }
				if (newy is not null) { newy[i] = _y; }
				if (newheight is not null) { newheight[i] = _h; }
			}
		}

		public static void PitchRollHeading(CenterSpace.NMath.Core.DoubleVector Pitch, CenterSpace.NMath.Core.DoubleVector Roll, double Heading,
	CenterSpace.NMath.Core.DoubleVector x, CenterSpace.NMath.Core.DoubleVector y, CenterSpace.NMath.Core.DoubleVector height,
	bool prFirst,
	CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy, CenterSpace.NMath.Core.DoubleVector newheight)
		{
			// Pitch and roll vary per point, while a single heading is shared by all points.
			for (int i = 0; i < x.Length; i++)
			{
				PitchRollHeading(Pitch[i], Roll[i], Heading,
					x[i], y[i], height[i],
					prFirst,
						out double _x, out double _y, out double _h);

				if (newx is not null) { newx[i] = _x; }
				if (newy is not null) { newy[i] = _y; }
				if (newheight is not null) { newheight[i] = _h; }
			}
		}



		public static void PitchRollHeading(CenterSpace.NMath.Core.DoubleVector Pitch, CenterSpace.NMath.Core.DoubleVector Roll,
	double x, double y, double height,
	CenterSpace.NMath.Core.DoubleVector newx, CenterSpace.NMath.Core.DoubleVector newy, CenterSpace.NMath.Core.DoubleVector newheight)
		{
			for (int i = 0; i < Pitch.Length; i++)
			{
				// Heading 0 with prFirst true applies only pitch and roll to the fixed point, once
				// per orientation.
				PitchRollHeading(Pitch[i], Roll[i], 0,
					x, y, height,
					true,
						out double _x, out double _y, out double _h);

				if (newx is not null) { newx[i] = _x; }
				if (newy is not null) { newy[i] = _y; }
				if (newheight is not null) { newheight[i] = _h; }
			}
		}


		/// <summary>
		/// Do the pitch roll heading calculation
		/// </summary>
		/// <param name="Pitch">degree</param>
		/// <param name="Roll">degree</param>
		/// <param name="Heading">degree</param>
		/// <param name="x">meter</param>
		/// <param name="y">meter</param>
		/// <param name="height">meter</param>
		/// <param name="prFirst">if true apply pitch, roll, heading. If false apply heading pitch roll.</param>
		/// <param name="newx">meter</param>
		/// <param name="newy">meter</param>
		/// <param name="newheight">meter</param>
		public static void PitchRollHeading(double Pitch, double Roll, double Heading,
		double x, double y, double height,
		bool prFirst,
		out double newx, out double newy, out double newheight)
		{
			double dr = 0.017453292519943295; //radians per degree

			// The heading turn is worked out once. It is applied to the input when prFirst is
			// false, or to the tilted result when it is true. It moves only x and y, never the
			// height.
			double hr = dr * Heading;
			double sh = Math.Sin(hr);
			double ch = Math.Cos(hr);

			double prx, pry;
			if (prFirst)
			{
				prx = x;
				pry = y;
			}
			else
			{
				prx = x * ch + y * sh;
				pry = y * ch - x * sh;
			}

			// spp is the sine of pitch and spr the sine of negated roll. Together they are the
			// horizontal components of the tilted vertical axis.
			double
				spp = Math.Sin(dr * Pitch),
				spr = -Math.Sin(dr * Roll);

			double spp2plusspp2 = Math.Pow(spp, 2) + Math.Pow(spr, 2);

			// If the two sines would make that axis longer than 1, both are scaled down so cpcr
			// becomes 0 instead of the square root of a negative. Pitch 60 and roll 60 give 0.75 +
			// 0.75 = 1.5, so each sine is divided by about 1.2247 and has magnitude about 0.707.
			if (spp2plusspp2 > 1)
			{
				//normalise pitch and roll
				spp = spp / Math.Sqrt(spp2plusspp2);
				spr = spr / Math.Sqrt(spp2plusspp2);
				spp2plusspp2 = 1;
			}

			// cpcr is the vertical component left after the tilt. Since cpcr is never negative,
			// onepluscpcr is never below 1, so the divisions that follow cannot divide by zero.
			double cpcr = Math.Sqrt(1 - spp2plusspp2);
			double onepluscpcr = cpcr + 1;

			double calcx, calcy;

			// When cos(pitch) is not negative, the formulas are the rotation that turns (0, 0, 1)
			// onto (-spr, -spp, cpcr) about the horizontal axis perpendicular to both. Example:
			// pitch 30 and roll 0 give spp 0.5 and cpcr about 0.866, and the point (0, 1, 0)
			// becomes about (0, 0.866, 0.5).
			if (Math.Cos(dr * Pitch) >= 0)
			{
				calcx = prx * (1 - Math.Pow(spr, 2) / onepluscpcr) - pry * spr * spp / onepluscpcr - height * spr;
				calcy = pry * (1 - Math.Pow(spp, 2) / onepluscpcr) - prx * spp * spr / onepluscpcr - height * spp;
				newheight = prx * spr + pry * spp + height * cpcr;
			}
			else
			{
				// For pitch beyond plus or minus 90 degrees, cos is negative, and the signs change
				// so that (0, 0, 1) maps to (spr, -spp, -cpcr), below the horizontal.
				calcx = prx * (1 - Math.Pow(spr, 2) / onepluscpcr) - pry * spr * spp / onepluscpcr + height * spr;
				calcy = pry * (Math.Pow(spp, 2) / onepluscpcr - 1) + prx * spp * spr / onepluscpcr - height * spp;
				newheight = prx * spr + pry * spp - height * cpcr;
			}

			// With prFirst the heading turn comes last. Otherwise it was already applied to prx
			// and pry.
			if (prFirst)
			{
				newx = calcx * ch + calcy * sh;
				newy = calcy * ch - calcx * sh;
			}
			else
			{
				newx = calcx;
				newy = calcy;
			}

		}

		/// <summary>
		/// Caluclate the expected sensor orientation rotation matrix for the given pitch, roll
		/// and heading.
		/// </summary>
		/// <param name="Pitch">degree</param>
		/// <param name="Roll">degree</param>
		/// <param name="Heading">degree</param>
		/// <param name="prFirst">Else apply pitch, roll and heading</param>
		/// <param name="rot">Resulting 3x3 NMath matrix. If you pass null, nothing is returned.</param>
		public static void PitchRollHeading(double Pitch, double Roll, double Heading, bool prFirst, CenterSpace.NMath.Core.DoubleMatrix rot)
		{
			// rot must already be at least 3 by 3, because it is filled in place. A null matrix
			// makes the call do nothing.
			if (rot == null) return;
			//the rotation matric is just the pitch, roll and headng as applied
			//to a Identity matrix.
			double x, y, z;
			CenterSpace.NMath.Core.DoubleMatrix v = CenterSpace.NMath.Core.DoubleMatrix.Identity(3);
			// Column i receives the image of unit vector i. Every step of the scalar call is
			// linear in x, y and height, so multiplying rot by any point gives the same result as
			// calling the scalar overload on that point.
			for (int i = 0; i < 3; i++)
			{
				PitchRollHeading(Pitch, Roll, Heading, v[0, i], v[1, i], v[2, i], prFirst, out x, out y, out z);
				rot[0, i] = x;
				rot[1, i] = y;
				rot[2, i] = z;
			}
		}

		/// <summary>
		/// Calculate what the pitch roll and heading must have to be so a transformation,
		/// given its pitch roll and heading, rotates orig to new.
		/// </summary>
		/// <param name="rot">Rotation matrix</param>
		/// <param name="prFirst">The rotation was applied as Apply Pitch Roll, Heading. Else it was Apply Heading, Pitch, Roll</param>
		/// <param name="Pitch">The pitch, in degrees</param>
		/// <param name="Roll">The roll, in degrees</param>
		/// <param name="Heading">The heading in degrees</param>
		public static void UnPitchRollHeading(CenterSpace.NMath.Core.DoubleMatrix rot, bool prFirst, out double Pitch, out double Roll, out double Heading)
		{
			// A null matrix gives NaN for all three angles.
			if (rot == null)
			{
				Pitch = double.NaN;
				Roll = double.NaN;
				Heading = double.NaN;
				return;
			}

			// Using the elements of the matrix we need to get the
			// rotations that are applied to a vector by the matrix.
			double rad2deg = 180 / Math.PI;
			double c, s;
			// When heading is applied last, it never changes the height row. Row 2 therefore
			// depends only on pitch and roll, and those angles come straight from the arcsines of
			// rot[2,0] and rot[2,1].
			if (prFirst)
			{
				//apply pitch and roll, then heading
				Roll = Math.Asin(rot[2, 0]) * rad2deg;
				Pitch = -Math.Asin(rot[2, 1]) * rad2deg;

				// tmp is the squared horizontal length of that tilt. It scales the heading cosine
				// c and sine s, which are combined from the third column and the bottom row.
				double tmp = Math.Pow(rot[2, 0], 2) + Math.Pow(rot[2, 1], 2);
				if (tmp == 0 && rot[2, 2] >= 0)
				{
					// Level orientation: only the heading turn remains in the top-left block.
					c = rot[0, 0];
					s = rot[0, 1];
				}
				else if (rot[2, 2] >= 0)
				{
					c = (-rot[2, 0] * rot[0, 2] - rot[2, 1] * rot[1, 2]) / tmp;
					s = (rot[2, 0] * rot[1, 2] - rot[2, 1] * rot[0, 2]) / tmp;
				}
				else //2 degree solutions exist
				{
					// A negative rot[2,2] means the vertical axis ends up below the horizontal, so
					// pitch takes its other arcsine solution. An arcsine of 30 becomes 150; one of
					// -30 becomes 210 and folds to -150.
					Pitch = 180 - Pitch; //find a new solution using 360-p
					Pitch = (fmod(Pitch + 180, 360) - 180); //normalise to +-180deg
					c = (rot[2, 0] * rot[0, 2] - rot[2, 1] * rot[1, 2]) / tmp;
					s = (-rot[2, 0] * rot[1, 2] - rot[2, 1] * rot[0, 2]) / tmp;
				}
			}
			else
			{
				//pitch roll and heading
				Roll = -Math.Asin(rot[0, 2]) * rad2deg;
				// With heading applied first, the tilt is the last step and column 2 depends only
				// on pitch and roll. Roll, above, and pitch therefore come from rot[0,2] and
				// rot[1,2].
				Pitch = Math.Asin(rot[1, 2]) * rad2deg;

				double tmp = Math.Pow(rot[0, 2], 2) + Math.Pow(rot[1, 2], 2);
				if (tmp == 0 && rot[2, 2] >= 0)
				{
					// Level orientation: only the heading turn remains in the top-left block.
					c = rot[0, 0];
					s = rot[0, 1];
				}
				else if (rot[2, 2] >= 0)
				{
					c = (-rot[0, 2] * rot[2, 0] - rot[1, 2] * rot[2, 1]) / tmp;
					s = (-rot[0, 2] * rot[2, 1] + rot[1, 2] * rot[2, 0]) / tmp;
				}
				else //2 degree solutions exist
				{
					Pitch = 180 - Pitch; //find a new solution using 360-p
					Pitch = (fmod(Pitch + 180, 360) - 180); //normalise to +-180deg
					c = (rot[0, 2] * rot[2, 0] - rot[1, 2] * rot[2, 1]) / tmp;
					s = (rot[0, 2] * rot[2, 1] + rot[1, 2] * rot[2, 0]) / tmp;
				}
			}

			// Atan2 uses the signs of both s and c, so the heading covers the whole circle, from
			// -180 to 180 degrees after the sign change.
			Heading = -Math.Atan2(s, c) * rad2deg;

		}

		/// <summary>
		/// replacement for fmod written in C#
		/// </summary>
		/// <remarks>
		/// As published in http://stackoverflow.com/questions/6614970/built-in-function-to-do-modulus-in-c-sharp
		/// </remarks>
		/// <param name="x">the top</param>
		/// <param name="y">the bottom</param>
		/// <returns>x % y</returns>
		public static double fmod(double x, double y)
		{
			if (y == 0)
				return double.NaN;
			// The remainder keeps the sign of x, as C's fmod does: fmod(390, 360) is 30 and
			// fmod(-30, 360) is -30. A zero divisor returns NaN.
			return x - y * Math.Truncate(x / y);
		}
	}
}

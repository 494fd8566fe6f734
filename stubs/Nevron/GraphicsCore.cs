/*
 * Stand-in for the chart library's graphics types (not available here): fill, stroke, frame and
 * font styles, lengths, points, sizes, ranges and the JPEG export format. They only hold values;
 * the stand-in chart control reads the colours and ranges when it draws.
 */
using System.Drawing;

namespace Nevron.GraphicsCore
{
    public enum LinePattern { Solid, Dot, Dash }

    public enum NGraphicsUnit { Pixel, Point, Millimeter }

    public enum NRelativeUnit { ParentPercentage }

    public abstract class NFillStyle
    {
    }

    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class NStrokeStyle
    {
        public NStrokeStyle()
        {
        }

        public NStrokeStyle(float width, Color color)
        {
            Width = new NLength(width, NGraphicsUnit.Pixel);
            Color = color;
        }

        public Color Color { get; set; } = Color.Black;
        public NLength Width { get; set; } = new NLength(1, NGraphicsUnit.Pixel);
        public LinePattern Pattern { get; set; }
        public int Factor { get; set; } = 1;
    }

    public abstract class NFrameStyle
    {
    }

    public class NStandardFrameStyle : NFrameStyle
    {
        public Color InnerBorderColor { get; set; }
        public Color OuterBorderColor { get; set; }
    }

    public class NFontStyle
    {
        public NFontStyle(string sName, float fSize)
        {
            Name = sName;
            Size = fSize;
        }

        public string Name { get; }
        public float Size { get; }
    }

    public class NTextStyle
    {
        public NFontStyle FontStyle { get; set; } = new NFontStyle("Arial", 9);
        public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.Black);
    }

    public struct NLength
    {
        public NLength(float value, NGraphicsUnit unit)
        {
            Value = value;
            Relative = false;
        }

        public NLength(float value, NRelativeUnit unit)
        {
            Value = value;
            Relative = true;
        }

        public float Value { get; }
        public bool Relative { get; }
    }

    public struct NPointL
    {
        public NPointL(NLength x, NLength y)
        {
            X = x;
            Y = y;
        }

        public NLength X { get; }
        public NLength Y { get; }
    }

    public struct NSizeL
    {
        public NSizeL(NLength width, NLength height)
        {
            Width = width;
            Height = height;
        }

        public NLength Width { get; }
        public NLength Height { get; }
    }

    public struct NSize
    {
        public NSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    public struct NResolution
    {
        public NResolution(float dpiX, float dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public float DpiX { get; }
        public float DpiY { get; }
    }

    public class NRange1DD
    {
        public NRange1DD(double begin, double end)
        {
            Begin = begin;
            End = end;
        }

        public double Begin { get; }
        public double End { get; }

        public double GetBeginValue()
        {
            return Begin;
        }

        public double GetEndValue()
        {
            return End;
        }
    }

    public class NJpegImageFormat
    {
        public int Quality { get; set; } = 75;
    }
}

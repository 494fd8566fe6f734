/*
 * Tests of the drawing libraries: a small DXF text with a line and a circle on a layer decodes,
 * measures and renders (Dxf, DxfPreview); the numeric marker generator grades the ticks of a
 * range; the X/Y viewport fits and draws a channel with world Y up; XYView draws a series. The
 * controls paint, so these run under a display (xvfb). The chart assembly is referenced under the
 * alias Charts, because the performance-log viewer holds its own copies of some of its classes.
 */
extern alias Charts;

using System.Drawing;
using System.Windows.Forms;
using Charts::Ixmebex.UIControls;
using Ixmebex.Dxf;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class ChartDxfTests
    {
        private const string LineAndCircle =
            "0\nSECTION\n2\nTABLES\n0\nTABLE\n2\nLAYER\n70\n1\n" +
            "0\nLAYER\n2\nOutline\n70\n0\n62\n3\n6\nCONTINUOUS\n0\nENDTAB\n0\nENDSEC\n" +
            "0\nSECTION\n2\nENTITIES\n" +
            "0\nLINE\n8\nOutline\n10\n0.0\n20\n0.0\n30\n0.0\n11\n10.0\n21\n4.0\n31\n0.0\n" +
            "0\nCIRCLE\n8\nOutline\n10\n12.0\n20\n2.0\n30\n0.0\n40\n3.0\n" +
            "0\nENDSEC\n0\nEOF\n";

        private static int CountPixels(Bitmap bmp, Color colour)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                    {
                        n++;
                    }
                }
            }
            return n;
        }

        [TestMethod]
        public void Dxf_DecodesLineAndCircleOnLayer_ExtentAndPreviewRender()
        {
            Dxf dxf = new Dxf();
            Assert.IsTrue(dxf.DecodeString(LineAndCircle.Replace("\n", "\r\n")));

            Assert.AreEqual(2, dxf.Model.EntityContainer.Count);
            DL_LineData line = (DL_LineData)dxf.Model.EntityContainer[0];
            DL_CircleData circle = (DL_CircleData)dxf.Model.EntityContainer[1];
            Assert.AreEqual(10.0, line.X2);
            Assert.AreEqual(3.0, circle.Radius);
            Assert.IsNotNull(dxf.Model.LayerContainer.Find("outline"));
            Assert.AreEqual("CONTINUOUS", circle.Attributes.LineType, "BYLAYER line type comes from the layer");
            Assert.AreEqual(3u, circle.Attributes.Color, "BYLAYER colour comes from the layer");

            // Line 0..10 x 0..4 and circle 9..15 x -1..5.
            Assert.AreEqual(0.0, dxf.Extent.MinX, 1e-3);
            Assert.AreEqual(-1.0, dxf.Extent.MinY, 1e-3);
            Assert.AreEqual(5.0, dxf.Extent.MaxY, 1e-3);
            Assert.AreEqual(15.0, dxf.Extent.Width, 1e-3);
            Assert.AreEqual(6.0, dxf.Extent.Height, 1e-3);

            Assert.IsFalse(new Dxf().DecodeString("0\nSECTION\nxx\nENTITIES\n"), "a malformed group code fails");

            using (Form form = new Form())
            using (DxfPreview preview = new DxfPreview())
            {
                form.ClientSize = new Size(300, 300);
                form.Controls.Add(preview);
                form.Show();
                Assert.IsTrue(preview.LoadShapeFromString(LineAndCircle), "the preview painted the shape");

                using (Bitmap bmp = new Bitmap(preview.Width, preview.Height))
                {
                    preview.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    Assert.IsTrue(CountPixels(bmp, Color.LimeGreen) > 50, "line and circle drawn in the fore colour");
                }
                form.Close();
            }
        }

        [TestMethod]
        public void Dxf_BlockInsertDrawnAtFitScale()
        {
            // A circle of radius 2 in a block, inserted at (10,10): extent 8..12 on both axes.
            Dxf dxf = new Dxf();
            Assert.IsTrue(dxf.DecodeString(
                "0\nSECTION\n2\nBLOCKS\n0\nBLOCK\n8\n0\n2\nB\n70\n0\n10\n0.0\n20\n0.0\n30\n0.0\n" +
                "0\nCIRCLE\n8\n0\n10\n0.0\n20\n0.0\n30\n0.0\n40\n2.0\n0\nENDBLK\n0\nENDSEC\n" +
                "0\nSECTION\n2\nENTITIES\n0\nINSERT\n8\n0\n2\nB\n10\n10.0\n20\n10.0\n30\n0.0\n0\nENDSEC\n0\nEOF\n"));
            Assert.AreEqual(4.0, dxf.Extent.Width, 1e-3);

            // Fitted into 100 units at one pixel per unit (scale 25), the circle fills 0..100.
            dxf.Color = Color.Red;
            using (Bitmap bmp = new Bitmap(101, 101))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                dxf.Render(g, 1f, new SizeF(100, 100), new PointF(-8 * 25f, 8 * 25f));
                int minX = bmp.Width, maxX = -1;
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        if (bmp.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                        {
                            minX = System.Math.Min(minX, x);
                            maxX = System.Math.Max(maxX, x);
                        }
                    }
                }
                Assert.AreEqual(0, minX, 2);
                Assert.AreEqual(100, maxX, 2);
            }
        }

        [TestMethod]
        public void MarkerGenerator_GradesTicksOfRange()
        {
            // 20 units over 200 pixels with a 20-pixel minimum gap: 2 units needed, so ticks every
            // 2.5, majors on the tens, labels on every second tick.
            MarkerGenerator_Base10 gen = new MarkerGenerator_Base10();
            gen.SetStartUnitsWithoutRecalculatingScale(3);
            gen.SetSpanUnitsWithoutRecalculatingScale(20);
            gen.SpanPixels = 200;

            Assert.AreEqual(2.5, gen.MarkerGapUnits);
            Assert.AreEqual(8, gen.MarkerInfo_Base10.Count);
            MarkerInfo_Base10 first = gen.MarkerInfo_Base10[0];
            Assert.AreEqual(5.0, first.Units, 1e-9);
            Assert.AreEqual(20.0, first.Pixels, 1e-9);
            Assert.AreEqual(MarkerStyle.SemiMajor, first.Style);
            Assert.IsTrue(first.ShowLabel);
            Assert.AreEqual(MarkerStyle.Minor, gen.MarkerInfo_Base10[1].Style);
            Assert.IsFalse(gen.MarkerInfo_Base10[1].ShowLabel);
            Assert.AreEqual(MarkerStyle.Major, gen.MarkerInfo_Base10[2].Style);
            Assert.AreEqual(10.0, gen.MarkerInfo_Base10[2].Units, 1e-9);
            Assert.AreEqual(70.0, gen.MarkerInfo_Base10[2].Pixels, 1e-9);
            Assert.AreEqual(22.5, gen.MarkerInfo_Base10[7].Units, 1e-9);
        }

        [TestMethod]
        public void ViewPortXY_FitsChannelAndDrawsWithWorldYUp()
        {
            using (Form form = new Form())
            using (Scale_Base10 xScale = new Scale_Base10())
            using (Scale_Base10 yScale = new Scale_Base10())
            using (ViewPortXY view = new ViewPortXY())
            {
                Color colour = Color.FromArgb(255, 0, 255);
                GraphingChannelXY ch = new GraphingChannelXY(GraphingChannelXY.Content.Unknown, true, false, false, false, false,
                    "track", 2f, Color.White, colour, colour, 3f, GraphingChannelXY.Style.Lines, Orientation.Vertical, 1,
                    false, 0f, 0f, xScale, yScale, 0, 0, 0, 0, false, false);
                ch.Add(new GraphingChannelItemXY(null, "a", 0.0, 0.0, ""));
                ch.Add(new GraphingChannelItemXY(null, "b", 20.0, 10.0, ""));
                // The plot maps pixels downward from its top; a reversed Y scale puts world Y up.
                yScale.ReverseScale = true;
                view.GridVisible = false;
                view.Size = new Size(300, 200);
                form.Controls.Add(view);
                form.Show();
                view.AddChannel(ch);
                view.ZoomToFit(true, true);

                Assert.IsTrue(xScale.StartUnits <= 0 && xScale.StartUnits + xScale.SpanUnits >= 20, "X fitted to the data");
                Assert.IsTrue(yScale.StartUnits <= 0 && yScale.StartUnits + yScale.SpanUnits >= 10, "Y fitted to the data");

                using (Bitmap bmp = new Bitmap(view.Width, view.Height))
                {
                    view.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    int left = -1, leftY = 0, right = -1, rightY = 0;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                            {
                                if (left < 0)
                                {
                                    left = x;
                                    leftY = y;
                                }
                                right = x;
                                rightY = y;
                            }
                        }
                    }
                    Assert.IsTrue(right - left > 100, "the line spans most of the width");
                    Assert.IsTrue(rightY < leftY - 50, "larger world Y is higher on screen");
                }
                form.Close();
            }
        }

        [TestMethod]
        public void XYView_DrawsSeriesIntoBitmap()
        {
            using (Form form = new Form())
            using (XYView view = new XYView())
            {
                GraphingChannel ch = new GraphingChannel();
                ch.Name = "profile";
                ch.Colour = Color.FromArgb(0, 255, 255);
                ch.Width = 2f;
                for (int i = 0; i <= 10; i++)
                {
                    ch.Add(new PointF(i, i * i));
                }
                view.Size = new Size(300, 200);
                form.Controls.Add(view);
                form.Show();
                view.AddChannel(ch);
                view.ZoomToFit();

                Assert.AreSame(ch, view.GetChannel("profile"));
                Assert.IsTrue(view.XMin < 0 && view.XMin + view.XSpan > 10);
                using (Bitmap bmp = new Bitmap(view.Width, view.Height))
                {
                    view.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    Assert.IsTrue(CountPixels(bmp, ch.Colour) > 100, "the series is drawn");
                }
                form.Close();
            }
        }

        [TestMethod]
        public void XYView_NoDataOrOnePointChannelKeepsViewAndLaterSeries()
        {
            using (Form form = new Form())
            using (XYView view = new XYView())
            {
                view.Size = new Size(300, 200);
                form.Controls.Add(view);
                form.Show();
                view.ZoomToFit();
                Assert.IsFalse(float.IsInfinity(view.XSpan) || float.IsInfinity(view.YSpan), "no data keeps a finite view");

                GraphingChannel dot = new GraphingChannel();
                dot.Name = "dot";
                dot.Add(new PointF(5, 50));
                view.AddChannel(dot);
                view.ZoomToFit();
                Assert.IsTrue(view.XMin < 5 && view.XMin + view.XSpan > 5 && view.YMin < 50 && view.YMin + view.YSpan > 50, "a lone point is fitted with a window around it");

                GraphingChannel ch = new GraphingChannel();
                ch.Name = "profile";
                ch.Colour = Color.FromArgb(0, 255, 255);
                ch.Width = 2f;
                for (int i = 0; i <= 10; i++)
                {
                    ch.Add(new PointF(i, i * i));
                }
                view.AddChannel(ch);
                view.ZoomToFit();
                using (Bitmap bmp = new Bitmap(view.Width, view.Height))
                {
                    view.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    Assert.IsTrue(CountPixels(bmp, ch.Colour) > 100, "a one-point channel does not stop the series after it");
                }
                form.Close();
            }
        }
    }
}

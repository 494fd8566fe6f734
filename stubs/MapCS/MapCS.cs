/*
 * Stand-in for the outside map control MapCS (not served on NuGet): a WinForms control that draws
 * an equirectangular latitude/longitude grid and marks the position set through Latitude and
 * Longitude (degrees).
 */
using System.Drawing;
using System.Windows.Forms;

public class MapCS : UserControl
{
    private double m_dLatitude;
    private double m_dLongitude;

    public MapCS()
    {
        DoubleBuffered = true;
        BackColor = Color.LightSteelBlue;
    }

    public double Latitude
    {
        get { return m_dLatitude; }
        set { m_dLatitude = value; Invalidate(); }
    }

    public double Longitude
    {
        get { return m_dLongitude; }
        set { m_dLongitude = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        int w = ClientSize.Width;
        int h = ClientSize.Height;
        using (Pen gridPen = new Pen(Color.SlateGray))
        {
            for (int lon = -180; lon <= 180; lon += 30)
            {
                float x = (float)((lon + 180.0) / 360.0 * w);
                e.Graphics.DrawLine(gridPen, x, 0, x, h);
            }
            for (int lat = -90; lat <= 90; lat += 30)
            {
                float y = (float)((90.0 - lat) / 180.0 * h);
                e.Graphics.DrawLine(gridPen, 0, y, w, y);
            }
        }
        float px = (float)((m_dLongitude + 180.0) / 360.0 * w);
        float py = (float)((90.0 - m_dLatitude) / 180.0 * h);
        e.Graphics.FillEllipse(Brushes.Red, px - 4, py - 4, 8, 8);
    }
}

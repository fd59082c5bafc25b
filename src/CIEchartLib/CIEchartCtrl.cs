// CIE 1931 (x, y) chromaticity chart control: spectral locus, Planckian locus, grid, named markers and drag-to-zoom.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace CIEchartLib
{
    /// <summary>
    /// A named point drawn on the chart, in the chart's own coordinates.
    /// </summary>
    public class CIEchartMarker
    {
        /// <summary>
        /// The name is drawn up and to the right of the marker's cross.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// X and Y go to ToPixel as they are, with no FromXY conversion, so they must already be in
        /// the chart's coordinates: x, y here, or u', v' on the CIE 1976 chart.
        /// </summary>
        public float X { get; set; }
        public float Y { get; set; }
        /// <summary>
        /// Hidden markers stay in the list and keep their index, but DrawChart skips them.
        /// </summary>
        public bool Visible { get; set; }
    }

    /// <summary>
    /// Draws the chart by mapping fixed data through FromXY into chart coordinates, then through
    /// the current view into pixels. A derived chart changes only the axis ranges, the axis names
    /// and FromXY. The view starts at the full range, and a left-button drag inside the plot area
    /// narrows it to the dragged box. DrawChart does the drawing both for the screen and for
    /// SavePictureAs.
    /// </summary>
    public class CIEchartCtrl : UserControl
    {
        // -----------------------------------------------
        // Constants
        // -----------------------------------------------

        // Space around the plot area, in pixels (left and bottom hold the axis labels)
        private const int MarginLeft = 30;
        private const int MarginRight = 12;
        private const int MarginTop = 10;
        private const int MarginBottom = 22;

        // Drags smaller than this (in pixels, on either side) do not zoom
        private const int MinZoomDrag = 5;

        // CIE 1931 2 degree observer spectral locus, 380 to 700 nm in 5 nm steps: x, y pairs
        private static readonly double[,] SpectralLocus =
        {
            { 0.1741, 0.0050 }, { 0.1740, 0.0050 }, { 0.1738, 0.0049 }, { 0.1736, 0.0049 },
            { 0.1733, 0.0048 }, { 0.1730, 0.0048 }, { 0.1726, 0.0048 }, { 0.1721, 0.0048 },
            { 0.1714, 0.0051 }, { 0.1703, 0.0058 }, { 0.1689, 0.0069 }, { 0.1669, 0.0086 },
            { 0.1644, 0.0109 }, { 0.1611, 0.0138 }, { 0.1566, 0.0177 }, { 0.1510, 0.0227 },
            { 0.1440, 0.0297 }, { 0.1355, 0.0399 }, { 0.1241, 0.0578 }, { 0.1096, 0.0868 },
            { 0.0913, 0.1327 }, { 0.0687, 0.2007 }, { 0.0454, 0.2950 }, { 0.0235, 0.4127 },
            { 0.0082, 0.5384 }, { 0.0039, 0.6548 }, { 0.0139, 0.7502 }, { 0.0389, 0.8120 },
            { 0.0743, 0.8338 }, { 0.1142, 0.8262 }, { 0.1547, 0.8059 }, { 0.1929, 0.7816 },
            { 0.2296, 0.7543 }, { 0.2658, 0.7243 }, { 0.3016, 0.6923 }, { 0.3373, 0.6589 },
            { 0.3731, 0.6245 }, { 0.4087, 0.5896 }, { 0.4441, 0.5547 }, { 0.4788, 0.5202 },
            { 0.5125, 0.4866 }, { 0.5448, 0.4544 }, { 0.5752, 0.4242 }, { 0.6029, 0.3965 },
            { 0.6270, 0.3725 }, { 0.6482, 0.3514 }, { 0.6658, 0.3340 }, { 0.6801, 0.3197 },
            { 0.6915, 0.3083 }, { 0.7006, 0.2993 }, { 0.7079, 0.2920 }, { 0.7140, 0.2859 },
            { 0.7190, 0.2809 }, { 0.7230, 0.2770 }, { 0.7260, 0.2740 }, { 0.7283, 0.2717 },
            { 0.7300, 0.2700 }, { 0.7311, 0.2689 }, { 0.7320, 0.2680 }, { 0.7327, 0.2673 },
            { 0.7334, 0.2666 }, { 0.7340, 0.2660 }, { 0.7344, 0.2656 }, { 0.7346, 0.2654 },
            { 0.7347, 0.2653 }
        };

        // -----------------------------------------------
        // Fields
        // -----------------------------------------------
        private readonly List<CIEchartMarker> markers = new List<CIEchartMarker>();

        // Visible range, in chart coordinates
        private double viewMinX;
        private double viewMaxX;
        private double viewMinY;
        private double viewMaxY;
        /// <summary>
        /// Set only by a finished drag of at least MinZoomDrag pixels each way, and cleared by
        /// ResetView.
        /// </summary>
        private bool zoomed = false;

        // Rubber band state, in pixels
        private bool dragging = false;
        /// <summary>
        /// Both corners are clamped into the plot area, so the zoom box never reaches outside the
        /// current view.
        /// </summary>
        private Point dragStart;
        private Point dragEnd;

        // -----------------------------------------------
        // Properties set by the forms
        // -----------------------------------------------
        public bool ControlKeyPressed { get; set; }
        public bool GamutEnabled { get; set; }
        public Color GridColor { get; set; } = Color.FromArgb(190, 190, 190);
        public bool LimitCoordinates { get; set; }
        public Color PlanckianLocusColor { get; set; } = Color.Gray;
        public bool ShowEdges { get; set; }
        public bool ShowGrid { get; set; } = true;
        public bool ShowPlanckianLocus { get; set; } = true;
        public bool ShowReferenceLines { get; set; } = true;
        public bool ShowVectors { get; set; }
        public bool ShowWavelengths { get; set; }
        /// <summary>
        /// If this is set to null, DrawChart falls back to the control's Font.
        /// </summary>
        public Font TextFont { get; set; } = new Font("Arial", 8F);

        public int MarkersCount
        {
            get { return markers.Count; }
        }

        // -----------------------------------------------
        // Chart type specifics (overridden by the CIE 1976 chart)
        // -----------------------------------------------

        // Full range of the axes
        protected virtual double FullMaxX
        {
            // Views start at 0 on both axes and run to these maxima. ResetView reads them through
            // virtual calls, so a derived chart's values apply even when it runs from this class's
            // constructor.
            get { return 0.8; }
        }
        protected virtual double FullMaxY
        {
            get { return 0.9; }
        }

        // Axis names
        protected virtual string XAxisName
        {
            get { return "x"; }
        }
        protected virtual string YAxisName
        {
            get { return "y"; }
        }

        /// <summary>
        /// Converts a CIE 1931 x, y chromaticity into the chart's coordinates.
        /// </summary>
        protected virtual PointF FromXY(double x, double y)
        {
            // The base chart plots x, y unchanged. The conversion is applied only to the spectral
            // and Planckian loci, not to markers.
            return new PointF((float)x, (float)y);
        }

        // -----------------------------------------------
        // Construction
        // -----------------------------------------------
        public CIEchartCtrl()
        {
            // Double buffering stops the flicker that would come from OnMouseMove invalidating on
            // every move of a drag. ResizeRedraw repaints the whole control whenever its size
            // changes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            DoubleBuffered = true;
            // Sets the view to the full range before the first paint, so ToPixel never divides by
            // a zero range.
            ResetView();
        }

        // -----------------------------------------------
        // Markers
        // -----------------------------------------------
        public CIEchartMarker GetMarker(int i)
        {
            // Indexes follow the order of the AddMarker calls; an index outside 0 to MarkersCount
            // - 1 makes the list throw.
            return markers[i];
        }

        public void AddMarker(float x, float y, string name, bool visible)
        {
            markers.Add(new CIEchartMarker { X = x, Y = y, Name = name, Visible = visible });
            // Each change invalidates the control so the next paint shows it.
            Invalidate();
        }

        public void EditMarker(int i, float x, float y)
        {
            markers[i].X = x;
            markers[i].Y = y;
            Invalidate();
        }

        public void ClearMarkers()
        {
            markers.Clear();
            Invalidate();
        }

        // -----------------------------------------------
        // Zoom
        // -----------------------------------------------
        public void ZoomOut()
        {
            ResetView();
            Invalidate();
        }

        public bool IsZoomed()
        {
            return zoomed;
        }

        private void ResetView()
        {
            viewMinX = 0;
            viewMaxX = FullMaxX;
            viewMinY = 0;
            viewMaxY = FullMaxY;
            zoomed = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts a drag. The start point is clamped into the plot area,
            // so a press in a margin begins at the nearest plot edge.
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                dragStart = ClampToPlot(e.Location, ClientSize);
                dragEnd = dragStart;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                dragEnd = ClampToPlot(e.Location, ClientSize);
                // Invalidating on every move redraws the chart and, through OnPaint, the dashed
                // box.
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any other button leaves a left-button drag running.
            if (!dragging || e.Button != MouseButtons.Left)
            {
                return;
            }
            dragging = false;
            dragEnd = ClampToPlot(e.Location, ClientSize);
            Rectangle r = DragRectangle();
            // A box narrower or shorter than MinZoomDrag counts as a click: the drag ends and the
            // view is kept.
            if (r.Width >= MinZoomDrag && r.Height >= MinZoomDrag)
            {
                // Convert the pixel corners into chart coordinates (pixel y grows downwards)
                PointF p1 = ToChart(new Point(r.Left, r.Bottom), ClientSize);
                // The bottom-left pixel gives the minimum and the top-right pixel the maximum.
                // Example: plot left 30, top 10, 400 by 190 pixels, view 0 to 0.8 and 0 to 0.9. A
                // box from (130, 105) to (230, 10) gives x from (130 - 30) / 400 * 0.8 = 0.2 to
                // 0.4, and y from (200 - 105) / 190 * 0.9 = 0.45 to 0.9.
                PointF p2 = ToChart(new Point(r.Right, r.Top), ClientSize);
                viewMinX = p1.X;
                viewMinY = p1.Y;
                viewMaxX = p2.X;
                viewMaxY = p2.Y;
                zoomed = true;
            }
            Invalidate();
        }

        private Rectangle DragRectangle()
        {
            // Min and max order the corners, so dragging in any direction gives the same
            // rectangle, with a size that is never negative.
            return Rectangle.FromLTRB(Math.Min(dragStart.X, dragEnd.X), Math.Min(dragStart.Y, dragEnd.Y),
                                      Math.Max(dragStart.X, dragEnd.X), Math.Max(dragStart.Y, dragEnd.Y));
        }

        // -----------------------------------------------
        // Coordinates
        // -----------------------------------------------
        private static Rectangle PlotArea(Size size)
        {
            // Width and height stay at least 1, so ToChart never divides by zero. For example, a
            // control 40 pixels wide gives 40 - 30 - 12 = -2, which is raised to 1.
            return new Rectangle(MarginLeft, MarginTop,
                                 Math.Max(1, size.Width - MarginLeft - MarginRight),
                                 Math.Max(1, size.Height - MarginTop - MarginBottom));
        }

        private static Point ClampToPlot(Point p, Size size)
        {
            Rectangle a = PlotArea(size);
            return new Point(Math.Max(a.Left, Math.Min(a.Right, p.X)), Math.Max(a.Top, Math.Min(a.Bottom, p.Y)));
        }

        // Chart coordinates to pixels
        private PointF ToPixel(double x, double y, Size size)
        {
            Rectangle a = PlotArea(size);
            // Pixel y counts down from the plot's bottom edge, so larger y values land higher.
            // Example: view 0 to 0.8, plot left 30, width 400; x 0.4 maps to 30 + 0.5 * 400 = 230.
            return new PointF((float)(a.Left + (x - viewMinX) / (viewMaxX - viewMinX) * a.Width),
                              (float)(a.Bottom - (y - viewMinY) / (viewMaxY - viewMinY) * a.Height));
        }

        // Pixels to chart coordinates
        private PointF ToChart(Point p, Size size)
        {
            Rectangle a = PlotArea(size);
            // This is the inverse of ToPixel for the same view and size.
            return new PointF((float)(viewMinX + (double)(p.X - a.Left) / a.Width * (viewMaxX - viewMinX)),
                              (float)(viewMinY + (double)(a.Bottom - p.Y) / a.Height * (viewMaxY - viewMinY)));
        }

        // -----------------------------------------------
        // Drawing
        // -----------------------------------------------
        protected override void OnPaint(PaintEventArgs e)
        {
            // The dashed rubber band is drawn on top of the chart only while dragging and only
            // here, so saved pictures never show it.
            DrawChart(e.Graphics, ClientSize);
            if (dragging)
            {
                using (Pen pen = new Pen(Color.Black))
                {
                    pen.DashStyle = DashStyle.Dash;
                    e.Graphics.DrawRectangle(pen, DragRectangle());
                }
            }
        }

        /// <summary>
        /// Saves what the control shows as a picture: PNG or JPEG by the file's extension, else BMP.
        /// </summary>
        public void SavePictureAs(string path)
        {
            // The extension is compared in lower case, so .PNG and .Jpg pick PNG and JPEG. Any
            // other extension, or none, is saved as BMP.
            string ext = Path.GetExtension(path).ToLower();
            ImageFormat format = (ext == ".png") ? ImageFormat.Png : ((ext == ".jpg" || ext == ".jpeg") ? ImageFormat.Jpeg : ImageFormat.Bmp);
            // The bitmap takes the current client size, at least 1 by 1, and DrawChart uses the
            // current view, so a zoomed chart is saved zoomed.
            using (Bitmap bmp = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    DrawChart(g, bmp.Size);
                }
                bmp.Save(path, format);
            }
        }

        private void DrawChart(Graphics g, Size size)
        {
            Rectangle area = PlotArea(size);
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Font font = TextFont ?? Font;
            using (Pen gridPen = new Pen(GridColor))
            using (Pen axisPen = new Pen(ForeColor))
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                // Grid and axes, every 0.1
                for (double v = Math.Ceiling(viewMinX * 10 - 1e-6) / 10; v <= viewMaxX + 1e-9; v += 0.1)
                {
                    // The first line is the first tenth at or above viewMinX. Subtracting 1e-6
                    // before Ceiling keeps a minimum a hair above a tenth, such as 0.20000001, on
                    // 0.2 instead of 0.3. The 1e-9 slack on the upper bound keeps the last line
                    // when repeated additions of 0.1 overshoot it.
                    float px = ToPixel(v, viewMinY, size).X;
                    if (ShowGrid)
                    {
                        g.DrawLine(gridPen, px, area.Top, px, area.Bottom);
                    }
                    if (ShowReferenceLines)
                    {
                        string s = v.ToString("0.0");
                        g.DrawLine(axisPen, px, area.Bottom, px, area.Bottom + 3);
                        g.DrawString(s, font, textBrush, px - g.MeasureString(s, font).Width / 2, area.Bottom + 4);
                    }
                }
                // The y axis uses the same stepping. Its labels sit left of the plot, centred on
                // their line.
                for (double v = Math.Ceiling(viewMinY * 10 - 1e-6) / 10; v <= viewMaxY + 1e-9; v += 0.1)
                {
                    float py = ToPixel(viewMinX, v, size).Y;
                    if (ShowGrid)
                    {
                        g.DrawLine(gridPen, area.Left, py, area.Right, py);
                    }
                    if (ShowReferenceLines)
                    {
                        string s = v.ToString("0.0");
                        SizeF ts = g.MeasureString(s, font);
                        g.DrawLine(axisPen, area.Left - 3, py, area.Left, py);
                        g.DrawString(s, font, textBrush, area.Left - 4 - ts.Width, py - ts.Height / 2);
                    }
                }
                if (ShowReferenceLines)
                {
                    g.DrawRectangle(axisPen, area);
                    // The axis names are drawn inside the plot area: x at the bottom right, y at
                    // the top left.
                    g.DrawString(XAxisName, font, textBrush, area.Right - g.MeasureString(XAxisName, font).Width, area.Bottom - font.Height);
                    g.DrawString(YAxisName, font, textBrush, area.Left + 2, area.Top);
                }

                // Everything from here on is clipped to the plot area, so loci and markers outside
                // a zoomed view stay out of the margins; ResetClip undoes the clip at the end.
                g.SetClip(area);
                // Spectral locus, closed by the line of purples
                PointF[] locus = new PointF[SpectralLocus.GetLength(0)];
                for (int i = 0; i < locus.Length; i++)
                {
                    // Each table point goes through FromXY and then ToPixel. DrawPolygon joins the
                    // last point back to the first, which draws the straight closing edge.
                    PointF c = FromXY(SpectralLocus[i, 0], SpectralLocus[i, 1]);
                    locus[i] = ToPixel(c.X, c.Y, size);
                }
                using (Pen locusPen = new Pen(ForeColor, 1.5f))
                {
                    g.DrawPolygon(locusPen, locus);
                }
                // Planckian locus, even steps in mired from 1667 K to 25000 K
                if (ShowPlanckianLocus)
                {
                    List<PointF> planck = new List<PointF>();
                    // Equal mired steps put points closer together in kelvin at low temperatures:
                    // the first two are about 1667 K and 1681 K. Starting near 599.9 mired, the
                    // last value to pass the check is about 44.9 mired (roughly 22300 K), which
                    // gives 112 points.
                    for (double mired = 1e6 / 1667; mired >= 1e6 / 25000; mired -= 5)
                    {
                        PointF xy = PlanckianXY(1e6 / mired);
                        PointF c = FromXY(xy.X, xy.Y);
                        planck.Add(ToPixel(c.X, c.Y, size));
                    }
                    using (Pen planckPen = new Pen(PlanckianLocusColor, 1.5f))
                    {
                        g.DrawLines(planckPen, planck.ToArray());
                    }
                }
                // Markers with their names
                using (Pen markerPen = new Pen(Color.Red, 1.5f))
                {
                    foreach (CIEchartMarker m in markers)
                    {
                        // Markers are drawn in list order, each as an 8-pixel red cross.
                        if (!m.Visible)
                        {
                            continue;
                        }
                        PointF p = ToPixel(m.X, m.Y, size);
                        g.DrawLine(markerPen, p.X - 4, p.Y, p.X + 4, p.Y);
                        g.DrawLine(markerPen, p.X, p.Y - 4, p.X, p.Y + 4);
                        g.DrawString(m.Name, font, textBrush, p.X + 5, p.Y - font.Height);
                    }
                }
                g.ResetClip();
            }
        }

        /// <summary>
        /// Planckian locus x, y for a colour temperature in kelvin (1667 to 25000 K), using the
        /// cubic spline approximation of Kim et al. (2002).
        /// </summary>
        private static PointF PlanckianXY(double t)
        {
            // x is a cubic in 1/t, with one set of coefficients up to 4000 K and another above it.
            // y is then a cubic in that x, with three ranges split at 2222 K and 4000 K. A t
            // outside 1667 to 25000 K is not rejected; the cubics are simply evaluated there.
            double t2 = t * t;
            double t3 = t2 * t;
            double x;
            if (t <= 4000)
            {
                x = -0.2661239e9 / t3 - 0.2343589e6 / t2 + 0.8776956e3 / t + 0.179910;
            }
            else
            {
                x = -3.0258469e9 / t3 + 2.1070379e6 / t2 + 0.2226347e3 / t + 0.240390;
            }
            double x2 = x * x;
            double x3 = x2 * x;
            double y;
            if (t <= 2222)
            {
                y = -1.1063814 * x3 - 1.34811020 * x2 + 2.18555832 * x - 0.20219683;
            }
            else if (t <= 4000)
            {
                y = -0.9549476 * x3 - 1.37418593 * x2 + 2.09137015 * x - 0.16748867;
            }
            else
            {
                y = 3.0817580 * x3 - 5.87338670 * x2 + 3.75112997 * x - 0.37001483;
            }
            return new PointF((float)x, (float)y);
        }
    }
}

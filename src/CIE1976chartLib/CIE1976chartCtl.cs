// CIE 1976 (u', v') chromaticity chart control: the CIE 1931 chart with its axes and loci in u', v'.
using System.Drawing;
using CIEchartLib;

namespace CIE1976chartLib
{
    public class CIE1976chartCtl : CIEchartCtrl
    {
        protected override double FullMaxX
        {
            get { return 0.7; }
        }
        protected override double FullMaxY
        {
            get { return 0.6; }
        }

        protected override string XAxisName
        {
            get { return "u'"; }
        }
        protected override string YAxisName
        {
            get { return "v'"; }
        }

        /// <summary>
        /// Converts a CIE 1931 x, y chromaticity into u', v'.
        /// </summary>
        protected override PointF FromXY(double x, double y)
        {
            double d = -2 * x + 12 * y + 3;
            return new PointF((float)(4 * x / d), (float)(9 * y / d));
        }
    }
}

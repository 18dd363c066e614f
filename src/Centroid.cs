/*
 * Computes the area-weighted centroid of the selected closed shapes and marks it with a new point
 * in the drawing, reached from a Draw menu item, Alt+C or a toolbar button. The plugin entry point
 * stores the host interface and registers these commands. Each command run converts the selection
 * to polylines, replacing arcs with straight segments. It then builds one CentroidData per closed
 * polyline and combines them. The largest shape counts as the outer boundary and every other shape
 * is subtracted from it as a hole.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using CamBam;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;

namespace Centroid
{
    /// <summary>
    /// Holds the area and centroid of one closed polygon, computed once at construction by the
    /// shoelace formula, plus a hole flag that flips the sign of its weighted contributions.
    /// </summary>
    internal class CentroidData
    {
        #region members

        /// <summary>
        /// Always non-negative, because CalculateArea returns an absolute value; the hole sign is
        /// applied only by the weighted properties.
        /// </summary>
        private double area;
        private double xCentroid;
        private double yCentroid;

        #endregion members

        #region properties

        #region public
        /// <summary>
        /// Set by the caller after construction; true makes WeightedX, WeightedY and SignedArea
        /// negative so the shape is subtracted from the combined centroid.
        /// </summary>
        public bool IsInside
        {
            get;
            set;
        }

        public Point3F Point
        {
            get
            {
                return new Point3F(this.X, this.Y, 0);
            }
        }

        public double Area
        {
            get
            {
                return Math.Abs(this.area);
            }
        }

        /// <summary>
        /// Centroid X times area, the term summed in the numerator of the combined centroid; for
        /// example a hole with area 4 and centroid X of 1 gives -4.
        /// </summary>
        public double WeightedX
        {
            get
            {
                return this.xCentroid * this.area * (this.IsInside ? -1 : 1);
            }
        }

        public double WeightedY
        {
            get
            {
                return this.yCentroid * this.area * (this.IsInside ? -1 : 1);
            }
        }

        /// <summary>
        /// Summed as the denominator of the combined centroid, so holes reduce the total area.
        /// </summary>
        public double SignedArea
        {
            get
            {
                return Math.Abs(this.area) * (this.IsInside ? -1 : 1);
            }
        }

        public double X
        {
            get
            {
                return this.xCentroid;
            }
        }

        public double Y
        {
            get
            {
                return this.yCentroid;
            }
        }
        #endregion public

        #endregion properties

        #region constructors
        /// <summary>
        /// Reads the polyline's points and may reverse it in place; the points are taken in order
        /// as the polygon's vertices.
        /// </summary>
        public CentroidData(Polyline polyline)
        {
            CentroidData.FindCentroid(polyline, out this.area, out this.xCentroid, out this.yCentroid);
        }
        #endregion constructors

        #region methods

        /// <summary>
        /// Uses the shoelace centroid formula: each edge from point i to point i+1 (wrapping to 0)
        /// adds (xi + xii) and (yi + yii) times the cross term xi*yii - xii*yi, and the sums are
        /// divided by six times the area.
        /// </summary>
        private static void FindCentroid(Polyline polyline, out double area, out double centroidX, out double centroidY)
        {
            // Reversing clockwise input makes the cross terms sum positive, so dividing by the
            // absolute area keeps the centroid's sign right.
            if (polyline.Direction == RotationDirection.CW)
            {
                polyline.Reverse();
            }

            area = CalculateArea(polyline);
            double cx = 0.0, cy = 0.0;
            for (int i = 0; i < polyline.Points.Count; i++)
            {
                // The modulo closes the polygon by pairing the last point with the first.
                int k = (i + 1) % polyline.Points.Count;
                double xi = polyline.Points[i].Point.X;
                double yi = polyline.Points[i].Point.Y;
                double xii = polyline.Points[k].Point.X;
                double yii = polyline.Points[k].Point.Y;
                cx += (xi + xii) * (xi * yii - xii * yi);
                cy += (yi + yii) * (xi * yii - xii * yi);
            }
            // A zero-area polygon, such as collinear points, makes this a division by zero, so the
            // coordinates become infinite or NaN under double arithmetic.
            centroidX = cx / (6 * area);
            centroidY = cy / (6 * area);
        }

        /// <summary>
        /// Shoelace sum of the edge cross terms, halved; for a 10 by 10 square this gives 100
        /// whatever the point order.
        /// </summary>
        private static double CalculateArea(Polyline polyline)
        {
            double area = 0.0;
            for (int i = 0; i < polyline.Points.Count; i++)
            {
                int k = (i + 1) % polyline.Points.Count;
                double xi = polyline.Points[i].Point.X;
                double yi = polyline.Points[i].Point.Y;
                double xii = polyline.Points[k].Point.X;
                double yii = polyline.Points[k].Point.Y;
                area += (xi * yii - xii * yi);
            }
            return Math.Abs(area / 2);
        }
        #endregion methods
    }

    /// <summary>
    /// Plugin class; all its state is static and shared by the menu item and the toolbar button,
    /// which run the same handler.
    /// </summary>
    public class Centroid
    {
        #region constants
        public const double PiDiv180 = Math.PI / 180.0;

        // release version
        internal const string ReleaseVersion = "1.2";
        #endregion constants

        #region members
        /// <summary>
        /// Set by InitPlugin and read by FindMenu and TransformedObjects, so neither works before
        /// InitPlugin has run.
        /// </summary>
        private static CamBamUI cambamInterface;

        /// <summary>
        /// One shared item created when the class is first used, so the text and icon come from the
        /// resources.
        /// </summary>
        private static readonly ToolStripMenuItem CentroidMenuItem = new ToolStripMenuItem
        {
            Text = Resources.Centroid,
            ShortcutKeys = Keys.Alt | Keys.C,
            ShowShortcutKeys = true,
            Image = Resources.CentroidIcon
        };
        #endregion members

        #region constructors
        public Centroid()
        { }
        #endregion constructors

        #region methods
        #region public
        // plugin initialize
        // receives the cambam interface
        public static void InitPlugin(CamBamUI theInterface)
        {
            // Must be stored before FindMenu runs, since FindMenu reads the host menus through it.
            cambamInterface = theInterface;

            //register addin
            CentroidMenuItem.Click += CentroidMenuItemClick;
            // Inserting at Count appends the item to the end of the Draw menu.
            ToolStripMenuItem tmi = FindMenu(MenuPositions.Draw);
            tmi.DropDownItems.Insert(tmi.DropDownItems.Count, CentroidMenuItem);

            // add custom button
            ThisApplication.TopWindow.Load += TopWindowLoad;
        }

        #endregion public

        #region private

        /// <summary>
        /// Combines all qualifying polylines into one centroid: sum of WeightedX over sum of
        /// SignedArea. Example: a 10 by 10 square at the origin (area 100, centroid 5,5) and a 2 by
        /// 2 hole centred at 1,1 give X = (500 - 4) / (100 - 4) = 5.1667.
        /// </summary>
        private static void CentroidMenuItemClick(object sender, EventArgs e)
        {
            Point3F minimum = new Point3F(double.MaxValue, double.MaxValue, double.MaxValue);
            Point3F maximum = new Point3F(double.MinValue, double.MinValue, double.MinValue);

            object[] selectedObjects = TransformedObjects();

            FindExtents(selectedObjects, ref minimum, ref maximum);
            // First pass only counts the qualifying polylines to size the array; both passes use
            // the same test, so the second fills it exactly.
            int numPolylines = 0;
            foreach (object o in selectedObjects)
            {
                Polyline p = o as Polyline;
                if (p != null && p.Closed && p.Points.Count > 2)
                {
                    numPolylines++;
                }
            }

            if (numPolylines > 0)
            {
                CentroidData[] polylineData = new CentroidData[numPolylines];
                int i = 0;
                // Starts at 0 with a threshold of 0, so if every area is zero the first polyline
                // is taken as the outer boundary.
                int maxAreaIndex = 0;
                double maxArea = 0;
                foreach (object o in selectedObjects)
                {
                    Polyline p = o as Polyline;
                    if (p != null && p.Closed && p.Points.Count > 2)
                    {
                        CentroidData cd = new CentroidData(p);
                        if (cd.Area > maxArea)
                        {
                            maxAreaIndex = i;
                            maxArea = cd.Area;
                        }
                        cd.IsInside = false;
                        polylineData[i++] = cd;
                    }
                }
                double numerX = 0;
                double denom = 0;
                double numerY = 0;
                for (i = 0; i < numPolylines; i++)
                {
                    // Only the largest shape is treated as solid; every other polyline is assumed
                    // to lie inside it as a hole, whether or not it does.
                    polylineData[i].IsInside = i != maxAreaIndex;
                    numerX += polylineData[i].WeightedX;
                    numerY += polylineData[i].WeightedY;
                    denom += polylineData[i].SignedArea;
                }
                double centroidX = numerX / denom;
                double centroidY = numerY / denom;

                // Coordinates are rounded to nine decimals before the marker point is added to the
                // drawing and selected.
                PointList pl = new PointList(new Point3F(Math.Round(centroidX,9), Math.Round(centroidY,9), 0));
                CamBamUI.MainUI.CADFileTree.CADFile.Add(pl);

                CamBamUI.MainUI.ActiveView.Select(pl);
            }
        }

        /// <summary>
        /// Widens the passed-in bounds by each polyline's extrema; non-polyline objects are skipped
        /// and the bounds stay unchanged if none are found.
        /// </summary>
        private static void FindExtents(IEnumerable<object> selectedObjects, ref Point3F minimum, ref Point3F maximum)
        {
            foreach (object o in selectedObjects)
            {
                var p = o as Polyline;
                if (p != null)
                {
                    // Per-polyline bounds start at extreme values and are filled by GetExtrema
                    // before being merged into the running bounds.
                    Point3F min = new Point3F(double.MinValue, double.MaxValue, double.MaxValue);
                    Point3F max = new Point3F(double.MinValue, double.MinValue, double.MinValue);
                    p.GetExtrema(ref min, ref max);
                    if (min.X < minimum.X)
                    {
                        minimum.X = min.X;
                    }
                    if (min.Y < minimum.Y)
                    {
                        minimum.Y = min.Y;
                    }
                    if (min.Z < minimum.Z)
                    {
                        minimum.Z = min.Z;
                    }
                    if (max.X > maximum.X)
                    {
                        maximum.X = max.X;
                    }
                    if (max.Y > maximum.Y)
                    {
                        maximum.Y = max.Y;
                    }
                    if (max.Z > maximum.Z)
                    {
                        maximum.Z = max.Z;
                    }
                }
            }
        }

        public enum MenuPositions
        { None, Draw, Edit, File, Help, Machining, Plugins, Script, Tools, View }

        /// <summary>
        /// Maps a menu position to the host's top-level menu item.
        /// </summary>
        private static ToolStripMenuItem FindMenu(MenuPositions menuPosition)
        {
            switch (menuPosition)
            {
                case MenuPositions.Draw:
                    return cambamInterface.Menus.mnuDraw;

                case MenuPositions.Edit:
                    return cambamInterface.Menus.mnuEdit;

                case MenuPositions.File:
                    return cambamInterface.Menus.mnuFile;

                case MenuPositions.Help:
                    return cambamInterface.Menus.mnuHelp;

                case MenuPositions.Machining:
                    return cambamInterface.Menus.mnuMachining;

                case MenuPositions.Plugins:
                    return cambamInterface.Menus.mnuPlugins;

                case MenuPositions.Script:
                    return cambamInterface.Menus.mnuScript;

                case MenuPositions.Tools:
                    return cambamInterface.Menus.mnuTools;

                case MenuPositions.View:
                    return cambamInterface.Menus.mnuView;
                // None and any unlisted value fall back to the Draw menu.
                default:
                    return cambamInterface.Menus.mnuDraw;
            }
        }

        // check if polyline has any arcs
        private static bool HasArcs(Polyline p)
        {
            // A non-zero bulge marks a segment that is an arc rather than a straight line.
            foreach (PolylineItem pi in p.Points)
            {
                if (pi.Bulge != 0)
                {
                    return true;
                }
            }
            return false;
        }

        // window has loaded, add custom button to the entity toolbar
        private static void TopWindowLoad(object sender, EventArgs e)
        {
            // Only the first ToolStripContainer among the main form's controls is searched, and
            // only its top panel.
            Form mainForm = ThisApplication.TopWindow;
            foreach (Control c in mainForm.Controls)
            {
                ToolStripContainer tsc = c as ToolStripContainer;
                if (tsc != null)
                {
                    foreach (Control c1 in tsc.TopToolStripPanel.Controls)
                    {
                        EntityToolStrip ets = c1 as EntityToolStrip;
                        if (ets != null)
                        {
                            ToolStripItem tsi = ets.Items.Add(Resources.CentroidIcon);

                            tsi.Click += CentroidMenuItemClick;
                            tsi.ToolTipText = Resources.CentroidTip;
                            // Stops after the first entity toolbar, so only one button is added.
                            break;
                        }
                    }
                    // Leaves after the first container even if it held no entity toolbar.
                    break;
                }
            }
        }

        // construct sub selection from selected objects
        private static object[] TransformedObjects()
        {
            // Collects polylines with arcs flattened to straight segments, so CentroidData's
            // shoelace sums, which ignore bulge, see the true outline.
            List<object> outputObjects = new List<object>();

            // construct selected objects
            var selectedObjects = cambamInterface.ActiveView.SelectedEntities;
            // Selected entities that cannot convert to polylines are silently dropped.
            foreach (object o in selectedObjects)
            {
                IToPolylines p = o as IToPolylines;

                if (p != null)
                {
                    // Any failure while flattening one polyline switches to the manual sampling in
                    // the catch block for that polyline only.
                    foreach (Polyline p2 in p.ConvertToPolylines(true))
                    {
                        try
                        {
                            if (HasArcs(p2))
                            {
                                // Replaces arcs with line segments at a tolerance of 0.00001
                                // drawing units.
                                var withoutArcs = p2.RemoveArcs(0.00001);
                                outputObjects.Add(withoutArcs);
                            }
                            else
                            {
                                outputObjects.Add(p2);
                            }
                        }
                        catch (Exception)
                        {

                            // add arc points
                            var pl = new PointList();

                            // new polyline
                            Polyline newP = new Polyline();

                            // Manual fallback: every vertex gets 100 points swept from it around
                            // its segment's centre, then all points form one new closed polyline.
                            for (int i = 0; i < p2.Points.Count; i++)
                            {
                                PolylineItem pi = p2.Points[i];
                                Point3F cent = pi.Point;
                                Arc a = null;
                                try
                                {
                                    // A failed sub-primitive lookup leaves the arc null so the
                                    // chord-based centre is used instead.
                                    a = p2.SubPrimitives[i] as Arc;
                                }
                                catch (Exception)
                                { }
                                // Bulge is the tangent of a quarter of the included angle, so this
                                // recovers the signed sweep; a bulge of 1 gives pi, a half circle.
                                double angleIncrement = Math.Atan(pi.Bulge) * 4.0;
                                double centerX = 0.0;
                                double centerY = 0.0;

                                // Without an Arc sub-primitive a bulge segment takes its centre from the
                                // chord to the next point; a straight one keeps the origin, which its
                                // zero increment makes harmless.
                                if (a != null)
                                {
                                    centerX = a.Point.X;
                                    centerY = a.Point.Y;
                                }
                                else if (pi.Bulge != 0)
                                {
                                    Point3F next = p2.Points[(i + 1) % p2.Points.Count].Point;
                                    // Distance from the chord midpoint to the centre along the
                                    // left normal, in chord lengths; from 0,0 to 2,0 with bulge 1
                                    // the offset is 0 and the centre is 1,0.
                                    double offset = (1 - pi.Bulge * pi.Bulge) / (4 * pi.Bulge);
                                    centerX = (cent.X + next.X) / 2 - (next.Y - cent.Y) * offset;
                                    centerY = (cent.Y + next.Y) / 2 + (next.X - cent.X) * offset;
                                }

                                // For a straight segment the centre is the origin, so radius and
                                // start angle just reproduce the vertex itself.
                                double deltaX = cent.X - centerX;
                                double deltaY = cent.Y - centerY;

                                double arcStart = Math.Atan2(deltaY, deltaX);
                                double arcStep = arcStart;
                                double arcRadius = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                                // Samples 100 angles from the start, stopping one step short of
                                // the sweep; the next vertex's samples supply the segment's end.
                                for (int j = 0; j < 100; j++)
                                {
                                    double newX = centerX + arcRadius * Math.Cos(arcStep);
                                    double newY = centerY + arcRadius * Math.Sin(arcStep);
                                    pl.Add(new Point3F(Math.Round(newX, 9), Math.Round(newY, 9), 0));

                                    // With a zero increment all 100 samples coincide, and repeated
                                    // points add nothing to the shoelace sums.
                                    arcStep += angleIncrement / 100.0;
                                }
                            }
                            foreach (Point3F pt in pl.Points)
                            {
                                newP.Add(pt);
                            }
                            // Closing the polyline makes it pass the Closed test in
                            // CentroidMenuItemClick.
                            newP.Closed = true;
                            outputObjects.Add(newP);
                        }
                    }
                }
            }
            return outputObjects.ToArray();
        }
        #endregion private
        #endregion methods
    }
}

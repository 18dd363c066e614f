using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CamBam;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;
using Xunit;

public class CentroidPluginTests
{
    // The plug-in keeps one menu item for the whole process, so it is loaded once.
    static readonly CamBamUI Ui = Load();
    static readonly Point3F[] SquareWithHoleCentroid = { new Point3F(-0.333333333, -0.333333333, 0) };

    static CamBamUI Load()
    {
        var ui = new CamBamUI();
        Centroid.Centroid.InitPlugin(ui);
        return ui;
    }

    static ToolStripItem MenuItem => Ui.Menus.mnuDraw.DropDownItems.Cast<ToolStripItem>().Last();

    // 4x4 square centred on the origin and 2x2 hole centred on (1,1), both anticlockwise.
    static Polyline Square() => Outline(-2, -2, 2, -2, 2, 2, -2, 2);
    static Polyline Hole() => Outline(0, 0, 2, 0, 2, 2, 0, 2);

    static Polyline Outline(params double[] xy)
    {
        var outline = new Polyline { Closed = true };
        for (int i = 0; i < xy.Length; i += 2)
        {
            outline.Add(new Point3F(xy[i], xy[i + 1], 0));
        }
        return outline;
    }

    // Selects the entities alone in an empty drawing, clicks, and returns the points added.
    static List<Point3F> Click(ToolStripItem item, params object[] selection)
    {
        Ui.CADFileTree.CADFile.Clear();
        Ui.ActiveView.SelectedEntities.Clear();
        Ui.ActiveView.SelectedEntities.AddRange(selection);
        item.PerformClick();
        return Ui.CADFileTree.CADFile.Cast<PointList>().SelectMany(p => p.Points).ToList();
    }

    [Fact]
    public void DrawMenuCommandAddsTheCentroidAsASelectedPoint()
    {
        Assert.Equal("Centroid", MenuItem.Text);
        Assert.Equal(Keys.Alt | Keys.C, ((ToolStripMenuItem)MenuItem).ShortcutKeys);
        Assert.Equal(SquareWithHoleCentroid, Click(MenuItem, Square(), Hole()));
        Assert.Same(Ui.CADFileTree.CADFile.Single(), Ui.ActiveView.SelectedEntities.Last());
    }

    [Fact]
    public void ToolbarButtonAddedOnLoadAddsTheCentroid()
    {
        ThisApplication.TopWindow.Show();
        var toolbar = (ToolStrip)((ToolStripContainer)ThisApplication.TopWindow.Controls[0]).TopToolStripPanel.Controls[0];
        ToolStripItem button = toolbar.Items.Cast<ToolStripItem>().Single();
        Assert.Equal("Add the centroid of the selected closed outlines", button.ToolTipText);
        Assert.Equal(SquareWithHoleCentroid, Click(button, Square(), Hole()));
    }

    [Fact]
    public void OpenOutlinesAndOutlinesOfFewerThanThreePointsAreIgnored()
    {
        Polyline open = Outline(5, 5, 9, 5, 9, 9);
        open.Closed = false;
        Assert.Equal(SquareWithHoleCentroid, Click(MenuItem, Square(), open, Hole(), Outline(5, 5, 9, 9)));
        Assert.Empty(Click(MenuItem, open, Outline(5, 5, 9, 9)));
        Assert.Empty(Click(MenuItem));
    }

    [Fact]
    public void ClockwiseOutlinesGiveTheSameCentroidAsTheirAnticlockwiseTwins()
    {
        Assert.Equal(Click(MenuItem, Square(), Hole()), Click(MenuItem, Outline(-2, 2, 2, 2, 2, -2, -2, -2), Outline(0, 2, 2, 2, 2, 0, 0, 0)));
        Assert.Equal(Click(MenuItem, Outline(1, 0, 3, 0, 3, 2)), Click(MenuItem, Outline(3, 2, 3, 0, 1, 0)));
    }

    [Fact]
    public void AnOutlineWithABulgeIsFlattenedFirst()
    {
        // Two points joined by a half circle (bulge 1) and a straight line: a half disc of radius 1.
        Polyline halfDisc = Outline(0, -1, 0, 1);
        halfDisc.Points[0].Bulge = 1;
        Point3F centroid = Click(MenuItem, halfDisc).Single();
        Assert.Equal(4 / (3 * Math.PI), centroid.X, 4);
        Assert.Equal(0, centroid.Y, 4);
    }

    // One entity drawn as several outlines, as a region converts to its boundary and its holes.
    class Region : IToPolylines
    {
        public Polyline[] Outlines;
        public Polyline[] ConvertToPolylines(bool join) => Outlines;
    }

    [Fact]
    public void OutlinesOfOneEntityThatCannotBeFlattenedAreEachSampledOnTheirOwn()
    {
        // A bulge on a segment of no length makes RemoveArcs throw for both outlines.
        Polyline square = Outline(-2, -2, 2, -2, 2, -2, 2, 2, -2, 2), hole = Outline(0, 0, 2, 0, 2, 0, 2, 2, 0, 2);
        square.Points[1].Bulge = hole.Points[1].Bulge = 1;
        Point3F centroid = Click(MenuItem, new Region { Outlines = new[] { square, hole } }).Single();
        Assert.Equal(-1 / 3.0, centroid.X, 6);
        Assert.Equal(-1 / 3.0, centroid.Y, 6);
    }
}

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ScopDraw;
using Xunit;

namespace Tests.ScopDraw
{
    public class ScopTests
    {
        /// <summary>
        /// Hosts a Scop on a shown form, lets the caller set it up, lets its timer tick, and
        /// returns what its plot box paints (plot coordinates: grid 12..1012, centre line y 250).
        /// </summary>
        static Bitmap Paint(Scop scop)
        {
            Control plot = scop.Controls["pictureBoxScop"];
            Bitmap bitmap = new Bitmap(1026, 501);
            plot.DrawToBitmap(bitmap, new Rectangle(0, 0, 1026, 501));
            return bitmap;
        }

        static void Hosted(System.Action<Scop, Form> test)
        {
            WinFormsThread.Run(() =>
            {
                using (Form form = new Form())
                {
                    Scop scop = new Scop();
                    form.ClientSize = scop.Size;
                    form.Controls.Add(scop);
                    // The plot's background is SystemColors.ActiveCaptionText: black on Windows,
                    // white under Mono, where the white cursor would not show.
                    scop.Controls["pictureBoxScop"].BackColor = Color.Black;
                    form.Show();
                    test(scop, form);
                }
            });
        }

        static bool IsColour(Color pixel, Color channel)
        {
            // Traces are drawn at alpha 200 over the plot's background.
            return System.Math.Abs(pixel.R - channel.R) < 80
                && System.Math.Abs(pixel.G - channel.G) < 80
                && System.Math.Abs(pixel.B - channel.B) < 80;
        }

        [Fact]
        public void FedSamplesAreDrawnAsTracesInTheChannelColour()
        {
            Hosted((scop, form) =>
            {
                scop.Channel1Color = Color.Red;
                scop.Channel2Color = Color.Blue;
                // One sample per pixel from x 12; a sample is a height in pixels above y 250.
                scop.Channel1_1Input(Enumerable.Repeat(120f, 400).ToList());
                scop.Channel2_1Input(Enumerable.Range(0, 400).Select(i => i < 200 ? -80f : 30f).ToList());
                WinFormsThread.Pump(100);
                using (Bitmap plot = Paint(scop))
                {
                    Assert.True(IsColour(plot.GetPixel(12 + 100, 250 - 120), Color.Red));
                    Assert.True(IsColour(plot.GetPixel(12 + 100, 250 + 80), Color.Blue));
                    Assert.True(IsColour(plot.GetPixel(12 + 300, 250 - 30), Color.Blue));
                    // The step from -80 to 30 is a vertical segment at sample 200.
                    Assert.True(IsColour(plot.GetPixel(12 + 200, 250), Color.Blue));
                    // Nothing is drawn past the samples or where no sample lies.
                    Assert.False(IsColour(plot.GetPixel(12 + 600, 250 - 120), Color.Red));
                    Assert.False(IsColour(plot.GetPixel(12 + 100, 250 - 30), Color.Blue));
                }
            });
        }

        [Fact]
        public void MouseOverAChannelWithFewerSamplesReadsOnlyTheChannelsThatHaveData()
        {
            Hosted((scop, form) =>
            {
                scop.Channel1YDiv = 5f;
                scop.Channel1_1Input(Enumerable.Repeat(100f, 400).ToList());
                scop.Channel2_1Input(Enumerable.Repeat(50f, 40).ToList());
                // The pointer over sample 100 of the plot: past channel 2's data, and channels 3
                // and 4 have none. The control's 10 ms timer reads the samples under it.
                Cursor.Position = scop.Controls["pictureBoxScop"].PointToScreen(new Point(12 + 100, 150));
                WinFormsThread.Pump(200);
                Assert.Equal(10.0, scop.Channel1Value, 3);
                Assert.Equal(0.0, scop.Channel2Value, 3);
            });
        }

        /// <summary>The row (or column) along which most pixels match.</summary>
        static int MostMatching(Bitmap plot, bool rows, System.Func<Color, bool> match)
        {
            int best = -1, bestCount = 0;
            for (int a = 0; a < (rows ? 501 : 1026); a++)
            {
                int count = 0;
                for (int b = 12; b < (rows ? 1012 : 500); b++)
                {
                    if (match(rows ? plot.GetPixel(b, a) : plot.GetPixel(a, b))) count++;
                }
                if (count > bestCount) { best = a; bestCount = count; }
            }
            return best;
        }

        [Fact]
        public void MeasuringCursorsAreDrawnWhereTheControlReportsThem()
        {
            Hosted((scop, form) =>
            {
                scop.MeasureColor = Color.Red;
                scop.MeasureXEnable = true;
                scop.MeasureYEnable = true;
                scop.X_Div = 2f;
                // Where a drag leaves the cursor labels.
                scop.Controls["labelMeasureX2"].Location = new Point(1122, 225);
                scop.Controls["labelMeasureY1"].Location = new Point(296, 551);
                scop.Controls["labelMeasureY2"].Location = new Point(646, 551);
                WinFormsThread.Pump(100);
                using (Bitmap plot = Paint(scop))
                {
                    System.Func<Color, bool> white = c => c.R == 255 && c.G == 255 && c.B == 255;
                    int row1 = MostMatching(plot, true, white);
                    int row2 = MostMatching(plot, true, c => IsColour(c, Color.Red));
                    Assert.Equal(250 - scop.Measure1Point.Y, row1);
                    Assert.Equal(250 - scop.Measure2Point.Y, row2);
                    Assert.Equal(System.Math.Abs(row1 - row2), scop.YMeasureDelta);

                    Assert.Equal(212, scop.Measure1Point.X);
                    Assert.Equal(562, scop.Measure2Point.X);
                    Assert.Equal(350, scop.XMeasureDelta);
                    // The time cursors are drawn down the columns they report.
                    Assert.True(Enumerable.Range(0, 500).Count(y => white(plot.GetPixel(212, y))) > 200);
                    Assert.True(Enumerable.Range(0, 500).Count(y => white(plot.GetPixel(562, y))) > 200);
                    Assert.Equal(4f, scop.MeasureX1Value, 3);
                }
            });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ScopDraw;

namespace ScopDrawExample
{
    /// <summary>
    /// A host for the Scop control: four channels of real values scaled to the control's
    /// pixel samples, with the axes and the measuring cursors set up.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Scop draws one sample per pixel and takes a sample as a height in pixels above the
        /// centre line, so a value is scaled by the channel's gain (value per 50-pixel division)
        /// and offset before it is handed over.
        /// </summary>
        static List<float> ToPixels(Func<double, double> signal, double yDiv, float y0)
        {
            List<float> samples = new List<float>();
            for (int i = 0; i < 1000; i++)
            {
                samples.Add((float)((signal(i / 1000.0) + y0) * 50 / yDiv));
            }
            return samples;
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Scop scop = new Scop();
            scop.Channel1Color = Color.Yellow;
            scop.Channel2Color = Color.Cyan;
            scop.Channel3Color = Color.Magenta;
            scop.Channel4Color = Color.Lime;
            scop.Channel1YDiv = 1.0;
            scop.Channel2YDiv = 2.0;
            scop.Channel3YDiv = 100.0;
            scop.Channel3Y0 = -200;
            scop.Channel4YDiv = 0.5;
            scop.X_Div = 0.1f;
            scop.UnitString = "s";
            scop.MeasureColor = Color.Red;
            scop.MeasureXEnable = true;
            scop.MeasureYEnable = true;

            // Channels 2 to 4 are read at the index of channel 1 when the mouse is over the
            // plot, so each gets as many samples as channel 1.
            scop.Channel1_1Input(ToPixels(t => 3 * Math.Sin(2 * Math.PI * 2 * t), scop.Channel1YDiv, scop.Channel1Y0));
            scop.Channel2_1Input(ToPixels(t => (t * 5 % 1 < 0.5) ? 4 : -4, scop.Channel2YDiv, scop.Channel2Y0));
            scop.Channel3_1Input(ToPixels(t => 400 * t, scop.Channel3YDiv, scop.Channel3Y0));
            scop.Channel4_1Input(ToPixels(t => Math.Cos(2 * Math.PI * 3 * t) * Math.Exp(-2 * t), scop.Channel4YDiv, scop.Channel4Y0));

            Form form = new Form();
            form.Text = "ScopDraw example";
            form.ClientSize = scop.Size;
            form.Controls.Add(scop);
            Application.Run(form);
        }
    }
}

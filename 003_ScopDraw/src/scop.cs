/*
 * Draws an eight-channel oscilloscope view as a WinForms user control: a grid of 100-pixel columns
 * and 50-pixel rows from x=12 to x=1012, with the zero line at y=250, a step trace per channel,
 * axis labels in three side picture boxes, draggable cursor lines and a mouse-drawn selection box.
 * The host hands in channel lists by reference and sets gains, offsets, colors and flags through
 * properties. Nothing is drawn when data arrives; instead the timer tick repaints all four picture
 * boxes, then moves any cursor label being dragged, rebuilds the cursor points and samples
 * channels 1–4 under the mouse. The paint handlers read this shared state, while the plot's mouse
 * handlers track the pointer and the selection corners and raise AdjustEvent when a left drag
 * finishes. Results go back out through read-only properties such as the cursor readouts, the
 * measure values and the selection geometry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;


namespace ScopDraw
{
    public partial class Scop : UserControl
    {
        private int          X0Start = 0;
        /// <summary>
        /// Time per 100-pixel grid column. The bottom labels step by it and the vertical cursors
        /// turn pixels into time with it, so one pixel equals X_Div / 100.
        /// </summary>
        private float        channel_X_Div=1.0f;
        private int          buffIndexOffset=1;
        private int          DataBuffIndexOffset = 1;
        private ulong        dataSamplePeriod_ns = 1;
        private ulong        divTime_ns = 1;


        /// <summary>
        /// Per-channel offset in displayed units. Axis labels, mouse readouts and the zero marker
        /// all subtract it after scaling, while the trace itself is drawn from the raw samples
        /// without it.
        /// </summary>
        private float        channel1_Y_Offset = 0;
        private float        channel2_Y_Offset = 0;
        private float        channel3_Y_Offset = 0;
        private float        channel4_Y_Offset = 0;
        private float        channel5_Y_Offset = 0;
        private float        channel6_Y_Offset = 0;
        private float        channel7_Y_Offset = 0;
        private float        channel8_Y_Offset = 0;
        
        /// <summary>
        /// Per-channel gain in displayed units per 50-pixel grid row. A raw sample counts as
        /// pixels, so its value is gain / 50 × sample − offset. These start at 0, so every axis
        /// label reads −offset until a gain is set.
        /// </summary>
        private double       channel1_Y_Gain = 0;
        private double       channel2_Y_Gain = 0;
        private double       channel3_Y_Gain = 0;
        private double       channel4_Y_Gain = 0;
        private double       channel5_Y_Gain = 0;
        private double       channel6_Y_Gain = 0;
        private double       channel7_Y_Gain = 0;
        private double       channel8_Y_Gain = 0;

        private bool         adjustModel = false;                                //false:移动模式                  true：调整模式

        /// <summary>
        /// A sample s is drawn at y = 250 − s, so positive samples go up; MeasurePoint also uses
        /// this value for the centre and for its ±range.
        /// </summary>
        private int          channelOffset = 250;                               //示波器Y—0坐标

        /// <summary>
        /// Painting follows the display flags below, not these enable flags, which are only stored
        /// and returned by the ChannelNEnable properties.
        /// </summary>
        private bool         channel1EnableFlag = true;
        private bool         channel2EnableFlag = true;
        private bool         channel3EnableFlag = true;
        private bool         channel4EnableFlag = true;
        private bool         channel5EnableFlag = true;
        private bool         channel6EnableFlag = true;
        private bool         channel7EnableFlag = true;
        private bool         channel8EnableFlag = true;

	    /// <summary>
	    /// Each display flag gates the channel's trace and, for channels 1–4, also its zero marker
	    /// and its column of axis labels.
	    /// </summary>
	    private bool         channel1DisplayFlag = true;
        private bool         channel2DisplayFlag = true;
        private bool         channel3DisplayFlag = true;
        private bool         channel4DisplayFlag = true;
        private bool         channel5DisplayFlag = true;
        private bool         channel6DisplayFlag = true;
        private bool         channel7DisplayFlag = true;
        private bool         channel8DisplayFlag = true;
        

        /// <summary>
        /// ChannelDraw keeps only the RGB part of these colors and always draws with alpha 200.
        /// </summary>
        private Color        channel1Color;                         //一通道调试颜色
        private Color        channel2Color;                               //二通道调试颜色
        private Color        channel3Color;                               //三通道调试颜色
        private Color        channel4Color;                               //四通道调试颜色
        private Color        channel5Color;                               //五通道调试颜色
        private Color        channel6Color;                               //六通道调试颜色
        private Color        channel7Color;                               //七通道调试颜色
        private Color        channel8Color;                               //八通道调试颜色
        private Color        measureColor;                          //测量游标颜色
        private Color        moveMeasureColor;                            //跟随游标颜色

        /// <summary>
        /// measureXFlag draws the two horizontal cursors and shows labelMeasureX1/X2; measureYFlag
        /// draws the two vertical cursors, shows labelMeasureY1/Y2 and computes measureX1Value and
        /// measureX2Value.
        /// </summary>
        private bool         measureXFlag = false;                        //测量游标使能位
        private bool         measureYFlag = false;                          //水平测量游标使能位
        private bool         moveMeasureFlag = true;                        //跟随测量使能位
        /// <summary>
        /// True while a left-button selection drag is in progress. It is set on MouseDown only when
        /// adjustEnable is on, and while it holds, the rubber-band box is drawn and the
        /// mouse-following line is hidden.
        /// </summary>
        private bool         controlMeasuerFalg = false;                         //操作控制权
        /// <summary>
        /// Channel number 1–8 drawn a second time, last, so its trace sits over all others; any
        /// other number adds no extra pass.
        /// </summary>
        private int          DisPlayFirstFlag = 1;
        private Color        adjustColor;                                    //选中区域颜色

        private List<int>    timeBuff = new List<int>();     //绘制时间横坐标
        /// <summary>
        /// These float lists are what ChannelDraw plots, with sample n at x = n + 12. They are the
        /// caller's own list objects, set by ChannelN_1Input.
        /// </summary>
        private List<float>  channel1Buff1 = new List<float>();                //一通道数据存放缓存
        private List<float>  channel2Buff1 = new List<float>();            //二通道数据存放缓存
        private List<float>  channel3Buff1 = new List<float>();                //三通道数据存放缓存
        private List<float>  channel4Buff1 = new List<float>();            //四通道数据存放缓存
        private List<float>  channel5Buff1 = new List<float>();            //五通道数据存放缓存
        private List<float>  channel6Buff1 = new List<float>();                //六通道数据存放缓存
        private List<float>  channel7Buff1 = new List<float>();            //七通道数据存放缓存
        private List<float>  channel8Buff1 = new List<float>();            //八通道数据存放缓存
        
        /// <summary>
        /// The int lists only add to the count that decides whether ChannelDraw is called; their
        /// contents are not passed to any drawing call here.
        /// </summary>
        private List<int> channel1Buff2 = new List<int>();                //一通道数据存放缓存
        private List<int> channel2Buff2 = new List<int>();                //二通道数据存放缓存
        private List<int> channel3Buff2 = new List<int>();                //三通道数据存放缓存
        private List<int> channel4Buff2 = new List<int>();                //四通道数据存放缓存
        private List<int> channel5Buff2 = new List<int>();                //五通道数据存放缓存
        private List<int> channel6Buff2 = new List<int>();                //六通道数据存放缓存
        private List<int> channel7Buff2 = new List<int>();                //七通道数据存放缓存
        private List<int> channel8Buff2 = new List<int>();                //八通道数据存放缓存

        /// <summary>
        /// Last mouse position in pictureBoxScop client coordinates. Both the start value and the
        /// value set on MouseLeave lie outside x 12–1012, which hides the following line and zeroes
        /// the readouts.
        /// </summary>
        private Point mousePosition = new Point(1024, 600);
        private Point firstClickPoint = new Point(-20, -20);
        private Point secondClickPoint = new Point(-20, -20);
        /// <summary>
        /// Selection corners. The mouse handlers clamp both to x 12–1012 and y 0–500 before storing
        /// them.
        /// </summary>
        private Point adjustFirstPoint = new Point(0, 0);
        private Point adjustSecondPoint = new Point(1024, 500);

        private ushort clickCount = 0;                                  //鼠标标记计数

        /// <summary>
        /// Set by the host through AdjustEnable; a left press starts a selection only while it is
        /// true.
        /// </summary>
        private bool adjustEnable = false;

        /// <summary>
        /// Cursor positions in plot pixels, rebuilt on every timer tick from the cursor label
        /// locations: Y comes from labelMeasureX1/X2 and X from labelMeasureY1/Y2.
        /// </summary>
        private Point MeasurePoint1 = new Point();
        private Point MeasurePoint2 = new Point();
        /// <summary>
        /// Channel values under the mouse for channels 1–4, recomputed each tick and returned by
        /// ChannelNValue.
        /// </summary>
        private double channel1MouseValue = 0;
        private double channel2MouseValue = 0;
        private double channel3MouseValue = 0;
        private double channel4MouseValue = 0;
        

        public Scop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each flag is set while its cursor label is held down; every timer tick then moves that
        /// label to follow the mouse.
        /// </summary>
        private bool MeasureY1MouseDown = false;
        private bool MeasureY2MouseDown = false;
        private bool MeasureX1MouseDown = false;
        private bool MeasureX2MouseDown = false;


        /// <summary>
        /// Paints the plot in a fixed order: grid, channel traces with their zero markers, cursor
        /// lines, the selection box, and last the mouse-following line, so each later item overlays
        /// the earlier ones.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            Graphics grap = e.Graphics;
            Pen myPen = new Pen(Color.White);
            Point PointStart;
            Point PointEnd;
            PointStart = new Point();
            PointEnd = new Point();
            myPen.Color = Color.FromArgb(125, Color.White);
            //横线
            for (int i = 0; i <= 512; i += 50)
            {
                // Rows sit every 50 pixels from y=0 to 500. The top, the middle (y=250, the zero
                // line) and the bottom are solid lines at alpha 125; the other rows are dotted,
                // with a 1-pixel dash every 10 pixels at alpha 200.
                if ((i == 250) || (i == 0) || (i == 500))
                {
                    myPen.Color = Color.FromArgb(125, Color.White);
                    grap.DrawLine(myPen, 12, i, 1012, i);
                }
                else
                {
                    myPen.Color = Color.FromArgb(200, Color.White);
                    for (int j = 13; j < 1012; j += 10)
                    {
                        grap.DrawLine(myPen, j, i, j + 1, i);
                    }
                }
            }
            //竖线
            for (int i = 12; i < 1024; i += 100)
            {
                // Columns sit at x = 12, 112, … 1012. The two edges and the centre x=512 are
                // solid, and the others are dotted the same way as the rows.
                if ((i == 512) || (i == 12) || (i == 1012))
                {
                    myPen.Color = Color.FromArgb(125, Color.White);
                    grap.DrawLine(myPen,i, 0, i, 512);
                }
                else
                {
                    myPen.Color = Color.FromArgb(200, Color.White);
                    for (int j = 1; j < 512; j += 10)
                    {
                        grap.DrawLine(myPen, i, j, i, j + 1);
                    }
                }
            }

            int N1 = 0;
            int I;
            int CNUM;
            // Counts down from 8 to 1 so lower-numbered channels overlay higher ones, then pass 0
            // draws DisPlayFirstFlag again on top. With DisplayFirstChannel = 3 the order is 8, 7,
            // … 1, then 3.
            for (CNUM = 8; CNUM >= 0; CNUM--)
            {
                I = CNUM;
                if (CNUM == 0)
                {
                    I = DisPlayFirstFlag;
                }
                switch (I)
                {
                    case 1:
                        if (channel1DisplayFlag)
                        {
                            // ChannelDraw runs when either list holds data, but it only plots the
                            // float list and does nothing if that list is empty.
                            N1 = channel1Buff1.Count+channel1Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel1Buff1, channel1Color);
                            }
                            // Channels 1 and 2 put their zero marker on the left edge and channels
                            // 3 and 4 on the right; channels 5–8 get no marker.
                            DrawChannel_Y0_Left(grap, channel1_Y_Gain, channel1_Y_Offset, channel1Color);
                        }
                        break;
                    case 2:
                        if (channel2DisplayFlag)
                        {
                            N1 = channel2Buff1.Count+channel2Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel2Buff1, channel2Color);
                            }
                            DrawChannel_Y0_Left(grap, channel2_Y_Gain, channel2_Y_Offset, channel2Color);
                        }
                        break;
                    case 3:
                        if (channel3DisplayFlag)
                        {
                            N1 = channel3Buff1.Count+channel3Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel3Buff1, channel3Color);
                            }
                            DrawChannel_Y0_Right(grap, channel3_Y_Gain, channel3_Y_Offset, channel3Color);
                        }
                        break;
                    case 4:
                        if (channel4DisplayFlag)
                        {
                            N1 = channel4Buff1.Count + channel4Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel4Buff1, channel4Color);
                            }
                            DrawChannel_Y0_Right(grap, channel4_Y_Gain, channel4_Y_Offset, channel4Color);
                        }
                        break;
                    case 5:
                        if (channel5DisplayFlag)
                        {
                            N1 = channel5Buff1.Count + channel5Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel5Buff1, channel5Color);
                            }
                        }
                        break;
                    case 6:
                        if (channel6DisplayFlag)
                        {
                            N1 = channel6Buff1.Count + channel6Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel6Buff1, channel6Color);
                            }
                        }
                        break;
                    case 7:
                        if (channel7DisplayFlag)
                        {
                            N1 = channel7Buff1.Count + channel7Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel7Buff1, channel7Color);
                            }
                        }
                        break;
                    case 8:
                        if (channel8DisplayFlag)
                        {
                            N1 = channel8Buff1.Count + channel8Buff2.Count;
                            if (N1 > 0)
                            {
                                ChannelDraw(grap, channel8Buff1, channel8Color);
                            }
                        }
                        break;
                }
            }
            //------------测量线-----------横线――1
            if (measureXFlag)
            {
                // Horizontal cursors span the whole grid width; cursor 1 is drawn white and cursor
                // 2 in measureColor. The label colors are reset on every paint, X2 to red and X1
                // to white.
                myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                myPen.Color = Color.White;
                PointStart.X = 12;
                PointStart.Y = MeasurePoint1.Y;
                PointEnd.X = 1012;
                PointEnd.Y = MeasurePoint1.Y;
                grap.DrawLine(myPen, PointStart, PointEnd);
                myPen.Color = measureColor;
                PointStart.X = 12;
                PointStart.Y = MeasurePoint2.Y;
                PointEnd.X = 1012;
                PointEnd.Y = MeasurePoint2.Y;
                grap.DrawLine(myPen, PointStart, PointEnd);
                labelMeasureX2.ForeColor = System.Drawing.Color.Red;
                labelMeasureX1.ForeColor = System.Drawing.Color.White;
                labelMeasureX1.Visible = true;
                labelMeasureX2.Visible = true;
            }
            else
            {
                labelMeasureX1.Visible = false;
                labelMeasureX2.Visible = false;
            }

            //------竖线
            if (measureYFlag)
            {
                // Both vertical cursors are drawn with the same white pen. Each cursor's time is
                // its pixel distance from the left edge at 100 pixels per X_Div: x = 262 with
                // X_Div 0.5 gives 250 × 0.5 / 100 = 1.25. TimeStart is not added in.
                myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                myPen.Color = Color.White;
                PointStart.X = MeasurePoint1.X;
                PointStart.Y = 0;
                PointEnd.X = MeasurePoint1.X;
                PointEnd.Y = 512;
                grap.DrawLine(myPen, PointStart, PointEnd);
                measureX1Value = (PointStart.X - 12) * channel_X_Div / 100.0f;
                labelMeasureY1.ForeColor = System.Drawing.Color.White;
                PointStart.X = MeasurePoint2.X;
                PointStart.Y = 0;
                PointEnd.X = MeasurePoint2.X;
                PointEnd.Y = 512;
                labelMeasureY2.ForeColor = System.Drawing.Color.White;
                grap.DrawLine(myPen, PointStart, PointEnd);
                labelMeasureY1.Visible = true;
                labelMeasureY2.Visible = true;
                measureX2Value = (PointStart.X - 12) * channel_X_Div / 100.0f;
            }
            else
            {
                // With the vertical cursors off, both measure values read 0.
                labelMeasureY1.Visible = false;
                labelMeasureY2.Visible = false;
                measureX1Value = 0;
                measureX2Value = 0;
            }
            // Rubber-band box from the pressed corner to the live mouse point, drawn as a closed
            // five-point polyline. Only the live X is clamped to the grid, so while dragging the
            // box can reach past the top or bottom.
            if (adjustEnable)
            {
                if (controlMeasuerFalg)
                {
                    myPen.Color = Color.FromArgb(125, Color.White);
                    myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    PointStart = new Point();
                    PointEnd = new Point();
                    Point BPoint = new Point();
                    BPoint = pictureBoxScop.PointToClient(Control.MousePosition);
                    if (BPoint.X < 12)
                    {
                        BPoint.X = 12;
                    }
                    else
                        if (BPoint.X > 1012)
                        {
                            BPoint.X = 1012;
                        }
                    Point[] Rec = new Point[5];
                    Rec[0] = adjustFirstPoint;
                    Rec[1].X = BPoint.X;
                    Rec[1].Y = adjustFirstPoint.Y;
                    Rec[2] = BPoint;
                    Rec[3].X = adjustFirstPoint.X;
                    Rec[3].Y = BPoint.Y;
                    Rec[4] = Rec[0];
                    grap.DrawLines(myPen, Rec);
                }
            }
            // The following line shows only when no selection is in progress and the mouse is
            // strictly inside the grid's x range; it runs from y=0 down to y=500.
            if (!controlMeasuerFalg)
            {
                myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                myPen.Color = Color.White;
                if ((mousePosition.X > 12) && (mousePosition.X < 1012))
                {
                    PointStart.X = mousePosition.X;
                    PointStart.Y = 0;
                    PointEnd.X = mousePosition.X;
                    PointEnd.Y = 500;
                    grap.DrawLine(myPen, PointStart, PointEnd);
                }
            }
            myPen.Dispose();
        }
        /// <summary>
        /// Plots one channel as a step trace. From each point it goes one pixel right at the old
        /// level, then vertically to the next sample's level at y = 250 − value. Samples from index
        /// 1 on are clamped to ±499999974, and the clamped value is written back into the list,
        /// which is the caller's own object. Any exception ends this trace at the point reached,
        /// and the rest of the paint carries on.
        /// </summary>
        void ChannelDraw(Graphics Grap, List<float> channelBuff1, Color channelColor)
        {
            Pen pen = new Pen(Color.White);
            pen.Color = Color.FromArgb(200, channelColor.R, channelColor.G, channelColor.B);
            Point BeforePoint;
            Point NowPoint;
            BeforePoint = new Point();
            NowPoint = new Point();
            int N1 = buffIndexOffset;
            int N2;
            if (channelBuff1.Count > 0)
            {
                try
                {
                    BeforePoint.X = 12;
                    // Sample 0 sets the starting level at the grid's left edge, x=12.
                    BeforePoint.Y = channelOffset - (int)channelBuff1[0];
                }
                catch
                {

                }
                try
                {
                    for (N2 = 1; N2 < channelBuff1.Count; N2++)
                    {
                        // Clamping keeps the (int) conversion below within the int range; a value
                        // such as 6e8 is replaced in the list by the clamp limit.
                        if (channelBuff1[N2] > 499999974.0f)
                        {
                            channelBuff1[N2] = 499999974.0f;
                        }
                        else
                            if (channelBuff1[N2] < -499999974.0f)
                            {
                                channelBuff1[N2] = -499999974.0f;
                            }
                        // One pixel per sample, so 1000 samples fill the grid from x=12 to x=1012.
                        NowPoint.X = (N2) + 12;
                        NowPoint.Y = BeforePoint.Y;
                        Grap.DrawLine(pen, BeforePoint, NowPoint);
                        BeforePoint = NowPoint;
                        NowPoint.Y = channelOffset - (int)channelBuff1[N2];
                        Grap.DrawLine(pen, BeforePoint, NowPoint);
                        BeforePoint = NowPoint;
                    }
                }
                catch
                {

                }
            }
        }
        void ChannelDrawSecode(Graphics Grap, List<int> channelBuff2, Color channelColor)
        {
        }
        /// <summary>
        /// Draws a channel's zero marker at the level where its axis labels read 0. Since gain / 50
        /// is units per pixel, offset / (gain / 50) is the offset in pixels, measured up from y=250
        /// and drawn 14 pixels higher (236 = 250 − 14). Example: gain 2, offset 1 gives 1 / 0.04 =
        /// 25, so y = 211.
        /// </summary>
        private void DrawChannel_Y0_Left(Graphics Grap, double div, float Channel_Y0_Offset, Color channelColor)
        {
            SolidBrush myBrush = new SolidBrush(channelColor);
            Font myFont = new Font("Veerdana", 17);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            Grap.DrawString("⊳", myFont, myBrush, -5, (int)(236 - Channel_Y0_Offset / (div / 50)), format);
        }
        /// <summary>
        /// Same placement rule as the left marker, with the glyph pointing left at x = 1010 on the
        /// right edge.
        /// </summary>
        private void DrawChannel_Y0_Right(Graphics Grap, double div, float Channel_Y0_Offset, Color channelColor)
        {
            SolidBrush myBrush = new SolidBrush(channelColor);
            Font myFont = new Font("Veerdana", 17);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            Grap.DrawString("⊲", myFont, myBrush, 1020 - 10, (int)(236 - Channel_Y0_Offset / (div / 50)), format);
        }
        private void UserControl1_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 示波器定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerSystemClock_Tick(object sender, EventArgs e)
        {
            // Refresh repaints each box at once, before the labels and MeasurePoints are updated
            // below, so the lines drawn in this tick use the positions left by the previous tick.
            pictureBoxScop.Refresh();
            pictureBoxLeft.Refresh();
            pictureBoxRight.Refresh();
            pictureBoxBottom.Refresh();
            Point PointTemp;
            // While a vertical-cursor label is held, it follows the mouse X over pictureBoxBottom.
            // It is clamped between 112 − half the label width, which puts its centre at x=112
            // where the first time label sits, and 1096.
            if (MeasureY1MouseDown)
            {
                PointTemp = new Point();
                PointTemp.X = (pictureBoxBottom.PointToClient(Control.MousePosition)).X ;
                PointTemp.Y = labelMeasureY1.Location.Y;
                if (PointTemp.X < 112-labelMeasureY1.Size.Width/2) 
                {
                    PointTemp.X = 112-labelMeasureY1.Size.Width/2;
                }
                else
                    if (PointTemp.X >=1096)
                    {
                        PointTemp.X = 1096;
                    }
                this.labelMeasureY1.Location = PointTemp;
            }
            if (MeasureY2MouseDown)
            {
                PointTemp = new Point();
                // The second label tracks 7 pixels left of the mouse and takes the first label's
                // Y, so both stay on one row.
                PointTemp.X = pictureBoxBottom.PointToClient(Control.MousePosition).X-7;
                PointTemp.Y = labelMeasureY1.Location.Y;
                if (PointTemp.X < 112-labelMeasureY2.Size.Width/2)
                {
                    PointTemp.X = 112 - labelMeasureY2.Size.Width / 2;
                }
                else
                    if (PointTemp.X >= 1096)
                    {
                        PointTemp.X = 1096;
                    }
                this.labelMeasureY2.Location = PointTemp;
            }
            // Horizontal-cursor labels follow the mouse Y in pictureBoxScop coordinates, clamped
            // to 0–500, the height of the grid rows.
            if (MeasureX1MouseDown)
            {
                PointTemp = new Point();
                PointTemp.X = this.labelMeasureX1.Location.X;
                PointTemp.Y = pictureBoxScop.PointToClient(Control.MousePosition).Y;
                if (PointTemp.Y <= 0)
                {
                    PointTemp.Y = 0;
                }
                else
                    if (PointTemp.Y >= 500)
                    {
                        PointTemp.Y = 500;
                    }
                this.labelMeasureX1.Location = PointTemp;
            }
            if (MeasureX2MouseDown)
            {
                PointTemp = new Point();
                PointTemp.X = this.labelMeasureX2.Location.X;
                PointTemp.Y = pictureBoxScop.PointToClient(Control.MousePosition).Y;
                if (PointTemp.Y <= 0)
                {
                    PointTemp.Y = 0;
                }
                else
                    if (PointTemp.Y >= 500)
                    {
                        PointTemp.Y = 500;
                    }
                this.labelMeasureX2.Location = PointTemp;
            }
            // Cursor points are rebuilt from the label locations: Y is used as it is, and X is
            // shifted by −96 + 12, so a label at X = 196 gives a cursor at x = 112.
            MeasurePoint1.Y = labelMeasureX1.Location.Y;
            MeasurePoint1.X = (labelMeasureY1.Location.X - 96)+12;
            MeasurePoint2.Y = labelMeasureX2.Location.Y;
            MeasurePoint2.X = (labelMeasureY2.Location.X - 96)+12;

            if ((mousePosition.X >= 12) && (mousePosition.X <= 1012))
            {
                // The mouse x maps straight to a sample index, since samples are one pixel apart
                // from x=12. When the index is past a channel's data, that channel's previous
                // readout value is kept.
                int Index = mousePosition.X - 12;
                if ((Index >= 0) && (Index < channel1Buff1.Count))
                {
                    // Readout = gain / 50 × raw sample − offset. Example: gain 2, raw 100, offset
                    // 1 gives 0.04 × 100 − 1 = 3; the sample is drawn at y = 150, where the left
                    // axis label also reads (5 − 3) × 2 − 1 = 3.
                    channel1MouseValue = Channel1YDiv / 50 * channel1Buff1[Index]-channel1_Y_Offset;
                }
                if ((Index >= 0) && (Index < channel2Buff1.Count))
                {
                    channel2MouseValue = Channel2YDiv / 50 * channel2Buff1[Index]-channel2_Y_Offset;
                }
                if ((Index >= 0) && (Index < channel3Buff1.Count))
                {
                    channel3MouseValue = Channel3YDiv / 50 * channel3Buff1[Index]-channel3_Y_Offset;
                }
                if ((Index >= 0) && (Index < channel4Buff1.Count))
                {
                    channel4MouseValue = Channel4YDiv / 50 * channel4Buff1[Index]-channel4_Y_Offset;
                }
            }
            else
            {
                // Outside the grid all four readouts go back to 0.
                channel1MouseValue = 0;
                channel2MouseValue = 0;
                channel3MouseValue = 0;
                channel4MouseValue = 0;
            }
        }

        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Moves the stored mouse position off the grid. The following line disappears, the
        /// readouts drop to 0 on the next tick, and MeasurePoint reads (−1, −250).
        /// </summary>
        private void pictureBox1_MouseLeave_1(object sender, EventArgs e)
        {
            mousePosition.X = 1027;
            mousePosition.Y = 600;
        }

        private void pictureBox1_MouseMove_1(object sender, MouseEventArgs e)
        {
            // Takes the current screen cursor and converts it to this box's client coordinates
            // instead of using the event's own location.
            mousePosition = pictureBoxScop.PointToClient(Control.MousePosition);
            mousePosition.X = mousePosition.X;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A left press records the first selection corner, clamped to x 12–1012 and y 0–500, and
        /// starts a selection only when adjustEnable is on. A right press cancels a selection in
        /// progress, so the next left release raises no event.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                adjustFirstPoint = pictureBoxScop.PointToClient(Control.MousePosition);
                if (adjustFirstPoint.X < 12)
                {
                    adjustFirstPoint.X = 12;
                }
                else
                    if (adjustFirstPoint.X > 1012)
                    {
                        adjustFirstPoint.X = 1012;
                    }
                if (adjustFirstPoint.Y > 500)
                {
                    adjustFirstPoint.Y = 500;
                }
                else
                    if (adjustFirstPoint.Y < 0)
                    {
                        adjustFirstPoint.Y = 0;
                    }
                if (adjustEnable)
                {
                    controlMeasuerFalg = true;
                }
            }
            else
                if (e.Button == MouseButtons.Right)
                {
                    if (controlMeasuerFalg)
                    {
                        controlMeasuerFalg = false;
                    }
                }
        }

        /// <summary>
        /// A left release records the clamped second corner. If a selection was in progress and the
        /// corners differ in X, it stores the width and the left edge as a sample index and raises
        /// AdjustEvent. Example: press at x=312, release at x=112 gives AdjustDeta 200 and
        /// AdjustStart 100. Every left release ends the selection.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                adjustSecondPoint = pictureBoxScop.PointToClient(Control.MousePosition);
                if (adjustSecondPoint.X < 12)
                {
                    adjustSecondPoint.X = 12;
                }
                else
                    if (adjustSecondPoint.X > 1012)
                    {
                        adjustSecondPoint.X = 1012;
                    }
                if (adjustSecondPoint.Y > 500)
                {
                    adjustSecondPoint.Y = 500;
                }
                else
                    if (adjustSecondPoint.Y < 0)
                    {
                        adjustSecondPoint.Y = 0;
                    }
                if ((adjustSecondPoint.X - adjustFirstPoint.X) != 0 && controlMeasuerFalg)
                {
                    adjustDeta = Math.Abs(adjustFirstPoint.X - adjustSecondPoint.X);
                    if (adjustSecondPoint.X < adjustFirstPoint.X)
                    {
                        adjustStart = adjustSecondPoint.X - 12;
                    }
                    else
                    {
                        adjustStart = adjustFirstPoint.X - 12;
                    }
                    if (this.AdjustEvent != null)
                    {
                        this.AdjustEvent(this, new EventArgs());
                    }
                }
                controlMeasuerFalg = false;
            }
        }

        /// <summary>
        /// Holding a cursor label lets the timer drag it, and BringToFront keeps it above the other
        /// labels while it moves.
        /// </summary>
        private void labelMeasureY1_MouseDown(object sender, MouseEventArgs e)
        {
            MeasureY1MouseDown = true;
            labelMeasureY1.BringToFront();
        }

        private void labelMeasureY1_MouseUp(object sender, MouseEventArgs e)
        {
            MeasureY1MouseDown = false;
        }

        private void labelMeasureY2_MouseDown(object sender, MouseEventArgs e)
        {
            MeasureY2MouseDown = true;
            labelMeasureY2.BringToFront();
        }

        private void labelMeasureY2_MouseUp(object sender, MouseEventArgs e)
        {
            MeasureY2MouseDown = false;
        }

        private void labelMeasureX1_MouseDown(object sender, MouseEventArgs e)
        {
            MeasureX1MouseDown = true;
            labelMeasureX1.BringToFront();
        }

        private void labelMeasureX1_MouseUp(object sender, MouseEventArgs e)
        {
            MeasureX1MouseDown = false;
        }

        private void labelMeasureX2_MouseDown(object sender, MouseEventArgs e)
        {
            MeasureX2MouseDown = true;
            labelMeasureX2.BringToFront();
        }

        private void labelMeasureX2_MouseUp(object sender, MouseEventArgs e)
        {
            MeasureX2MouseDown = false;
        }

        private void Scop_Paint(object sender, PaintEventArgs e)
        {
        }
        private float measureX1Value = 0;
        private float measureX2Value = 0;
        /// <summary>
        /// Left axis: 11 labels on the grid rows, each reading (5 − i) × gain − offset and
        /// right-aligned to the box edge. Channel 1 is drawn 3 pixels below each row and channel 2
        /// at 20 pixels, so both can show at once.
        /// </summary>
        private void pictureBoxLeft_Paint(object sender, PaintEventArgs e)
        {
            Graphics grap = e.Graphics;
            SolidBrush channelBrush = new SolidBrush(channel1Color);
            Font myFont = new Font("Veerdana", 10);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            int i;
            string str;
            if (channel1DisplayFlag)
            {
                for (i = 0; i < 11; i++)
                {
                    // With gain 2 and offset 1 the labels read 9 at the top (i=0), −1 on the zero
                    // line (i=5) and −11 at the bottom (i=10).
                    str = ((5 - i) * channel1_Y_Gain - channel1_Y_Offset).ToString();
                    // Cuts the text to two decimals by truncating, not rounding: "1.23456" becomes
                    // "1.23". The test looks for '.', so it depends on the decimal separator of
                    // the current culture.
                    if (str.IndexOf(".") > 0)
                    {
                        if (str.Length > (str.IndexOf(".") + 3))
                        {
                            str = str.Substring(0, str.IndexOf(".") + 3);
                        }
                    }
                    grap.DrawString(str, myFont, channelBrush, (float)pictureBoxLeft.Width, i * 50 + 3, format);
                }
            }
            if (channel2DisplayFlag)
            {
                channelBrush = new SolidBrush(channel2Color);
                for (i = 0; i < 11; i++)
                {
                    str = ((5 - i) * channel2_Y_Gain - channel2_Y_Offset).ToString();
                    if (str.IndexOf(".") > 0)
                    {
                        if (str.Length > (str.IndexOf(".") + 3))
                        {
                            str = str.Substring(0, str.IndexOf(".") + 3);
                        }
                    }
                    grap.DrawString(str, myFont, channelBrush, (float)pictureBoxLeft.Width, i * 50 + 20, format);
                }
            }
        }
        /// <summary>
        /// Right axis: the same labels for channels 3 and 4, left-aligned at x = 0, with the same
        /// 3- and 20-pixel offsets.
        /// </summary>
        private void pictureBoxRight_Paint(object sender, PaintEventArgs e)
        {
            Graphics grap = e.Graphics;
            SolidBrush channelBrush = new SolidBrush(channel3Color);
            Font myFont = new Font("Veerdana", 10);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            int i;
            string str;
            if (channel3DisplayFlag)
            {
                for (i = 0; i < 11; i++)
                {
                    str = ((5 - i) * channel3_Y_Gain - channel3_Y_Offset).ToString();
                    if (str.IndexOf(".") > 0)
                    {
                        if (str.Length > (str.IndexOf(".") + 3))
                        {
                            str = str.Substring(0, str.IndexOf(".") + 3);
                        }
                    }
                    grap.DrawString(str, myFont, channelBrush, 0, i * 50 + 3, format);
                }
            }
            if (channel4DisplayFlag)
            {
                channelBrush = new SolidBrush(channel4Color);
                for (i = 0; i < 11; i++)
                {
                    str = ((5 - i) * channel4_Y_Gain - channel4_Y_Offset).ToString();
                    if (str.IndexOf(".") > 0)
                    {
                        if (str.Length > (str.IndexOf(".") + 3))
                        {
                            str = str.Substring(0, str.IndexOf(".") + 3);
                        }
                    }
                    grap.DrawString(str, myFont, channelBrush, 0, i * 50 + 20, format);
                }
            }
        }

        /// <summary>
        /// Time axis: 11 labels centred at x = 112 + 100i, each reading TimeStart + i × X_Div; with
        /// TimeStart 0 and X_Div 0.5 they read 0, 0.5, … 5. The unit goes in brackets under the
        /// middle label, and a unit that was never set prints as "[]".
        /// </summary>
        private void pictureBoxBottom_Paint(object sender, PaintEventArgs e)
        {
            Graphics grap = e.Graphics;
            SolidBrush channelBrush = new SolidBrush(Color.White);
            Font myFont = new Font("Veerdana", 10);
            int i;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            for (i = 0; i < 11; i++)
            {
                grap.DrawString((timeStart + i * (channel_X_Div)).ToString(), myFont, channelBrush, i * 100 + 112, 0, format);

            }
            grap.DrawString("[" + unit + "]", myFont, channelBrush, 612, 16, format);
        }
        /// <summary>
        /// Keeps the caller's list object itself rather than a copy.
        /// </summary>
        public void TimeBuff(List<int> time)
        {
            this.timeBuff = time;
        }

        /// <summary>
        /// Each ChannelN_1Input keeps the caller's list by reference. Later changes to that list
        /// show on the next tick, ClearChannelN empties the caller's list, and ChannelDraw may
        /// write clamped values back into it.
        /// </summary>
        public void Channel1_1Input(List<float> data)
        {
            this.channel1Buff1 = data;
        }

        public void Channel2_1Input(List<float> data)
        {
            this.channel2Buff1 = data;
        }

        public void Channel3_1Input(List<float> data)
        {
            this.channel3Buff1 = data;
        }
        public void Channel4_1Input(List<float> data)
        {
            this.channel4Buff1 = data;
        }

        public void Channel5_1Input(List<float> data)
        {
            this.channel5Buff1 = data;
        }
        public void Channel6_1Input(List<float> data)
        {
            this.channel6Buff1 = data;
        }
        public void Channel7_1Input(List<float> data)
        {
            this.channel7Buff1 = data;
        }
        public void Channel8_1Input(List<float> data)
        {
            this.channel8Buff1 = data;
        }
        /// <summary>
        /// Clear empties whichever list was last passed in, which is the caller's own object.
        /// </summary>
        public void ClearTime()
        {
            this.timeBuff.Clear();
        }


        public void ClearChannel1()
        {
            this.channel1Buff1.Clear();
        }

        public void ClearChannel2()
        {
            this.channel2Buff1.Clear();
        }

        public void ClearChannel3()
        {
            this.channel3Buff1.Clear();
        }

        public void ClearChannel4()
        {
            this.channel4Buff1.Clear();
        }

        public void ClearChannel5()
        {
            this.channel5Buff1.Clear();
        }

        public void ClearChannel6()
        {
            this.channel6Buff1.Clear();
        }

        public void ClearChannel7()       
        {
            this.channel7Buff1.Clear();
        }

        public void ClearChannel8()
        {
            this.channel8Buff1.Clear();
        }

        private void pictureBoxScop_Click(object sender, EventArgs e)
        {
        }

        [Description("最前端显示通道")]
        public int DisplayFirstChannel
        {
            get { return DisPlayFirstFlag; }
            set { DisPlayFirstFlag = value; }

        }

        #region  游标设置
        [Description("使能游标")]
        public bool MoveMeasureEnable
        {
            get { return moveMeasureFlag; }
            set { moveMeasureFlag = value; }
        }

        [Description("游标颜色")]
        public Color MoveMeasureColor
        {
            get { return moveMeasureColor; }
            set { moveMeasureColor = value; }
        }

        [Description("显示通道一")]
        public bool Channel1Display
        {
            get { return channel1DisplayFlag; }
            set { channel1DisplayFlag = value; }
        }

        [Description("显示通道二")]
        public bool Channel2Display
        {
            get { return channel2DisplayFlag; }
            set { channel2DisplayFlag = value; }
        }

        [Description("显示通道三")]
        public bool Channel3Display
        {
            get { return channel3DisplayFlag; }
            set { channel3DisplayFlag = value; }
        }

        [Description("显示通道四")]
        public bool Channel4Display
        { 
            get { return channel4DisplayFlag; }
            set { channel4DisplayFlag = value; }
        }

        [Description("显示通道五")]
        public bool Channel5Display
        { 
            get { return channel5DisplayFlag; }
            set { channel5DisplayFlag = value; }
        }

        [Description("显示通道六")]
        public bool Channel6Display
        { 
            get { return channel6DisplayFlag; }
            set { channel6DisplayFlag = value; }
        }

        [Description("显示通道七")]
        public bool Channel7Display
        {
            get { return channel7DisplayFlag; }
            set { channel7DisplayFlag = value; }
        }

        [Description("显示通道八")]
        public bool Channel8Display
        {
            get { return channel8DisplayFlag; }
            set { channel8DisplayFlag = value; }
        }
        [Description("使能通道一")]
        public bool Channel1Enable
        {
            get { return channel1EnableFlag; }
            set { channel1EnableFlag = value; }
        }

        [Description("使能通道二")]
        public bool Channel2Enable
        {
            get { return channel2EnableFlag; }
            set { channel2EnableFlag = value; }
        }

        [Description("使能通道三")]
        public bool Channel3Enable
        {
            get { return channel3EnableFlag; }
            set { channel3EnableFlag = value; }
        }

        [Description("使能通道四")]
        public bool Channel4Enable
        {
            get { return channel4EnableFlag; }
            set { channel4EnableFlag = value; }
        }

        [Description("使能通道五")]
        public bool Channel5Enable
        {
            get { return channel5EnableFlag; }
            set { channel5EnableFlag = value; }
        }


        [Description("使能通道六")]
        public bool Channel6Enable
        {
            get { return channel6EnableFlag; }
            set { channel6EnableFlag = value; }
        }
        [Description("使能通道七")]
        public bool Channel7Enable
        {
            get { return channel7EnableFlag; }
            set { channel7EnableFlag = value; }
        }

        [Description("使能通道八")]
        public bool Channel8Enable
        {
            get { return channel8EnableFlag; }
            set { channel8EnableFlag = value; }
        }

        /// <summary>
        /// Mouse position relative to the plot. X is a sample index (mouse x − 12), or −1 when that
        /// is below 0 or at 1012 and above. Y is the height above the zero line (250 − mouse y),
        /// forced to −250 when it is at or beyond ±250. Example: mouse (112, 100) gives (100, 150).
        /// </summary>
        [Description("游标在示波器中位置")]
        public Point MeasurePoint
        {
            get
            {
                Point P = new Point();
                int X1POintCoor = mousePosition.X-12;
                if ((X1POintCoor < 0) || (X1POintCoor >= 1012))
                {
                    X1POintCoor = -1;
                }
                P.X = X1POintCoor;
                int Y1PointCoor = channelOffset - mousePosition.Y;
                if ((Y1PointCoor <= -channelOffset) || (Y1PointCoor >= channelOffset))
                {
                    Y1PointCoor = -channelOffset;
                }
                P.Y = Y1PointCoor;
                return P;
            }
        }

        /// <summary>
        /// These four readouts are refreshed by each timer tick; past the end of a channel's data
        /// they keep their previous value.
        /// </summary>
        public double Channel1Value
        {
            get
            {
                return channel1MouseValue;
            }
        }

        public double Channel2Value
        {
            get
            {
                return channel2MouseValue;
            }
        }

        public double Channel3Value
        {
            get
            {
                return channel3MouseValue;
            }
        }

        public double Channel4Value
        {
            get
            {
                return channel4MouseValue;
            }
        }
        #endregion

        #region 测试游标设置
        [Description("X测试游标使能")]
        public bool MeasureXEnable
        {
            get { return measureXFlag; }
            set
            {
                // Setting this only stores the flag; the next paint draws or hides the horizontal
                // cursors and their labels.
                measureXFlag = value;
                if (measureXFlag)
                {
                    
                }
                else
                {
                    
                }
            }
        }

        [Description("Y测试游标使能")]
        public bool MeasureYEnable
        {
            get { return measureYFlag; }
            set
            {
                // Likewise stored only; the next paint draws the vertical cursors and recomputes
                // the measure values.
                measureYFlag = value;
                if (measureYFlag)
                {
                    
                }
                else
                {
                    
                }
            }
        }

        [Description("测试游标颜色")]
        public Color MeasureColor
        {
            get { return measureColor; }
            set { measureColor = value; }
        }

        [Description("测试游标1位置")]
        public Point Measure1Point
        {
            get
            {
                // X stays a plot pixel, still including the 12-pixel left margin, while Y becomes
                // the height above the zero line, 250 − y.
                Point P = new Point();
                P.X = MeasurePoint1.X;
                P.Y = 250 - MeasurePoint1.Y;
                return P;
            }
        }

        [Description("测试游标2位置")]
        public Point Measure2Point
        {
            get
            {
                Point P = new Point();
                P.X = MeasurePoint2.X;
                P.Y = 250 - MeasurePoint2.Y;
                return P;
            }
        }

        [Description("X测试游标△")]
        public int XMeasureDelta
        {
            get
            {
                // Pixel distance between the vertical cursors, whichever one is further left.
                int v = MeasurePoint1.X - MeasurePoint2.X;
                if (v < 0)
                {
                    v = -v;
                }
                return v;
            }
        }

        [Description("Y测试游标△")]
        public int YMeasureDelta
        {
            get
            {
                // Pixel distance between the horizontal cursors, whichever one is higher.
                int v = MeasurePoint1.Y - MeasurePoint2.Y;
                if (v < 0)
                {
                    v = -v;
                }
                return v;
            }
        }

        #endregion

        /* 选择区域设置 */
        #region   选择区域
        [Description("选择框颜色")]
        public Color AdjustColor
        {
            get { return adjustColor; }
            set { adjustColor = value; }
        }
        #endregion
        #region  Channel1/2/3/4 设置和获取属性
        [Description("一通道波形颜色")]
        public Color Channel1Color
        {
            get { return channel1Color; }
            set { channel1Color = value; }
        }

        [Description("二通道波形颜色")]
        public Color Channel2Color
        {
            get { return channel2Color; }
            set { channel2Color = value; }
        }

        [Description("三通道波形颜色")]
        public Color Channel3Color
        {
            get { return channel3Color; }
            set { channel3Color = value; }
        }

        [Description("四通道波形颜色")]
        public Color Channel4Color
        {
            get { return channel4Color; }
            set { channel4Color = value; }
        }

        [Description("五通道波形颜色")]
        public Color Channel5Color
        {
            get { return channel5Color; }
            set { channel5Color = value; }
        }

        [Description("六通道波形颜色")]
        public Color Channel6Color
        {
            get { return channel6Color; }
            set { channel6Color = value; }
        }
        [Description("七通道波形颜色")]
        public Color Channel7Color
        {
            get { return channel7Color; }
            set { channel7Color = value; }
        }

        [Description("八通道波形颜色")]
        public Color Channel8Color
        {
            get { return channel8Color; }
            set { channel8Color = value; }
        }

        /// <summary>
        /// The offset is subtracted after scaling, so raising it lowers the labels and readouts and
        /// moves the zero marker up by offset / (gain / 50) pixels.
        /// </summary>
        [Description("一通道纵坐标基准线")]
        public float Channel1Y0
        {
            get { return channel1_Y_Offset; }
            set { channel1_Y_Offset = value; }
        }

        [Description("二通道纵坐标基准线")]
        public float Channel2Y0
        {
            get { return channel2_Y_Offset; }
            set { channel2_Y_Offset = value; }
        }

        [Description("三通道纵坐标基准线")]
        public float Channel3Y0
        {
            get { return channel3_Y_Offset; }
            set { channel3_Y_Offset = value; }
        }

        [Description("四通道纵坐标基准线")]
        public float Channel4Y0
        {
            get { return channel4_Y_Offset; }
            set { channel4_Y_Offset = value; }
        }

        [Description("五通道纵坐标基准线")]
        public float Channel5Y0
        {
            get { return channel5_Y_Offset; }
            set { channel5_Y_Offset = value; }
        }

        [Description("六通道纵坐标基准线")]
        public float Channel6Y0
        {
            get { return channel6_Y_Offset; }
            set { channel6_Y_Offset = value; }
        }

        [Description("七通道纵坐标基准线")]
        public float Channel7Y0
        {
            get { return channel7_Y_Offset; }
            set { channel7_Y_Offset = value; }
        }

        [Description("八通道纵坐标基准线")]
        public float Channel8Y0
        {
            get { return channel8_Y_Offset; }
            set { channel8_Y_Offset = value; }
        }
        /// <summary>
        /// Read by the axis labels, the zero marker and the mouse readouts; the trace itself does
        /// not use it.
        /// </summary>
        [Description("一通道纵坐标增益")]
        //Y增益
        public double Channel1YDiv
        {
            get { return channel1_Y_Gain; }
            set { channel1_Y_Gain = value; }
        }

        [Description("二通道纵坐标增益")]
        public double Channel2YDiv
        {
            get { return channel2_Y_Gain; }
            set { channel2_Y_Gain = value; }
        }

        [Description("三通道纵坐标增益")]
        public double Channel3YDiv
        {
            get { return channel3_Y_Gain; }
            set { channel3_Y_Gain = value; }
        }

        [Description("四通道纵坐标增益")]
        public double Channel4YDiv
        {
            get { return channel4_Y_Gain; }
            set { channel4_Y_Gain = value; }
        }

        [Description("五通道纵坐标增益")]
        public double Channel5YDiv
        {
            get { return channel5_Y_Gain; }
            set { channel5_Y_Gain = value; }
        }

        [Description("六通道纵坐标增益")]
        public double Channel6YDiv
        {
            get { return channel6_Y_Gain; }
            set { channel6_Y_Gain = value; }
        }

        [Description("七通道纵坐标增益")]
        public double Channel7YDiv
        {
            get { return channel7_Y_Gain; }
            set { channel7_Y_Gain = value; }
        }

        [Description("八通道纵坐标增益")]
        public double Channel8YDiv
        {
            get { return channel8_Y_Gain; }
            set { channel8_Y_Gain = value; }
        }

        /// <summary>
        /// Time per 100-pixel column, used by the bottom labels and by the vertical cursor values.
        /// </summary>
        [Description("横坐标偏置")]
        public float X_Div
        {
            get { return channel_X_Div; }
            set { channel_X_Div = value; }
        }
        /// <summary>
        /// Reads as 0 and ignores any value assigned to it.
        /// </summary>
        [Description("横坐标基准偏置")]
        public int X_IndexOffset
        {
            get { return 0; }
            set
            {
            }
        }
        [Description("数据偏置")]
        public int DataBuff_IndexOffset
        {
            get { return DataBuffIndexOffset; }
            set { DataBuffIndexOffset = value; }

        }
        [Description("数据偏置")]
        public int BuffIndexOffset
        {
            get { return buffIndexOffset; }
            set { buffIndexOffset = value; }
        }
        #endregion
        #region 调整可用区域设置
        [Description("选择框对角坐标")]
        public Point AdjustFirstPoint
        {
            get
            {
                return adjustFirstPoint;
            }
        }

        public Point AdjustSecondPoint
        {
            get { return adjustSecondPoint; }
        }

        public bool AdjustModel
        {
            get { return adjustModel; }
            set { adjustModel = value; }
        }

        [Description("调整框X中心点离显示中心点距离")]
        public int AdjustPointCentreXOffset
        {
            get
            {
                // Horizontal distance in pixels from the box centre to x = 512, positive when the
                // box lies left of centre: corners 112 and 312 give 512 − 212 = 300.
                return 512 - (adjustFirstPoint.X + adjustSecondPoint.X) / 2;
            }
        }

        [Description("调整框Y中心点离显示中心点距离")]
        public int AdjustPointCentreYOffset
        {
            get
            {
                // Vertical distance from the box centre to the zero line at y = 250, positive
                // above it: corners 100 and 200 give 250 − 150 = 100.
                return 250 - (adjustFirstPoint.Y + adjustSecondPoint.Y) / 2;
            }
        }

        [Description("调整框的1/2宽度（X）")]
        public int AdjustPointDeltaXOffset
        {
            get
            {
                // Returns the full absolute X difference of the corners; 112 and 312 give 200.
                int temp = adjustFirstPoint.X - adjustSecondPoint.X;
                if (temp < 0)
                {
                    temp = -temp;
                }
                return temp;
            }
        }

        [Description("调整框的1/2高度（Y）")]
        public int AdjustPointDeltaYOffset
        {
            get
            {
                // Returns the full absolute Y difference of the corners; 100 and 200 give 100.
                int temp = adjustFirstPoint.Y - adjustSecondPoint.Y;
                if (temp < 0)
                {
                    temp = -temp;
                }
                return temp;
            }
        }

        [Description("调整框的1/2高度（Y）")]
        public double AdjustPointYRatio
        {
            get
            {
                // Box height as a fraction of the 500-pixel plot height: a 250-pixel box gives
                // 0.5.
                int temp = adjustFirstPoint.Y - adjustSecondPoint.Y;
                if (temp < 0)
                {
                    temp = -temp;
                }
                double v = temp / 500.0;
                return v;
            }
        }
        #endregion
        #region 横坐标调整界面
        [Description("最前端显示通道")]
        public int XStartOffset
        {
            get { return X0Start; }
            set { X0Start = value; }
        }


        /// <summary>
        /// Raised from the plot's MouseUp after a left drag with nonzero width; handlers read
        /// AdjustStart and AdjustDeta.
        /// </summary>
        public event EventHandler<EventArgs> AdjustEvent;

        /// <summary>
        /// Left edge of the last finished selection as a sample index, its pixel x − 12.
        /// </summary>
        private int adjustStart = 0;

        [Description("调整框的1/2高度（Y）")]
        public int AdjustStart
        {
            get { return adjustStart; }
        }
        /// <summary>
        /// Width of the last finished selection in pixels; it is only set from a nonzero
        /// difference, so it is positive once an event has fired.
        /// </summary>
        private int adjustDeta = 0;

        public int AdjustDeta
        {
            get { return adjustDeta; }
        }

        public bool AdjustEnable
        {
            // Write-only switch, checked on a left press and during paint.
            set { adjustEnable = value; }
        }
        private string unit;
        private float  timeStart;
        public string UnitString
        {
            get { return unit; }
            set { this.unit = value; }
        }
        public float TimeStart
        {
            set
            {
                // Write-only; added to every bottom-axis label.
                this.timeStart = value;
            }
        }
        public float MeasureX1Value
        {
            // Last value computed during paint; it reads 0 while the vertical cursors are off.
            get { return measureX1Value; }
        }

        public float MeasureX2Value
        {
            get { return measureX2Value; }
        }
        #endregion
    }


}

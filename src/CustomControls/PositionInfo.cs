/*
 * Owner-drawn panel that lists rows of name and value text, with a title image or bold title text
 * in the top-right corner. NumOfRows allocates the row arrays, and SetItemNames and SetItemValues
 * replace them with copies. The row count must therefore be set first, and both arrays need at
 * least NumOfRows entries for painting. The first three values are colored by the fix state, and
 * every layout size is derived from the control's current width and height on each paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls {
    public class PositionInfo : Control
    {
        /// <summary>
        /// Only TwoDFix and NoFix change the drawing; PositionFixed leaves the values black.
        /// </summary>
        public enum PositionState
        {
            NoFix = 2,
            TwoDFix = 1,
            PositionFixed = 0
        }

        private int m_NumOfRows;
        private PositionState m_PositionState;
        private string m_Title;
        private Pen m_TitlePen;
        private Image m_TitleImage;

        private string[] Names;
        private string[] Values;

        /// <summary>
        /// TitleColor is assigned here so that m_TitlePen exists before any getter or paint reads
        /// it.
        /// </summary>
        public PositionInfo()
        {
            DoubleBuffered = true;
            this.NumOfRows = 0;
            this.TitleColor = Color.Black;
        }

        #region Properties
        /// <summary>
        /// Changing the state does not invalidate the control, so it shows on the next repaint,
        /// such as the one SetItemValues triggers.
        /// </summary>
        [Category("MyStyle"), Description("PositionState")]
        public PositionState PositionFixState
        {
            get { return this.m_PositionState; }
            set { this.m_PositionState = value; }
        }

        /// <summary>
        /// Setting this replaces both arrays with empty ones of the new length, so names and values
        /// must be supplied again afterwards.
        /// </summary>
        [Category("MyStyle"), Description("Number of rows")]
        public uint NumOfRows
        {
            get { return (uint)this.m_NumOfRows; }
            set { this.m_NumOfRows = (int)value;
                this.Names = new string[value];
                this.Values = new string[value];
                this.Invalidate(); 
            }
        }

        [Category("MyStyle"), Description("Title")]
        public string Title
        {
            get { return this.m_Title; }
            set { this.m_Title = value; this.Invalidate(); }
        }

        /// <summary>
        /// The old pen is disposed before it is replaced. The getter depends on the pen the
        /// constructor creates.
        /// </summary>
        [Category("MyStyle"), Description("Title")]
        public Color TitleColor
        {
            set { if (this.m_TitlePen != null) this.m_TitlePen.Dispose(); this.m_TitlePen = new Pen(value); this.Invalidate(); }
            get { return this.m_TitlePen.Color; }
        }

        [Category("MyStyle"), Description("TitleImage")]
        public Image TitleImage
        {
            get { return this.m_TitleImage; }
            set { this.m_TitleImage = value; this.Invalidate(); }
        }
        #endregion

        /// <summary>
        /// Copies the array, so later changes by the caller are not drawn until the next call. A
        /// null argument throws when Length is read.
        /// </summary>
        public void SetItemNames(String[] ItemNames)
        {
            int capacity = ItemNames.Length;
            String[] names = new String[capacity];
            Array.Copy(ItemNames, names, capacity);
            this.Names = names;
            this.Invalidate();
        }

        public void SetItemValues(String[] ItemValues)
        {
            int capacity = ItemValues.Length;
            String[] values = new String[capacity];
            Array.Copy(ItemValues, values, capacity);
            this.Values = values;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // With zero rows nothing is drawn, which also avoids dividing the height by zero.
            if (m_NumOfRows > 0)
            {
                Graphics g = pe.Graphics;

                int i;
                int padding_x;
                int padding_y;
                int interval_y;
                int width = this.Width;
                int height = this.Height;
                int rows = this.m_NumOfRows;
                interval_y = height / rows;

                float tempFloat = (float)height / (float)rows;
                float valueMinBoundary = (float)width;

                // The font size is 70% of the smaller of one row height and 40% of the width
                // spread over six characters. The tiny addend keeps it above zero, because Font
                // rejects a size of zero. Example: at 200x100 with 5 rows, min(19, 13.33) * 0.7
                // gives about 9.33, and the row text uses 80% of that.
                float fontSize = (float)(Math.Min(tempFloat * 0.95f, valueMinBoundary * 0.40f / 6.0f) * 0.7f) + 0.0001f;

                using Font fontTextField = new Font("微软雅黑", fontSize * 0.8f, GraphicsUnit.Point);
                using StringFormat fmtTextField = new StringFormat();
                fmtTextField.Alignment = StringAlignment.Near;

                // Roughly half the width, truncated at each integer step: a width of 200 gives
                // 800/10 = 80, /4 = 20, *5 = 100. Values start at that x, and names start at 13%
                // of the width (26 for 200).
                padding_x = (width << 2) / 10 / 4 * 5;
                // The first row starts an eighth of a font height down, and each following row
                // moves by the integer row height.
                padding_y = fontTextField.Height >> 3;

                int padding_x2 = width * 13 / 100;

                for (i = 0; i < m_NumOfRows; i++)
                {
                    Brush TextColor = Brushes.Black;
                    // Only the first three values react to the fix state: TwoDFix makes the third
                    // one red, and NoFix grays all three.
                    if (i < 3)
                    {
                        switch (this.m_PositionState)
                        {
                            case PositionState.TwoDFix:
                                if (i == 2)
                                    TextColor = Brushes.Red;
                                break;
                            case PositionState.NoFix:
                                TextColor = Brushes.DarkGray;
                                break;
                        }
                    }
                    float y = (float)padding_y;
                    g.DrawString(Names[i], fontTextField, Brushes.Black, padding_x2, y, fmtTextField);
                    g.DrawString(Values[i], fontTextField, TextColor, padding_x, y);

                    padding_y += interval_y;
                }


                // An image takes precedence over the title text. It fills the right quarter with
                // its height scaled to keep the aspect ratio, multiplying before dividing. A width
                // of 200 and a 100x40 image give a 50x20 box at x 150.
                if (this.m_TitleImage != null)
                {
                    Rectangle rect = new Rectangle();
                    rect.X = width * 3 / 4;
                    rect.Y = 0;
                    rect.Width = width - rect.X;
                    int imgSize = this.m_TitleImage.Height * rect.Width;
                    rect.Height = imgSize / this.m_TitleImage.Width;
                    
                    g.DrawImage(this.m_TitleImage, rect);
                }
                else if (!String.IsNullOrEmpty(this.m_Title))
                {
                    using Font fontTitle = new Font("Microsoft Sans Serif", fontSize * 1.4f, FontStyle.Bold, GraphicsUnit.Point);
                    using Brush titleBrush = this.m_TitlePen.Brush;
                    // The title ends at x equal to the full width, so it is drawn at the right
                    // edge.
                    fmtTextField.Alignment = StringAlignment.Far;
                    // Drawn bold at 1.4 times the base font size.
                    g.DrawString(this.m_Title, fontTitle, titleBrush, valueMinBoundary, 0, fmtTextField);
                }
            }
        }

        /// <summary>
        /// Layout depends on the size, so every resize repaints.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }
    }
}

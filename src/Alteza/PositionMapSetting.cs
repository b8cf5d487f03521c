/*
 * Modal dialog that edits how the map control is centered and scaled. The constructor copies the
 * control's current center mode, center coordinates and ranges into radio buttons and text boxes.
 * The CheckedChanged handlers enable the coordinate and range boxes only in the fixed modes, and
 * TextChanged marks unparseable text in yellow. OK checks every field it needs before writing any
 * of them back into the control, and Cancel closes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Alteza
{
    public class PositionMapSetting : Form
    {
        private System.Windows.Forms.RadioButton radioButtonAverage;
        private System.Windows.Forms.RadioButton radioButtonLatestNode;
        private System.Windows.Forms.RadioButton radioButtonFixed;
        private System.Windows.Forms.Label labelLatitude;
        private System.Windows.Forms.TextBox textBoxLatitude;
        private System.Windows.Forms.TextBox textBoxLongitude;
        private System.Windows.Forms.Label labelLongitude;
        private System.Windows.Forms.TextBox textBoxHeight;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.GroupBox groupBoxCenterMode;
        private System.Windows.Forms.GroupBox groupBoxRange;
        private System.Windows.Forms.TextBox textBoxVertical;
        private System.Windows.Forms.Label labelVertical;
        private System.Windows.Forms.TextBox textBoxHorizontal;
        private System.Windows.Forms.Label labelHorizontal;
        private System.Windows.Forms.RadioButton radioButtonFixedRange;
        private System.Windows.Forms.RadioButton radioButtonAutoRange;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Localized error title and messages, loaded once in the constructor and used by the OK
        /// handler's message boxes.
        /// </summary>
        private string StrError;
        private string StrIncorrectPos;
        private string StrIncorrectRange;
        private string StrLatRangeExceeded;
        private string StrLonRangeExceeded;
        /// <summary>
        /// The map control being edited; settings go straight into it, with no copy kept.
        /// </summary>
        private CustomControls.PositionMap m_PosMap;

        public PositionMapSetting(CustomControls.PositionMap posMap)
        {
            InitializeComponent();
            #region for resource changes
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            StrError = resources.GetString("StrError");
            StrIncorrectPos = resources.GetString("StrIncorrectPos");
            StrIncorrectRange = resources.GetString("StrIncorrectRange");
            StrLatRangeExceeded = resources.GetString("StrLatRangeExceeded");
            StrLonRangeExceeded = resources.GetString("StrLonRangeExceeded");
            #endregion
            m_PosMap = posMap;

            // If CenterAt matches none of the three modes, no center radio button is checked.
            if (posMap.CenterAt == CustomControls.PositionMap.CenterPosition.Average)
            {
                radioButtonAverage.Checked = true;
            }
            else if (posMap.CenterAt == CustomControls.PositionMap.CenterPosition.Latest)
            {
                radioButtonLatestNode.Checked = true;
            }
            else if (posMap.CenterAt == CustomControls.PositionMap.CenterPosition.Fixed)
            {
                radioButtonFixed.Checked = true;
            }

            double val;
            // These texts are written even when the center is not fixed. Each assignment raises
            // TextChanged, which sets the box's background color.
            textBoxLatitude.Text = m_PosMap.CenterLatitude.ToString();
            textBoxLongitude.Text = m_PosMap.CenterLongitude.ToString();
            textBoxHeight.Text = m_PosMap.CenterHeight.ToString();
            if (posMap.Range == CustomControls.PositionMap.ViewRange.Auto)
            {
                // Setting Checked raises CheckedChanged, which enables or disables the range boxes
                // to match.
                radioButtonAutoRange.Checked = true;
            }
            else if(posMap.Range == CustomControls.PositionMap.ViewRange.Fixed)
            {
                radioButtonFixedRange.Checked = true;
            }
            val = m_PosMap.HorizontalRange;
            // ToString and the later TryParse both use the current culture, so the values shown
            // here parse back the same way.
            textBoxHorizontal.Text = val.ToString();
            val = m_PosMap.HeightRange;
            textBoxVertical.Text = val.ToString();
        }

        /// <summary>
        /// All three center radio buttons are wired here, so any change in that group updates the
        /// coordinate boxes, which are enabled only while Fixed is checked.
        /// </summary>
        private void radioButtonFixed_CheckedChanged(object sender, EventArgs e)
        {
            bool state = radioButtonFixed.Checked;
            textBoxLatitude.Enabled = state;
            textBoxLongitude.Enabled = state;
            textBoxHeight.Enabled = state;
        }

        /// <summary>
        /// Wired to both range radio buttons; the range boxes are enabled only while Fixed range is
        /// checked.
        /// </summary>
        private void radioButtonRange_CheckedChanged(object sender, EventArgs e)
        {
            bool state = radioButtonFixedRange.Checked;
            textBoxHorizontal.Enabled = state;
            textBoxVertical.Enabled = state;
        }

        /// <summary>
        /// Fields are checked in this order: parsing of the position, parsing of the range, then
        /// the position bounds. The first failure shows a message and returns before anything is
        /// written, so a rejected entry leaves the control unchanged.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            double valLatitude=0, valLongitude=0, valHeight=0;
            double valH = 0, valV = 0;
            if (radioButtonFixed.Checked)
            {
                // Only the boxes for the chosen fixed modes are parsed. An empty box fails
                // TryParse, so blank fields are rejected here.
                if (!double.TryParse(textBoxLatitude.Text, out valLatitude) ||
                    !double.TryParse(textBoxLongitude.Text, out valLongitude) ||
                    !double.TryParse(textBoxHeight.Text, out valHeight))
                {
                    MessageBox.Show(StrIncorrectPos, StrError, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return;
                }
            }
            if (radioButtonFixedRange.Checked)
            {
                if (!double.TryParse(textBoxHorizontal.Text, out valH) ||
                    !double.TryParse(textBoxVertical.Text, out valV))
                {
                    MessageBox.Show(StrIncorrectRange, StrError, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return;
                }
            }
            if (radioButtonFixed.Checked)
            {
                // The bounds are inclusive, so 90.0 is accepted and 90.1 is rejected. Longitude
                // works the same way at ±180.
                if (valLatitude > 90.0 || valLatitude < -90.0)
                {
                    MessageBox.Show(StrLatRangeExceeded, StrError, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return;
                }
                if (valLongitude > 180.0 || valLongitude < -180.0)
                {
                    MessageBox.Show(StrLonRangeExceeded, StrError, MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return;
                }
            }
            #region Center Mode
            if (radioButtonAverage.Checked)
            {
                m_PosMap.CenterAt = CustomControls.PositionMap.CenterPosition.Average;
            }
            else if(radioButtonLatestNode.Checked)
            {
                m_PosMap.CenterAt = CustomControls.PositionMap.CenterPosition.Latest;
            }
            else if(radioButtonFixed.Checked)
            {
                // The center coordinates are written only in Fixed mode. In the other modes the
                // control keeps its earlier values.
                m_PosMap.CenterAt = CustomControls.PositionMap.CenterPosition.Fixed;
                m_PosMap.CenterLatitude = valLatitude;
                m_PosMap.CenterLongitude = valLongitude;
                m_PosMap.CenterHeight = valHeight;
            }
            #endregion
            #region Range
            if (radioButtonAutoRange.Checked)
            {
                m_PosMap.Range = CustomControls.PositionMap.ViewRange.Auto;
            }
            else if(radioButtonFixedRange.Checked)
            {
                // As with the center, the range values are written only in fixed mode.
                m_PosMap.Range = CustomControls.PositionMap.ViewRange.Fixed;
                m_PosMap.HorizontalRange = valH;
                m_PosMap.HeightRange = valV;
            }
            #endregion
            this.Close();
        }

        /// <summary>
        /// Also triggered by Esc, because this button is the form's CancelButton.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared by all five text boxes. Non-empty text that fails to parse turns the box yellow,
        /// while empty or numeric text leaves it white, so "12.5" and "" stay white and "12a" turns
        /// yellow.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            double val;
            if (!string.IsNullOrEmpty(((TextBox)sender).Text) &&
                !double.TryParse(((TextBox)sender).Text, out val))
            {
                Color c = Color.Yellow;
                ((TextBoxBase)sender).BackColor = c;
            }
            else
            {
                Color c = Color.White;
                ((TextBoxBase)sender).BackColor = c;
            }
        }

        /// <summary>
        /// 清除所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base disposal still runs if disposing the components
            // throws.
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionMapSetting));
			this.radioButtonAverage = new System.Windows.Forms.RadioButton();
			this.radioButtonLatestNode = new System.Windows.Forms.RadioButton();
			this.radioButtonFixed = new System.Windows.Forms.RadioButton();
			this.labelLatitude = new System.Windows.Forms.Label();
			this.textBoxLatitude = new System.Windows.Forms.TextBox();
			this.textBoxLongitude = new System.Windows.Forms.TextBox();
			this.labelLongitude = new System.Windows.Forms.Label();
			this.textBoxHeight = new System.Windows.Forms.TextBox();
			this.labelHeight = new System.Windows.Forms.Label();
			this.groupBoxCenterMode = new System.Windows.Forms.GroupBox();
			this.groupBoxRange = new System.Windows.Forms.GroupBox();
			this.textBoxVertical = new System.Windows.Forms.TextBox();
			this.labelVertical = new System.Windows.Forms.Label();
			this.textBoxHorizontal = new System.Windows.Forms.TextBox();
			this.labelHorizontal = new System.Windows.Forms.Label();
			this.radioButtonFixedRange = new System.Windows.Forms.RadioButton();
			this.radioButtonAutoRange = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxCenterMode.SuspendLayout();
			this.groupBoxRange.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonAverage
			// 
			resources.ApplyResources(this.radioButtonAverage, "radioButtonAverage");
			this.radioButtonAverage.Name = "radioButtonAverage";
			this.radioButtonAverage.TabStop = true;
			this.radioButtonAverage.UseVisualStyleBackColor = true;
			this.radioButtonAverage.CheckedChanged += new System.EventHandler(this.radioButtonFixed_CheckedChanged);
			// 
			// radioButtonLatestNode
			// 
			resources.ApplyResources(this.radioButtonLatestNode, "radioButtonLatestNode");
			this.radioButtonLatestNode.Name = "radioButtonLatestNode";
			this.radioButtonLatestNode.TabStop = true;
			this.radioButtonLatestNode.UseVisualStyleBackColor = true;
			this.radioButtonLatestNode.CheckedChanged += new System.EventHandler(this.radioButtonFixed_CheckedChanged);
			// 
			// radioButtonFixed
			// 
			resources.ApplyResources(this.radioButtonFixed, "radioButtonFixed");
			this.radioButtonFixed.Name = "radioButtonFixed";
			this.radioButtonFixed.TabStop = true;
			this.radioButtonFixed.UseVisualStyleBackColor = true;
			this.radioButtonFixed.CheckedChanged += new System.EventHandler(this.radioButtonFixed_CheckedChanged);
			// 
			// labelLatitude
			// 
			resources.ApplyResources(this.labelLatitude, "labelLatitude");
			this.labelLatitude.Name = "labelLatitude";
			// 
			// textBoxLatitude
			// 
			resources.ApplyResources(this.textBoxLatitude, "textBoxLatitude");
			this.textBoxLatitude.Name = "textBoxLatitude";
			this.textBoxLatitude.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// textBoxLongitude
			// 
			resources.ApplyResources(this.textBoxLongitude, "textBoxLongitude");
			this.textBoxLongitude.Name = "textBoxLongitude";
			this.textBoxLongitude.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelLongitude
			// 
			resources.ApplyResources(this.labelLongitude, "labelLongitude");
			this.labelLongitude.Name = "labelLongitude";
			// 
			// textBoxHeight
			// 
			resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelHeight
			// 
			resources.ApplyResources(this.labelHeight, "labelHeight");
			this.labelHeight.Name = "labelHeight";
			// 
			// groupBoxCenterMode
			// 
			this.groupBoxCenterMode.Controls.Add(this.radioButtonAverage);
			this.groupBoxCenterMode.Controls.Add(this.textBoxHeight);
			this.groupBoxCenterMode.Controls.Add(this.radioButtonLatestNode);
			this.groupBoxCenterMode.Controls.Add(this.labelHeight);
			this.groupBoxCenterMode.Controls.Add(this.radioButtonFixed);
			this.groupBoxCenterMode.Controls.Add(this.textBoxLongitude);
			this.groupBoxCenterMode.Controls.Add(this.labelLatitude);
			this.groupBoxCenterMode.Controls.Add(this.labelLongitude);
			this.groupBoxCenterMode.Controls.Add(this.textBoxLatitude);
			resources.ApplyResources(this.groupBoxCenterMode, "groupBoxCenterMode");
			this.groupBoxCenterMode.Name = "groupBoxCenterMode";
			this.groupBoxCenterMode.TabStop = false;
			// 
			// groupBoxRange
			// 
			this.groupBoxRange.Controls.Add(this.textBoxVertical);
			this.groupBoxRange.Controls.Add(this.labelVertical);
			this.groupBoxRange.Controls.Add(this.textBoxHorizontal);
			this.groupBoxRange.Controls.Add(this.labelHorizontal);
			this.groupBoxRange.Controls.Add(this.radioButtonFixedRange);
			this.groupBoxRange.Controls.Add(this.radioButtonAutoRange);
			resources.ApplyResources(this.groupBoxRange, "groupBoxRange");
			this.groupBoxRange.Name = "groupBoxRange";
			this.groupBoxRange.TabStop = false;
			// 
			// textBoxVertical
			// 
			resources.ApplyResources(this.textBoxVertical, "textBoxVertical");
			this.textBoxVertical.Name = "textBoxVertical";
			this.textBoxVertical.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelVertical
			// 
			resources.ApplyResources(this.labelVertical, "labelVertical");
			this.labelVertical.Name = "labelVertical";
			// 
			// textBoxHorizontal
			// 
			resources.ApplyResources(this.textBoxHorizontal, "textBoxHorizontal");
			this.textBoxHorizontal.Name = "textBoxHorizontal";
			this.textBoxHorizontal.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// labelHorizontal
			// 
			resources.ApplyResources(this.labelHorizontal, "labelHorizontal");
			this.labelHorizontal.Name = "labelHorizontal";
			// 
			// radioButtonFixedRange
			// 
			resources.ApplyResources(this.radioButtonFixedRange, "radioButtonFixedRange");
			this.radioButtonFixedRange.Name = "radioButtonFixedRange";
			this.radioButtonFixedRange.TabStop = true;
			this.radioButtonFixedRange.UseVisualStyleBackColor = true;
			this.radioButtonFixedRange.CheckedChanged += new System.EventHandler(this.radioButtonRange_CheckedChanged);
			// 
			// radioButtonAutoRange
			// 
			resources.ApplyResources(this.radioButtonAutoRange, "radioButtonAutoRange");
			this.radioButtonAutoRange.Name = "radioButtonAutoRange";
			this.radioButtonAutoRange.TabStop = true;
			this.radioButtonAutoRange.UseVisualStyleBackColor = true;
			this.radioButtonAutoRange.CheckedChanged += new System.EventHandler(this.radioButtonRange_CheckedChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// PositionMapSetting
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxRange);
			this.Controls.Add(this.groupBoxCenterMode);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PositionMapSetting";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.groupBoxCenterMode.ResumeLayout(false);
			this.groupBoxCenterMode.PerformLayout();
			this.groupBoxRange.ResumeLayout(false);
			this.groupBoxRange.PerformLayout();
			this.ResumeLayout(false);
        }
        #endregion
    }
}

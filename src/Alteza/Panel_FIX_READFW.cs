/*
 * Builds in code a settable message panel with two labelled text boxes, a source and a file name,
 * and sends edits to either box to the inherited Control_ValueChanged handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// Summary description for Panel_FIX_READFW.
	/// "FIX-READFW"
	/// </summary>
	public class Panel_FIX_READFW : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelSource;
		private System.Windows.Forms.Label labelFileName;

		private System.Windows.Forms.TextBox textBoxSource;
		private System.Windows.Forms.TextBox textBoxFileName;

		public Panel_FIX_READFW()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Fairly Static
			p_CanSet = true;            
		}

		/// <summary>
		/// Rows are 27 pixels apart: labels at y 57 and 84, text boxes 3 pixels higher at 54 and
		/// 81, so each box lines up with its label.
		/// </summary>
		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!
	
			toolStripLabelMsgName.Text = "FIX-READFW";
			
			// for Source
			labelSource = new Label();
			this.Controls.Add(labelSource);
			labelSource.Name = "labelSource";
			labelSource.Location = new System.Drawing.Point(19, 57);
			labelSource.AutoSize = true;
			labelSource.Text = "Source: "; 
			
			
			// for FileName
			labelFileName  = new Label();
			this.Controls.Add(labelFileName);
			labelFileName.Name = "labelFileName";
			labelFileName.Location = new System.Drawing.Point(19, 84);
			labelFileName.AutoSize = true;
			labelFileName.Text = "File: ";

			textBoxSource = new TextBox();
			this.Controls.Add(textBoxSource);
			textBoxSource.Name = "textBoxSource";
			textBoxSource.Location = new System.Drawing.Point(90, 54);
			textBoxSource.Size = new System.Drawing.Size(70, 20);
			textBoxSource.TabStop = true;
			textBoxSource.TabIndex = 0;
			textBoxSource.Text = "0";

			textBoxFileName = new TextBox();
			this.Controls.Add(textBoxFileName);
			textBoxFileName.Name = "textBoxFileName";
			textBoxFileName.Location = new System.Drawing.Point(90, 81);
			textBoxFileName.Size = new System.Drawing.Size(120, 20);
			textBoxFileName.TabStop = true;
			textBoxFileName.TabIndex = 1;
			textBoxFileName.Text = "CYNO.FIX";

			
			textBoxSource.TextChanged += new EventHandler(Control_ValueChanged);
			textBoxFileName.TextChanged += new EventHandler(Control_ValueChanged);
		}

 
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}
}

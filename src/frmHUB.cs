/*
 * The capture stays as the panel's image, and the shapes in GraphicsList are painted over it on
 * every paint. Panel mouse events go to the current tool, which edits the list and calls Refresh.
 * Text shapes are RichTextBox controls on the panel, so toolbar changes to the list are followed
 * by ShowTexts. Snapshot flattens the image and shapes into a new bitmap, which Upload sends off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenSnapr
{
	/// <summary>
	/// The capture editor: the capture on panelFill, with shapes drawn over it by the current tool.
	/// </summary>
	class frmHUB : Form
	{
		/// <summary>
		/// Static, so colour and width choices are shared by every open editor.
		/// </summary>
		public static Pen currentPen = new Pen(Color.Red, 3);

		public PictureBox panelFill = new PictureBox();
		internal ToolStrip bar = new ToolStrip();
		private ToolStripProgressBar progress = new ToolStripProgressBar();
		private ToolObject tool = new PenTool();
		private TrayNotifications notifications;

		public GraphicsList GraphicsList { get; private set; }

		public frmHUB(Image capture, TrayNotifications notifications)
		{
			this.notifications = notifications;
			GraphicsList = new GraphicsList();
			Text = "Capture";
			Size = new Size(900, 650);

			panelFill.Image = capture;
			panelFill.Size = capture.Size;
			panelFill.Paint += delegate(object s, PaintEventArgs e) { GraphicsList.Draw(e.Graphics); };
			panelFill.MouseDown += delegate(object s, MouseEventArgs e) { tool.OnMouseDown(this, e); };
			panelFill.MouseMove += delegate(object s, MouseEventArgs e) { tool.OnMouseMove(this, e); };
			panelFill.MouseUp += delegate(object s, MouseEventArgs e) { tool.OnMouseUp(this, e); };
			panelFill.ControlAdded += delegate(object s, ControlEventArgs e) { Forward(e.Control); };

			ToolStripComboBox width = new ToolStripComboBox();
			width.DropDownStyle = ComboBoxStyle.DropDownList;
			width.Items.AddRange(new object[] { 1, 2, 3, 5, 8, 12 });
			// Items are boxed ints, so the selection is set and read as int; the starting width 3
			// is one of them.
			width.SelectedItem = (int)currentPen.Width;
			width.SelectedIndexChanged += delegate { currentPen.Width = (int)width.SelectedItem; };

			// Each tool button makes a new tool, dropping any drag state the old one held.
			bar.Items.Add("Pointer", null, delegate { tool = new PointerTool(); });
			bar.Items.Add("Pen", null, delegate { tool = new PenTool(); });
			bar.Items.Add("Text", null, delegate { tool = new TextTool(); });
			bar.Items.Add("Colour", null, delegate { PickColour(); });
			bar.Items.Add(width);
			// Undo, redo, delete and clear change the list but not the panel's controls, so
			// ShowTexts then hides or shows the text boxes to match.
			bar.Items.Add("Undo", null, delegate { GraphicsList.Undo(); ShowTexts(); });
			bar.Items.Add("Redo", null, delegate { GraphicsList.Redo(); ShowTexts(); });
			bar.Items.Add("Delete", null, delegate { GraphicsList.DeleteSelection(); ShowTexts(); });
			bar.Items.Add("Clear", null, delegate { GraphicsList.Clear(); ShowTexts(); });
			bar.Items.Add("Upload", null, delegate { Upload(null); });
			bar.Items.Add("E-mail", null, delegate { Upload(new EmailShareIntent()); });
			bar.Items.Add(progress);

			Panel scroll = new Panel();
			scroll.Dock = DockStyle.Fill;
			scroll.AutoScroll = true;
			scroll.Controls.Add(panelFill);
			Controls.Add(scroll);
			Controls.Add(bar);
		}

		/// <summary>
		/// Repaints the capture and its shapes.
		/// </summary>
		public new void Refresh()
		{
			// Hides Form.Refresh, so only calls made through a frmHUB reference, as the tools make
			// them, reach this.
			panelFill.Refresh();
		}

		void PickColour()
		{
			ColorDialog dialog = new ColorDialog();
			dialog.Color = currentPen.Color;
			if (dialog.ShowDialog() == DialogResult.OK)
				currentPen.Color = dialog.Color;
		}

		/// <summary>
		/// The pointer tool also works on the text boxes, which cover the panel under them.
		/// </summary>
		void Forward(Control box)
		{
			// Only the pointer tool gets these; with other tools the box handles its own mouse
			// input alone.
			box.MouseDown += delegate(object s, MouseEventArgs e) { if (tool is PointerTool) tool.OnMouseDown(this, OnPanel(box, e)); };
			box.MouseMove += delegate(object s, MouseEventArgs e) { if (tool is PointerTool) tool.OnMouseMove(this, OnPanel(box, e)); };
			box.MouseUp += delegate(object s, MouseEventArgs e) { if (tool is PointerTool) tool.OnMouseUp(this, OnPanel(box, e)); };
		}

		static MouseEventArgs OnPanel(Control box, MouseEventArgs e)
		{
			// Box coordinates become panel ones: a press at (5, 5) in a box at (100, 100) reaches
			// the tool as (105, 105).
			return new MouseEventArgs(e.Button, e.Clicks, e.X + box.Left, e.Y + box.Top, e.Delta);
		}

		/// <summary>
		/// Shows just the text boxes whose shapes are in the list.
		/// </summary>
		void ShowTexts()
		{
			foreach (Control box in panelFill.Controls)
			{
				// A box stays visible if any text shape in the list owns it, compared by
				// reference.
				bool shown = false;
				for (int i = 0; i < GraphicsList.Count; i++)
					shown |= GraphicsList[i] is DrawText && ((DrawText)GraphicsList[i]).Parent == box;
				box.Visible = shown;
			}
			Refresh();
		}

		/// <summary>
		/// The capture with its drawings, as uploaded.
		/// </summary>
		public Image Snapshot()
		{
			GraphicsList.UnselectAll();
			Refresh();
			// Shapes are drawn on a copy, leaving the panel's image as captured; text shapes draw
			// their box's text, so that text appears in the result.
			Bitmap image = new Bitmap(panelFill.Image);
			using (Graphics g = Graphics.FromImage(image))
				GraphicsList.Draw(g);
			return image;
		}

		void Upload(ShareIntent share)
		{
			// Every upload goes through FTPUploadIntent; share only adds a step once a path
			// exists.
			UploadIntent upload = new FTPUploadIntent();
			upload.Image = Snapshot();
			upload.ProgressChanged += delegate(object s, System.ComponentModel.ProgressChangedEventArgs e)
			{
				// These events arrive from pool threads, so BeginInvoke moves the work onto the
				// form's thread.
				BeginInvoke((MethodInvoker)delegate { progress.Value = e.ProgressPercentage; });
			};
			upload.IntentComplete += delegate
			{
				BeginInvoke((MethodInvoker)delegate
				{
					// A null ImagePath marks a failed upload, reported with the error's message.
					if (upload.ImagePath == null)
						notifications.ShowNotification(Text, "Upload failed: " + upload.Error.Message);
					else
					{
						if (share != null)
							share.Execute(upload.ImagePath);
						notifications.ShowNotification(Text, share == null ? upload.NotificationMessage : share.NotificationMessage);
					}
				});
			};
			upload.Execute();
		}
	}
}

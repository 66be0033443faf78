/*
 * Places an editable rich text box on the capture panel at the click point and registers it as a
 * DrawText shape. Mouse down creates the box and its Font context menu. Mouse move with the left
 * button held drags the newest shape while the moving flag is set, and mouse up clears that flag.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ScreenSnapr
{
    class TextTool : ToolObject
    {
        private ContextMenu menu;
        private RichTextBox text;
        private bool moving;

        public TextTool()
        {
        }

        public override void OnMouseDown(frmHUB drawArea, MouseEventArgs e)
        {
            menu = new ContextMenu();
            menu.MenuItems.Add(new MenuItem("Font"));

            menu.MenuItems[0].Click += new System.EventHandler(TextTool_Click);

            text = new RichTextBox();
            text.BorderStyle = BorderStyle.None;
            text.ContextMenu = menu;

            // The box starts at 35 by 20 pixels, matching the size given to the DrawText created
            // below.
            text.Location = new System.Drawing.Point(e.X, e.Y);
            text.Size = new System.Drawing.Size(35, 20);
            text.TabIndex = 0;
            text.Multiline = true;
            text.ScrollBars = RichTextBoxScrollBars.None;

            drawArea.panelFill.Controls.Add(text);
            text.BringToFront();

            drawArea.Refresh();
            AddNewObject(drawArea, new DrawText(text, e.X, e.Y, 35, 20));

            this.moving = true;
        }

        public override void OnMouseUp(frmHUB drawArea, MouseEventArgs e)
        {
            this.moving = false;
            base.OnMouseUp(drawArea, e);
        }

        void TextTool_Click(object sender, System.EventArgs e)
        {
           FontDialog diag = new FontDialog();
           // The font dialog edits the text box whose menu was used.
           Control text = ((MenuItem)sender).GetContextMenu().SourceControl;

           // ShowColor lets the dialog pick a color, which is applied to ForeColor together with
           // the font; Cancel leaves both unchanged.
           diag.ShowColor = true;
           diag.Font = text.Font;
           diag.Color = text.ForeColor;

           if (diag.ShowDialog() != DialogResult.Cancel)
           {
               text.ForeColor = diag.Color;
               text.Font = diag.Font;
           }
        }

        public override void OnMouseMove(frmHUB drawArea, MouseEventArgs e)
        {
            // Index 0 is the most recently added shape, because GraphicsList.Add inserts at the
            // front, so this drags the DrawText created on mouse down.
            if (e.Button == MouseButtons.Left && this.moving)
            {
                Point point = new Point(e.X, e.Y);

                drawArea.GraphicsList[0].MoveHandleTo(point, 5);
                drawArea.Refresh();
            }
        }
    }
}

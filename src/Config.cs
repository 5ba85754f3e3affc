/*
 * Builds the setup window in code: a property grid fills the form above a 36-pixel panel that
 * holds a label and two buttons. The buttons carry the OK and Cancel results and are the form's
 * Accept and Cancel buttons. So Enter, Escape or a click ends a ShowDialog with that result.
 * SetPropertyGrid picks the object whose public properties the grid lists and edits in place.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// The setup dialog: a property grid over the settings, with OK and Cancel below it.
    /// </summary>
    public class Config : Form
    {
        private PropertyGrid propertyGrid1;
        private Panel panel1;
        /// <summary>
        /// These are public and get no text here, so the caller labels the buttons and fills in the
        /// version label.
        /// </summary>
        public Button button1;
        public Button button2;
        public Label VarVersion;

        public Config()
        {
            propertyGrid1 = new PropertyGrid();
            propertyGrid1.Dock = DockStyle.Fill;

            VarVersion = new Label();
            VarVersion.Location = new Point(8, 12);
            VarVersion.AutoSize = true;

            button1 = new Button();
            button1.DialogResult = DialogResult.OK;
            button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button1.Location = new Point(230, 6);

            button2 = new Button();
            button2.DialogResult = DialogResult.Cancel;
            button2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button2.Location = new Point(315, 6);

            panel1 = new Panel();
            panel1.Size = new Size(400, 36);
            panel1.Dock = DockStyle.Bottom;
            panel1.Controls.Add(VarVersion);
            panel1.Controls.Add(button1);
            panel1.Controls.Add(button2);

            ClientSize = new Size(400, 520);
            Controls.Add(propertyGrid1);
            Controls.Add(panel1);
            AcceptButton = button1;
            CancelButton = button2;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void SetPropertyGrid(object selectedObject)
        {
            propertyGrid1.SelectedObject = selectedObject;
        }
    }
}

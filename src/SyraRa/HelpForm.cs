using System.Windows.Forms;

namespace SyraRa
{
    /// <summary>
    /// The dialog that Help shows: the help text in a read-only text box that fills the form.
    /// </summary>
    public class HelpForm : Form
    {
        private TextBox textBox = new TextBox();

        public HelpForm()
        {
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
        }

        public string Help
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Drop-down of a tool strip button that shows the colour palette (ColorsControl). Choosing a
    /// colour, or cancelling, closes the drop-down; the owner listens to Selector.ColorSelected.
    /// </summary>
    public class ToolStripColorSelector : ToolStripDropDown
    {
        private ColorsControl _selector;
        private ToolStripControlHost _host;

        public ToolStripColorSelector(Color SelectedColor)
        {
            _selector = new ColorsControl(SelectedColor);
            _host = new ToolStripControlHost(_selector);
            _host.AutoSize = false;
            _host.Size = _selector.Size;
            _host.Margin = Padding.Empty;
            _host.Padding = Padding.Empty;
            this.Padding = Padding.Empty;
            this.Items.Add(_host);

            _selector.ColorSelected += new ColorSelectedEventHandler(Selector_ColorSelected);
            _selector.SelectionCancelled += new EventHandler(Selector_SelectionCancelled);
        }

        /// <summary>
        /// The palette shown in the drop-down.
        /// </summary>
        public ColorsControl Selector
        {
            get { return _selector; }
        }

        private void Selector_ColorSelected(object sender, ColorEventArgs e)
        {
            this.Close(ToolStripDropDownCloseReason.ItemClicked);
        }

        private void Selector_SelectionCancelled(object sender, EventArgs e)
        {
            this.Close(ToolStripDropDownCloseReason.ItemClicked);
        }
    }
}

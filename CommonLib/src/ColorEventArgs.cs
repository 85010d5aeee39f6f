/*
 * Event data for a colour pick: the chosen colour is fixed at construction and exposed read-only
 * to ColorSelectedEventHandler subscribers.
 */
using System;
using System.Drawing;

namespace CommonLib
{
    /// <summary>Handles a colour picked in a ColorsControl.</summary>
    public delegate void ColorSelectedEventHandler(object sender, ColorEventArgs e);

    public class ColorEventArgs : EventArgs
    {
        private Color selectedColor;
        public ColorEventArgs(Color selectedColor)
        {
            this.selectedColor = selectedColor;
        }
        public Color SelectedColor
        {
            get { return selectedColor; }
        }
    }
}

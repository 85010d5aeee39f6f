/*
 * A combo box that shows a fixed list of colors, drawing each item as a filled swatch followed by
 * a numbered name. SetColorItems fills the items with Color values and stores the names
 * separately, so names and colors are matched by position. OnDrawItem paints the row background,
 * then DrawColor draws the swatch and reports where the text should start, and DrawText draws the
 * label there.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
	public class ColorComboBox : ComboBox
	{
		private string[] _colorNameList;

		public ColorComboBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			// Users can only pick from the list, so no typed text can become the selection.
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void SetColorItems(Color[] ColorList, string[] ColorNameList)
		{
			this.Items.Clear();
			for (int i = 0; i < ColorList.Length; i++)
			{
				this.Items.Add(ColorList[i]);
			}
			_colorNameList = ColorNameList;
		}

		public Color Color
		{
			get
			{
				if (this.SelectedItem != null)
				{
					return (Color)this.SelectedItem;
				}
				else
				{
					// With no selection, the getter returns black instead of failing.
					return Color.Black;
				}
			}
			set
			{
				int NewSelectedIndex = this.Items.IndexOf(value);
				// A color that is not in the list leaves the current selection unchanged.
				if (NewSelectedIndex >= 0)
				{
					this.SelectedIndex = NewSelectedIndex;
				}
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index >= 0)
			{
				var color = (Color)Items[e.Index];
				int textX = 0;
				
				e.Graphics.FillRectangle(new SolidBrush(e.BackColor), e.Bounds);
				DrawColor(e, color, ref textX);
				// If the names array is shorter than the item list, the extra items get a swatch
				// but no label.
				if (_colorNameList != null && e.Index < _colorNameList.Length)
				{
					// Index 0 with name "Red" becomes "01-Red".
					var text = (e.Index + 1).ToString("00") + "-" + _colorNameList[e.Index];
					DrawText(e, text, textX);
				}
			}
			else
			{
				base.OnDrawItem(e);
			}
		}

		private void DrawColor(DrawItemEventArgs e, Color color, ref int textX)
		{
			// The swatch is about twice as wide as it is tall. For a row height of 16, the width
			// is 24 and the height is 12, placed 3 pixels in and 2 pixels down, so textX is 32.
			var heght = e.Bounds.Height * 2 - 8;
			var rec = new Rectangle(e.Bounds.X + 3, e.Bounds.Y + 2, heght, e.Bounds.Height - 4);
			Brush brush = new SolidBrush(color);
			var pen = new Pen(Color.Black);
			if (!this.Enabled)
			{
				e.Graphics.Clear(Color.FromKnownColor(KnownColor.Control));
				brush = new SolidBrush(Color.FromArgb(150, color));
				pen.Color = Color.Gray;
			}
			e.Graphics.FillRectangle(brush, rec);
			e.Graphics.DrawRectangle(pen, rec);
			textX = heght + 8;
		}

		private void DrawText(DrawItemEventArgs e, string ColorName, int textX)
		{
			Brush brush = new SolidBrush(e.ForeColor);
			if (!this.Enabled)
			{
				brush = new SolidBrush(Color.FromArgb(100, e.ForeColor));
			}
			e.Graphics.DrawString(
				ColorName,
				e.Font,
				brush,
				new PointF(textX, e.Bounds.Y + (e.Bounds.Height - e.Font.Height) / 2));
		}
	}
}

/*
 * Modal dialog for picking a thread color from palette files. On load it reads every file in the
 * CPF folder next to the executable into ColorTableList, puts each table's brand name into the
 * combo, and preselects the brand that matches the caller's BrandName. Choosing a brand fills the
 * grid from that table, then selects the row whose RGB is nearest to StitchColor. OK or a
 * double-click copies the selected row into StitchColor, BrandName, ColorName and ColorNo and
 * closes with DialogResult.OK, so callers set StitchColor and BrandName before showing the dialog
 * and read all four afterwards. Find jumps to a row by its number text.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CommonLib
{
	/// <summary>
	/// 色糸リストダイアログ
	/// </summary>
	public partial class frmThreadList : Form
	{
		#region メンバー変数
		// 色データのリスト
		public System.Collections.Generic.List<clsColorTable> ColorTableList = new System.Collections.Generic.List<clsColorTable>();
		/// <summary>
		/// The color to match when a brand is shown. Color.Empty has R, G and B all 0, so without a
		/// preset the nearest-to-black row is chosen. On OK it holds the chosen swatch color.
		/// </summary>
		public System.Drawing.Color StitchColor = System.Drawing.Color.Empty;
		/// <summary>
		/// Matched case-insensitively against combo items on load; replaced by the combo text on
		/// OK.
		/// </summary>
		public string BrandName = "";
		public string ColorName = "";
		public string ColorNo = "";
		#endregion

		/// <summary>
		/// 色糸リストダイアログ初期化
		/// </summary>
		public frmThreadList()
		{
			this.InitializeComponent();
			// Localization runs only when a language is loaded. Each header keeps its designer
			// text when the lookup returns null or empty.
			if (Settings.curLanguage != null)
			{
				Settings.curLanguage.ApplyControls(this);
				string text = Settings.curLanguage.ApplyMessage("Column_ColorIdx");
				if (!string.IsNullOrEmpty(text))
				{
					this.Column_ColorIdx.HeaderText = text;
				}
				text = Settings.curLanguage.ApplyMessage("Column_ColorValue");
				if (!string.IsNullOrEmpty(text))
				{
					this.Column_ColorValue.HeaderText = text;
				}
				text = Settings.curLanguage.ApplyMessage("Column_ColorName");
				if (!string.IsNullOrEmpty(text))
				{
					this.Column_ColorName.HeaderText = text;
				}
				text = Settings.curLanguage.ApplyMessage("Column_BrandName");
				if (!string.IsNullOrEmpty(text))
				{
					this.Column_BrandName.HeaderText = text;
				}
				text = Settings.curLanguage.ApplyMessage("Column_ColorNo");
				if (!string.IsNullOrEmpty(text))
				{
					this.Column_ColorNo.HeaderText = text;
				}
			}
		}

		/// <summary>
		/// 色糸リストダイアログ
		/// ロード
		/// </summary>
		private void frmThreadList_Load(object sender, EventArgs e)
		{
			// Clears the designer placeholder until a row is selected.
			this.lblRGBValue.Text = "";
			// Must run before SetInitBrand, which needs filled combo items. Selecting index 0 here
			// already fires SelectedIndexChanged, which fills the grid.
			this.InitColorBrandList();
			this.SetInitBrand();
		}

		private void cboBrandList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Refill first, then override the default first-row selection with the nearest color.
			this.InitColorList(this.cboBrandList.SelectedIndex);
			this.SetColorValue();
		}

		private void dgvColor_SelectionChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.dgvColor.SelectedRows.Count > 0)
				{
					// Keeps the swatch cell showing its own color while selected instead of the
					// highlight. A row for (255,0,0) shows "RGB : 255, 0, 0".
					this.dgvColor.SelectedRows[0].Cells[1].Style.SelectionBackColor = this.dgvColor.SelectedRows[0].Cells[1].Style.BackColor;
					int r = this.dgvColor.SelectedRows[0].Cells[1].Style.BackColor.R;
					int g = this.dgvColor.SelectedRows[0].Cells[1].Style.BackColor.G;
					int b = this.dgvColor.SelectedRows[0].Cells[1].Style.BackColor.B;
					this.lblRGBValue.Text = string.Concat(new object[]
					{
						"RGB : ",
						r,
						", ",
						g,
						", ",
						b
					});
				}
				else
				{
					this.lblRGBValue.Text = "";
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "SelectionChanged Error");
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The dialog stays open when nothing is selected or a read failed.
			if (this.UpdateColor())
			{
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}

		/// <summary>
		/// Uses the current selection, not the coordinates of the clicked cell.
		/// </summary>
		private void dgvColor_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (this.UpdateColor())
			{
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}

		private void btnUserThread_Click(object sender, EventArgs e)
		{
			// Opens modally; its result is not read here.
			new frmUserThread().ShowDialog();
		}

		private bool UpdateColor()
		{
			try
			{
				if (this.dgvColor.SelectedRows.Count > 0)
				{
					// Column 1 is the swatch. Name and number are read by column name; a null
					// Value throws, is reported, and returns false.
					this.StitchColor = this.dgvColor.SelectedRows[0].Cells[1].Style.BackColor;
					this.BrandName = this.cboBrandList.Text;
					this.ColorName = this.dgvColor.SelectedRows[0].Cells[this.Column_ColorName.Name].Value.ToString();
					this.ColorNo = this.dgvColor.SelectedRows[0].Cells[this.Column_ColorNo.Name].Value.ToString();
					return true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error : " + ex.Message);
			}
			return false;
		}

		private void SetInitBrand()
		{
			try
			{
				// The first case-insensitive, current-culture match wins. With no match, the index
				// chosen by InitColorBrandList stays.
				for (int i = 0; i < this.cboBrandList.Items.Count; i++)
				{
					this.BrandName.ToUpper();
					this.cboBrandList.Items[i].ToString().ToUpper();
					if (this.BrandName.Equals(this.cboBrandList.Items[i].ToString(), StringComparison.CurrentCultureIgnoreCase))
					{
						// Changing the index fires SelectedIndexChanged, which reloads the grid
						// and reselects the nearest color.
						this.cboBrandList.SelectedIndex = i;
						break;
					}
				}
			}
			catch
			{
			}
		}

		private void SetColorValue()
		{
			try
			{
				// The largest possible distance is sqrt(3·255²) ≈ 441.7, so any row beats this
				// start value.
				double minDist = 999999.0;
				int selectedIndex = -1;
				for (int i = 0; i < this.dgvColor.RowCount; i++)
				{
					System.Drawing.Color backColor = this.dgvColor.Rows[i].Cells[this.Column_ColorValue.Name].Style.BackColor;
					// Euclidean RGB distance. For StitchColor (10,20,30) and a row (13,24,30):
					// sqrt(9+16+0) = 5. Strict < keeps the earlier row on ties.
					double dist = Math.Sqrt(Math.Pow(this.StitchColor.R - backColor.R, 2.0) + Math.Pow(this.StitchColor.G - backColor.G, 2.0) + Math.Pow(this.StitchColor.B - backColor.B, 2.0));
					if (dist < minDist)
					{
						minDist = dist;
						selectedIndex = i;
					}
				}
				// Stays -1 only when the grid has no rows.
				if (selectedIndex != -1)
				{
					this.dgvColor.Rows[selectedIndex].Selected = true;
					this.dgvColor.FirstDisplayedScrollingRowIndex = selectedIndex;
				}
			}
			catch
			{
			}
		}

		private void InitColorBrandList()
		{
			try
			{
				this.cboBrandList.Items.Clear();
				this.ReadColorTable();
				// Only tables that read successfully are listed, so combo index i always refers to
				// ColorTableList[i], which InitColorList relies on.
				foreach (clsColorTable colorTable in this.ColorTableList)
				{
					this.cboBrandList.Items.Add(colorTable.BrandName);
				}
				// Selects the first brand when none is selected, and this triggers the first grid
				// fill.
				if (this.cboBrandList.Items.Count > 0 && this.cboBrandList.SelectedIndex < 0)
				{
					this.cboBrandList.SelectedIndex = 0;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "InitColorBrandList Error");
			}
		}

		private void ReadColorTable()
		{
			try
			{
				string folder = Application.StartupPath + "\\" + "CPF";
				DirectoryInfo directoryInfo = new DirectoryInfo(folder);
				if (directoryInfo.Exists)
				{
					this.ColorTableList.Clear();
					foreach (FileInfo fileInfo in directoryInfo.GetFiles())
					{
						// Tries every file in the folder regardless of extension, in GetFiles
						// order. Tables whose ReadColorFile returns 0 or less are skipped.
						clsColorTable clsColorTable = new clsColorTable(folder + "\\" + fileInfo.Name);
						if (clsColorTable.ReadColorFile() > 0)
						{
							this.ColorTableList.Add(clsColorTable);
						}
					}
				}
				else
				{
					string caption = "Error";
					string message = "The color palettes directory (CPF) is not exist !";
					// An empty translation keeps the English caption and text.
					if (Settings.curLanguage != null)
					{
						string translated = Settings.curLanguage.ApplyMessage("MsgTip_Error");
						translated = ((translated != "") ? translated : caption);
						caption = translated;
						translated = Settings.curLanguage.ApplyMessage("Msg_CPFMissing");
						translated = ((translated != "") ? translated : message);
						message = translated;
					}
					MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "ReadColorTable Error");
			}
		}

		private void InitColorList(int BrandIdx)
		{
			try
			{
				// BrandIdx must be a valid index into ColorTableList; otherwise the exception is
				// caught and shown.
				clsColorTable clsColorTable = this.ColorTableList[BrandIdx];
				if (clsColorTable.ColorList.Count > 0)
				{
					// Setting RowCount resizes the grid, and every row is then overwritten.
					this.dgvColor.RowCount = clsColorTable.ColorList.Count;
					for (int i = 0; i < this.dgvColor.RowCount; i++)
					{
						clsColorData clsColorData = clsColorTable.ColorList[i];
						// Index shown is 1-based.
						this.dgvColor.Rows[i].Cells[this.Column_ColorIdx.Name].Value = i + 1;
						this.dgvColor.Rows[i].Cells[this.Column_ColorValue.Name].Style.BackColor = System.Drawing.Color.FromArgb(clsColorData.R, clsColorData.G, clsColorData.B);
						this.dgvColor.Rows[i].Cells[this.Column_ColorValue.Name].Style.SelectionBackColor = System.Drawing.Color.FromArgb(clsColorData.R, clsColorData.G, clsColorData.B);
						this.dgvColor.Rows[i].Cells[this.Column_ColorName.Name].Value = clsColorData.ColorName;
						this.dgvColor.Rows[i].Cells[this.Column_ColorNo.Name].Value = clsColorData.ColorNo;
						this.dgvColor.Rows[i].Cells[this.Column_BrandName.Name].Value = clsColorData.BrandName;
						// FileType 2 also shows the brand column. Widths are multiples of the font
						// size and add up to gridWidth. With size 9 and client width 370,
						// gridWidth = 349: type 2 gives 45, 36, 90, 54 and a name width of 349−225
						// = 124. Otherwise it gives 45, 36, 54 and a name width of 349−135 = 214.
						if (clsColorTable.FileType == 2)
						{
							int gridWidth = (int)(this.dgvColor.ClientSize.Width - this.dgvColor.Font.Size * 2.3);
							this.dgvColor.Columns[0].Width = (int)(this.dgvColor.Font.Size * 5f);
							this.dgvColor.Columns[1].Width = (int)(this.dgvColor.Font.Size * 4f);
							this.dgvColor.Columns[3].Width = (int)(this.dgvColor.Font.Size * 10f);
							this.dgvColor.Columns[4].Width = (int)(this.dgvColor.Font.Size * 6f);
							this.dgvColor.Columns[2].Width = gridWidth - (int)(this.dgvColor.Font.Size * 25f);
							this.dgvColor.Columns[3].Visible = true;
						}
						else
						{
							int gridWidth = (int)(this.dgvColor.ClientSize.Width - this.dgvColor.Font.Size * 2.3);
							this.dgvColor.Columns[0].Width = (int)(this.dgvColor.Font.Size * 5f);
							this.dgvColor.Columns[1].Width = (int)(this.dgvColor.Font.Size * 4f);
							this.dgvColor.Columns[4].Width = (int)(this.dgvColor.Font.Size * 6f);
							this.dgvColor.Columns[2].Width = gridWidth - (int)(this.dgvColor.Font.Size * 15f);
							this.dgvColor.Columns[3].Visible = false;
						}
					}
					// Default selection is the first row, scrolled to the top.
					if (this.dgvColor.RowCount > 0)
					{
						this.dgvColor.ClearSelection();
						this.dgvColor.Rows[0].Selected = true;
						this.dgvColor.FirstDisplayedScrollingRowIndex = 0;
					}
				}
				else
				{
					// An empty table leaves an empty grid.
					this.dgvColor.Rows.Clear();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "InitSysColorList Error");
			}
		}

		private void btnFind_Click(object sender, EventArgs e)
		{
			// Blank input is rejected with a localized message, and focus returns to the box.
			if (this.txtColorNo.Text.Trim() == "")
			{
				string caption = "Error";
				string text = "Please input the Color No !";
				if (Settings.curLanguage != null)
				{
					string translated = Settings.curLanguage.ApplyMessage("MsgTip_Error");
					translated = ((translated != "") ? translated : caption);
					caption = translated;
					translated = Settings.curLanguage.ApplyMessage("Msg_NoColorNum");
					translated = ((translated != "") ? translated : text);
					text = translated;
				}
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtColorNo.Focus();
				return;
			}
			string colorNo = this.txtColorNo.Text.Trim();
			this.FindColor(colorNo);
		}

		private void FindColor(string ColorNo)
		{
			try
			{
				// An exact case-insensitive match wins at once. Otherwise the row where the text
				// occurs earliest wins, and ties keep the earlier row. Searching "12" over "3120"
				// (position 1) and "1205" (position 0) picks "1205" unless an exact "12" appears.
				int foundRow = -1;
				int bestPos = 999999;
				for (int i = 0; i < this.dgvColor.Rows.Count; i++)
				{
					string text = this.dgvColor.Rows[i].Cells[this.Column_ColorNo.Name].Value.ToString();
					if (text.ToUpper() == ColorNo.ToUpper())
					{
						foundRow = i;
						break;
					}
					int pos = text.IndexOf(ColorNo, StringComparison.OrdinalIgnoreCase);
					if (pos >= 0 && pos < bestPos)
					{
						foundRow = i;
						bestPos = pos;
					}
				}
				if (foundRow >= 0)
				{
					// Scrolls to the row, selects it and makes its swatch the current cell, then
					// focuses the grid.
					this.dgvColor.FirstDisplayedScrollingRowIndex = foundRow;
					this.dgvColor.Rows[foundRow].Selected = true;
					this.dgvColor.CurrentCell = this.dgvColor.Rows[foundRow].Cells[1];
					this.dgvColor.Focus();
				}
				else
				{
					// This message is not localized.
					MessageBox.Show("Color No「" + ColorNo + "」Not Found !");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception : " + ex.Message);
			}
		}
	}
}

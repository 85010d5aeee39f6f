/*
 * Lets the user build personal thread palettes from brand palettes. ReadColorTable loads every
 * readable file in the CPF folder under the startup path and sorts it into a user list (FileType
 * 2) or a brand list; the two combo boxes list those tables in the same order, and picking one
 * fills its grid. New, edit, delete, reorder and import change the selected user table's ColorList
 * and the user grid rows together. Column 0 of each row holds its 1-based position, and the other
 * methods subtract 1 from it to find the list index. Nothing reaches disk until OK runs
 * SaveUserThread; Cancel closes without calling it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace CommonLib
{
	/// <summary>
	/// Summary description for frmUserThread.
	/// </summary>
	public partial class frmUserThread : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Brand palettes: readable CPF files whose FileType is not 2. Item i of cboBrandList is
		/// table i here, because both are filled in the same loop order.
		/// </summary>
		private List<clsColorTable> BrandColorTableList = new List<clsColorTable>();
		/// <summary>
		/// User palettes, kept index-for-index with cboUserList items so a combo index selects a
		/// table directly; adding or removing must always touch both.
		/// </summary>
		private List<clsColorTable> UserColorTableList = new List<clsColorTable>();
		/// <summary>
		/// Paths of user palettes removed in this session; the files are only deleted when OK
		/// saves.
		/// </summary>
		private List<string> DeleteFileList = new List<string>();
		#endregion

		#region Constructor
		public frmUserThread()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// With no language loaded, the designer texts stay. Otherwise each header is replaced
			// only when its translation is non-empty, and one key sets the matching column in both
			// grids.
			if ( Settings.curLanguage != null )
			{//language setting
				Settings.curLanguage.ApplyControls( this );

				string strMessage = Settings.curLanguage.ApplyMessage( "Column_ColorIdx" );
				if ( !String.IsNullOrEmpty( strMessage ) )
				{
					this.Column_User_ColorIdx.HeaderText		= strMessage;
					this.Column_Brand_ColorIdx.HeaderText		= strMessage;
				}

				strMessage = Settings.curLanguage.ApplyMessage( "Column_ColorValue" );
				if ( !String.IsNullOrEmpty( strMessage ) )
				{
					this.Column_User_ColorValue.HeaderText		= strMessage;
					this.Column_Brand_ColorValue.HeaderText		= strMessage;
				}

				strMessage = Settings.curLanguage.ApplyMessage( "Column_ColorName" );
				if ( !String.IsNullOrEmpty( strMessage ) )
				{
					this.Column_User_ColorName.HeaderText		= strMessage;
					this.Column_Brand_ColorName.HeaderText		= strMessage;
				}

				// Only the user grid has a brand column, so this key sets a single header.
				strMessage = Settings.curLanguage.ApplyMessage( "Column_BrandName" );
				if ( !String.IsNullOrEmpty( strMessage ) )
				{
					this.Column_User_BrandName.HeaderText		= strMessage;
				}

				strMessage = Settings.curLanguage.ApplyMessage( "Column_ColorNo" );
				if ( !String.IsNullOrEmpty( strMessage ) )
				{
					this.Column_User_ColorNo.HeaderText			= strMessage;
					this.Column_Brand_ColorNo.HeaderText		= strMessage;
				}
			}
		}
		#endregion

		#region Initiation
		/// <summary>
		/// Clearing the combos resets their selection to -1, so setting index 0 afterwards raises
		/// SelectedIndexChanged and that handler fills the matching grid.
		/// </summary>
		private void InitThreadList()
		{//init thread name list
			try
			{
				this.cboBrandList.Items.Clear();
				this.cboUserList.Items.Clear();

				ReadColorTable();

				foreach(clsColorTable tbl in BrandColorTableList)
				{
					this.cboBrandList.Items.Add(tbl.BrandName);
				}
				// With no brand palettes there is nothing to import from, so the brand combo and
				// Import are disabled.
				if(cboBrandList.Items.Count>0)
					this.cboBrandList.SelectedIndex = 0;
				else
				{
					this.cboBrandList.Enabled = false;
					this.btnImport.Enabled = false;
				}

				foreach(clsColorTable tbl in UserColorTableList)
				{
					this.cboUserList.Items.Add(tbl.BrandName);
				}
				// With no user palette there is no target for colors, so New Color, Delete User
				// and Import are disabled until one is created.
				if(cboUserList.Items.Count>0)
				{
					this.cboUserList.SelectedIndex = 0;
					this.btnDeleteUser.Enabled = true;
				}
				else
				{
					this.btnNewColor.Enabled = false;
					this.btnDeleteUser.Enabled = false;
					this.btnImport.Enabled = false;
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("Exception:" + e.Message, "InitColorBrandList Error");
			}
		}
		/// <summary>
		/// Both lists are cleared only when the CPF folder exists; a missing folder leaves them
		/// unchanged and shows an error, translated when a non-empty message exists.
		/// </summary>
		private void ReadColorTable()
		{//read color table from disk file
			try
			{
				string color_paletteDir = Application.StartupPath + @"\CPF";
				DirectoryInfo dinfo = new DirectoryInfo(color_paletteDir);

				if(dinfo.Exists)
				{
					BrandColorTableList.Clear();
					UserColorTableList.Clear();

					FileInfo[] fileinfo = dinfo.GetFiles();
					foreach(FileInfo finfo in fileinfo)
					{
						// Every file in the folder is tried, whatever its extension; only those
						// for which ReadColorFile returns a positive value are kept.
						clsColorTable tbl = new clsColorTable(color_paletteDir + @"\" + finfo.Name);
						if( tbl.ReadColorFile() > 0 )
						{
							if(tbl.FileType == 2)
								UserColorTableList.Add(tbl);
							else
								BrandColorTableList.Add(tbl);
						}
					}
				}
				else
				{
					string strTitle		= "Error";
					string strMessage	= "The color palettes directory (CPF) is not exist !";
					if ( Settings.curLanguage != null )
					{//language setting
						string strCaption = Settings.curLanguage.ApplyMessage( "MsgTip_Error" );
						strTitle = strCaption == "" ? strTitle : strCaption;
						string strText = Settings.curLanguage.ApplyMessage( "Msg_CPFMissing" );
						strMessage = strText == "" ? strMessage : strText;
					}
					MessageBox.Show( strMessage, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("Exception:" + e.Message, "ReadColorTable Error");
			}
		}
		/// <summary>
		/// Setting RowCount adds or trims rows to match the palette, then each row is written.
		/// Column 1 holds no value; its color is the cell background, also used as the selection
		/// background so highlighting does not hide it. An index outside the list throws, and the
		/// catch reports it in a message box.
		/// </summary>
		private void InitBrandColorList(int BrandIdx)
		{//init colors of brand thread list
			try
			{
				clsColorTable ClrTbl = BrandColorTableList[BrandIdx];
				if(ClrTbl.ColorList.Count>0)
				{
					this.dgvBrandColor.RowCount = ClrTbl.ColorList.Count;
					for(int i=0; i<this.dgvBrandColor.RowCount; i++)
					{
						clsColorData ClrData = ClrTbl.ColorList[i];
						this.dgvBrandColor.Rows[i].Cells[0].Value = 1+i;
						this.dgvBrandColor.Rows[i].Cells[1].Style.BackColor = Color.FromArgb( ClrData.R, ClrData.G, ClrData.B );
						this.dgvBrandColor.Rows[i].Cells[1].Style.SelectionBackColor = Color.FromArgb( ClrData.R, ClrData.G, ClrData.B );
						this.dgvBrandColor.Rows[i].Cells[2].Value = ClrData.ColorName;
						this.dgvBrandColor.Rows[i].Cells[3].Value = ClrData.ColorNo;
					}
					if(this.dgvBrandColor.RowCount>0)
					{
						this.dgvBrandColor.ClearSelection();
						this.dgvBrandColor.Rows[0].Selected = true;
						this.dgvBrandColor.FirstDisplayedScrollingRowIndex = 0;
					}
				}
				else
				{
					// An empty palette leaves nothing to copy, so the grid is emptied and Import
					// is turned off.
					this.dgvBrandColor.Rows.Clear();
					this.btnImport.Enabled = false;
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("Exception:" + e.Message, "InitBrandColorList Error");
			}
		}
		/// <summary>
		/// Same filling scheme as the brand grid, plus a brand column. Selecting row 0 raises
		/// SelectionChanged, and UpdateDgvUserColor then sets the reorder buttons from that
		/// position.
		/// </summary>
		private void InitUserColorList(int UserIdx)
		{//init color of user thread list
			try
			{
				clsColorTable ClrTbl = UserColorTableList[UserIdx];
				if(ClrTbl.ColorList.Count>0)
				{
					this.dgvUserColor.RowCount = ClrTbl.ColorList.Count;
					for(int i=0; i<this.dgvUserColor.RowCount; i++)
					{
						clsColorData	ClrData	= ClrTbl.ColorList[i];
						this.dgvUserColor.Rows[i].Cells[0].Value = 1+i;
						this.dgvUserColor.Rows[i].Cells[1].Style.BackColor = Color.FromArgb( ClrData.R, ClrData.G, ClrData.B );
						this.dgvUserColor.Rows[i].Cells[1].Style.SelectionBackColor = Color.FromArgb( ClrData.R, ClrData.G, ClrData.B );
						this.dgvUserColor.Rows[i].Cells[2].Value = ClrData.BrandName;
						this.dgvUserColor.Rows[i].Cells[3].Value = ClrData.ColorName;
						this.dgvUserColor.Rows[i].Cells[4].Value = ClrData.ColorNo;
					}
					if(this.dgvUserColor.RowCount>0)
					{
						// A single row cannot move in either direction.
						if(this.dgvUserColor.RowCount==1)
						{
							this.btnOrderForward.Enabled = false;
							this.btnOrderBackward.Enabled = false;
						}
						this.dgvUserColor.ClearSelection();
						this.dgvUserColor.Rows[0].Selected = true;
						this.dgvUserColor.FirstDisplayedScrollingRowIndex = 0;
					}
				}
				else
				{
					this.dgvUserColor.Rows.Clear();
					this.btnOrderForward.Enabled = false;
					this.btnOrderBackward.Enabled = false;
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("Exception:" + e.Message, "InitUserColorList Error");
			}
		}
		/// <summary>
		/// English tooltips are set first and then replaced by any non-empty translation. Delays
		/// are in milliseconds: a tip appears after 100 ms and stays up to 32 s.
		/// </summary>
		private void InitToolTip()
		{//init tooltips of buttons

			ToolTip toolTips = new ToolTip();
			toolTips.AutoPopDelay = 32000;
			toolTips.InitialDelay = 100;
			toolTips.ReshowDelay = 100;
			toolTips.ShowAlways = true;

			toolTips.SetToolTip(this.btnOrderForward, "Move Forward");
			toolTips.SetToolTip(this.btnOrderBackward, "Move Backward");
			toolTips.SetToolTip(this.btnImport, "Copy Thread");

			if ( Settings.curLanguage != null )
			{//language setting
				string strMessage = Settings.curLanguage.ApplyMessage( "Tooltip_btnOrderForward" );
				if ( !String.IsNullOrEmpty( strMessage ) )
					toolTips.SetToolTip( this.btnOrderForward, strMessage );

				strMessage = Settings.curLanguage.ApplyMessage( "Tooltip_btnOrderBackward" );
				if ( !String.IsNullOrEmpty( strMessage ) )
					toolTips.SetToolTip( this.btnOrderBackward, strMessage );

				strMessage = Settings.curLanguage.ApplyMessage( "Tooltip_btnImport" );
				if ( !String.IsNullOrEmpty( strMessage ) )
					toolTips.SetToolTip( this.btnImport, strMessage );
			}
		}
		/// <summary>
		/// Case-insensitive. User palettes are matched by name; brand palettes are matched by the
		/// full path the new file would get. For example, "Mine" clashes with a brand table whose
		/// FileName is the CPF folder path plus "mine.cpf", so a new user palette cannot take over
		/// that file.
		/// </summary>
		private bool IsExistThreadName(string ThreadName)
		{//if thread name is exist
			for(int i=0; i<UserColorTableList.Count; i++)
			{
				if(String.Compare(ThreadName, UserColorTableList[i].BrandName, true)==0)
					return true;
			}
			for(int i=0; i<BrandColorTableList.Count; i++)
			{
				if(String.Compare(Application.StartupPath + @"\CPF\" + ThreadName + ".cpf", BrandColorTableList[i].FileName, true)==0)
					return true;
			}
			return false;
		}
		#endregion

		#region Opertions
		/// <summary>
		/// bEditColor true edits the selected user row; false appends a new color. The dialog is
		/// prefilled from the row's cells, or with empty text and white for a new color. The table
		/// and grid change only after the dialog returns OK.
		/// </summary>
		private void EditColor(bool bEditColor)
		{
			try
			{
				int UserIdx = this.cboUserList.SelectedIndex;
				string strBrandName   = "";
				string strColorName  = "";
				string strColorNo = "";
				Color clrValue = Color.White;
				if(bEditColor==true)
				{
					clrValue = this.dgvUserColor.SelectedRows[0].Cells[1].Style.BackColor;
					strBrandName   = this.dgvUserColor.SelectedRows[0].Cells[2].Value.ToString();
					strColorName  = this.dgvUserColor.SelectedRows[0].Cells[3].Value.ToString();
					strColorNo = this.dgvUserColor.SelectedRows[0].Cells[4].Value.ToString();
				}

				bool bResult=false;
				frmNewColor dlg = new frmNewColor(strBrandName, strColorName, strColorNo, clrValue);
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					strBrandName = dlg.BrandName;
					strColorName = dlg.ColorName;
					strColorNo = dlg.ColorNo;
					clrValue = dlg.ColorValue;
					bResult = true;
				}
				// The values have already been copied out of the dialog, so it can be disposed
				// before they are used.
				dlg.Dispose();
				if(bResult==true)
				{
					clsColorTable ClrTbl = UserColorTableList[UserIdx];
					if(bEditColor==true)
					{
						// The shown number minus 1 is the list index, e.g. a row numbered 3 edits
						// ColorList[2]; this holds because every change renumbers column 0.
						int RowIdx     = (int)this.dgvUserColor.SelectedRows[0].Cells[0].Value-1;
						clsColorData ClrData =ClrTbl.ColorList[RowIdx];
						ClrData.BrandName = strBrandName;
						ClrData.ColorName = strColorName;
						ClrData.ColorNo = strColorNo;
						ClrData.R = clrValue.R;
						ClrData.G = clrValue.G;
						ClrData.B = clrValue.B;

						this.dgvUserColor.Rows[RowIdx].Cells[1].Style.BackColor = clrValue;
						this.dgvUserColor.Rows[RowIdx].Cells[1].Style.SelectionBackColor = clrValue;
						this.dgvUserColor.Rows[RowIdx].Cells[2].Value = strBrandName;
						this.dgvUserColor.Rows[RowIdx].Cells[3].Value = strColorName;
						this.dgvUserColor.Rows[RowIdx].Cells[4].Value = strColorNo;
					}
					else
					{
						clsColorData ClrData = new clsColorData();
						ClrData.BrandName = strBrandName;
						ClrData.ColorName = strColorName;
						ClrData.ColorNo = strColorNo;
						ClrData.R = clrValue.R;
						ClrData.G = clrValue.G;
						ClrData.B = clrValue.B;

						ClrTbl.ColorList.Add(ClrData);

						// The new row goes at the old RowCount and shows the new count: with 4
						// rows, it is row index 4 and shows 5.
						int RowIdx = this.dgvUserColor.RowCount;
						this.dgvUserColor.RowCount++;
						this.dgvUserColor.Rows[RowIdx].Cells[0].Value = this.dgvUserColor.RowCount;
						this.dgvUserColor.Rows[RowIdx].Cells[1].Style.BackColor = clrValue;
						this.dgvUserColor.Rows[RowIdx].Cells[1].Style.SelectionBackColor = clrValue;
						this.dgvUserColor.Rows[RowIdx].Cells[2].Value = strBrandName;
						this.dgvUserColor.Rows[RowIdx].Cells[3].Value = strColorName;
						this.dgvUserColor.Rows[RowIdx].Cells[4].Value = strColorNo;

						this.dgvUserColor.ClearSelection();
						this.dgvUserColor.Rows[RowIdx].Selected = true;
						// The grid now has a selected row, so Edit and Delete become usable, even
						// for a palette that was empty before.
						this.btnEditColor.Enabled = true;
						this.btnDeleteColor.Enabled = true;
					}

				}
			}
			catch(Exception e)
			{
				// Any failure, such as editing with no selected row, ends up here and is shown as
				// a warning.
				MessageBox.Show("Exception : " + e.Message, "Edit Color", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Writes every user palette that has colors. A palette left empty has its file deleted
		/// instead of being written. Palettes removed in this session are deleted from disk only
		/// here (before the others are written), so Cancel leaves the files untouched.
		/// </summary>
		private bool SaveUserThread()
		{//save userthread item list
			try
			{
				for(int i=0; i<DeleteFileList.Count; i++)
				{
					string strFileName = DeleteFileList[i];
					DeleteUserThreadFile(strFileName);
				}

				for(int i=0; i<UserColorTableList.Count; i++)
				{
					clsColorTable tbl = UserColorTableList[i];
					if(tbl.ColorList.Count>0)
						tbl.WriteColorFile();
					else
						DeleteUserThreadFile(tbl.FileName);
				}

				// btnOK_Click closes the dialog only on true. An exception from a write stops the
				// loop, returns false and keeps the dialog open, while files already written stay
				// written.
				return true;

			}
			catch(Exception e)
			{
				MessageBox.Show("Exception : " + e.Message, "SaveUserThread", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}
		/// <summary>
		/// A missing file is skipped, and any error from File.Delete is swallowed, so one
		/// undeletable file does not stop a save.
		/// </summary>
		private void DeleteUserThreadFile(string FileName)
		{//delete unused user thread file on disk
			try
			{
				if(File.Exists(FileName))
					File.Delete(FileName);
			}
			catch
			{
			}
		}
		/// <summary>
		/// Asks for confirmation, with No as the default button, and names the color from column 3.
		/// The color is then removed at the same index from the table and the grid, and the rows
		/// below are renumbered. Any exception is swallowed.
		/// </summary>
		private void DeleteUserColor()
		{//delete color data of current user thread
			try
			{
				int UserIdx = this.cboUserList.SelectedIndex;
				int RowIdx  = (int)this.dgvUserColor.SelectedRows[0].Cells[0].Value-1;
				string strCaption = "Question";
				string strText = "Do you really want to delete this color data";
				if ( Settings.curLanguage != null )
				{//lanugage setting
					string strTitle = Settings.curLanguage.ApplyMessage( "MsgTip_Question" );	//set message box caption
					strCaption = strTitle == "" ? strCaption : strTitle;

					string strMessage = Settings.curLanguage.ApplyMessage( "Msg_DelColorData" );
					strText = strMessage == "" ? strText : strMessage;
				}
				if(MessageBox.Show(strText + "(" + this.dgvUserColor.SelectedRows[0].Cells[3].Value.ToString() + ")", strCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)==DialogResult.No)
					return;

				clsColorTable ClrTbl = UserColorTableList[UserIdx];
				ClrTbl.ColorList.RemoveAt(RowIdx);
				this.dgvUserColor.Rows.RemoveAt(RowIdx);

				//shift row index
				ShiftUserColorIndex( RowIdx );
				// With no rows left, nothing can be edited, deleted or moved.
				if(this.dgvUserColor.Rows.Count==0)
				{
					this.btnEditColor.Enabled = false;
					this.btnDeleteColor.Enabled = false;
					this.btnOrderForward.Enabled = false;
					this.btnOrderBackward.Enabled = false;
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Rewrites column 0 as position+1 from StartIdx onward. Example: deleting number 3 of 5
		/// calls this with 2, and the former 4 and 5 become 3 and 4.
		/// </summary>
		private void ShiftUserColorIndex(int StartIdx)
		{//shift index from index of data grid view
			for(int i=StartIdx; i<this.dgvUserColor.Rows.Count; i++)
			{
				this.dgvUserColor.Rows[i].Cells[0].Value = i+1;
			}
		}
		/// <summary>
		/// Swaps two entries, both in the table and in the grid. The indices are reordered so Idx1
		/// is the larger one. Remove and insert at the larger index first, so the smaller index
		/// still points at the same entry. Column 0 needs no change because positions stay the
		/// same.
		/// </summary>
		private void ChangeUserColorIndex(int Idx1, int Idx2)
		{//change order of two color of user thread
			// Holds the target index, so the selection follows the moved color. Example: moving
			// row number 3 forward passes (2, 1); F1, the moved color, ends at index 1, and index
			// 1 is selected.
			int iOldIdx1 = Idx2;
			if(Idx1<Idx2)
			{
				int iMinIdx = Idx1;
				Idx1 = Idx2;
				Idx2 = iMinIdx;
			}

			// An out-of-range target, such as -1 when moving the first row forward, throws and is
			// swallowed; UpdateDgvUserColor normally disables those buttons.
			try
			{
				int UserIdx= this.cboUserList.SelectedIndex;
				clsColorTable ClrTbl = UserColorTableList[UserIdx];
				clsColorData F1 = ClrTbl.ColorList[Idx1];
				clsColorData F2 = ClrTbl.ColorList[Idx2];
				ClrTbl.ColorList.RemoveAt(Idx1);
				ClrTbl.ColorList.Insert(Idx1, F2);
				ClrTbl.ColorList.RemoveAt(Idx2);
				ClrTbl.ColorList.Insert(Idx2, F1);

				//data grid view
				this.dgvUserColor.Rows[Idx1].Cells[1].Style.BackColor = Color.FromArgb(F2.R, F2.G, F2.B);
				this.dgvUserColor.Rows[Idx1].Cells[1].Style.SelectionBackColor = this.dgvUserColor.Rows[Idx1].Cells[1].Style.BackColor;
				this.dgvUserColor.Rows[Idx1].Cells[2].Value = F2.BrandName;
				this.dgvUserColor.Rows[Idx1].Cells[3].Value = F2.ColorName;
				this.dgvUserColor.Rows[Idx1].Cells[4].Value = F2.ColorNo;

				this.dgvUserColor.Rows[Idx2].Cells[1].Style.BackColor = Color.FromArgb(F1.R, F1.G, F1.B);
				this.dgvUserColor.Rows[Idx2].Cells[1].Style.SelectionBackColor = this.dgvUserColor.Rows[Idx2].Cells[1].Style.BackColor;
				this.dgvUserColor.Rows[Idx2].Cells[2].Value = F1.BrandName;
				this.dgvUserColor.Rows[Idx2].Cells[3].Value = F1.ColorName;
				this.dgvUserColor.Rows[Idx2].Cells[4].Value = F1.ColorNo;

				//Select the color after move operation
				this.dgvUserColor.Rows[iOldIdx1].Selected = true;
			}
			catch
			{
			}
		}
		/// <summary>
		/// Copies each selected brand row into the current user palette. The brand name comes from
		/// the brand combo text and the color from the cell background. If a user row is selected,
		/// the copy goes in before it; otherwise it is appended at the end.
		/// </summary>
		private void ImportBrandColor()
		{//import brand threads to user thread
			try
			{
				// Double-clicking a brand cell also lands here, so the button's state acts as the
				// guard for both paths.
				if(btnImport.Enabled==false)
					return;

				if(dgvBrandColor.SelectedRows.Count>0)
				{
					string brandName = this.cboBrandList.Text;
					for(int i=dgvBrandColor.SelectedRows.Count-1; i>=0 ; i--)
					{
						string colorName = this.dgvBrandColor.SelectedRows[i].Cells[2].Value.ToString();
						string colorNo = this.dgvBrandColor.SelectedRows[i].Cells[3].Value.ToString();
						Color clrValue = this.dgvBrandColor.SelectedRows[i].Cells[1].Style.BackColor;

						clsColorData ClrData = new clsColorData();
						ClrData.BrandName = brandName;
						ClrData.ColorName = colorName;
						ClrData.ColorNo = colorNo;
						ClrData.R = clrValue.R;
						ClrData.G = clrValue.G;
						ClrData.B = clrValue.B;

						int UserIdx= this.cboUserList.SelectedIndex;
						clsColorTable ClrTbl = UserColorTableList[UserIdx];
						int RowIdx=-1;
						if(dgvUserColor.SelectedRows.Count>0)
							RowIdx = (int)dgvUserColor.SelectedRows[0].Cells[0].Value-1;
						
						// Example: with user row number 2 selected, the copy is inserted at index
						// 1 with number 2, and ShiftUserColorIndex(2) turns the old 2, 3… into 3,
						// 4…. The inserted row becomes the selection, so a later copy goes in
						// before it.
						if(RowIdx>=0)
						{
							ClrTbl.ColorList.Insert(RowIdx, ClrData);
							dgvUserColor.Rows.Insert(RowIdx, 1);
							dgvUserColor.Rows[RowIdx].Cells[0].Value = RowIdx+1;
							dgvUserColor.Rows[RowIdx].Cells[1].Style.BackColor = clrValue;
							dgvUserColor.Rows[RowIdx].Cells[1].Style.SelectionBackColor = clrValue;
							dgvUserColor.Rows[RowIdx].Cells[2].Value = brandName;
							dgvUserColor.Rows[RowIdx].Cells[3].Value = colorName;
							dgvUserColor.Rows[RowIdx].Cells[4].Value = colorNo;
							dgvUserColor.Rows[RowIdx].Selected = true;

							//shift row index
							ShiftUserColorIndex(1+RowIdx);
						}
						else
						{
							ClrTbl.ColorList.Add(ClrData);
							RowIdx = dgvUserColor.Rows.Count;
							dgvUserColor.Rows.Add();
							dgvUserColor.Rows[RowIdx].Cells[0].Value = RowIdx+1;
							dgvUserColor.Rows[RowIdx].Cells[1].Style.BackColor = clrValue;
							dgvUserColor.Rows[RowIdx].Cells[1].Style.SelectionBackColor = clrValue;
							dgvUserColor.Rows[RowIdx].Cells[2].Value = brandName;
							dgvUserColor.Rows[RowIdx].Cells[3].Value = colorName;
							dgvUserColor.Rows[RowIdx].Cells[4].Value = colorNo;
							dgvUserColor.Rows[RowIdx].Selected = true;
						}
					}
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("Exception : " + e.Message, "ImportBrandColor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		#endregion

		#region Events response functions
		private void frmUserThread_Load(object sender, System.EventArgs e)
		{
			this.lblUserRGB.Text = "";
			this.lblBrandRGB.Text = "";
			InitThreadList();
			// Column widths scale with the font size, and the name column takes the width that is
			// left, less 2.3× font for the scrollbar. At size 9: 45, 36, 90 and 54, and name =
			// (int)(width − 20.7) − 225. The brand grid uses 45, 36 and 54, and name = rest − 135.
			int iColumnWidth = (int)(this.dgvUserColor.ClientSize.Width-this.dgvUserColor.Font.Size*2.3);
			this.dgvUserColor.Columns[0].Width = (int)(this.dgvUserColor.Font.Size*5);
			this.dgvUserColor.Columns[1].Width = (int)(this.dgvUserColor.Font.Size*4);
			this.dgvUserColor.Columns[2].Width = (int)(this.dgvUserColor.Font.Size*10);
			this.dgvUserColor.Columns[4].Width = (int)(this.dgvUserColor.Font.Size*6);
			this.dgvUserColor.Columns[3].Width = iColumnWidth-(int)(this.dgvUserColor.Font.Size*25);

			iColumnWidth = (int)(this.dgvBrandColor.ClientSize.Width-this.dgvBrandColor.Font.Size*2.3);
			this.dgvBrandColor.Columns[0].Width = (int)(this.dgvBrandColor.Font.Size*5);
			this.dgvBrandColor.Columns[1].Width = (int)(this.dgvBrandColor.Font.Size*4);
			this.dgvBrandColor.Columns[3].Width = (int)(this.dgvBrandColor.Font.Size*6);
			this.dgvBrandColor.Columns[2].Width = iColumnWidth-(int)(this.dgvBrandColor.Font.Size*15);

			InitToolTip();
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The dialog closes with OK only if every change was saved.
			if(SaveUserThread())
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		/// <summary>
		/// A new brand selection rebuilds the brand grid from that table.
		/// </summary>
		private void cboBrandList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int BrandIdx = this.cboBrandList.SelectedIndex;
			this.InitBrandColorList(BrandIdx);
		}
		private void cboUserList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skips the refill when the combo is empty. Otherwise Edit and Delete follow whether
			// the chosen palette has any colors.
			if(this.cboUserList.Items.Count>0)
			{
				int UserIdx = this.cboUserList.SelectedIndex;
				this.InitUserColorList(UserIdx);
				if(this.dgvUserColor.RowCount==0)
				{
					this.btnNewColor.Enabled = true;
					this.btnEditColor.Enabled = false;
					this.btnDeleteColor.Enabled = false;
				}
				else
				{
					this.btnEditColor.Enabled = true;
					this.btnDeleteColor.Enabled = true;
				}
			}
		}
		/// <summary>
		/// A cancelled or empty name ends here. The name must not clash with any user or brand
		/// palette. The table is created only in memory, with FileType 2 and a path in the CPF
		/// folder, and SaveUserThread writes it only once it holds colors. Selecting the new combo
		/// item shows its empty grid and enables New Color through the SelectedIndexChanged
		/// handler.
		/// </summary>
		private void btnNewUser_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strUserThreadName = "";
				frmNewUserThread dlg = new frmNewUserThread();
				if(dlg.ShowDialog() == DialogResult.OK)
				{
					strUserThreadName = dlg.UserThreadName;
				}
				dlg.Dispose();
				if(strUserThreadName=="")
					return;

				if(IsExistThreadName(strUserThreadName))
				{
					MessageBox.Show("ThreadName-\"" + strUserThreadName + "\" is already exist, Please try another name !", "Thread Name");
					return;
				}

				clsColorTable tbl = new clsColorTable(Application.StartupPath + @"\CPF\" + strUserThreadName + ".cpf");
				tbl.FileType  = 2;
				tbl.BrandName = strUserThreadName;
				UserColorTableList.Add(tbl);

				this.cboUserList.Items.Add(strUserThreadName);
				this.cboUserList.SelectedIndex = this.cboUserList.Items.Count-1;
				this.btnDeleteUser.Enabled = true;
				// Import needs both a target palette and a selected brand row.
				if(this.dgvBrandColor.SelectedRows.Count>0)
					this.btnImport.Enabled = true;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception : " + ex.Message, "NewUserThread", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// After confirmation (No is the default), the palette's path is queued for deletion at
		/// save, and the entry is removed at the same index from the combo and the list.
		/// </summary>
		private void btnDeleteUser_Click(object sender, System.EventArgs e)
		{
			try
			{
				int UserIdx = this.cboUserList.SelectedIndex;
				if(UserIdx >= 0)
				{
					string strCaption = "Question";
					string strText = "Do you really want to delete thread data ?";
					if ( Settings.curLanguage != null )
					{//lanugage setting
						string strTitle = Settings.curLanguage.ApplyMessage( "MsgTip_Question" );	//set message box caption
						strCaption = strTitle == "" ? strCaption : strTitle;

						string strMessage = Settings.curLanguage.ApplyMessage( "Msg_DelThreadData" );
						strText = strMessage == "" ? strText : strMessage;
					}
					if(MessageBox.Show(strText + "(" + this.cboUserList.Text + ")", strCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)==DialogResult.No)
						return;

					DeleteFileList.Add(UserColorTableList[UserIdx].FileName);

					this.cboUserList.Items.RemoveAt(UserIdx);
					UserColorTableList.RemoveAt(UserIdx);

					if(this.cboUserList.Items.Count>0)
					{
						// The same index stays selected unless the last item was removed. With 3
						// palettes, deleting index 2 selects index 1.
						if(UserIdx >= this.cboUserList.Items.Count) UserIdx--;
						this.cboUserList.SelectedIndex = UserIdx;
					}
					else
					{
						// With no user palette left, every color action and Import are disabled.
						this.dgvUserColor.Rows.Clear();
						this.btnNewColor.Enabled = false;
						this.btnEditColor.Enabled = false;
						this.btnDeleteColor.Enabled = false;
						this.btnOrderForward.Enabled = false;
						this.btnOrderBackward.Enabled = false;

						this.btnDeleteUser.Enabled = false;
						this.btnImport.Enabled = false;
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception : " + ex.Message, "DeleteUserThread", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		private void btnNewColor_Click(object sender, System.EventArgs e)
		{//new color
			EditColor(false);
		}
		private void btnEditColor_Click(object sender, System.EventArgs e)
		{//edit current color
			EditColor(true);
		}
		private void btnDeleteColor_Click(object sender, System.EventArgs e)
		{//delete current color
			// The deletion changes the selection, so the reorder buttons and RGB label are
			// refreshed.
			DeleteUserColor();
			UpdateDgvUserColor();
		}
		private void btnOrderForward_Click(object sender, System.EventArgs e)
		{
			//Check to see if no rows were selected
			if( this.dgvUserColor.SelectedCells.Count == 0)
				return;

			// The position comes from column 0 of the selected row; the color is swapped with the
			// row above.
			int RowIdx =(int)(this.dgvUserColor.SelectedRows[0].Cells[0].Value)-1;
			ChangeUserColorIndex( RowIdx, RowIdx-1);
		}
		private void btnOrderBackward_Click(object sender, System.EventArgs e)
		{
			//Check to see if no rows were selected
			if( this.dgvUserColor.SelectedCells.Count == 0)
				return;

			// Same as forward, but swaps with the row below.
			int RowIdx =(int)(this.dgvUserColor.SelectedRows[0].Cells[0].Value)-1;
			ChangeUserColorIndex( RowIdx, RowIdx+1);
		}
		private void btnImport_Click(object sender, System.EventArgs e)
		{
			ImportBrandColor();
		}
		private void dgvUserColor_SelectionChanged(object sender, System.EventArgs e)
		{
			// Keeps the reorder buttons and RGB label in step with the selected user row.
			UpdateDgvUserColor();
		}
		private void dgvBrandColor_SelectionChanged(object sender, System.EventArgs e)
		{
			// Import is enabled only while a brand row is selected and a user palette exists, and
			// the label shows that row's background color.
			if(dgvBrandColor.SelectedRows.Count>0 && this.cboUserList.SelectedIndex>=0)
			{
				int r = dgvBrandColor.SelectedRows[0].Cells[1].Style.BackColor.R;
				int g = dgvBrandColor.SelectedRows[0].Cells[1].Style.BackColor.G;
				int b = dgvBrandColor.SelectedRows[0].Cells[1].Style.BackColor.B;
				lblBrandRGB.Text = "RGB : " + r + ", " + g + ", " + b;
				this.btnImport.Enabled = true;
			}
			else
			{
				this.btnImport.Enabled = false;
				this.lblBrandRGB.Text  = "";
			}
		}
		private void dgvBrandColor_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// A double-click imports, just as the Import button does.
			ImportBrandColor();
		}
		private void dgvUserColor_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// A double-click edits the row, just as Edit Color does.
			EditColor(true);
		}
		/// <summary>
		/// Forward is enabled except on the first row and Backward except on the last. With 5 rows,
		/// the row numbered 5 (index 4) gets Forward on and Backward off. A selected row whose
		/// column 0 is still empty leaves the buttons and label unchanged.
		/// </summary>
		private void UpdateDgvUserColor()
		{//when user color selection changed
			if(dgvUserColor.SelectedRows.Count>0)
			{
				if(this.dgvUserColor.SelectedRows[0].Cells[0].Value != null)
				{
					int RowIdx = (int)this.dgvUserColor.SelectedRows[0].Cells[0].Value-1;
					this.btnOrderForward.Enabled = (RowIdx>0);
					this.btnOrderBackward.Enabled = (RowIdx<this.dgvUserColor.Rows.Count-1);

					int r = dgvUserColor.SelectedRows[0].Cells[1].Style.BackColor.R;
					int g = dgvUserColor.SelectedRows[0].Cells[1].Style.BackColor.G;
					int b = dgvUserColor.SelectedRows[0].Cells[1].Style.BackColor.B;
					lblUserRGB.Text = "RGB : " + r + ", " + g + ", " + b;
				}
			}
			else
			{
				this.btnOrderForward.Enabled = false;
				this.btnOrderBackward.Enabled = false;
				this.lblUserRGB.Text = "";
			}
		}
		#endregion
	}
}

/*
 * Loads a saved motif file into the work area and lets the user pick a motif from folders. ReadMTF
 * gets a path, from the caller or from a dialog, and checks the header through ReadMotifFileHead.
 * It then hands the shape block to GraphicsData.ReadMTF and reads the view settings that follow in
 * a fixed order: hoop size, grid spacing, colors, overlap colors, fonts and reference lines. Last
 * it resets zoom and layout and repaints. SelectMotif loads motif data from two folders only to
 * show a chooser, and keeps just the chosen name and type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;

using CommonLib;

namespace WorkSystem
{
	public partial class WorkArea : UserControl
	{
		/// <summary>
		/// Returns false when AbortCurrentData refuses, the dialog is cancelled, the header is
		/// rejected or GraphicsData cannot parse the shapes. In that last case, and on any
		/// exception, the current file name and the shape data are cleared.
		/// </summary>
		public bool ReadMTF(string FileName)
		{
			FileStream fileReader=null;
			try
			{
				if(!AbortCurrentData())
				{
					return false;
				}
				// An empty name means ask the user; the dialog opens in the last used folder and
				// filters on _extName.
				if(FileName=="")
				{
					OpenFileDialogEx dlg=new OpenFileDialogEx();
					dlg.StartLocation=AddonWindowLocation.Right;
					dlg.DefaultViewMode=(FolderViewMode)28716;
					dlg.OpenDialog.InitialDirectory=_currFilePath;
					dlg.OpenDialog.Title="Open File";
					dlg.OpenDialog.Filter=_extName+" (*."+_extName+")|*."+_extName;

					if(dlg.ShowDialog(this)!=DialogResult.OK)
					{
						dlg.Dispose();
						return false;
					}
					FileName=dlg.OpenDialog.FileName;
					dlg.Dispose();
				}
				this.ActiveTool=DrawToolType.Pointer;

				fileReader = System.IO.File.OpenRead(FileName);
				BinaryReader reader =new BinaryReader(fileReader);
				// The check consumes the ID and version strings, so the reader is left at the
				// shape data; an empty result means a message was already shown.
				string strMTFFileVersion=ReadMotifFileHead(reader,MTFFileID);
				if(strMTFFileVersion=="")
				{
					reader.Close();
					return false;
				}
				// The folder is taken up to the last path separator, so FileName must hold one or
				// Substring gets a negative length.
				int splitIdx=FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				_currFilePath=FileName.Substring(0,splitIdx);
				_currFileName=FileName;
				this.GraphicsData.Clear();
				Cursor.Current = Cursors.WaitCursor;
				if(!this.GraphicsData.ReadMTF(reader,_unitScale*_realScaleX,_unitScale*_realScaleY, strMTFFileVersion))
				{
					_currFileName="";
					this.GraphicsData.Clear();
					this.Refresh();
					MessageBox.Show("This file format is incorrect !","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					fileReader.Close();
					return false;
				}
				this.SetImageVisible(_imageVisible);
				// After the shape block every field is read in the exact order it was written, so
				// moving any read shifts all later ones. Each color is three bytes R, G, B with
				// alpha forced to 255.
				float fWidth=reader.ReadSingle();
				float fHeight=reader.ReadSingle();
				this.SetHoopSize(fWidth,fHeight);
				// The grid spacing is stored ten times larger; a stored 50 becomes 5.
				_gridSpace=reader.ReadSingle()*0.1f;
				byte R=reader.ReadByte();
				byte G=reader.ReadByte();
				byte B=reader.ReadByte();
				_gridColor=Color.FromArgb(255,R,G,B);
				R=reader.ReadByte();
				G=reader.ReadByte();
				B=reader.ReadByte();
				this.FabricColor=Color.FromArgb(255,R,G,B);
				R=reader.ReadByte();
				G=reader.ReadByte();
				B=reader.ReadByte();
				_XRefColor=Color.FromArgb(255,R,G,B);
				// Only one reference color is stored, and both axes use it.
				_YRefColor=_XRefColor;

				int idx=0;
				// Count-prefixed list of RGB triples, written into _OverlapColor from index 0.
				int overlapCount=reader.ReadInt32();
				for(idx=0;idx<overlapCount;idx++)
				{
					R=reader.ReadByte();
					G=reader.ReadByte();
					B=reader.ReadByte();
					_OverlapColor[idx]=Color.FromArgb(255,R,G,B);
				}
				// A font is stored as name string, size as single and style as one byte cast to
				// FontStyle.
				string strFontName=reader.ReadString();
				float fFontSize=reader.ReadSingle();
				byte style=reader.ReadByte();
				this.IndexFont=new Font(strFontName,fFontSize,(FontStyle)style);

				R=reader.ReadByte();
				G=reader.ReadByte();
				B=reader.ReadByte();
				this.IndexColor=Color.FromArgb(255,R,G,B);
				strFontName=reader.ReadString();
				fFontSize=reader.ReadSingle();
				style=reader.ReadByte();
				this.DataFont=new Font(strFontName,fFontSize,(FontStyle)style);

				R=reader.ReadByte();
				G=reader.ReadByte();
				B=reader.ReadByte();
				this.DataColor=Color.FromArgb(255,R,G,B);

				// Reference lines replace the old ones: per axis a count, then that many singles.
				_XReferenceList.Clear();
				_YReferenceList.Clear();
				int XCount=reader.ReadInt32();
				for(idx=0;idx<XCount;idx++)
				{
					_XReferenceList.Add(reader.ReadSingle());
				}
				int YCount=reader.ReadInt32();
				for(idx=0;idx<YCount;idx++)
				{
					_YReferenceList.Add(reader.ReadSingle());
				}

				fileReader.Close();

				// Every load starts at zoom 0.75, before the data rectangle and draw area are
				// recomputed.
				_zoomScale=0.75f;
				this.GraphicsData.SetDataRectangle();
				this.ResizeDrawArea();
				shapeMotifLines motif=this.GraphicsData.GetExistMotifLines(false);
				if(motif!=null)
				{
					// The motif is marked selected only while BuildPointsData runs, so it is not
					// left selected after the load.
					motif.Selected=true;
					this.BuildPointsData();
					motif.Selected=false;
					motif.SetOverlapColor(_OverlapColor);
				}
				SetIndexVisible(_showIndex);
				SetNeedleVisible(_showNeedle);
				SetOverlapVisible(_showOverlap);

				this.Refresh();
				Cursor.Current = Cursors.Arrow;
				return true;
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"ReadFile Error");
				if (fileReader != null)
				{
					fileReader.Close();
				}
				this._currFileName="";
				this.GraphicsData.Clear();
				this.Refresh();
				return false;
			}
		}

		/// <summary>
		/// Returns the version string when the stream starts with FileID followed by "1.0",
		/// otherwise shows a message and returns "". It also returns "" on an exception.
		/// </summary>
		public static string ReadMotifFileHead(
			BinaryReader    reader,
			string          FileID)
		{
			try
			{
				// PeekChar gives -1 at end of stream, so a zero-length file is caught here, as is
				// a first character of 0.
				if(reader.PeekChar()<1)
				{
					MessageBox.Show("The file is empty !","Open Error",
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					return "";
				}
				if(reader.ReadString()!=FileID)
				{
					MessageBox.Show("The file format is not available !","Open Error",
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					return "";
				}
				string strFileVersion=reader.ReadString();
				if(strFileVersion!="1.0")
				{
					MessageBox.Show("The file format is not available !","Open Error",
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					return "";
				}
				return strFileVersion;
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"ReadFile Error");
				return "";
			}
		}

		public void SelectMotif()
		{
			List<clsMotifData> list=this.GraphicsData.GetMotifDataFromFolder(
				this.MotifFolder,this.myMotifFolder,_unitScale*_realScaleX,_unitScale*_realScaleY);
			if(list.Count>0)
			{
				frmMotifSelector selector=new frmMotifSelector(list,_currMotifName,_currMotifType);
				if(selector.ShowDialog()==DialogResult.OK)
				{
					int selIdx=selector.SelectedIndex;
					// The chosen index is only checked against the list length; on cancel the
					// current name and type stay.
					if(selIdx<list.Count)
					{
						_currMotifName=list[selIdx].MotifName;
						_currMotifType=list[selIdx].MotifType;
					}
				}
				selector.Dispose();
				// The point data was loaded only for the chooser and is dropped here; only the
				// name and type outlive the call.
				foreach(clsMotifData data in list)
				{
					data.PointList.Clear();
				}
				list.Clear();
			}
		}	
	}
}

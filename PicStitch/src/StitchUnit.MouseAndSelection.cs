using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;


namespace PicStitch
{
	public partial class StitchUnit : IDisposable
	{
		#region Mouse Event
		/// <summary>
		/// Handles a left press on the image: the press is turned into image coordinates, and then
		/// ParaRoleType (1 for blocks, 2 for outlines), ParaSelectTool and paraaction pick the
		/// selection routine. Any exception, including an Int16 overflow from a far-off point, is
		/// swallowed by the empty catch.
		/// </summary>
		void ImageControl_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				// Screen to image: subtract the pan, then divide by zoom_scale, and
				// Convert.ToInt16 rounds to the nearest integer. For example, e.X=250, Pan.X=50
				// and zoom_scale=2 give x=100.
				int x = Convert.ToInt16((Convert.ToSingle(e.X - clsFunction.Pan.X)) / zoom_scale);
				int y = Convert.ToInt16((Convert.ToSingle(e.Y - clsFunction.Pan.Y)) / zoom_scale);

				bool blnChanged = false;
				if (e.Button == MouseButtons.Left)
				{
					// Both a role and a tool must be chosen (positive values) before any click can
					// select. Otherwise the selection is cleared and the user is prompted.
					if (ParaRoleType <= 0 || ParaSelectTool <= 0)
					{
						UnSelectedAll(0);
						string T = "Information";
						string S = "Please select region or outline tool first !";
						// ApplyMessage returning an empty string keeps the built-in English text,
						// so a missing translation key still shows a message.
						if (CommonLib.Settings.curLanguage != null)
						{
							var t = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Information");
							T = t == "" ? T : t;
							var s = CommonLib.Settings.curLanguage.ApplyMessage("Msg_SelNoTool");
							S = s == "" ? S : s;
						}
						MessageBox.Show(S, T, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						if (ParaRoleType == 1)    //Block Parameter
						{
							// Actions 7 and 8 both go through SelectBlock2. The press only picks
							// the point, and MouseMove and MouseUp then drag it and commit it.
							if (paraaction == 7)        //Set block center point
							{
								blnChanged = SelectBlock2(x, y);
							}
							else if (paraaction == 8)   //Set block start / end  point
							{
								blnChanged = SelectBlock2(x, y);
							}
							else      //Adjust Block's parameter
							{
								// RemoveBlockParameter runs right after the selection step when
								// paraaction is 2, so a click selects and removes in one step.
								blnChanged = SelectBlock(x, y);
								if (paraaction == 2) RemoveBlockParameter();
							}
						}
						else if (ParaRoleType == 2)  //Outline parameter
						{
							// The return value of SelectLinkedOutLine is not used, so this branch
							// leaves blnChanged false.
							if (ParaSelectTool == 3)     //select outline from linked block
								SelectLinkedOutLine(x, y);
							else if (ParaSelectTool == 4)  //select outline from region boundary
								blnChanged = SelectOutLineFromRegionBoundary(x, y);
							else if (ParaSelectTool == 5)    //select outline for link
							{
								// A result of 1 marks a change. A result of 0 also marks a change
								// and shows the prompt about selection order. Any other value
								// leaves blnChanged false.
								int R = SelectOutLineForLink(x, y);
								if (R == 1) blnChanged = true;
								else if (R == 0)
								{
									blnChanged = true;
									string T = "Information";
									string S = "Please select outlines with order !";
									if (CommonLib.Settings.curLanguage != null)
									{
										var t = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Information");
										T = t == "" ? T : t;
										var s = CommonLib.Settings.curLanguage.ApplyMessage("Msg_SelOutlineWithOrder");
										S = s == "" ? S : s;
									}
									MessageBox.Show(S, T, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								}
							}
							else  //adjust outline parameter / select outline from bezierpath layer
							{
								// SelectOutLine2 either arms a start or end handle of the current
								// outline or selects a new outline and prepares OI for snapping.
								if (paraaction == 9)        //Set outline start end point
								{
									blnChanged = SelectOutLine2(x, y);
								}
								else      //Adjust Outline's parameter
								{
									blnChanged = SelectOutLine(x, y);
									if (paraaction == 5) RemoveOutlineParameter();
								}
								
							}
						}
					}
					// This runs after every left press, including the no-tool case, so the
					// parameter panel always matches the current, possibly empty, selection.
					RefreshParaInfo();
				}
			}
			catch { }
		}

		/// <summary>
		/// Finishes a handle drag. MouseMove edits only the first entry of Selected_BlockPara or
		/// Selected_OutlinePara; here that edit is copied into the matching stored entry of
		/// Set_BlockPara or Set_OutlinePara. The Set* flags are then cleared, which ends the drag.
		/// </summary>
		void ImageControl_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Left)
				{
					int x = Convert.ToInt16((Convert.ToSingle(e.X - clsFunction.Pan.X)) / zoom_scale);
					int y = Convert.ToInt16((Convert.ToSingle(e.Y - clsFunction.Pan.Y)) / zoom_scale);

					bool blnChanged = false;
					if (paraaction == 7 && ShowCenterPoint && SetCenterPoint)
					{
						// Only the first Set_BlockPara entry whose BlockIdx equals the first
						// selected block's BlockIdx is updated, because the loop breaks on that
						// match.
						for (int i = 0; i < Set_BlockPara.Count; i++)
						{
							if (Set_BlockPara[i].BlockIdx == Selected_BlockPara[0].BlockIdx)
							{
								if (!blnChanged)
								{
									BlockPara bp = Set_BlockPara[i];
									// The release position itself becomes CenterP. The entry is
									// read into a local, edited and stored back so the list holds
									// the new value.
									bp.StitchPara.CenterP = new PointF(x, y);
									Set_BlockPara[i] = bp;
								}
								else
								{
									BlockPara spbp = Selected_BlockPara[0];
									spbp.StitchPara.CenterP = new PointF(Set_BlockPara[i].StitchPara.CenterP.X, Set_BlockPara[i].StitchPara.CenterP.Y);
									Selected_BlockPara[i] = spbp;
								}
								Refresh();
								break;
							}
						}
						// Cleared even when no stored entry matched, so a release always ends
						// centre-point dragging.
						SetCenterPoint = false;
					}
					else if (paraaction == 8 && ShowBlockStartEndPoint && (SetBlockStartPoint || SetBlockEndPoint))
					{
						for (int i = 0; i < Set_BlockPara.Count; i++)
						{
							if (Set_BlockPara[i].BlockIdx == Selected_BlockPara[0].BlockIdx)
							{
								BlockPara bp = Set_BlockPara[i];
								if (SetBlockStartPoint)
									bp.StitchPara.StartP = new PointF(Selected_BlockPara[0].StitchPara.StartP.X, Selected_BlockPara[0].StitchPara.StartP.Y);
								if (SetBlockEndPoint)
									bp.StitchPara.EndP = new PointF(Selected_BlockPara[0].StitchPara.EndP.X, Selected_BlockPara[0].StitchPara.EndP.Y);
								Set_BlockPara[i] = bp;
								Refresh();
								break;
							}
						}
						SetBlockStartPoint = false;
						SetBlockEndPoint = false;
					}
					else if (paraaction == 9 && ShowOutlineStartEndPoint && (SetOutlineStartPoint || SetOutlineEndPoint))
					{
						for (int i = 0; i < Set_OutlinePara.Count; i++)
						{
							// A stored outline matches in two ways. It can be a plain outline with
							// the same OutlineIdx (not -1). It can also be a linked outline whose
							// index list funCompareList reports as equal (returns 0) to the
							// selection's.
							if ((Selected_OutlinePara[0].OutlineIdx != -1 && Set_OutlinePara[i].OutlineIdx == Selected_OutlinePara[0].OutlineIdx) ||       //outline
								(Selected_OutlinePara[0].Linked_Outline.OutlineIdx.Count > 0 &&
								clsFunction.funCompareList(Set_OutlinePara[i].Linked_Outline.OutlineIdx, Selected_OutlinePara[0].Linked_Outline.OutlineIdx) == 0))  //linked outline
							{
								OutlinePara op = Set_OutlinePara[i];
								if (SetOutlineStartPoint)
									op.StitchPara.StartP = new PointF(Selected_OutlinePara[0].StitchPara.StartP.X, Selected_OutlinePara[0].StitchPara.StartP.Y);
								if (SetOutlineEndPoint)
									op.StitchPara.EndP = new PointF(Selected_OutlinePara[0].StitchPara.EndP.X, Selected_OutlinePara[0].StitchPara.EndP.Y);
								Set_OutlinePara[i] = op;
								Refresh();
								break;
							}
						}
						// Both outline flags are reset whether or not a match was found.
						SetOutlineStartPoint = false;
						SetOutlineEndPoint = false;
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// While the left button is held, moves the armed handle on the first selected parameter
		/// only. The stored Set_ lists wait until MouseUp, and _pic is invalidated on every
		/// left-drag move so the handle is repainted.
		/// </summary>
		void ImageControl_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Left)
				{
					int x = Convert.ToInt16((Convert.ToSingle(e.X - clsFunction.Pan.X)) / zoom_scale);
					int y = Convert.ToInt16((Convert.ToSingle(e.Y - clsFunction.Pan.Y)) / zoom_scale);

					if (ShowCenterPoint && SetCenterPoint)
					{
						BlockPara bp = Selected_BlockPara[0];
						// The centre point follows the cursor freely, without snapping.
						bp.StitchPara.CenterP = new PointF(x, y);
						Selected_BlockPara[0] = bp;
					}
					else if (ShowBlockStartEndPoint && (SetBlockStartPoint || SetBlockEndPoint))
					{
						BlockPara bp = Selected_BlockPara[0];
						// Block start and end points are passed through OI.GetOulinesPoint before
						// being stored. If both flags are set, both points move together.
						PointF P = OI.GetOulinesPoint(new Point(x, y));
						if (SetBlockStartPoint)
							bp.StitchPara.StartP = new PointF(P.X, P.Y);
						if (SetBlockEndPoint)
							bp.StitchPara.EndP = new PointF(P.X, P.Y);
						Selected_BlockPara[0] = bp;
					}
					else if (ShowOutlineStartEndPoint && (SetOutlineStartPoint || SetOutlineEndPoint))
					{
						OutlinePara op = Selected_OutlinePara[0];
						PointF P = OI.GetOulinesPoint(new Point(x, y));
						// For outlines exactly one handle moves: the start if armed, otherwise the
						// end.
						if (SetOutlineStartPoint)
							op.StitchPara.StartP = new PointF(P.X, P.Y);
						else
							op.StitchPara.EndP = new PointF(P.X, P.Y);
						Selected_OutlinePara[0] = op;
					}
					_pic.Invalidate();
				}
			}
			catch { }
		}
		#endregion

		#region Refresh Parameter
		/// <summary>
		/// Updates the parameter panel. With nothing selected it raises UnShowParaInfo and stops.
		/// Otherwise outlines and blocks are handled on their own, so both events can fire in one
		/// call. Each selected entry's parameters are compared with the first one's, and shared
		/// values are shown only when all compared fields agree.
		/// </summary>
		private void RefreshParaInfo()    //reflash frmBlockParameter
		{
			try
			{
				if (Selected_OutlinePara.Count <= 0 && Selected_BlockPara.Count <= 0)
				{
					if (UnShowParaInfo != null) UnShowParaInfo(this, new EventArgs());
					return;
				}
				bool blnSame = false;
				bool blnExit, blnExit2;
				blnExit = blnExit2 = false;
				CommonLib.ZH_StitchGlobal.LineStitchPara SLSP = new CommonLib.ZH_StitchGlobal.LineStitchPara(true);
				if (Selected_OutlinePara.Count > 0)
				{
					CommonLib.ZH_StitchGlobal.LineStitchPara CLSP;
					SLSP = CLSP = Selected_OutlinePara[0].StitchPara;
					blnSame = true;
					// The loop starts at 1, so a single selection always counts as "same".
					// Position fields such as StartP and EndP are not compared, so different
					// handle points never make selections differ.
					for (int i = 1; i < Selected_OutlinePara.Count; i++)
					{
						SLSP = Selected_OutlinePara[i].StitchPara;
						if (SLSP.blnUnderlay != CLSP.blnUnderlay || SLSP.BrandName != CLSP.BrandName || SLSP.ColorName != CLSP.ColorName || SLSP.ColorNo != CLSP.ColorNo ||
							SLSP.LineColor != CLSP.LineColor) blnSame = false;
						if (SLSP.LineStitchLength != CLSP.LineStitchLength || SLSP.LineStitchTimes != CLSP.LineStitchTimes || SLSP.LineStitchType != CLSP.LineStitchType || SLSP.LineTripleStitchLength != CLSP.LineTripleStitchLength ||
							SLSP.LineZigDensity != CLSP.LineZigDensity || SLSP.LineZigWidth != CLSP.LineZigWidth) blnSame = false;
						if (SLSP.Motif_h != CLSP.Motif_h || SLSP.Motif_w != CLSP.Motif_w || SLSP.n_Motif_h != CLSP.n_Motif_h ||
							SLSP.n_Motif_w != CLSP.n_Motif_w || SLSP.LineMotifLength != CLSP.LineMotifLength || SLSP.LineMotifDistance != CLSP.LineMotifDistance || SLSP.Flip_H != CLSP.Flip_H ||
							SLSP.Flip_V != CLSP.Flip_V || SLSP.MotifName != CLSP.MotifName) blnSame = false;
						if (SLSP.EVStitchLength != CLSP.EVStitchLength || SLSP.EVStrokeRange != CLSP.EVStrokeRange || SLSP.EVStrokeHeight != CLSP.EVStrokeHeight || SLSP.EVStitchTimes != CLSP.EVStitchTimes ||
							SLSP.EVStrokeTimes != CLSP.EVStrokeTimes || SLSP.EVDirection != CLSP.EVDirection || SLSP.EVType != CLSP.EVType) blnSame = false;
						if (!blnSame)
						{
							break;
						}
					}
					// Example: three outlines equal except LineZigWidth on the third. blnSame
					// turns false, so defaults are shown with the flag false. When all agree, SLSP
					// holds the last entry, which equals the first on every compared field.
					if (!blnSame) SLSP = new CommonLib.ZH_StitchGlobal.LineStitchPara(true);
					else blnExit = true;
					if (ShowOutlineParaInfo != null) ShowOutlineParaInfo(this, new ShowOutlineParaInfoEventArgs(SLSP, blnExit));
				}

				CommonLib.ZH_StitchGlobal.BlockStitchPara SBSP = new CommonLib.ZH_StitchGlobal.BlockStitchPara(true);
				blnSame = false;
				if (Selected_BlockPara.Count > 0)
				{
					CommonLib.ZH_StitchGlobal.BlockStitchPara CBSP;
					SBSP = CBSP = Selected_BlockPara[0].StitchPara;
					blnSame = true;
					for (int i = 1; i < Selected_BlockPara.Count; i++)
					{
						SBSP = Selected_BlockPara[i].StitchPara;
						// CenterP, StartP and EndP are not part of the comparison, so blocks
						// differing only in those points still count as equal.
						if (SBSP.blnUnderlay != CBSP.blnUnderlay || SBSP.BlockColor != CBSP.BlockColor || SBSP.BlockStitchType != CBSP.BlockStitchType || SBSP.BrandName != CBSP.BrandName || SBSP.ColorName != CBSP.ColorName ||
							SBSP.ColorNo != CBSP.ColorNo || SBSP.CrossStitchGauge != CBSP.CrossStitchGauge || SBSP.CrossStitchTime != CBSP.CrossStitchTime || SBSP.StitchAngle != CBSP.StitchAngle || SBSP.StitchDetailType != CBSP.StitchDetailType ||
							SBSP.StitchGauge != CBSP.StitchGauge || SBSP.StitchLength != CBSP.StitchLength || SBSP.UnderlayType != CBSP.UnderlayType || SBSP.UnderlayDense != CBSP.UnderlayDense)
						{
							blnSame = false;
							break;
						}
					}
					if (!blnSame) SBSP = new CommonLib.ZH_StitchGlobal.BlockStitchPara(true);
					else blnExit2 = true;
					// ShowCenterPoint is passed along so the panel knows whether centre-point
					// editing is active.
					if (ShowBlockParaInfo != null) ShowBlockParaInfo(this, new ShowBlockParaInfoEventArgs(SBSP, blnExit2, ShowCenterPoint));
				}
			}
			catch { }
		}
		#endregion

		#region Key Event
		/// <summary>
		/// Shortcuts are ignored while focus is inside frmParaSetting, so typing there does not
		/// delete, copy or clear the selection.
		/// </summary>
		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (!clsCheckFocusControl.IsFocused(_host.ActiveControl, "frmParaSetting"))
				{
					// Holding Shift or Ctrl turns on MultiSelect, except during paraaction 7 or 8,
					// where point editing keeps single selection.
					if ((e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey) && paraaction != 7 && paraaction != 8)
						MultiSelect = true;
					else if (e.KeyCode == Keys.Delete)
					{
						if (ParaRoleType == 1)
							RemoveBlockParameter();
						else if (ParaRoleType == 2)
							RemoveOutlineParameter();
					}
					else if (e.Control && e.KeyCode == Keys.A)
					{
						if (ParaRoleType == 1)
							SelectBlockAll();
						else if (ParaRoleType == 2)
							SelectOutLineAll();
					}
					else if (e.Control && e.KeyCode == Keys.C)
					{
						// Copies the parameters of the most recently selected item, not the first.
						// Its point fields are cleared so a paste does not move another item's
						// centre, start or end points. The selection is then dropped.
						bool blnCopy = false;
						if (ParaRoleType == 1 && Selected_BlockPara.Count > 0)
						{
							copy_BSPara = new CommonLib.ZH_StitchGlobal.BlockStitchPara(Selected_BlockPara[Selected_BlockPara.Count - 1].StitchPara);
							copy_BSPara.CenterP = PointF.Empty;
							copy_BSPara.StartP = PointF.Empty;
							copy_BSPara.EndP = PointF.Empty;
							blnCopy = true;
						}
						else if (ParaRoleType == 2 && Selected_OutlinePara.Count > 0)
						{
							copy_LSPara = new CommonLib.ZH_StitchGlobal.LineStitchPara(Selected_OutlinePara[Selected_OutlinePara.Count - 1].StitchPara);
							copy_LSPara.StartP = PointF.Empty;
							copy_LSPara.EndP = PointF.Empty;
							blnCopy = true;
						}
						if (blnCopy)
						{
							UnSelectedAll(0);
							RefreshParaInfo();
						}
					}
					else if (e.Control && e.KeyCode == Keys.V)
					{
						string ErrMsgs = "";
						// Paste needs a prior copy: a block copy counts only when its
						// BlockStitchType is not None, and an outline copy only when its
						// LineStitchType is nonzero.
						if (ParaRoleType == 1 && copy_BSPara.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.None)
							ErrMsgs = SetBlockStitchParameter(copy_BSPara);
						else if (ParaRoleType == 2 && (uint)copy_LSPara.LineStitchType != 0)
							ErrMsgs = SetOutlineStitchParameter(copy_LSPara);
					}
					else if (e.KeyCode == Keys.Escape)
					{
						UnSelectedAll(0);
						RefreshParaInfo();
					}
				}
			}
			catch { }
		}

		private void Form_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Releasing Shift or Ctrl ends MultiSelect under the same focus condition as
				// KeyDown.
				if ((e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey) && !clsCheckFocusControl.IsFocused(_host.ActiveControl, "frmParaSetting"))
					MultiSelect = false;
			}
			catch { }
		}
		#endregion

		#region Select Curve
		/// <summary>
		/// Finds every curve under the click and chooses one. A plain click cycles through
		/// overlapping curves on repeated clicks. A multi-select click toggles one curve in or out
		/// of Selected_OutlineIdx.
		/// </summary>
		private bool SelectOutLine(int x, int y)  //select outline from  bezierpath layer
		{
			try
			{
				bool blnSelect = false;

				// The hit test runs against ScaledCPsF, which is in zoomed space, so the image
				// point is multiplied back by zoom_scale. For example, x=100 at zoom 2 becomes
				// 200.
				x = Convert.ToInt16((Convert.ToSingle(x)) * zoom_scale);
				y = Convert.ToInt16((Convert.ToSingle(y)) * zoom_scale);

				List<int> select_n = new List<int>();
				Pen p = new Pen(Color.Black, 10);
				#region select outline
				for (int i = 0; i < ScaledCPsF.Count; i++)
				{
					GraphicsPath CPath = new GraphicsPath();
					List<PointF> points = ScaledCPsF[i];
					CPath.AddBeziers(points.ToArray());
					// The pen is 10 wide, so a click within about 5 pixels of a drawn curve counts
					// as a hit. Hits are collected in ascending index order.
					if (CPath.IsOutlineVisible(new Point(x, y), p))
					{
						select_n.Add(i);
					}
				}
				#endregion
				List<SetLink> sl = new List<SetLink>();
				List<int> kk = new List<int>();
				// In single-select mode the previous selection is saved before clearing so the
				// cycling below can find where it was.
				if (!MultiSelect)
				{
					sl = new List<SetLink>(Selected_LinkOutline);
					kk = new List<int>(Selected_OutlineIdx);
					UnSelectedAll(0);
				}
				else UnSelectedAll(1);
				int count = -1;
				#region select outline from list
				if (select_n.Count >= 0)
				{
					if (!MultiSelect)
					{
						#region 不是多選
						// When no curve was hit, indexing select_n[0] throws and the catch returns
						// false, after the selection has already been cleared.
						if (kk.Count <= 0) count = select_n[0];
						else
						{
							// Cycling: if the hits are [3, 7, 9] and 7 was selected, 9 is chosen
							// next; after 9 it wraps back to 3. If the previous outline is not
							// among the hits, the first hit is chosen.
							int k = select_n.IndexOf(kk[0]);
							if (k >= 0)
							{
								if (k + 1 >= select_n.Count) k = 0;
								else k++;
								count = select_n[k];
							}
							else count = select_n[0];
						}
						if (count >= 0)
						{
							Selected_OutlineIdx.Add(count);
							blnSelect = true;
						}
						#endregion
					}
					else
					{
						#region 多選
						// The loop keeps advancing count until it lands on an already selected
						// hit. With hits [3,7] and {7} selected, 7 is removed. With {3} selected,
						// 3 is removed. With {1} selected, 7 (the last hit) is added.
						if (Selected_OutlineIdx.Count > 0)
						{
							int count2 = 0;
							for (int i = 0; i < select_n.Count; i++)
							{
								if (!Selected_OutlineIdx.Contains(count)) count = select_n[i];
								else count2++;
							}
							if (count != -1)
							{
								if (!Selected_OutlineIdx.Contains(count)) Selected_OutlineIdx.Add(count);
								else Selected_OutlineIdx.Remove(count);
							}
						}
						else
						{
							// The first multi-select click on an empty selection takes the
							// lowest-index hit.
							count = select_n[0];
							Selected_OutlineIdx.Add(count);
						}
						blnSelect = true;
						#endregion
					}
					if (blnSelect)
					{
						GetOutlineStitchParameter();
						Refresh();
					}
				}
				else SelectedOLFrom.Clear();
				#endregion

				return blnSelect;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Works in two phases. If an outline is selected and its handles are shown, a click within
		/// 10 image units of its start point (checked first) or end point arms that handle and
		/// returns. Otherwise the lowest-index curve under the click is selected, its handles are
		/// shown and OI is built for snapping.
		/// </summary>
		private bool SelectOutLine2(int x, int y)  //select outline from  bezierpath layer
		{
			try
			{
				if (Selected_OutlineIdx.Count > 0 || Selected_LinkOutline.Count > 0)
				{
					if (ShowOutlineStartEndPoint)
					{

						if (!SetOutlineStartPoint)
						{
							// An empty start or end point is first given a default value by
							// SetDefaultOutlineStartEndPoint, so the distance test has a real
							// point to measure against.
							if (Selected_OutlinePara[0].StitchPara.StartP == PointF.Empty) SetDefaultOutlineStartEndPoint(ref Selected_OutlinePara, 0);
							PointF P = Selected_OutlinePara[0].StitchPara.StartP;
							// This is Euclidean distance in image coordinates, since x and y are
							// not yet scaled. A handle at (100,100) and a click at (106,108) give
							// sqrt(36+64)=10, which still arms it.
							double dist = Math.Sqrt((P.X - x) * (P.X - x) + (P.Y - y) * (P.Y - y));
							if (dist <= 10)
							{
								SetOutlineStartPoint = true;
								Refresh();
								return true;
							}
						}
						if (!SetOutlineEndPoint)
						{
							if (Selected_OutlinePara[0].StitchPara.EndP == PointF.Empty) SetDefaultOutlineStartEndPoint(ref Selected_OutlinePara, 0);
							PointF P = Selected_OutlinePara[0].StitchPara.EndP;
							double dist = Math.Sqrt((P.X - x) * (P.X - x) + (P.Y - y) * (P.Y - y));
							if (dist <= 10)
							{
								SetOutlineEndPoint = true;
								Refresh();
								return true;
							}
						}
					}
				}
				bool blnSelect = false;

				bool blnLinked = false;
				int count = -1;

				x = Convert.ToInt16((Convert.ToSingle(x)) * zoom_scale);
				y = Convert.ToInt16((Convert.ToSingle(y)) * zoom_scale);

				Pen p = new Pen(Color.Black, 10);
				#region select outline
				// The loop stops at the first hit, so overlapping curves always yield the lowest
				// index; there is no cycling here.
				for (int i = 0; i < ScaledCPsF.Count; i++)
				{
					GraphicsPath CPath = new GraphicsPath();
					List<PointF> points = ScaledCPsF[i];
					CPath.AddBeziers(points.ToArray());
					if (CPath.IsOutlineVisible(new Point(x, y), p))
					{
						count = i;
						break;
					}
				}
				#endregion

				UnSelectedAll(0);

				#region select outline from list
				if (count >= 0)
				{
					// A curve that belongs to a link is taken as selected. A plain curve is
					// selected only if Set_OutlinePara already holds an entry for its index.
					blnLinked = InLinkOutline(count);
					if (!blnLinked)
					{
						for (int i = 0; i < Set_OutlinePara.Count; i++)
						{
							if (Set_OutlinePara[i].OutlineIdx == count)
							{
								Selected_OutlineIdx.Add(count);
								blnSelect = true; break;

							}
						}
					}
					else blnSelect = true;
					if (blnSelect)
					{
						GetOutlineStitchParameter();
						// The handles are shown but neither is armed, so the next click near one
						// of them starts a drag.
						ShowOutlineStartEndPoint = true;
						SetOutlineStartPoint = false;
						SetOutlineEndPoint = false;

						List<PointF> PFs = new List<PointF>();
						// OI is built from unscaled points, either the raw CPsF curve or the
						// Bezier path generated from the link's points, so snapping works in the
						// same image coordinates that MouseMove passes in.
						if (!blnLinked) PFs = CPsF[Selected_OutlinePara[0].OutlineIdx];
						else PFs = clsFunction.GenBezierPath(Selected_OutlinePara[0].Linked_Outline.LinkedCPsF);
						OI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Curve, PFs.ToArray());
						Refresh();
					}
				}
				else SelectedOLFrom.Clear();
				#endregion

				return blnSelect;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Always starts from an empty selection and uses the lowest-index curve under the click. A
		/// stored link containing that curve takes precedence and selects the whole chain. Only
		/// when no link contains it is a plain outline entry with the same index selected.
		/// </summary>
		private bool SelectLinkedOutLine(int x, int y)   //select outline by clicking linked result
		{
			try
			{
				bool blnSelect = false;
				SelectedOLFrom.Clear();
				UnSelectedAll(0);
				x = Convert.ToInt16((Convert.ToSingle(x)) * zoom_scale);
				y = Convert.ToInt16((Convert.ToSingle(y)) * zoom_scale);

				int count = -1;

				Pen p = new Pen(Color.Black, 10);
				for (int i = 0; i < ScaledCPsF.Count; i++)
				{
					GraphicsPath CPath = new GraphicsPath();
					List<PointF> points = ScaledCPsF[i];
					CPath.AddBeziers(points.ToArray());
					if (CPath.IsOutlineVisible(new Point(x, y), p))
					{
						count = i;
						break;
					}
				}
				#region select linked outline from list
				if (count >= 0)
				{
					//(from linked block) select outline by clicking linked result
					for (int i = 0; i < Set_OutlinePara.Count; i++)
					{
						LinkedOutline lo = Set_OutlinePara[i].Linked_Outline;
						if (lo.OutlineIdx.Count > 0 && lo.OutlineIdx.Contains(count))
						{
							for (int j = 0; j < lo.OutlineIdx.Count; j++)
							{
								SetLink sl = new SetLink(true);
								sl.OutlineIdx = lo.OutlineIdx[j];
								// New lists are created so later changes to the selection's lists
								// do not change the stored link's lists.
								sl.O_CP = new List<ControlPoint>(lo.LinkedCPs[j]);
								sl.O_CPsF = new List<PointF>(lo.LinkedCPsF[j]);
								Selected_LinkOutline.Add(sl);
							}
							blnSelect = true; break;
						}
					}
					if (!blnSelect)
					{
						for (int i = 0; i < Set_OutlinePara.Count; i++)
						{
							if (Set_OutlinePara[i].OutlineIdx != -1 && Set_OutlinePara[i].OutlineIdx == count)
							{
								Selected_OutlineIdx.Add(count);
								if (Selected_OutlineIdx.Count == 1) SelectedOLFrom = new List<int>();
								blnSelect = true; break;

							}
						}
					}
				}
				#endregion

				if (blnSelect)
				{
					GetOutlineStitchParameter();
					Refresh();
				}
				return blnSelect;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Without the connected matrix, every curve index is selected in order. With it, selection
		/// is ordered as a greedy chain starting at curve 0. A single resulting outline also gets
		/// SelectedOLFrom set to [0].
		/// </summary>
		public bool SelectOutLineAll()
		{
			try
			{
				SelectedOLFrom.Clear();
				UnSelectedAll(0);
				if (connected == null)
				{
					for (int i = 0; i < CPsF.Count; i++) Selected_OutlineIdx.Add(i);
				}
				else
				{
					List<int> ResCPsFIndex = new List<int>();
					for (int i = 1; i < CPsF.Count; i++) ResCPsFIndex.Add(i);
					// With one curve the remaining list is empty, so only index 0 is selected.
					// With no curves nothing is selected.
					if (ResCPsFIndex.Count > 0) SetOutlineIdx(0, ResCPsFIndex);
					else if (CPsF.Count > 0) Selected_OutlineIdx.Add(0);
				}
				if (Selected_OutlineIdx.Count == 1)
				{
					SelectedOLFrom = new List<int>();
					SelectedOLFrom.Add(0);
				}
				GetOutlineStitchParameter();
				Refresh();
				RefreshParaInfo();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Builds an ordering greedily. From the current curve, the first remaining curve that
		/// connects to it (Dist 1) is taken at once. Otherwise the one with the highest Dist,
		/// meaning the smallest endpoint spread, is taken. It is appended, removed from
		/// ResCPsFIndex (the caller's list is emptied) and used as the next start. Example: from 0
		/// with [1,2,3] and connected[0,2]&gt;0, 2 is picked before 1.
		/// </summary>
		public void SetOutlineIdx(int CPsFIndex, List<int> ResCPsFIndex)
		{
			int MaxDist = -9999;
			int BestDist = int.MinValue;
			if (Selected_OutlineIdx.Count == 0)
				Selected_OutlineIdx.Add(CPsFIndex);
			for (int i = 0; i < ResCPsFIndex.Count; i++)
			{
				int Dist = GetAdjacentCurveDist(CPsFIndex, ResCPsFIndex[i]);
				if (Dist == 1) { MaxDist = ResCPsFIndex[i]; break; }
				else if (Dist > BestDist) { BestDist = Dist; MaxDist = ResCPsFIndex[i]; }
			}
			Selected_OutlineIdx.Add(MaxDist);
			ResCPsFIndex.Remove(MaxDist);
			// Recursion goes one level per curve, and each level scans all remaining curves.
			if (ResCPsFIndex.Count > 0) SetOutlineIdx(MaxDist, ResCPsFIndex);
		}

		public int GetAdjacentCurveDist(int CurveIndex1, int CurveIndex2)  //1表示相連  否  則是任兩點距離總和的相反數
		{
			int Dist;
			// Requires connected to be non-null. Any positive count there means the two curves
			// touch.
			int NearCnt = connected[CurveIndex1, CurveIndex2];
			if (NearCnt > 0) { Dist = 1; }
			else
			{
				Dist = -1 * getCurveDist(CPsF[CurveIndex1], CPsF[CurveIndex2]);
			}
			return Dist;
		}

		public int getCurveDist(List<PointF> Curve1, List<PointF> Curve2)   //兩條curve兩頭端點間距離的總和
		{
			int Dist;
			// All four endpoint pairings are summed, so curve direction does not matter. For
			// (0,0)-(10,0) and (10,0)-(20,0) the sum is 10+20+0+10=40.
			Dist = getPointDist(Curve1[0], Curve2[0]) + getPointDist(Curve1[0], Curve2[Curve2.Count - 1])
				 + getPointDist(Curve1[Curve1.Count - 1], Curve2[0]) + getPointDist(Curve1[Curve1.Count - 1], Curve2[Curve2.Count - 1]);
			return Dist;
		}

		public int getPointDist(PointF P1, PointF P2)  //兩點距離
		{
			// This is Manhattan distance, with each axis difference truncated toward zero before
			// taking the absolute value. For example, (1.5,2) and (0,0) give 1+2=3.
			return (Math.Abs((int)(P1.X - P2.X)) + Math.Abs((int)(P1.Y - P2.Y)));
		}
		#endregion

		#region Select Block
		/// <summary>
		/// Selects a block region by area rather than by its stroke, and then loads outline
		/// parameters. Multi-select keeps earlier blocks.
		/// </summary>
		private bool SelectOutLineFromRegionBoundary(int x, int y)
		{
			try
			{
				SelectedOLFrom.Clear();
				if (!MultiSelect) UnSelectedAll(0);
				else UnSelectedAll(2);
				#region Block region area

				x = Convert.ToInt16((Convert.ToSingle(x)) * zoom_scale);
				y = Convert.ToInt16((Convert.ToSingle(y)) * zoom_scale);

				int count = -1;

				List<int> AllSelectCntPath = new List<int>();   //儲存選到的那些region所相關的cntpath號

				for (int C = 0; C < Block_Outline.Count; C++)
				{
					GraphicsPath CPath = new GraphicsPath();
					for (int LO = 0; LO < Block_Outline[C].Region_Outline.Count; LO++)
					{
						LinkedOutline blockO = Block_Outline[C].Region_Outline[LO];
						// Each boundary link becomes a closed, zoom-scaled figure in one path, so
						// the test matches the zoomed click point.
						List<PointF> tmpPFs = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(blockO.LinkedCPsF), zoom_scale));
						CPath.AddBeziers(tmpPFs.ToArray());
						CPath.CloseFigure();
					}
					//區域內
					if (CPath != null && (CPath.IsVisible(new Point(x, y))))
					{
						count = C;
						break;
					}
				}
				#endregion
				if (count >= 0)
				{
					// The Contains check prevents duplicates, so clicking an already selected
					// region in multi-select mode keeps it selected rather than toggling it off.
					if (!Selected_BlockIdx.Contains(count)) Selected_BlockIdx.Add(count);
					GetOutlineStitchParameter();
					Refresh();
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}

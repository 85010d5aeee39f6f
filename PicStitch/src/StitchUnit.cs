/*
 * Turns vector paths into the editable path and region data for one stitch design and ties it to a
 * PictureBox and its host form. Each constructor fills parallel per-path lists (CPs, CPsF,
 * ScaledCPsF, CP_closestate) indexed by path position. It then groups closed paths with the paths
 * listed as their children into BlockOutline objects in Block_Outline. The VectorPath constructor
 * also reads outline and block parameters from a StitchPara by path index. Drawing constructors
 * hook Paint but assign stage directly, so mouse and key handlers are attached only when the Stage
 * property is set to 3, and detached at 4 or by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using CommonLib;

namespace PicStitch
{
	public partial class StitchUnit : IDisposable
	{
		public event BlockParaInfoEventHandler ShowBlockParaInfo;
		public event OutlineParaInfoEventHandler ShowOutlineParaInfo;
		public event EventHandler UnShowParaInfo;

		public int counter = 0;
		/// <summary>
		/// Sized to the PictureBox image at construction and replaced by a blank bitmap of that
		/// size on every Zoom change.
		/// </summary>
		public Bitmap sp_image;

		//控制點
		public List<List<ControlPoint>> CPs = new List<List<ControlPoint>>();
		/// <summary>
		/// Entry i here, in ScaledCPsF and in CP_closestate all describe path i; connected, the id
		/// strings and the LinkedOutline index lists refer to paths by this same position.
		/// </summary>
		public List<List<PointF>> CPsF = new List<List<PointF>>();
		/// <summary>
		/// Filled with the zoom_scale in effect when each path is added, which is 1.0 in the
		/// constructors shown.
		/// </summary>
		private List<List<PointF>> ScaledCPsF = new List<List<PointF>>();
		public List<bool> CP_closestate = new List<bool>();

		//***用於處理logo識別時列出的張數與序號
		public List<int> ShapeIDList = new List<int>();      //識別出的logo之序號
		//***

		//傳遞進來的ImageControl的寬度
		private int FramePW;

		//傳遞進來的ImageControl的高度
		private int FramePH;

		//主視窗
		private PicStitchMain _host;
		//繪圖的Picturebox
		private PictureBox _pic;

		//複製的出線參數
		private CommonLib.ZH_StitchGlobal.LineStitchPara copy_LSPara;
		//複製的區塊參數
		private CommonLib.ZH_StitchGlobal.BlockStitchPara copy_BSPara;

		//*縮放因子
		public float zoom_scale = 1.0f;
		/// <summary>
		/// Stores the factor and redraws at once only while neither stitch nor underlay points are
		/// shown, because otherwise the paint handler draws the zoomed view. It then swaps sp_image
		/// for a blank bitmap the size of _pic.Image, so this setter requires _pic and its Image to
		/// be set.
		/// </summary>
		public float Zoom
		{
			set
			{
				zoom_scale = value;
				if (!blnShowStitchPoints && !blnShowUnderlayPoints)  //當顯示填色布線時,繪製縮放動作交由繪製精靈繪圖事件處理
					Refresh() ;

				//縮放亦即定義出一張新的sp繪圖畫布
				sp_image = new Bitmap(_pic.Image.Width, _pic.Image.Height) ;
			}
		}

		//**撒射線組織
		private MarchingAnts MA;
		//**內陲稀疏輪廓計算類
		private OutlineInterpolation OI;

		private bool ShowCenterPoint = false;    //是否顯示中心線
		private bool SetCenterPoint = false;     //是否已選取畫出中心點

		private bool ShowBlockStartEndPoint = false;     //是否顯示提示出方案起迄端點
		private bool SetBlockStartPoint = false;         //是否已設定出線方案起點
		private bool SetBlockEndPoint = false;           //是否已設定出線方案止點

		private bool ShowOutlineStartEndPoint = false;         //是否顯示出線起迄端點
		private bool SetOutlineStartPoint = false;             //是否已設定出線方案起點
		private bool SetOutlineEndPoint = false;               //是否已設定出線方案止點

		//**描繪方式類型,供繪製精靈之去背工具參考使用，0代表範圍外面同色區域，1代表內陲外部指定範圍同色區域
		public int ParaRoleType = -1;

		//**繪製精靈目前選取的工具,0代表不參考
		public int ParaSelectTool = -1;

		private const int VECTOR_RADIOUS=2;
		/// <summary>
		/// Every assignment hides the start/end and center markers before dispatching, so even a
		/// value with no action below, such as 0, clears them. The chosen action runs at the moment
		/// of assignment, not on a later click.
		/// </summary>
		public int ParaActionTool
		{
			set
			{
				paraaction = value;

				ShowBlockStartEndPoint = false;
				ShowCenterPoint = false;
				ShowOutlineStartEndPoint = false;
				if (paraaction == 1)    //區塊設定編輯
				{
					MultiSelect = false;
					SelectBlockAll();
				}
				else if (paraaction == 2)         //區塊設定刪除
					RemoveBlockParameter();
				else if (paraaction == 3)         //刪除全部區塊設定值
					RemoveAllBlockParameter();
				else if (paraaction == 4)         //選取出線設定編輯
					SelectOutLineAll();
				else if (paraaction == 5)         //出線設定刪除
					RemoveOutlineParameter();
				else if (paraaction == 6)         //刪除全部出線設定值
					RemoveAllOutlineParameter();
			}
		}

		//**描繪精靈類型
		private int paraaction = -1;            //==0代表設定出線參數,如果是鯽字需先進行描邊;== 1代表設定區塊的參數;==2代表移除出線參數之與輪廓繪製;==3移除輪廓每布區塊參數與輪廓繪製
			
		private int stage = 3;          //代表所在流程的工作站號

		/// <summary>
		/// Only 3 and 4 have side effects; other values are just stored. Setting 3 resets every
		/// marker flag, disposes OI and attaches the handlers, and each such set adds one more
		/// subscription. Pair it with a set to 4 or with Dispose before setting 3 again.
		/// </summary>
		public int Stage
		{
			get
			{
				return stage;
			}
			set
			{
				stage = value;

				if (value == 3)  //編輯點
				{
					ShowCenterPoint = false;
					SetCenterPoint = false;

					ShowBlockStartEndPoint = false;
					SetBlockStartPoint = false;
					SetBlockEndPoint = false;

					ShowOutlineStartEndPoint = false;
					SetOutlineStartPoint = false;
					SetOutlineEndPoint = false;

					if (OI != null)
						OI.Dispose();

					StartEvents(); //開啟事件
				}
				else if (value == 4)   //呼叫計算輸出
				{
					StopEvents();  //停止事件
				}
			}
		}

		//列舉密集絨布點
		private bool blnShowStitchPoints = false;
		/// <summary>
		/// Only triggers a repaint. While the flag is on, the Zoom setter skips its own Refresh and
		/// leaves the zoomed drawing to the paint handler.
		/// </summary>
		public bool ShowStitchPoints
		{
			set
			{
				blnShowStitchPoints = value;
				_pic.Invalidate() ;   //呼叫_pic的paint events
			}
		}

		//列舉打底襯線
		private bool blnShowUnderlayPoints = false;
		public bool ShowUnderlayPoints
		{
			set
			{
				blnShowUnderlayPoints = value;
				_pic.Invalidate() ;   //呼叫_pic的paint events
			}
		}

		//列舉局部範圍的區塊出線
		public List<BlockOutline> Block_Outline = new List<BlockOutline>();

		//判斷滑鼠是否同時選取多區塊
		public bool MultiSelect = false;

		//記憶Form的按鈕Control
		private List<int> Selected_OutlineIdx = new List<int>();
		//紀錄出線選單是從哪個選單開啟
		private List<int> SelectedOLFrom = new List<int>();
		//記憶出線選單中所有已被選取群組結構圖
		private List<SetLink> Selected_LinkOutline = new List<SetLink>();

		//記憶Form的按鈕Control
		private List<int> Selected_BlockIdx = new List<int>();

		//記憶目前已被設定選取的出線參數group
		private List<OutlinePara> Selected_OutlinePara = new List<OutlinePara>();
		//記憶目前已被設定選取的區塊參數group
		private List<BlockPara> Selected_BlockPara = new List<BlockPara>();

		//記憶目前已設定值的出線參數group
		private List< OutlinePara> Set_OutlinePara = new List<OutlinePara>();
		//記憶目前已設定值的區塊參數group
		private List< BlockPara> Set_BlockPara = new List<BlockPara>();

		//紀錄所有點在經過端點比對後的聯接結構
		private int[,] connected;

		//存放最後繪製出線與區塊設定值的點結構
		public List<BlockStitch> Blocks = new List<BlockStitch>();
		
		public List<OutlineStitch> OutLines = new List<OutlineStitch>();

		//記錄Import Vector被轉換為區塊的結果對應集合
		public List<List<int>> ImportVectorID = new List<List<int>>();
		//記錄Import 出線參數的vector id
		public List<int> ImportVectorLParaID = new List<int>();
		//記錄Import 區塊參數的vector id
		public List<int> ImportVectorBParaID = new List<int>();

		/// <summary>
		/// Builds from control-point paths and their endpoint relation matrix. It copies the paths,
		/// derives point lists and closed flags, lets funMergeOpenCP join linked open paths into
		/// groups, then turns each closed group and its child groups into a BlockOutline.
		/// ReArrangeOutlines gets a clone of connect, so the caller's matrix is not altered by it.
		/// Any exception is swallowed and leaves whatever was built so far, with Paint unhooked.
		/// </summary>
		public StitchUnit(List<List<ControlPoint>> AllPath, int[,] connect, PicStitchMain host, PictureBox picbox)
		{
			try
			{
				//***先行設定視窗形類別內變數
				_host = host ;
				_pic = picbox ;
				//***

				int i, j ;

				//*先為所有路徑作一個複本儲存起來
				int p_ind = 0 ;
				for(i=0;i<AllPath.Count;i++)
					CPs.Add(clsFunction.ControlPointsListCopy(AllPath[i])) ;
				//*

				//*過濾path之起始點杜絕貝茲曲線造成的第一點在最上方的fill切換模式失常的Bug
				CPs = ReArrangeOutlines((int[,])connect.Clone(), CPs) ;
				//*

				//**初始化出線結合Block Outline 資料
				List<List<List<PointF>>>  n_cpsf = new List<List<List<PointF>>>();                          //暫存候補即將刪除處理之多餘重複貝茲曲線點組織
				List<bool> n_cpisClosed = new List<bool>();                                                 //記憶上下對應於貝茲曲線點集合是否為封閉區塊
				List<string> outlineindex = new List<string>();                                             //記憶CPs座標集裡是否存在多條相同貝茲曲線點集合的組號

				//***將控制點集合轉換成Vector點集合
				for(i=0;i<CPs.Count;i++)
				{
					List<PointF>   cpF = clsFunction.ConvertToPointFList(CPs[i]) ;
					bool isClosed = clsFunction.IsClosedLoop(cpF) ;

					CPsF.Add(cpF) ;
					ScaledCPsF.Add(clsFunction.ConvertToPointFListWithScale(cpF, zoom_scale)) ;
					CP_closestate.Add(isClosed) ;
					//*記錄候補即將刪除處理之多餘重複貝茲曲線點組織
					List<List<PointF>> n_cpsf1 = new List<List<PointF>>() ;
									   n_cpsf1.Add(new List<PointF>(cpF));
					
					// Each path starts as a one-segment group whose id string is its own index
					// (path 3 gets "3"); the three n_/outlineindex lists stay index-aligned by
					// group number.
					n_cpsf.Add(n_cpsf1);

					n_cpisClosed.Add(isClosed);
					//*

					//***紀錄每一新id號碼入集合內,以供兩出線是否屬於同一路徑分辨
					outlineindex.Add(Convert.ToString(p_ind++));
					//***
				}
				//***
				
				connected = GenRelationTable(CPsF) ;          //對傳進來的控制點集合logo Vector Convert後,作集合元素聯接關係表

				//**找出是開放路徑組織的主要組號集合
				List<List<int>> TmpMainIdx = GenClosePathMain();
				// GenRelationTable has already filled connected from CPsF. n_cpsf, n_cpisClosed
				// and outlineindex are passed by ref and must stay aligned, since every later loop
				// indexes all three by the same group number.
				funMergeOpenCP(connected, ref n_cpsf, ref n_cpisClosed, ref outlineindex, TmpMainIdx);                  //修改關係聯接表內開放路徑之間的聯接關係值
				//**

				//**找出是開放路徑組織與其所屬第二線段開放路組織關係表

				List<List<int>> cp_child = funGenCPRelation(n_cpsf, n_cpisClosed) ;
				//**

				//**重構原是貝茲曲線重複問題的點集合
				for (i = 0; i < n_cpsf.Count; i++)
				{
					// Only closed groups produce a BlockOutline of their own; cp_child lists, per
					// group, the groups that go inside it.
					if (n_cpisClosed[i])
					{
						//*為區塊設定定義出線區塊結構物件
						BlockOutline _BlockOutline = new BlockOutline(true) ;

						//*出線設定參考索引
						List<int> RLindex = new List<int>();
						
						//*貝茲曲線的集合transform PointF集合做為暫存區
						List<List<PointF>>   tcpsf = new List<List<PointF>>();
	
						//*貝茲曲線集合
						List<List<ControlPoint>> tcp = new List<List<ControlPoint>>();

						// With outlineindex[i] = "2,5", RLindex is [2,5] and the loop copies
						// n_cpsf[i][0] and n_cpsf[i][1], rebuilding control points from them.
						// n_cpsf[i] therefore needs at least as many segments as ids.
						RLindex = funGenIntListFromString(outlineindex[i], new char[] {','});
						for(j=0; j<RLindex.Count; j++)
						{
							tcpsf.Add(new List<PointF>(n_cpsf[i][j]));
							tcp.Add(new List<ControlPoint>(clsFunction.ConvertToControlPoint(n_cpsf[i][j])));
						}

						//*定義出線結構物件
						LinkedOutline tmpLO = new LinkedOutline(RLindex, tcpsf, tcp) ;
						_BlockOutline.Region_Outline.Add(tmpLO);
						
						//**若是此閉合曲線為內陲曲線或還包含了其它鏈接曲線則執行處理
						if (cp_child[i].Count > 0)
						{
							List<List<List<PointF>>>   ncpsf = new List<List<List<PointF>>>() ; 
							List<List<int>> noutlineindex = new List<List<int>> () ;

							// When children share path ids, funMergeDuplicateOutline chains them
							// into combined groups. On false (nothing shared, or an exception)
							// ncpsf is ignored and each child group is added as it stands.
							if (funMergeDuplicateOutline(cp_child[i], outlineindex, ref ncpsf, ref noutlineindex))
							{
								for(j=0; j<ncpsf.Count;j++)
								{
									tcpsf.Clear();
									tcp.Clear();

									for(int k=0;k<ncpsf[j].Count;k++)
									{
										tcpsf.Add(new List<PointF>(ncpsf[j][k]));
										tcp.Add(new List<ControlPoint>(clsFunction.ConvertToControlPoint(ncpsf[j][k])));
									}

									//*定義出線結構物件
									tmpLO = new LinkedOutline(noutlineindex[j], tcpsf, tcp) ;
									_BlockOutline.Region_Outline.Add(tmpLO);
								}
							}
							else
							{
								for(j=0; j<cp_child[i].Count;j++)
								{
									//*出線設定參考索引
									RLindex = funGenIntListFromString(outlineindex[cp_child[i][j]], new char[] {','});

									tcpsf.Clear();
									tcp.Clear();

									for(int k=0;k<n_cpsf[cp_child[i][j]].Count;k++)
									{
										tcpsf.Add(new List<PointF>(n_cpsf[cp_child[i][j]][k]));
										tcp.Add(new List<ControlPoint>(clsFunction.ConvertToControlPoint(n_cpsf[cp_child[i][j]][k])));
									}

									//*定義出線結構物件
									tmpLO = new LinkedOutline(RLindex, tcpsf, tcp) ;
									_BlockOutline.Region_Outline.Add(tmpLO);
								}
							}
						}
						//**
						//**將輪廓結構存於joint
						Block_Outline.Add(_BlockOutline);
						//**
					}
				}
				//**初始化出線結合Block Outline 資料
				
				//**視窗物件初始化
				FramePW = _pic.Image.Width;
				FramePH = _pic.Image.Height;
				sp_image = new Bitmap(FramePW, FramePH);

				stage = 3 ; //設定至修正控制點階段

				// Hooked last, after all structures exist; an exception earlier skips this line.
				_pic.Paint += new PaintEventHandler(this.ImageControl_Paint) ;
			}
			catch
			{}
		}

		// group 1. outlineindex是相同即刪除;  2. outlineindex 1,若child只有1 , reindex; 3. outlineindex 2; 則先轉換尾端,再混合每段貝茲曲線; 
		//			解法: 以outlineindex號碼刪除重複點數, 更新group資訊, 混合每段線段成為封閉區塊
		private bool funMergeDuplicateOutline(List<int> child_cpidx, List<string> outlineindex, ref List<List<List<PointF>>>  n_cpsf, ref List<List<int>> n_outlineindex)
		{
			// Works in three passes over path ids 0..CPs.Count-1. It counts how many child groups
			// mention each id. For each id named by two or more children, it builds a combined id
			// string from every group holding it. It then chains each combined list into one
			// segment sequence, following connected.
			try
			{
				int i, j, k;

				List<int> prestr_list = new List<int>();
				List<int> prestr_repeat = new List<int>();

				//若有任何child內部cp路徑數大於1, 則為sub segment使用
				for(i=0;i<CPs.Count;i++)
				{
					// prestr_repeat[i] counts the children whose id string holds path i, each
					// child counted once thanks to the break. Example: children "1,2" and "2,3"
					// give counts 1, 2, 1 for paths 1, 2, 3.
					prestr_repeat.Add(0);
					int p_val = i;
					
					for(j=0; j<child_cpidx.Count; j++)
					{
						prestr_list = funGenIntListFromString(outlineindex[child_cpidx[j]], new char[] {','});
						for(k=0; k<prestr_list.Count;k++)
						{
							if (prestr_list[k] == p_val)
							{
								prestr_repeat[prestr_repeat.Count -1 ] += 1;
								break;
							}
						}
					}
				}

				List<int> n_repeatidx = new List<int>();
				List<string> n_repeatstr = new List<string> ();

				for(i=0;i<CPs.Count;i++)
				{
					if (prestr_repeat[i] >1)
					{
						string _tmpstr = "";
						bool isExist = false;
						// Scans every entry of outlineindex, not only the children, so groups
						// outside child_cpidx that contain i are pulled into the combined string
						// too.
						for(j=0; j<outlineindex.Count;j++)
						{
							isExist = false;
							prestr_list = funGenIntListFromString(outlineindex[j], new char[] {','});

							for(k=0; k<prestr_list.Count;k++)
							{
								if (prestr_list[k] == i)
								{
									isExist=true ;
									break;
								}
							}
							
							if (isExist)
							{
								if (_tmpstr == "")
									_tmpstr = outlineindex[j];
								else
									_tmpstr += "," + outlineindex[j];
							}
						}

						//**檢查是否已被記錄過,已被記則需跟著合併
						List<int> alreadyExist = new List<int>();
						// Earlier combined strings that already hold path i are folded into this
						// one and dropped, so strings sharing i end up as a single entry.
						for(j=0;j<n_repeatstr.Count;j++)
						{
							prestr_list = funGenIntListFromString(n_repeatstr[j], new char[] {','});

							for(k=0; k<prestr_list.Count; k++)
							{
								if (prestr_list[k] == i)
								{
									alreadyExist.Add(j);
									break;
								}
							}
						}

						if (alreadyExist.Count > 0)
						{
							string _tmpstr2 = "";
							for(j=0; j<alreadyExist.Count;j++)
							{
								if (_tmpstr2 == "")
									_tmpstr2 = n_repeatstr[alreadyExist[j]];
								else
									_tmpstr2 += "," + n_repeatstr[alreadyExist[j]];

							}

							//移除多餘的集合
							alreadyExist.Sort();
							// Removing from the highest index down keeps the remaining stored
							// positions valid.
							for(j=alreadyExist.Count-1; j>=0;j--)
								n_repeatstr.RemoveAt(alreadyExist[j]);

							if (_tmpstr != "")
								_tmpstr = _tmpstr + "," + _tmpstr2;
							else
								_tmpstr = _tmpstr2;
							
							n_repeatidx.Add(i);
							n_repeatstr.Add(_tmpstr);
						}
						else if (_tmpstr != "")
						{
							n_repeatidx.Add(i);
							n_repeatstr.Add(_tmpstr);
						}
					}
				}

				// No path is named by two children, so the caller adds the children one by one.
				if (n_repeatstr.Count <= 0)
					return false;

				for(i=0;i<n_repeatstr.Count;i++)
				{
					prestr_list = funGenIntListFromString(n_repeatstr[i], new char[] {','});

					//*先清除相同的cpidx
					List<int> dup_i = new List<int>();    //偵測是否有重復路徑名
					// dup_i collects, once each, every id that appears more than once in the
					// combined list.
					for(j=0;j<prestr_list.Count;j++)
					{
						if (!dup_i.Contains(prestr_list[j]))
						{
							for(k=j+1;k<prestr_list.Count;k++)
							{
								if (prestr_list[j] == prestr_list[k])
								{
									dup_i.Add(prestr_list[j]);
									break;
								}
							}
						}
					}

					//更新移除prestr_list內重複值之相同的cpidx
					if (dup_i.Count>0)
					{
						for(j=0;j<dup_i.Count;j++)
						{
							bool first_keep = true;
							// Walking from the end, a duplicate that is itself one of the shared
							// ids in n_repeatidx is removed entirely, while any other duplicate
							// keeps only its last occurrence. Example: "1,2,2,3" with 2 shared
							// becomes [1,3].
							for(k=prestr_list.Count-1;k>=0;k--)
							{
								if (prestr_list[k] == dup_i[j])
								{
									if(!n_repeatidx.Contains(dup_i[j]))
									{
										if (first_keep)
											first_keep = false;
										else
											prestr_list.RemoveAt(k);
									}
									else
										prestr_list.RemoveAt(k);
								}
							}
						}
					}

					//創建首碼相同的cpid
					List<List<PointF>> tmpEachCp = new List<List<PointF>>();
					List<int> p_map = new List<int>();
					int p_mod = 1;

					// The chain starts at the first remaining id with p_mod = 1. A list emptied
					// above, such as "2,2" with 2 shared, throws here and the method returns
					// false.
					int c_ind = prestr_list[0];
					tmpEachCp.Add(new List<PointF>(CPsF[c_ind]));

					p_map.Add(c_ind);
					prestr_list.Remove(c_ind);
					// Each pass takes the first remaining id linked to the current path by an
					// acceptable code, appends its points, makes it current and rescans from the
					// start. If none fits, the leftover ids are dropped from this group.
					while(prestr_list.Count>0)
					{
						bool find_flag = false;
						List<PointF> tmpCpF = new List<PointF>();
						
						for(j=0;j<prestr_list.Count;j++)        //被合併進來的id號碼
						{
							k = prestr_list[j];                 //第二個點集 
							// The row is the last appended path, so the code always describes k
							// relative to the current end of the chain.
							int rel_code = connected[c_ind,k];  //檢視兩個點集是否有聯接關係
							if (rel_code >0)
							{
								//*目前記憶的輪廓集合路線號碼必需與被對照的鏈接路線號碼不同且頭尾對應
								if (p_mod == 1 && (rel_code ==3 || rel_code==4))
								{
									tmpCpF = new List<PointF>(CPsF[k]) ;	

									// Codes 4 and 2 append the points reversed and flip p_mod,
									// while 3 and 1 keep both direction and p_mod. Which pair is
									// accepted depends on p_mod, so a positive code that doesn't
									// suit it is skipped and the scan moves on.
									if (rel_code ==4)
									{
										tmpCpF.Reverse();
										p_mod = -1;
									}
									tmpEachCp.Add(tmpCpF) ;
									find_flag = true ;
								}
								else if (p_mod == -1 && (rel_code ==1 || rel_code==2))
								{
									tmpCpF = new List<PointF>(CPsF[k]) ;	

									if (rel_code ==2)
									{
										tmpCpF.Reverse();
										p_mod = 1;
									}

									tmpEachCp.Add(tmpCpF) ;
									find_flag = true ;
								}
								else if (rel_code == 6)  //開放路徑頭尾接(兩兩的端點已在logo轉換成控制點集合時處理)
								{
									// Codes 6 and 5 are accepted whatever p_mod is and leave it
									// unchanged; 6 appends the points as stored, and 5 reversed.
									tmpEachCp.Add(new List<PointF>(CPsF[k])) ;
									find_flag = true ;
								}
								else if (rel_code == 5) //開放路徑尾尾接(兩兩的端點已在logo轉換成控制點集合時處理)
								{
									tmpCpF = new List<PointF>(CPsF[k]) ;
									tmpCpF.Reverse();
									tmpEachCp.Add(tmpCpF) ;
									find_flag = true ;
								}
							}
						
							if (find_flag)
							{
								c_ind = k ;
								p_map.Add(k) ; //紀錄C#套疊而成後對應序號
								prestr_list.Remove(k);        //刪除已被對應記錄過的索引
								break ;
							}
						}

						if (!find_flag)
						{
							break ;
						}
						//*
					}
						
					//先計算需組合的Group判斷是否為封閉曲線, 組合出新攻線結構並記錄
					n_cpsf.Add(tmpEachCp) ; 
					// p_map lists the path ids in chain order, one per segment in tmpEachCp, and
					// the caller uses it as the LinkedOutline index list.
					n_outlineindex.Add(p_map) ;
				}

				//添加未處理過的child結構
				for(i=0;i<child_cpidx.Count;i++)
				{
					prestr_list=funGenIntListFromString(outlineindex[child_cpidx[i]], new char[] {','});
					// Children naming exactly one path are appended as one-segment groups. Their
					// point list is the CPsF entry itself, which the caller copies before use.
					if (prestr_list.Count == 1)
					{
						List<List<PointF>>   tmpEachCp=new List<List<PointF>>() ;
						tmpEachCp.Add(CPsF[prestr_list[0]]);
						n_cpsf.Add(tmpEachCp);

						List<int> p_map = new List<int>();
						p_map.Add(prestr_list[0]);
						n_outlineindex.Add(p_map) ;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		//產生每個影像區塊群組的出線結構與控制點結構
		public StitchUnit(CommonLib.ZH_StitchGlobal.StitchPara StitchPara, List<List<PointF>> VectorPath, PicStitchMain host, PictureBox picbox)
		{
			// Builds from plain point paths plus saved parameters. Every path becomes its own
			// group with id i and counts as closed when its first and last control points have
			// identical coordinates. The StitchPara lists are read by path index i. Any exception
			// is swallowed and leaves the unit partly built.
			try
			{
				//***先行設定視窗形類別內變數
				_host = host ;
				_pic = picbox ;

				FramePW = picbox.Image.Width;
				FramePH = picbox.Image.Height;
				sp_image = new Bitmap(FramePW, FramePH);
				//***

				int i, j, k;

				//*開始將PointF Array轉換成controlpoint的座標結構
				List<List<List<PointF>>>  n_cpsf = new List<List<List<PointF>>>();           //暫存候補即將刪除處理之多餘重複貝茲曲線點組織
				List<List<List<ControlPoint>>> tmp_cfs = new List<List<List<ControlPoint>>>() ;          //修正後將依每個獨立路徑單位記錄起來
				List<bool> tmpHasClosedCP = new List<bool> () ;
				
				List<string> prestr = new List<string> ();
				
				i=0 ;
				
				List<List<int>> cp_child ;

				List<List<int>> tmpIDmap = new List<List<int>>() ;
				
				while(i<VectorPath.Count)
				{
					List<List<ControlPoint>> tmpCPs;
					List<ControlPoint> tmpDat;
						
					tmpCPs = new List<List<ControlPoint>>();
					// An empty VectorPath[i] makes the first/last comparison below throw, ending
					// construction in the catch.
					tmpDat = clsFunction.ConvertToControlPoint(VectorPath[i]) ;	
					tmpCPs.Add(tmpDat);

					//*記錄候補即將刪除處理之多餘重複貝茲曲線點組織
					List<List<PointF>> n_cpsf1 = new List<List<PointF>>() ;
									   n_cpsf1.Add(new List<PointF>(VectorPath[i]));
					
					n_cpsf.Add(n_cpsf1);
					//*

					if (tmpDat[0].x == tmpDat[tmpDat.Count-1].x && tmpDat[0].y == tmpDat[tmpDat.Count-1].y)
						tmpHasClosedCP.Add(true) ;
					else
						tmpHasClosedCP.Add(false) ;

					List<PointF> cpf = new List<PointF>(VectorPath[i]) ;
					CPs.Add(tmpDat);
					CPsF.Add(cpf) ;
					ScaledCPsF.Add(clsFunction.ConvertToPointFListWithScale(VectorPath[i],zoom_scale));
					CP_closestate.Add(tmpHasClosedCP[i]);
					//***轉換上下result歸檔刪減
					prestr.Add(i.ToString());
					//***

					tmp_cfs.Add(tmpCPs);

					//*設定出線參數
					if (StitchPara.LineSPara.Count > 0)
					{
						// When LineSPara has entries, it needs one per path; entries with
						// Color.Empty get no OutlinePara. CPs.Count-1 equals i here, so the
						// parameter refers to path i.
						if (StitchPara.LineSPara[i].LineColor != Color.Empty)
						{
							CommonLib.ZH_StitchGlobal.LineStitchPara outline_stp = new CommonLib.ZH_StitchGlobal.LineStitchPara(StitchPara.LineSPara[i]) ;
							OutlinePara tmpDrawLinePara = new OutlinePara(CPs.Count-1, outline_stp) ;
							Set_OutlinePara.Add(tmpDrawLinePara) ;
						}
					}
					//*

					i++;
				}

				cp_child = funGenCPRelation(n_cpsf, tmpHasClosedCP) ;

				i = 0 ;
				while(i<CPs.Count)
				{
					List<int> tmpId = new List<int>();
					tmpId.Add(i);
					ImportVectorID.Add(tmpId);

					// ImportVectorID first gets one single-id entry per path, then one entry per
					// path that has children, with the parent first. Example: three paths where
					// path 0 has children 1 and 2 give [[0],[1],[2],[0,1,2]].
					if (cp_child[i].Count>0)
					{
						tmpId = new List<int>(cp_child[i]);
						tmpId.Insert(0, i);
						tmpIDmap.Add(tmpId);
					}

					i++;
				}
			
				for(i=0;i<tmpIDmap.Count;i++)
					ImportVectorID.Add(new List<int>(tmpIDmap[i]));


				//先建構area的結構,若有內陲曲線則先組裝起來
				i = 0 ;
				while(i<CPs.Count)
				{
					if (tmpHasClosedCP[i])
					{
						//*區塊設定定義出線區塊結構物件
						BlockOutline _BlockOutline = new BlockOutline(true) ;

						//*紀錄區塊設定參考索引
						List<int> RLindex = new List<int>();
						
						//*貝茲曲線的集合transform PointF集合做為暫存區
						List<List<PointF>>   tcpsf = new List<List<PointF>>();
	
						//*貝茲曲線集合
						List<List<ControlPoint>> tcp = new List<List<ControlPoint>>();
						// prestr holds only single ids here, so RLindex is [i] and the loop copies
						// one segment.
						RLindex = funGenIntListFromString(i.ToString(), new char[] {','});
						for(k=0; k<RLindex.Count; k++)
						{
							tcpsf.Add(new List<PointF>(n_cpsf[i][k]));
							tcp.Add(new List<ControlPoint>(tmp_cfs[i][k]));
						}

						//*定義出線結構物件
						LinkedOutline tmpLO = new LinkedOutline(RLindex, tcpsf, tcp) ;
						_BlockOutline.Region_Outline.Add(tmpLO);
										
						//**若是此閉合曲線為內陲曲線或還包含了其它鏈接曲線則執行處理
						if (cp_child[i].Count > 0)
						{
							for(j=0; j<cp_child[i].Count;j++)
							{
								//*出線設定參考索引
								RLindex = funGenIntListFromString(prestr[cp_child[i][j]], new char[] {','});
									
								tcpsf.Clear();
								tcp.Clear();

								for(k=0; k<n_cpsf[cp_child[i][j]].Count; k++)
								{
									tcpsf.Add(new List<PointF>(n_cpsf[cp_child[i][j]][k]));
									tcp.Add(new List<ControlPoint>(tmp_cfs[cp_child[i][j]][k]));
								}

								//*定義出線結構物件
								tmpLO = new LinkedOutline(RLindex, tcpsf, tcp) ;
								_BlockOutline.Region_Outline.Add(tmpLO);
							}
						}
						//**
						//**將輪廓結構存於joint
						Block_Outline.Add(_BlockOutline);
						//**

						//**設定區塊參數
						if (StitchPara.BlockSPara.Count <= 0)
						{}
						else
						{
							// BlockSPara is indexed by path, but the BlockPara stores
							// Block_Outline.Count-1, which counts closed paths only. Example: path
							// 0 open and path 1 closed puts BlockSPara[1] on block 0.
							if (StitchPara.BlockSPara[i].BlockColor != Color.Empty)
							{
								CommonLib.ZH_StitchGlobal.BlockStitchPara block_stp = new CommonLib.ZH_StitchGlobal.BlockStitchPara(StitchPara.BlockSPara[i]) ;
								BlockPara tmpDrawLinePara = new BlockPara(Block_Outline.Count-1, block_stp) ;
								//*設定區塊參數
								Set_BlockPara.Add(tmpDrawLinePara);
								//*
							}
						}
					}
					//**

					i++;
				}


				//設定至修正控制點階段
				stage = 3 ;

				_pic.Paint += new PaintEventHandler(this.ImageControl_Paint) ;
			}
			catch
			{}
		}

		/// <summary>
		/// Disposes the blocks, outlines, selected links and parameter outlines, and clears the
		/// path and selection lists. It then unhooks Paint, mouse and key handlers and disposes MA.
		/// An exception stops the sequence silently at that point.
		/// </summary>
		public void Dispose()
		{
			try
			{
				int i ;

				for(i=0;i<Blocks.Count;i++)
					Blocks[i].Dispose();

				Blocks.Clear();

				for(i=0;i<OutLines.Count;i++)
					OutLines[i].Dispose();

				OutLines.Clear();

				for(i=0;i<CPs.Count;i++)
					CPs[i].Clear();

				CPs.Clear();

				for(i=0;i<CPsF.Count;i++)
					CPsF[i].Clear();

				CPsF.Clear();

				for(i=0;i<ScaledCPsF.Count;i++)
					ScaledCPsF[i].Clear();

				ScaledCPsF.Clear();

				CP_closestate.Clear();

				for(i=0;i<Block_Outline.Count;i++)
					Block_Outline[i].Dispose();

				Block_Outline.Clear();

				Selected_OutlineIdx.Clear();
				SelectedOLFrom.Clear();

				for(i=0;i<Selected_LinkOutline.Count;i++)
					Selected_LinkOutline[i].Dispose();

				Selected_LinkOutline.Clear();

				Selected_BlockIdx.Clear();
				Selected_BlockPara.Clear();
				
				for(i=0;i<Selected_OutlinePara.Count;i++)
					Selected_OutlinePara[i].Linked_Outline.Dispose();

				Selected_OutlinePara.Clear();

				Set_BlockPara.Clear();

				for(i=0;i<Set_OutlinePara.Count;i++)
					Set_OutlinePara[i].Linked_Outline.Dispose();

				Set_OutlinePara.Clear();
				//*

				if (_pic != null)
					_pic.Paint -= new PaintEventHandler(this.ImageControl_Paint);

				//解除setPara.cs的左右鍵事件與mouse事件掛鉤
				StopEvents();

				if (MA!=null)
					MA.Dispose();
			}
			catch
			{}
		}

		//產生每個影像區塊群組的出線結構與控制點結構
		public StitchUnit(CommonLib.ZH_StitchGlobal.StitchPara StitchPara, CommonLib.ZH_StitchGlobal.StitchPoints StitchPoints, PicStitchMain host, PictureBox picbox)
		{
			// Loading is left to CreateOutlineAndParameterObject. Paint is hooked and stage set
			// only when it returns true, so a failed load leaves the paint handler unhooked.
			try
			{
				//先行設定視窗形類別內變數
				_host = host ;
				_pic = picbox ;

				FramePW = picbox.Image.Width;
				FramePH = picbox.Image.Height;
				sp_image = new Bitmap(FramePW, FramePH);

				//開始處理出線方案與區塊方案
				if (CreateOutlineAndParameterObject(StitchPara, StitchPoints))
				{
					//設定至修正控制點階段
					stage = 3 ;
					_pic.Paint += new PaintEventHandler(this.ImageControl_Paint) ;
				}
			}
			catch
			{}
		}

		//不需牽涉繪圖的比對處理
		public StitchUnit(CommonLib.ZH_StitchGlobal.StitchPara StitchPara, CommonLib.ZH_StitchGlobal.StitchPoints StitchPoints)
		{
			// Leaves _host and _pic null and hooks nothing, giving the same load without a
			// PictureBox. Zoom, Stage and StartEvents use _pic or _host and need a drawing
			// constructor.
			try
			{
				//開始處理出線方案與區塊方案
				if (CreateOutlineAndParameterObject(StitchPara, StitchPoints))
				{}
			}
			catch
			{}
		}

		//開啟事件
		private void StartEvents()
		{
			// Each call adds one more subscription to every handler. The _pic check lets it run
			// without a PictureBox, but _host must be set.
			if (_pic != null)
			{
				//加入事件
				_pic.MouseDown += new MouseEventHandler(this.ImageControl_MouseDown);
				_pic.MouseMove += new MouseEventHandler(this.ImageControl_MouseMove);
				_pic.MouseUp += new MouseEventHandler(this.ImageControl_MouseUp);
			}

			//加入Host事件
			_host.KeyDown += new KeyEventHandler(this.Form_KeyDown);
			_host.KeyUp += new KeyEventHandler(this.Form_KeyUp);
		}

		//解除事件
		private void StopEvents()
		{
			// Removing a handler that was never attached leaves the event unchanged, so this works
			// whether or not StartEvents ran. One call removes one subscription per handler.
			if (_pic != null)
			{
				//取消事件(安插動態事件處理)
				_pic.MouseDown -= new MouseEventHandler(this.ImageControl_MouseDown);
				_pic.MouseMove -= new MouseEventHandler(this.ImageControl_MouseMove);
				_pic.MouseUp -= new MouseEventHandler(this.ImageControl_MouseUp);
			}

			//取消事件
			_host.KeyDown -= new KeyEventHandler(this.Form_KeyDown);
			_host.KeyUp -= new KeyEventHandler(this.Form_KeyUp);
		}
	}
}

namespace WorkSystem
{
    partial class WorkArea
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkArea));
            this.picRulerX = new System.Windows.Forms.PictureBox();
            this.picRulerY = new System.Windows.Forms.PictureBox();
            this.panelWorkArea = new System.Windows.Forms.Panel();
            this.panCheckColor = new System.Windows.Forms.Panel();
            this.lblCheckColor = new System.Windows.Forms.Label();
            this.picWorkArea = new System.Windows.Forms.PictureBox();
            this.PopupMenu_EZDesign = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_EditPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_EditText = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_GroupObject = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Group = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_UnGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Order = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Order_Top = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Order_Bottom = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Order_Front = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Order_Back = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Align = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AlignLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AlignHCenter = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AlignRight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_AlignTop = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AlignVCenter = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_AlignBottom = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_Property = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_Separator4 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_BuildStitch = new System.Windows.Forms.ToolStripMenuItem();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.imgListMenu = new System.Windows.Forms.ImageList(this.components);
            this.cursor16List = new System.Windows.Forms.ImageList(this.components);
            this.cursor24List = new System.Windows.Forms.ImageList(this.components);
            this.cursor40List = new System.Windows.Forms.ImageList(this.components);
            this.PopupMenu_FontDesigner_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner_DeleteMultiPoints = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontDesigner_ConvertToBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner_Reverse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontDesigner_EditImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner_SaveImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner_LockImage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontDesigner_SaveDesign = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontDesigner = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_BlockDesigner_EditPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner_ClosePath = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_BlockDesigner_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_BlockDesigner = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_QuiltTool_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_QuiltTool_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_EditPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_QuiltTool_GroupObjects = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_Group = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_UnGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_Order = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_OrderTop = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_OrderBottom = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_OrderFront = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_OrderBack = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_LockOrUnlock = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_LockApplique = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_LockEM = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_LockQuilt = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool_UnlockAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_QuiltTool_Property = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_QuiltTool = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_FontPatternDesigner_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_Straight = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontPatternDesigner_ConvertToBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_ConvertToStitch = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_Reverse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontPatternDesigner_Top = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_Bottom = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_Front = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_Back = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_FontPatternDesigner_EditImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner_LockImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_FontPatternDesigner = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_MarkDesigner_EditPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_MarkDesigner_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_MarkDesigner_EditImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner_LockImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MarkDesigner = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.PopupMenu_MotifDesigner_Draw = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_Resize = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_MotifDesigner_AddPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_DeletePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_MovePoint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_MotifDesigner_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.PopupMenu_MotifDesigner_EditImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner_LockImage = new System.Windows.Forms.ToolStripMenuItem();
            this.PopupMenu_MotifDesigner = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picRulerX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRulerY)).BeginInit();
            this.panelWorkArea.SuspendLayout();
            this.panCheckColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWorkArea)).BeginInit();
            this.PopupMenu_EZDesign.SuspendLayout();
            this.PopupMenu_FontDesigner.SuspendLayout();
            this.PopupMenu_BlockDesigner.SuspendLayout();
            this.PopupMenu_QuiltTool.SuspendLayout();
            this.PopupMenu_FontPatternDesigner.SuspendLayout();
            this.PopupMenu_MarkDesigner.SuspendLayout();
            this.PopupMenu_MotifDesigner.SuspendLayout();
            this.SuspendLayout();
            // 
            // picRulerX
            // 
            this.picRulerX.BackColor = System.Drawing.Color.White;
            this.picRulerX.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picRulerX.Location = new System.Drawing.Point(28, 0);
            this.picRulerX.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.picRulerX.Name = "picRulerX";
            this.picRulerX.Size = new System.Drawing.Size(413, 25);
            this.picRulerX.TabIndex = 13;
            this.picRulerX.TabStop = false;
            this.picRulerX.Paint += new System.Windows.Forms.PaintEventHandler(this.picRulerX_Paint);
            this.picRulerX.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picRulerX_MouseDown);
            this.picRulerX.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picRulerX_MouseMove);
            this.picRulerX.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picRulerX_MouseUp);
            // 
            // picRulerY
            // 
            this.picRulerY.BackColor = System.Drawing.Color.White;
            this.picRulerY.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picRulerY.Location = new System.Drawing.Point(0, 24);
            this.picRulerY.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.picRulerY.Name = "picRulerY";
            this.picRulerY.Size = new System.Drawing.Size(29, 331);
            this.picRulerY.TabIndex = 14;
            this.picRulerY.TabStop = false;
            this.picRulerY.Paint += new System.Windows.Forms.PaintEventHandler(this.picRulerY_Paint);
            this.picRulerY.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picRulerY_MouseDown);
            this.picRulerY.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picRulerY_MouseMove);
            this.picRulerY.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picRulerY_MouseUp);
            // 
            // panelWorkArea
            // 
            this.panelWorkArea.AutoScroll = true;
            this.panelWorkArea.BackColor = System.Drawing.Color.White;
            this.panelWorkArea.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelWorkArea.Controls.Add(this.panCheckColor);
            this.panelWorkArea.Controls.Add(this.picWorkArea);
            this.panelWorkArea.Location = new System.Drawing.Point(28, 24);
            this.panelWorkArea.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panelWorkArea.Name = "panelWorkArea";
            this.panelWorkArea.Size = new System.Drawing.Size(408, 323);
            this.panelWorkArea.TabIndex = 15;
            this.panelWorkArea.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panelWorkArea_Scroll);
            // 
            // panCheckColor
            // 
            this.panCheckColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panCheckColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panCheckColor.Controls.Add(this.lblCheckColor);
            this.panCheckColor.Location = new System.Drawing.Point(85, 177);
            this.panCheckColor.Name = "panCheckColor";
            this.panCheckColor.Size = new System.Drawing.Size(218, 40);
            this.panCheckColor.TabIndex = 3;
            this.panCheckColor.Visible = false;
            // 
            // lblCheckColor
            // 
            this.lblCheckColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lblCheckColor.Font = new System.Drawing.Font("新細明體", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblCheckColor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblCheckColor.Location = new System.Drawing.Point(1, 3);
            this.lblCheckColor.Name = "lblCheckColor";
            this.lblCheckColor.Size = new System.Drawing.Size(212, 33);
            this.lblCheckColor.TabIndex = 2;
            this.lblCheckColor.Text = "Checking Image Colors .....";
            this.lblCheckColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picWorkArea
            // 
            this.picWorkArea.BackColor = System.Drawing.Color.White;
            this.picWorkArea.Location = new System.Drawing.Point(3, 2);
            this.picWorkArea.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.picWorkArea.Name = "picWorkArea";
            this.picWorkArea.Size = new System.Drawing.Size(397, 306);
            this.picWorkArea.TabIndex = 1;
            this.picWorkArea.TabStop = false;
            this.picWorkArea.Paint += new System.Windows.Forms.PaintEventHandler(this.picWorkArea_Paint);
            this.picWorkArea.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.picWorkArea_MouseDoubleClick);
            this.picWorkArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picWorkArea_MouseDown);
            this.picWorkArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picWorkArea_MouseMove);
            this.picWorkArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picWorkArea_MouseUp);
            // 
            // PopupMenu_EZDesign
            // 
            this.PopupMenu_EZDesign.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuPopup;
            this.PopupMenu_EZDesign.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.PopupMenu_EZDesign.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_Cut,
            this.PopupMenu_Copy,
            this.PopupMenu_Paste,
            this.PopupMenu_AddPoint,
            this.PopupMenu_DeletePoint,
            this.PopupMenu_Separator1,
            this.PopupMenu_EditPoint,
            this.PopupMenu_EditText,
            this.PopupMenu_Separator2,
            this.PopupMenu_GroupObject,
            this.PopupMenu_Order,
            this.PopupMenu_Align,
            this.PopupMenu_Separator3,
            this.PopupMenu_Property,
            this.PopupMenu_Separator4,
            this.PopupMenu_BuildStitch});
            this.PopupMenu_EZDesign.Name = "PopupMenu";
            this.PopupMenu_EZDesign.Size = new System.Drawing.Size(161, 410);
            // 
            // PopupMenu_Cut
            // 
            this.PopupMenu_Cut.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Cut.Image")));
            this.PopupMenu_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Cut.Name = "PopupMenu_Cut";
            this.PopupMenu_Cut.ShortcutKeyDisplayString = "";
            this.PopupMenu_Cut.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Cut.Text = "Cut";
            this.PopupMenu_Cut.Click += new System.EventHandler(this.PopupMenu_Cut_Click);
            // 
            // PopupMenu_Copy
            // 
            this.PopupMenu_Copy.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Copy.Image")));
            this.PopupMenu_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Copy.Name = "PopupMenu_Copy";
            this.PopupMenu_Copy.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Copy.Text = "Copy";
            this.PopupMenu_Copy.Click += new System.EventHandler(this.PopupMenu_Copy_Click);
            // 
            // PopupMenu_Paste
            // 
            this.PopupMenu_Paste.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Paste.Image")));
            this.PopupMenu_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Paste.Name = "PopupMenu_Paste";
            this.PopupMenu_Paste.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Paste.Text = "Paste";
            this.PopupMenu_Paste.Click += new System.EventHandler(this.PopupMenu_Paste_Click);
            // 
            // PopupMenu_AddPoint
            // 
            this.PopupMenu_AddPoint.Name = "PopupMenu_AddPoint";
            this.PopupMenu_AddPoint.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_AddPoint.Text = "Add Point";
            this.PopupMenu_AddPoint.Click += new System.EventHandler(this.PopupMenu_AddPoint_Click);
            // 
            // PopupMenu_DeletePoint
            // 
            this.PopupMenu_DeletePoint.Name = "PopupMenu_DeletePoint";
            this.PopupMenu_DeletePoint.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_DeletePoint.Text = "Delete Point";
            this.PopupMenu_DeletePoint.Click += new System.EventHandler(this.PopupMenu_DeletePoint_Click);
            // 
            // PopupMenu_Separator1
            // 
            this.PopupMenu_Separator1.Name = "PopupMenu_Separator1";
            this.PopupMenu_Separator1.Size = new System.Drawing.Size(157, 6);
            // 
            // PopupMenu_EditPoint
            // 
            this.PopupMenu_EditPoint.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_EditPoint.Image")));
            this.PopupMenu_EditPoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_EditPoint.Name = "PopupMenu_EditPoint";
            this.PopupMenu_EditPoint.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_EditPoint.Text = "Edit Point";
            this.PopupMenu_EditPoint.Click += new System.EventHandler(this.PopupMenu_EditPoint_Click);
            // 
            // PopupMenu_EditText
            // 
            this.PopupMenu_EditText.Name = "PopupMenu_EditText";
            this.PopupMenu_EditText.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_EditText.Text = "Edit Text";
            this.PopupMenu_EditText.Visible = false;
            this.PopupMenu_EditText.Click += new System.EventHandler(this.PopupMenu_EditText_Click);
            // 
            // PopupMenu_Separator2
            // 
            this.PopupMenu_Separator2.Name = "PopupMenu_Separator2";
            this.PopupMenu_Separator2.Size = new System.Drawing.Size(157, 6);
            // 
            // PopupMenu_GroupObject
            // 
            this.PopupMenu_GroupObject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_Group,
            this.PopupMenu_UnGroup});
            this.PopupMenu_GroupObject.Name = "PopupMenu_GroupObject";
            this.PopupMenu_GroupObject.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_GroupObject.Text = "Group Objects";
            // 
            // PopupMenu_Group
            // 
            this.PopupMenu_Group.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Group.Image")));
            this.PopupMenu_Group.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Group.Name = "PopupMenu_Group";
            this.PopupMenu_Group.Size = new System.Drawing.Size(131, 30);
            this.PopupMenu_Group.Text = "Group";
            this.PopupMenu_Group.Click += new System.EventHandler(this.PopupMenu_Group_Click);
            // 
            // PopupMenu_UnGroup
            // 
            this.PopupMenu_UnGroup.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_UnGroup.Image")));
            this.PopupMenu_UnGroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_UnGroup.Name = "PopupMenu_UnGroup";
            this.PopupMenu_UnGroup.Size = new System.Drawing.Size(131, 30);
            this.PopupMenu_UnGroup.Text = "Un-Group";
            this.PopupMenu_UnGroup.Click += new System.EventHandler(this.PopupMenu_UnGroup_Click);
            // 
            // PopupMenu_Order
            // 
            this.PopupMenu_Order.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_Order_Top,
            this.PopupMenu_Order_Bottom,
            this.PopupMenu_Order_Front,
            this.PopupMenu_Order_Back});
            this.PopupMenu_Order.Name = "PopupMenu_Order";
            this.PopupMenu_Order.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Order.Text = "Order";
            // 
            // PopupMenu_Order_Top
            // 
            this.PopupMenu_Order_Top.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Order_Top.Image")));
            this.PopupMenu_Order_Top.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Order_Top.Name = "PopupMenu_Order_Top";
            this.PopupMenu_Order_Top.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_Order_Top.Text = "Top";
            this.PopupMenu_Order_Top.Click += new System.EventHandler(this.PopupMenu_Order_Top_Click);
            // 
            // PopupMenu_Order_Bottom
            // 
            this.PopupMenu_Order_Bottom.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Order_Bottom.Image")));
            this.PopupMenu_Order_Bottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Order_Bottom.Name = "PopupMenu_Order_Bottom";
            this.PopupMenu_Order_Bottom.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_Order_Bottom.Text = "Bottom";
            this.PopupMenu_Order_Bottom.Click += new System.EventHandler(this.PopupMenu_Order_Bottom_Click);
            // 
            // PopupMenu_Order_Front
            // 
            this.PopupMenu_Order_Front.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Order_Front.Image")));
            this.PopupMenu_Order_Front.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Order_Front.Name = "PopupMenu_Order_Front";
            this.PopupMenu_Order_Front.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_Order_Front.Text = "Front";
            this.PopupMenu_Order_Front.Click += new System.EventHandler(this.PopupMenu_Order_Front_Click);
            // 
            // PopupMenu_Order_Back
            // 
            this.PopupMenu_Order_Back.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_Order_Back.Image")));
            this.PopupMenu_Order_Back.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_Order_Back.Name = "PopupMenu_Order_Back";
            this.PopupMenu_Order_Back.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_Order_Back.Text = "Back";
            this.PopupMenu_Order_Back.Click += new System.EventHandler(this.PopupMenu_Order_Back_Click);
            // 
            // PopupMenu_Align
            // 
            this.PopupMenu_Align.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_AlignLeft,
            this.PopupMenu_AlignHCenter,
            this.PopupMenu_AlignRight,
            this.toolStripSeparator11,
            this.PopupMenu_AlignTop,
            this.PopupMenu_AlignVCenter,
            this.PopupMenu_AlignBottom});
            this.PopupMenu_Align.Name = "PopupMenu_Align";
            this.PopupMenu_Align.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Align.Text = "Align";
            // 
            // PopupMenu_AlignLeft
            // 
            this.PopupMenu_AlignLeft.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignLeft.Image")));
            this.PopupMenu_AlignLeft.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignLeft.Name = "PopupMenu_AlignLeft";
            this.PopupMenu_AlignLeft.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignLeft.Text = "Left";
            this.PopupMenu_AlignLeft.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // PopupMenu_AlignHCenter
            // 
            this.PopupMenu_AlignHCenter.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignHCenter.Image")));
            this.PopupMenu_AlignHCenter.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignHCenter.Name = "PopupMenu_AlignHCenter";
            this.PopupMenu_AlignHCenter.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignHCenter.Text = "Center";
            this.PopupMenu_AlignHCenter.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // PopupMenu_AlignRight
            // 
            this.PopupMenu_AlignRight.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignRight.Image")));
            this.PopupMenu_AlignRight.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignRight.Name = "PopupMenu_AlignRight";
            this.PopupMenu_AlignRight.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignRight.Text = "Right";
            this.PopupMenu_AlignRight.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(112, 6);
            // 
            // PopupMenu_AlignTop
            // 
            this.PopupMenu_AlignTop.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignTop.Image")));
            this.PopupMenu_AlignTop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignTop.Name = "PopupMenu_AlignTop";
            this.PopupMenu_AlignTop.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignTop.Text = "Top";
            this.PopupMenu_AlignTop.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // PopupMenu_AlignVCenter
            // 
            this.PopupMenu_AlignVCenter.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignVCenter.Image")));
            this.PopupMenu_AlignVCenter.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignVCenter.Name = "PopupMenu_AlignVCenter";
            this.PopupMenu_AlignVCenter.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignVCenter.Text = "Center";
            this.PopupMenu_AlignVCenter.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // PopupMenu_AlignBottom
            // 
            this.PopupMenu_AlignBottom.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_AlignBottom.Image")));
            this.PopupMenu_AlignBottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_AlignBottom.Name = "PopupMenu_AlignBottom";
            this.PopupMenu_AlignBottom.Size = new System.Drawing.Size(115, 30);
            this.PopupMenu_AlignBottom.Text = "Bottom";
            this.PopupMenu_AlignBottom.Click += new System.EventHandler(this.PopupMenu_Align_Click);
            // 
            // PopupMenu_Separator3
            // 
            this.PopupMenu_Separator3.Name = "PopupMenu_Separator3";
            this.PopupMenu_Separator3.Size = new System.Drawing.Size(157, 6);
            // 
            // PopupMenu_Property
            // 
            this.PopupMenu_Property.Name = "PopupMenu_Property";
            this.PopupMenu_Property.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_Property.Text = "Property";
            this.PopupMenu_Property.Click += new System.EventHandler(this.PopupMenu_Property_Click);
            // 
            // PopupMenu_Separator4
            // 
            this.PopupMenu_Separator4.Name = "PopupMenu_Separator4";
            this.PopupMenu_Separator4.Size = new System.Drawing.Size(157, 6);
            // 
            // PopupMenu_BuildStitch
            // 
            this.PopupMenu_BuildStitch.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_BuildStitch.Image")));
            this.PopupMenu_BuildStitch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_BuildStitch.Name = "PopupMenu_BuildStitch";
            this.PopupMenu_BuildStitch.Size = new System.Drawing.Size(160, 30);
            this.PopupMenu_BuildStitch.Text = "Build Stitch";
            this.PopupMenu_BuildStitch.Click += new System.EventHandler(this.PopupMenu_BuildStitch_Click);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "N-01_01");
            // 
            // imgListMenu
            // 
            this.imgListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMenu.ImageStream")));
            this.imgListMenu.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListMenu.Images.SetKeyName(0, "Build Stitch-1");
            this.imgListMenu.Images.SetKeyName(1, "Build Stitch-2");
            // 
            // cursor16List
            // 
            this.cursor16List.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cursor16List.ImageStream")));
            this.cursor16List.TransparentColor = System.Drawing.Color.Transparent;
            this.cursor16List.Images.SetKeyName(0, "pointCursor");
            this.cursor16List.Images.SetKeyName(1, "rotateCursor");
            this.cursor16List.Images.SetKeyName(2, "textCursor");
            this.cursor16List.Images.SetKeyName(3, "imageCursor");
            // 
            // cursor24List
            // 
            this.cursor24List.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cursor24List.ImageStream")));
            this.cursor24List.TransparentColor = System.Drawing.Color.Transparent;
            this.cursor24List.Images.SetKeyName(0, "orderCursor");
            this.cursor24List.Images.SetKeyName(1, "markCursor");
            this.cursor24List.Images.SetKeyName(2, "tailorCursor");
            // 
            // cursor40List
            // 
            this.cursor40List.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cursor40List.ImageStream")));
            this.cursor40List.TransparentColor = System.Drawing.Color.Transparent;
            this.cursor40List.Images.SetKeyName(0, "EmbossCursor");
            this.cursor40List.Images.SetKeyName(1, "EngraveCursor");
            this.cursor40List.Images.SetKeyName(2, "ClearCursor");
            // 
            // PopupMenu_FontDesigner_AddPoint
            // 
            this.PopupMenu_FontDesigner_AddPoint.Name = "PopupMenu_FontDesigner_AddPoint";
            this.PopupMenu_FontDesigner_AddPoint.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_AddPoint.Text = "Add Point";
            this.PopupMenu_FontDesigner_AddPoint.Click += new System.EventHandler(this.PopupMenu_FontDesigner_AddPoint_Click);
            // 
            // PopupMenu_FontDesigner_DeletePoint
            // 
            this.PopupMenu_FontDesigner_DeletePoint.Name = "PopupMenu_FontDesigner_DeletePoint";
            this.PopupMenu_FontDesigner_DeletePoint.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_DeletePoint.Text = "Delete Point";
            this.PopupMenu_FontDesigner_DeletePoint.Click += new System.EventHandler(this.PopupMenu_FontDesigner_DeletePoint_Click);
            // 
            // PopupMenu_FontDesigner_DeleteMultiPoints
            // 
            this.PopupMenu_FontDesigner_DeleteMultiPoints.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_DeleteMultiPoints.Image")));
            this.PopupMenu_FontDesigner_DeleteMultiPoints.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_DeleteMultiPoints.Name = "PopupMenu_FontDesigner_DeleteMultiPoints";
            this.PopupMenu_FontDesigner_DeleteMultiPoints.ShortcutKeyDisplayString = "D";
            this.PopupMenu_FontDesigner_DeleteMultiPoints.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_DeleteMultiPoints.Text = "Delete Multi-Points";
            this.PopupMenu_FontDesigner_DeleteMultiPoints.Click += new System.EventHandler(this.PopupMenu_FontDesigner_DeleteMultiPoints_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(221, 6);
            // 
            // PopupMenu_FontDesigner_ConvertToBlock
            // 
            this.PopupMenu_FontDesigner_ConvertToBlock.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_ConvertToBlock.Image")));
            this.PopupMenu_FontDesigner_ConvertToBlock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_ConvertToBlock.Name = "PopupMenu_FontDesigner_ConvertToBlock";
            this.PopupMenu_FontDesigner_ConvertToBlock.ShortcutKeyDisplayString = "W";
            this.PopupMenu_FontDesigner_ConvertToBlock.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_ConvertToBlock.Text = "Convert to Block";
            this.PopupMenu_FontDesigner_ConvertToBlock.Click += new System.EventHandler(this.PopupMenu_FontDesigner_ConvertToBlock_Click);
            // 
            // PopupMenu_FontDesigner_Reverse
            // 
            this.PopupMenu_FontDesigner_Reverse.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_Reverse.Image")));
            this.PopupMenu_FontDesigner_Reverse.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_Reverse.Name = "PopupMenu_FontDesigner_Reverse";
            this.PopupMenu_FontDesigner_Reverse.ShortcutKeyDisplayString = "R";
            this.PopupMenu_FontDesigner_Reverse.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_Reverse.Text = "Reverse Midline";
            this.PopupMenu_FontDesigner_Reverse.Click += new System.EventHandler(this.PopupMenu_FontDesigner_Reverse_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(221, 6);
            // 
            // PopupMenu_FontDesigner_EditImage
            // 
            this.PopupMenu_FontDesigner_EditImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_EditImage.Image")));
            this.PopupMenu_FontDesigner_EditImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_EditImage.Name = "PopupMenu_FontDesigner_EditImage";
            this.PopupMenu_FontDesigner_EditImage.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_EditImage.Text = "Edit Image";
            this.PopupMenu_FontDesigner_EditImage.Click += new System.EventHandler(this.PopupMenu_FontDesigner_EditImage_Click);
            // 
            // PopupMenu_FontDesigner_SaveImage
            // 
            this.PopupMenu_FontDesigner_SaveImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_SaveImage.Image")));
            this.PopupMenu_FontDesigner_SaveImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_SaveImage.Name = "PopupMenu_FontDesigner_SaveImage";
            this.PopupMenu_FontDesigner_SaveImage.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_SaveImage.Text = "Save Image";
            this.PopupMenu_FontDesigner_SaveImage.Click += new System.EventHandler(this.PopupMenu_FontDesigner_SaveImage_Click);
            // 
            // PopupMenu_FontDesigner_LockImage
            // 
            this.PopupMenu_FontDesigner_LockImage.CheckOnClick = true;
            this.PopupMenu_FontDesigner_LockImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_LockImage.Image")));
            this.PopupMenu_FontDesigner_LockImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_LockImage.Name = "PopupMenu_FontDesigner_LockImage";
            this.PopupMenu_FontDesigner_LockImage.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_LockImage.Text = "Lock Images";
            this.PopupMenu_FontDesigner_LockImage.Click += new System.EventHandler(this.PopupMenu_FontDesigner_LockImage_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(221, 6);
            // 
            // PopupMenu_FontDesigner_SaveDesign
            // 
            this.PopupMenu_FontDesigner_SaveDesign.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontDesigner_SaveDesign.Image")));
            this.PopupMenu_FontDesigner_SaveDesign.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontDesigner_SaveDesign.Name = "PopupMenu_FontDesigner_SaveDesign";
            this.PopupMenu_FontDesigner_SaveDesign.Size = new System.Drawing.Size(224, 30);
            this.PopupMenu_FontDesigner_SaveDesign.Text = "Set Letter been designed";
            this.PopupMenu_FontDesigner_SaveDesign.Click += new System.EventHandler(this.PopupMenu_FontDesigner_SaveDesign_Click);
            // 
            // PopupMenu_FontDesigner
            // 
            this.PopupMenu_FontDesigner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_FontDesigner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_FontDesigner_AddPoint,
            this.PopupMenu_FontDesigner_DeletePoint,
            this.PopupMenu_FontDesigner_DeleteMultiPoints,
            this.toolStripSeparator1,
            this.PopupMenu_FontDesigner_ConvertToBlock,
            this.PopupMenu_FontDesigner_Reverse,
            this.toolStripSeparator2,
            this.PopupMenu_FontDesigner_EditImage,
            this.PopupMenu_FontDesigner_SaveImage,
            this.PopupMenu_FontDesigner_LockImage,
            this.toolStripSeparator,
            this.PopupMenu_FontDesigner_SaveDesign});
            this.PopupMenu_FontDesigner.Name = "PopupMenu_FontDesigner";
            this.PopupMenu_FontDesigner.Size = new System.Drawing.Size(225, 292);
            // 
            // PopupMenu_BlockDesigner_EditPoint
            // 
            this.PopupMenu_BlockDesigner_EditPoint.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_BlockDesigner_EditPoint.Image")));
            this.PopupMenu_BlockDesigner_EditPoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_BlockDesigner_EditPoint.Name = "PopupMenu_BlockDesigner_EditPoint";
            this.PopupMenu_BlockDesigner_EditPoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_EditPoint.Text = "Edit Point";
            this.PopupMenu_BlockDesigner_EditPoint.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_EditPoint_Click);
            // 
            // PopupMenu_BlockDesigner_ClosePath
            // 
            this.PopupMenu_BlockDesigner_ClosePath.Name = "PopupMenu_BlockDesigner_ClosePath";
            this.PopupMenu_BlockDesigner_ClosePath.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_ClosePath.Text = "Close Path";
            this.PopupMenu_BlockDesigner_ClosePath.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_ClosePath_Click);
            // 
            // PopupMenu_BlockDesigner_AddPoint
            // 
            this.PopupMenu_BlockDesigner_AddPoint.Name = "PopupMenu_BlockDesigner_AddPoint";
            this.PopupMenu_BlockDesigner_AddPoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_AddPoint.Text = "Add Point";
            this.PopupMenu_BlockDesigner_AddPoint.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_AddPoint_Click);
            // 
            // PopupMenu_BlockDesigner_DeletePoint
            // 
            this.PopupMenu_BlockDesigner_DeletePoint.Name = "PopupMenu_BlockDesigner_DeletePoint";
            this.PopupMenu_BlockDesigner_DeletePoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_DeletePoint.Text = "Delete Point";
            this.PopupMenu_BlockDesigner_DeletePoint.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_DeletePoint_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(147, 6);
            // 
            // PopupMenu_BlockDesigner_Cut
            // 
            this.PopupMenu_BlockDesigner_Cut.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_BlockDesigner_Cut.Image")));
            this.PopupMenu_BlockDesigner_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_BlockDesigner_Cut.Name = "PopupMenu_BlockDesigner_Cut";
            this.PopupMenu_BlockDesigner_Cut.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_Cut.Text = "Cut";
            this.PopupMenu_BlockDesigner_Cut.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_Cut_Click);
            // 
            // PopupMenu_BlockDesigner_Copy
            // 
            this.PopupMenu_BlockDesigner_Copy.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_BlockDesigner_Copy.Image")));
            this.PopupMenu_BlockDesigner_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_BlockDesigner_Copy.Name = "PopupMenu_BlockDesigner_Copy";
            this.PopupMenu_BlockDesigner_Copy.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_Copy.Text = "Copy";
            this.PopupMenu_BlockDesigner_Copy.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_Copy_Click);
            // 
            // PopupMenu_BlockDesigner_Paste
            // 
            this.PopupMenu_BlockDesigner_Paste.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_BlockDesigner_Paste.Image")));
            this.PopupMenu_BlockDesigner_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_BlockDesigner_Paste.Name = "PopupMenu_BlockDesigner_Paste";
            this.PopupMenu_BlockDesigner_Paste.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_BlockDesigner_Paste.Text = "Paste";
            this.PopupMenu_BlockDesigner_Paste.Click += new System.EventHandler(this.PopupMenu_BlockDesigner_Paste_Click);
            // 
            // PopupMenu_BlockDesigner
            // 
            this.PopupMenu_BlockDesigner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_BlockDesigner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_BlockDesigner_EditPoint,
            this.PopupMenu_BlockDesigner_ClosePath,
            this.PopupMenu_BlockDesigner_AddPoint,
            this.PopupMenu_BlockDesigner_DeletePoint,
            this.toolStripSeparator15,
            this.PopupMenu_BlockDesigner_Cut,
            this.PopupMenu_BlockDesigner_Copy,
            this.PopupMenu_BlockDesigner_Paste});
            this.PopupMenu_BlockDesigner.Name = "PopupMenu_FontDesigner";
            this.PopupMenu_BlockDesigner.Size = new System.Drawing.Size(151, 220);
            // 
            // PopupMenu_QuiltTool_Cut
            // 
            this.PopupMenu_QuiltTool_Cut.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_Cut.Image")));
            this.PopupMenu_QuiltTool_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_Cut.Name = "PopupMenu_QuiltTool_Cut";
            this.PopupMenu_QuiltTool_Cut.ShortcutKeyDisplayString = "";
            this.PopupMenu_QuiltTool_Cut.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_Cut.Text = "Cut";
            this.PopupMenu_QuiltTool_Cut.Click += new System.EventHandler(this.PopupMenu_QuiltTool_Cut_Click);
            // 
            // PopupMenu_QuiltTool_Copy
            // 
            this.PopupMenu_QuiltTool_Copy.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_Copy.Image")));
            this.PopupMenu_QuiltTool_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_Copy.Name = "PopupMenu_QuiltTool_Copy";
            this.PopupMenu_QuiltTool_Copy.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_Copy.Text = "Copy";
            this.PopupMenu_QuiltTool_Copy.Click += new System.EventHandler(this.PopupMenu_QuiltTool_Copy_Click);
            // 
            // PopupMenu_QuiltTool_Paste
            // 
            this.PopupMenu_QuiltTool_Paste.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_Paste.Image")));
            this.PopupMenu_QuiltTool_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_Paste.Name = "PopupMenu_QuiltTool_Paste";
            this.PopupMenu_QuiltTool_Paste.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_Paste.Text = "Paste";
            this.PopupMenu_QuiltTool_Paste.Click += new System.EventHandler(this.PopupMenu_QuiltTool_Paste_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(158, 6);
            // 
            // PopupMenu_QuiltTool_AddPoint
            // 
            this.PopupMenu_QuiltTool_AddPoint.Name = "PopupMenu_QuiltTool_AddPoint";
            this.PopupMenu_QuiltTool_AddPoint.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_AddPoint.Text = "Add Point";
            this.PopupMenu_QuiltTool_AddPoint.Click += new System.EventHandler(this.PopupMenu_QuiltTool_AddPoint_Click);
            // 
            // PopupMenu_QuiltTool_DeletePoint
            // 
            this.PopupMenu_QuiltTool_DeletePoint.Name = "PopupMenu_QuiltTool_DeletePoint";
            this.PopupMenu_QuiltTool_DeletePoint.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_DeletePoint.Text = "Delete Point";
            this.PopupMenu_QuiltTool_DeletePoint.Click += new System.EventHandler(this.PopupMenu_QuiltTool_DeletePoint_Click);
            // 
            // PopupMenu_QuiltTool_EditPoint
            // 
            this.PopupMenu_QuiltTool_EditPoint.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_EditPoint.Image")));
            this.PopupMenu_QuiltTool_EditPoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_EditPoint.Name = "PopupMenu_QuiltTool_EditPoint";
            this.PopupMenu_QuiltTool_EditPoint.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_EditPoint.Text = "Edit Point";
            this.PopupMenu_QuiltTool_EditPoint.Click += new System.EventHandler(this.PopupMenu_QuiltTool_EditPoint_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(158, 6);
            // 
            // PopupMenu_QuiltTool_GroupObjects
            // 
            this.PopupMenu_QuiltTool_GroupObjects.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_QuiltTool_Group,
            this.PopupMenu_QuiltTool_UnGroup});
            this.PopupMenu_QuiltTool_GroupObjects.Name = "PopupMenu_QuiltTool_GroupObjects";
            this.PopupMenu_QuiltTool_GroupObjects.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_GroupObjects.Text = "Group Objects";
            // 
            // PopupMenu_QuiltTool_Group
            // 
            this.PopupMenu_QuiltTool_Group.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_Group.Image")));
            this.PopupMenu_QuiltTool_Group.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_Group.Name = "PopupMenu_QuiltTool_Group";
            this.PopupMenu_QuiltTool_Group.Size = new System.Drawing.Size(134, 30);
            this.PopupMenu_QuiltTool_Group.Text = "Group";
            this.PopupMenu_QuiltTool_Group.Click += new System.EventHandler(this.PopupMenu_QuiltTool_Group_Click);
            // 
            // PopupMenu_QuiltTool_UnGroup
            // 
            this.PopupMenu_QuiltTool_UnGroup.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_UnGroup.Image")));
            this.PopupMenu_QuiltTool_UnGroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_UnGroup.Name = "PopupMenu_QuiltTool_UnGroup";
            this.PopupMenu_QuiltTool_UnGroup.Size = new System.Drawing.Size(134, 30);
            this.PopupMenu_QuiltTool_UnGroup.Text = "Un-Group";
            this.PopupMenu_QuiltTool_UnGroup.Click += new System.EventHandler(this.PopupMenu_QuiltTool_UnGroup_Click);
            // 
            // PopupMenu_QuiltTool_Order
            // 
            this.PopupMenu_QuiltTool_Order.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_QuiltTool_OrderTop,
            this.PopupMenu_QuiltTool_OrderBottom,
            this.PopupMenu_QuiltTool_OrderFront,
            this.PopupMenu_QuiltTool_OrderBack});
            this.PopupMenu_QuiltTool_Order.Name = "PopupMenu_QuiltTool_Order";
            this.PopupMenu_QuiltTool_Order.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_Order.Text = "Order";
            // 
            // PopupMenu_QuiltTool_OrderTop
            // 
            this.PopupMenu_QuiltTool_OrderTop.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_OrderTop.Image")));
            this.PopupMenu_QuiltTool_OrderTop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_OrderTop.Name = "PopupMenu_QuiltTool_OrderTop";
            this.PopupMenu_QuiltTool_OrderTop.Size = new System.Drawing.Size(123, 30);
            this.PopupMenu_QuiltTool_OrderTop.Text = "Top";
            this.PopupMenu_QuiltTool_OrderTop.Click += new System.EventHandler(this.PopupMenu_QuiltTool_OrderTop_Click);
            // 
            // PopupMenu_QuiltTool_OrderBottom
            // 
            this.PopupMenu_QuiltTool_OrderBottom.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_OrderBottom.Image")));
            this.PopupMenu_QuiltTool_OrderBottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_OrderBottom.Name = "PopupMenu_QuiltTool_OrderBottom";
            this.PopupMenu_QuiltTool_OrderBottom.Size = new System.Drawing.Size(123, 30);
            this.PopupMenu_QuiltTool_OrderBottom.Text = "Bottom";
            this.PopupMenu_QuiltTool_OrderBottom.Click += new System.EventHandler(this.PopupMenu_QuiltTool_OrderBottom_Click);
            // 
            // PopupMenu_QuiltTool_OrderFront
            // 
            this.PopupMenu_QuiltTool_OrderFront.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_OrderFront.Image")));
            this.PopupMenu_QuiltTool_OrderFront.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_OrderFront.Name = "PopupMenu_QuiltTool_OrderFront";
            this.PopupMenu_QuiltTool_OrderFront.Size = new System.Drawing.Size(123, 30);
            this.PopupMenu_QuiltTool_OrderFront.Text = "Front";
            this.PopupMenu_QuiltTool_OrderFront.Click += new System.EventHandler(this.PopupMenu_QuiltTool_OrderFront_Click);
            // 
            // PopupMenu_QuiltTool_OrderBack
            // 
            this.PopupMenu_QuiltTool_OrderBack.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_QuiltTool_OrderBack.Image")));
            this.PopupMenu_QuiltTool_OrderBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_QuiltTool_OrderBack.Name = "PopupMenu_QuiltTool_OrderBack";
            this.PopupMenu_QuiltTool_OrderBack.Size = new System.Drawing.Size(123, 30);
            this.PopupMenu_QuiltTool_OrderBack.Text = "Back";
            this.PopupMenu_QuiltTool_OrderBack.Click += new System.EventHandler(this.PopupMenu_QuiltTool_OrderBack_Click);
            // 
            // PopupMenu_QuiltTool_LockOrUnlock
            // 
            this.PopupMenu_QuiltTool_LockOrUnlock.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_QuiltTool_LockApplique,
            this.PopupMenu_QuiltTool_LockEM,
            this.PopupMenu_QuiltTool_LockQuilt,
            this.PopupMenu_QuiltTool_UnlockAll});
            this.PopupMenu_QuiltTool_LockOrUnlock.Name = "PopupMenu_QuiltTool_LockOrUnlock";
            this.PopupMenu_QuiltTool_LockOrUnlock.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_LockOrUnlock.Text = "Lock/Unlock";
            // 
            // PopupMenu_QuiltTool_LockApplique
            // 
            this.PopupMenu_QuiltTool_LockApplique.Name = "PopupMenu_QuiltTool_LockApplique";
            this.PopupMenu_QuiltTool_LockApplique.Size = new System.Drawing.Size(150, 22);
            this.PopupMenu_QuiltTool_LockApplique.Text = "Lock Applique";
            this.PopupMenu_QuiltTool_LockApplique.Click += new System.EventHandler(this.PopupMenu_QuiltTool_LockApplique_Click);
            // 
            // PopupMenu_QuiltTool_LockEM
            // 
            this.PopupMenu_QuiltTool_LockEM.Name = "PopupMenu_QuiltTool_LockEM";
            this.PopupMenu_QuiltTool_LockEM.Size = new System.Drawing.Size(150, 22);
            this.PopupMenu_QuiltTool_LockEM.Text = "Lock EM";
            this.PopupMenu_QuiltTool_LockEM.Click += new System.EventHandler(this.PopupMenu_QuiltTool_LockEM_Click);
            // 
            // PopupMenu_QuiltTool_LockQuilt
            // 
            this.PopupMenu_QuiltTool_LockQuilt.Name = "PopupMenu_QuiltTool_LockQuilt";
            this.PopupMenu_QuiltTool_LockQuilt.Size = new System.Drawing.Size(150, 22);
            this.PopupMenu_QuiltTool_LockQuilt.Text = "Lock Quilt";
            this.PopupMenu_QuiltTool_LockQuilt.Click += new System.EventHandler(this.PopupMenu_QuiltTool_LockQuilt_Click);
            // 
            // PopupMenu_QuiltTool_UnlockAll
            // 
            this.PopupMenu_QuiltTool_UnlockAll.Name = "PopupMenu_QuiltTool_UnlockAll";
            this.PopupMenu_QuiltTool_UnlockAll.Size = new System.Drawing.Size(150, 22);
            this.PopupMenu_QuiltTool_UnlockAll.Text = "Unlock All";
            this.PopupMenu_QuiltTool_UnlockAll.Click += new System.EventHandler(this.PopupMenu_QuiltTool_UnlockAll_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(158, 6);
            // 
            // PopupMenu_QuiltTool_Property
            // 
            this.PopupMenu_QuiltTool_Property.Name = "PopupMenu_QuiltTool_Property";
            this.PopupMenu_QuiltTool_Property.Size = new System.Drawing.Size(161, 30);
            this.PopupMenu_QuiltTool_Property.Text = "Property";
            this.PopupMenu_QuiltTool_Property.Click += new System.EventHandler(this.PopupMenu_QuiltTool_Property_Click);
            // 
            // PopupMenu_QuiltTool
            // 
            this.PopupMenu_QuiltTool.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuPopup;
            this.PopupMenu_QuiltTool.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_QuiltTool.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_QuiltTool_Cut,
            this.PopupMenu_QuiltTool_Copy,
            this.PopupMenu_QuiltTool_Paste,
            this.toolStripSeparator12,
            this.PopupMenu_QuiltTool_AddPoint,
            this.PopupMenu_QuiltTool_DeletePoint,
            this.PopupMenu_QuiltTool_EditPoint,
            this.toolStripSeparator13,
            this.PopupMenu_QuiltTool_GroupObjects,
            this.PopupMenu_QuiltTool_Order,
            this.PopupMenu_QuiltTool_LockOrUnlock,
            this.toolStripSeparator14,
            this.PopupMenu_QuiltTool_Property});
            this.PopupMenu_QuiltTool.Name = "PopupMenu";
            this.PopupMenu_QuiltTool.Size = new System.Drawing.Size(162, 322);
            // 
            // PopupMenu_FontPatternDesigner_AddPoint
            // 
            this.PopupMenu_FontPatternDesigner_AddPoint.Name = "PopupMenu_FontPatternDesigner_AddPoint";
            this.PopupMenu_FontPatternDesigner_AddPoint.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_AddPoint.Text = "Add Point";
            this.PopupMenu_FontPatternDesigner_AddPoint.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_AddPoint_Click);
            // 
            // PopupMenu_FontPatternDesigner_DeletePoint
            // 
            this.PopupMenu_FontPatternDesigner_DeletePoint.Name = "PopupMenu_FontPatternDesigner_DeletePoint";
            this.PopupMenu_FontPatternDesigner_DeletePoint.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_DeletePoint.Text = "Delete Point";
            this.PopupMenu_FontPatternDesigner_DeletePoint.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_DeletePoint_Click);
            // 
            // PopupMenu_FontPatternDesigner_Straight
            // 
            this.PopupMenu_FontPatternDesigner_Straight.Name = "PopupMenu_FontPatternDesigner_Straight";
            this.PopupMenu_FontPatternDesigner_Straight.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Straight.Text = "Straight";
            this.PopupMenu_FontPatternDesigner_Straight.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Straight_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(189, 6);
            // 
            // PopupMenu_FontPatternDesigner_ConvertToBlock
            // 
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_ConvertToBlock.Image")));
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.Name = "PopupMenu_FontPatternDesigner_ConvertToBlock";
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.ShortcutKeyDisplayString = "W";
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.Text = "Convert to Block";
            this.PopupMenu_FontPatternDesigner_ConvertToBlock.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_ConvertToBlock_Click);
            // 
            // PopupMenu_FontPatternDesigner_ConvertToStitch
            // 
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_ConvertToStitch.Image")));
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.Name = "PopupMenu_FontPatternDesigner_ConvertToStitch";
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.Text = "Convert to Stitch";
            this.PopupMenu_FontPatternDesigner_ConvertToStitch.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_ConvertToStitch_Click);
            // 
            // PopupMenu_FontPatternDesigner_Reverse
            // 
            this.PopupMenu_FontPatternDesigner_Reverse.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_Reverse.Image")));
            this.PopupMenu_FontPatternDesigner_Reverse.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_Reverse.Name = "PopupMenu_FontPatternDesigner_Reverse";
            this.PopupMenu_FontPatternDesigner_Reverse.ShortcutKeyDisplayString = "R";
            this.PopupMenu_FontPatternDesigner_Reverse.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Reverse.Text = "Reverse";
            this.PopupMenu_FontPatternDesigner_Reverse.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Reverse_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(189, 6);
            // 
            // PopupMenu_FontPatternDesigner_Top
            // 
            this.PopupMenu_FontPatternDesigner_Top.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_Top.Image")));
            this.PopupMenu_FontPatternDesigner_Top.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_Top.Name = "PopupMenu_FontPatternDesigner_Top";
            this.PopupMenu_FontPatternDesigner_Top.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Top.Text = "Top";
            this.PopupMenu_FontPatternDesigner_Top.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Top_Click);
            // 
            // PopupMenu_FontPatternDesigner_Bottom
            // 
            this.PopupMenu_FontPatternDesigner_Bottom.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_Bottom.Image")));
            this.PopupMenu_FontPatternDesigner_Bottom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_Bottom.Name = "PopupMenu_FontPatternDesigner_Bottom";
            this.PopupMenu_FontPatternDesigner_Bottom.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Bottom.Text = "Bottom";
            this.PopupMenu_FontPatternDesigner_Bottom.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Bottom_Click);
            // 
            // PopupMenu_FontPatternDesigner_Front
            // 
            this.PopupMenu_FontPatternDesigner_Front.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_Front.Image")));
            this.PopupMenu_FontPatternDesigner_Front.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_Front.Name = "PopupMenu_FontPatternDesigner_Front";
            this.PopupMenu_FontPatternDesigner_Front.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Front.Text = "Front";
            this.PopupMenu_FontPatternDesigner_Front.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Front_Click);
            // 
            // PopupMenu_FontPatternDesigner_Back
            // 
            this.PopupMenu_FontPatternDesigner_Back.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_Back.Image")));
            this.PopupMenu_FontPatternDesigner_Back.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_Back.Name = "PopupMenu_FontPatternDesigner_Back";
            this.PopupMenu_FontPatternDesigner_Back.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_Back.Text = "Back";
            this.PopupMenu_FontPatternDesigner_Back.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_Back_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(189, 6);
            // 
            // PopupMenu_FontPatternDesigner_EditImage
            // 
            this.PopupMenu_FontPatternDesigner_EditImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_EditImage.Image")));
            this.PopupMenu_FontPatternDesigner_EditImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_EditImage.Name = "PopupMenu_FontPatternDesigner_EditImage";
            this.PopupMenu_FontPatternDesigner_EditImage.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_EditImage.Text = "Edit Image";
            this.PopupMenu_FontPatternDesigner_EditImage.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_EditImage_Click);
            // 
            // PopupMenu_FontPatternDesigner_LockImage
            // 
            this.PopupMenu_FontPatternDesigner_LockImage.CheckOnClick = true;
            this.PopupMenu_FontPatternDesigner_LockImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_FontPatternDesigner_LockImage.Image")));
            this.PopupMenu_FontPatternDesigner_LockImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_FontPatternDesigner_LockImage.Name = "PopupMenu_FontPatternDesigner_LockImage";
            this.PopupMenu_FontPatternDesigner_LockImage.Size = new System.Drawing.Size(192, 30);
            this.PopupMenu_FontPatternDesigner_LockImage.Text = "Lock Images";
            this.PopupMenu_FontPatternDesigner_LockImage.Click += new System.EventHandler(this.PopupMenu_FontPatternDesigner_LockImage_Click);
            // 
            // PopupMenu_FontPatternDesigner
            // 
            this.PopupMenu_FontPatternDesigner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_FontPatternDesigner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_FontPatternDesigner_AddPoint,
            this.PopupMenu_FontPatternDesigner_DeletePoint,
            this.PopupMenu_FontPatternDesigner_Straight,
            this.toolStripSeparator8,
            this.PopupMenu_FontPatternDesigner_ConvertToBlock,
            this.PopupMenu_FontPatternDesigner_ConvertToStitch,
            this.PopupMenu_FontPatternDesigner_Reverse,
            this.toolStripSeparator9,
            this.PopupMenu_FontPatternDesigner_Top,
            this.PopupMenu_FontPatternDesigner_Bottom,
            this.PopupMenu_FontPatternDesigner_Front,
            this.PopupMenu_FontPatternDesigner_Back,
            this.toolStripSeparator10,
            this.PopupMenu_FontPatternDesigner_EditImage,
            this.PopupMenu_FontPatternDesigner_LockImage});
            this.PopupMenu_FontPatternDesigner.Name = "PopupMenu_FontDesigner";
            this.PopupMenu_FontPatternDesigner.Size = new System.Drawing.Size(193, 382);
            // 
            // PopupMenu_MarkDesigner_EditPoint
            // 
            this.PopupMenu_MarkDesigner_EditPoint.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_EditPoint.Image")));
            this.PopupMenu_MarkDesigner_EditPoint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_EditPoint.Name = "PopupMenu_MarkDesigner_EditPoint";
            this.PopupMenu_MarkDesigner_EditPoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_EditPoint.Text = "Edit Point";
            this.PopupMenu_MarkDesigner_EditPoint.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_EditPoint_Click);
            // 
            // PopupMenu_MarkDesigner_AddPoint
            // 
            this.PopupMenu_MarkDesigner_AddPoint.Name = "PopupMenu_MarkDesigner_AddPoint";
            this.PopupMenu_MarkDesigner_AddPoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_AddPoint.Text = "Add Point";
            this.PopupMenu_MarkDesigner_AddPoint.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_AddPoint_Click);
            // 
            // PopupMenu_MarkDesigner_DeletePoint
            // 
            this.PopupMenu_MarkDesigner_DeletePoint.Name = "PopupMenu_MarkDesigner_DeletePoint";
            this.PopupMenu_MarkDesigner_DeletePoint.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_DeletePoint.Text = "Delete Point";
            this.PopupMenu_MarkDesigner_DeletePoint.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_DeletePoint_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(147, 6);
            // 
            // PopupMenu_MarkDesigner_Cut
            // 
            this.PopupMenu_MarkDesigner_Cut.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_Cut.Image")));
            this.PopupMenu_MarkDesigner_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_Cut.Name = "PopupMenu_MarkDesigner_Cut";
            this.PopupMenu_MarkDesigner_Cut.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_Cut.Text = "Cut";
            this.PopupMenu_MarkDesigner_Cut.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_Cut_Click);
            // 
            // PopupMenu_MarkDesigner_Copy
            // 
            this.PopupMenu_MarkDesigner_Copy.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_Copy.Image")));
            this.PopupMenu_MarkDesigner_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_Copy.Name = "PopupMenu_MarkDesigner_Copy";
            this.PopupMenu_MarkDesigner_Copy.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_Copy.Text = "Copy";
            this.PopupMenu_MarkDesigner_Copy.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_Copy_Click);
            // 
            // PopupMenu_MarkDesigner_Paste
            // 
            this.PopupMenu_MarkDesigner_Paste.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_Paste.Image")));
            this.PopupMenu_MarkDesigner_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_Paste.Name = "PopupMenu_MarkDesigner_Paste";
            this.PopupMenu_MarkDesigner_Paste.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_Paste.Text = "Paste";
            this.PopupMenu_MarkDesigner_Paste.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_Paste_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(147, 6);
            // 
            // PopupMenu_MarkDesigner_EditImage
            // 
            this.PopupMenu_MarkDesigner_EditImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_EditImage.Image")));
            this.PopupMenu_MarkDesigner_EditImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_EditImage.Name = "PopupMenu_MarkDesigner_EditImage";
            this.PopupMenu_MarkDesigner_EditImage.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_EditImage.Text = "Edit Image";
            this.PopupMenu_MarkDesigner_EditImage.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_EditImage_Click);
            // 
            // PopupMenu_MarkDesigner_LockImage
            // 
            this.PopupMenu_MarkDesigner_LockImage.CheckOnClick = true;
            this.PopupMenu_MarkDesigner_LockImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MarkDesigner_LockImage.Image")));
            this.PopupMenu_MarkDesigner_LockImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MarkDesigner_LockImage.Name = "PopupMenu_MarkDesigner_LockImage";
            this.PopupMenu_MarkDesigner_LockImage.Size = new System.Drawing.Size(150, 30);
            this.PopupMenu_MarkDesigner_LockImage.Text = "Lock Images";
            this.PopupMenu_MarkDesigner_LockImage.Click += new System.EventHandler(this.PopupMenu_MarkDesigner_LockImage_Click);
            // 
            // PopupMenu_MarkDesigner
            // 
            this.PopupMenu_MarkDesigner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_MarkDesigner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_MarkDesigner_EditPoint,
            this.PopupMenu_MarkDesigner_AddPoint,
            this.PopupMenu_MarkDesigner_DeletePoint,
            this.toolStripSeparator6,
            this.PopupMenu_MarkDesigner_Cut,
            this.PopupMenu_MarkDesigner_Copy,
            this.PopupMenu_MarkDesigner_Paste,
            this.toolStripSeparator7,
            this.PopupMenu_MarkDesigner_EditImage,
            this.PopupMenu_MarkDesigner_LockImage});
            this.PopupMenu_MarkDesigner.Name = "PopupMenu_FontDesigner";
            this.PopupMenu_MarkDesigner.Size = new System.Drawing.Size(151, 256);
            // 
            // PopupMenu_MotifDesigner_Draw
            // 
            this.PopupMenu_MotifDesigner_Draw.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_Draw.Image")));
            this.PopupMenu_MotifDesigner_Draw.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_Draw.Name = "PopupMenu_MotifDesigner_Draw";
            this.PopupMenu_MotifDesigner_Draw.ShortcutKeyDisplayString = "P";
            this.PopupMenu_MotifDesigner_Draw.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_Draw.Text = "Draw Path";
            this.PopupMenu_MotifDesigner_Draw.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_Draw_Click);
            // 
            // PopupMenu_MotifDesigner_Resize
            // 
            this.PopupMenu_MotifDesigner_Resize.Name = "PopupMenu_MotifDesigner_Resize";
            this.PopupMenu_MotifDesigner_Resize.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_Resize.Text = "Resize Path";
            this.PopupMenu_MotifDesigner_Resize.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_Resize_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(162, 6);
            // 
            // PopupMenu_MotifDesigner_AddPoint
            // 
            this.PopupMenu_MotifDesigner_AddPoint.Name = "PopupMenu_MotifDesigner_AddPoint";
            this.PopupMenu_MotifDesigner_AddPoint.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_AddPoint.Text = "Add Point";
            this.PopupMenu_MotifDesigner_AddPoint.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_AddPoint_Click);
            // 
            // PopupMenu_MotifDesigner_DeletePoint
            // 
            this.PopupMenu_MotifDesigner_DeletePoint.Name = "PopupMenu_MotifDesigner_DeletePoint";
            this.PopupMenu_MotifDesigner_DeletePoint.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_DeletePoint.Text = "Delete Point(s)";
            this.PopupMenu_MotifDesigner_DeletePoint.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_DeletePoint_Click);
            // 
            // PopupMenu_MotifDesigner_MovePoint
            // 
            this.PopupMenu_MotifDesigner_MovePoint.Name = "PopupMenu_MotifDesigner_MovePoint";
            this.PopupMenu_MotifDesigner_MovePoint.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_MovePoint.Text = "Move Point(s)";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(162, 6);
            // 
            // PopupMenu_MotifDesigner_Cut
            // 
            this.PopupMenu_MotifDesigner_Cut.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_Cut.Image")));
            this.PopupMenu_MotifDesigner_Cut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_Cut.Name = "PopupMenu_MotifDesigner_Cut";
            this.PopupMenu_MotifDesigner_Cut.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_Cut.Text = "Cut";
            this.PopupMenu_MotifDesigner_Cut.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_Cut_Click);
            // 
            // PopupMenu_MotifDesigner_Copy
            // 
            this.PopupMenu_MotifDesigner_Copy.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_Copy.Image")));
            this.PopupMenu_MotifDesigner_Copy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_Copy.Name = "PopupMenu_MotifDesigner_Copy";
            this.PopupMenu_MotifDesigner_Copy.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_Copy.Text = "Copy";
            this.PopupMenu_MotifDesigner_Copy.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_Copy_Click);
            // 
            // PopupMenu_MotifDesigner_Paste
            // 
            this.PopupMenu_MotifDesigner_Paste.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_Paste.Image")));
            this.PopupMenu_MotifDesigner_Paste.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_Paste.Name = "PopupMenu_MotifDesigner_Paste";
            this.PopupMenu_MotifDesigner_Paste.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_Paste.Text = "Paste";
            this.PopupMenu_MotifDesigner_Paste.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_Paste_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(162, 6);
            // 
            // PopupMenu_MotifDesigner_EditImage
            // 
            this.PopupMenu_MotifDesigner_EditImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_EditImage.Image")));
            this.PopupMenu_MotifDesigner_EditImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_EditImage.Name = "PopupMenu_MotifDesigner_EditImage";
            this.PopupMenu_MotifDesigner_EditImage.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_EditImage.Text = "Edit Image";
            this.PopupMenu_MotifDesigner_EditImage.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_EditImage_Click);
            // 
            // PopupMenu_MotifDesigner_LockImage
            // 
            this.PopupMenu_MotifDesigner_LockImage.CheckOnClick = true;
            this.PopupMenu_MotifDesigner_LockImage.Image = ((System.Drawing.Image)(resources.GetObject("PopupMenu_MotifDesigner_LockImage.Image")));
            this.PopupMenu_MotifDesigner_LockImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.PopupMenu_MotifDesigner_LockImage.Name = "PopupMenu_MotifDesigner_LockImage";
            this.PopupMenu_MotifDesigner_LockImage.Size = new System.Drawing.Size(165, 30);
            this.PopupMenu_MotifDesigner_LockImage.Text = "Lock Images";
            this.PopupMenu_MotifDesigner_LockImage.Click += new System.EventHandler(this.PopupMenu_MotifDesigner_LockImage_Click);
            // 
            // PopupMenu_MotifDesigner
            // 
            this.PopupMenu_MotifDesigner.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PopupMenu_MotifDesigner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PopupMenu_MotifDesigner_Draw,
            this.PopupMenu_MotifDesigner_Resize,
            this.toolStripSeparator3,
            this.PopupMenu_MotifDesigner_AddPoint,
            this.PopupMenu_MotifDesigner_DeletePoint,
            this.PopupMenu_MotifDesigner_MovePoint,
            this.toolStripSeparator4,
            this.PopupMenu_MotifDesigner_Cut,
            this.PopupMenu_MotifDesigner_Copy,
            this.PopupMenu_MotifDesigner_Paste,
            this.toolStripSeparator5,
            this.PopupMenu_MotifDesigner_EditImage,
            this.PopupMenu_MotifDesigner_LockImage});
            this.PopupMenu_MotifDesigner.Name = "PopupMenu_FontDesigner";
            this.PopupMenu_MotifDesigner.Size = new System.Drawing.Size(166, 322);
            // 
            // WorkArea
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ContextMenuStrip = this.PopupMenu_EZDesign;
            this.Controls.Add(this.picRulerY);
            this.Controls.Add(this.panelWorkArea);
            this.Controls.Add(this.picRulerX);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "WorkArea";
            this.Size = new System.Drawing.Size(440, 354);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WorkArea_KeyDown);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.WorkArea_MouseWheel);
            ((System.ComponentModel.ISupportInitialize)(this.picRulerX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRulerY)).EndInit();
            this.panelWorkArea.ResumeLayout(false);
            this.panCheckColor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picWorkArea)).EndInit();
            this.PopupMenu_EZDesign.ResumeLayout(false);
            this.PopupMenu_FontDesigner.ResumeLayout(false);
            this.PopupMenu_BlockDesigner.ResumeLayout(false);
            this.PopupMenu_QuiltTool.ResumeLayout(false);
            this.PopupMenu_FontPatternDesigner.ResumeLayout(false);
            this.PopupMenu_MarkDesigner.ResumeLayout(false);
            this.PopupMenu_MotifDesigner.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picRulerX;
        private System.Windows.Forms.PictureBox picRulerY;
        private System.Windows.Forms.Panel panelWorkArea;
        private System.Windows.Forms.Panel panCheckColor;
        private System.Windows.Forms.Label lblCheckColor;
        private System.Windows.Forms.PictureBox picWorkArea;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_EZDesign;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Cut;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Copy;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Paste;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_DeletePoint;
        private System.Windows.Forms.ToolStripSeparator PopupMenu_Separator1;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_EditPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_EditText;
        private System.Windows.Forms.ToolStripSeparator PopupMenu_Separator2;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_GroupObject;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Group;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_UnGroup;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Order;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Order_Top;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Order_Bottom;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Order_Front;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Order_Back;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Align;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignLeft;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignHCenter;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignRight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignTop;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignVCenter;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_AlignBottom;
        private System.Windows.Forms.ToolStripSeparator PopupMenu_Separator3;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_Property;
        private System.Windows.Forms.ToolStripSeparator PopupMenu_Separator4;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BuildStitch;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.ImageList imgListMenu;
        private System.Windows.Forms.ImageList cursor16List;
        private System.Windows.Forms.ImageList cursor24List;
        private System.Windows.Forms.ImageList cursor40List;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_DeletePoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_DeleteMultiPoints;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_ConvertToBlock;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_Reverse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_EditImage;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_SaveImage;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_LockImage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontDesigner_SaveDesign;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_FontDesigner;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_EditPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_ClosePath;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_DeletePoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_Cut;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_Copy;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_BlockDesigner_Paste;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_BlockDesigner;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Cut;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Copy;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_DeletePoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_EditPoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_GroupObjects;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Group;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_UnGroup;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Order;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_OrderTop;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_OrderBottom;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_OrderFront;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_OrderBack;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_LockOrUnlock;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_LockApplique;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_LockEM;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_LockQuilt;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_UnlockAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_QuiltTool_Property;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_QuiltTool;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_DeletePoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Straight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_ConvertToBlock;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_ConvertToStitch;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Reverse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Top;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Bottom;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Front;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_Back;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_EditImage;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_FontPatternDesigner_LockImage;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_FontPatternDesigner;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_EditPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_DeletePoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_Cut;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_Copy;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_Paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_EditImage;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MarkDesigner_LockImage;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_MarkDesigner;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_Draw;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_Resize;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_AddPoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_DeletePoint;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_MovePoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_Cut;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_Copy;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_Paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_EditImage;
        private System.Windows.Forms.ToolStripMenuItem PopupMenu_MotifDesigner_LockImage;
        private System.Windows.Forms.ContextMenuStrip PopupMenu_MotifDesigner;
    }
}

/*
 * Lists captured .cap files from a folder tree under the working directory, lets the user pick one
 * and a time span, then reads 8-byte double values from that file on a worker thread and plots
 * them as one ZedGraph curve. It can also export the same span to a CSV file on a second thread.
 * On Load, ShowZedLine builds three curves over list1 to list3, LoadTreeFile fills the tree, and a
 * grid time is chosen. Selecting a file node closes the reader, clears the plot and fills the
 * start and end pickers from the file name. The view button sets the X scale and starts ShowLine,
 * which queues each value to the UI thread for DrawLineByData. The export button raises
 * stopReadFile so ShowLine lets go of the file, and ExportDataToExcel then reads it through a
 * second reader.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ZedGraph;
using System.Threading;
using Label = System.Windows.Forms.Label;

namespace DataCollectionSystem
{
    /// <summary>
    /// 历史波形曲线显示窗体
    /// </summary>
    public class NewShow_FIFO_Line_Form : Form
    {
        private Label label2;
        private Button button1;
        private ComboBox comboBox3;
        private GroupBox groupBox3;
        private Button button3;
        private Label label1;
        private GroupBox groupBox2;
        private ColorDialog colorDialog1;
        private TreeView treeView1;
        private ZedGraphControl zedGraphControl1;
        private GroupBox groupBox4;
        private DateTimePicker dateTimePicker2;
        private Label label6;
        private NumericUpDown numericUpDown5;
        private NumericUpDown numericUpDown4;
        private NumericUpDown numericUpDown6;
        private Label label3;
        private Label label5;
        private DateTimePicker dateTimePicker1;
        private NumericUpDown numericUpDown3;
        private Label label4;
        private Label label7;
        private NumericUpDown numericUpDown2;
        private NumericUpDown numericUpDown1;
        private Label label10;
        private ImageList imageList1;
        /// <summary>
        /// Set on every tree selection; being static, it is shared by all instances of this form.
        /// </summary>
        private static TreeNode selectNode;
        private System.ComponentModel.IContainer components = null;
        private int countPoint = 0;
        /// <summary>
        /// X value of the next point DrawLineByData adds; ClearLine sets it back to 0, so each new
        /// display starts at the left edge.
        /// </summary>
        private int addX = 0;

        /// <summary>
        /// The components container owns imageList1 and is disposed only when disposing is true;
        /// child controls in Controls are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the file tree on the left, a top group with start and end date
        /// pickers and hour, minute and second spinners, the grid-time list with the view button,
        /// the graph, and the export box. numericUpDown1, 2 and 3 hold the start hour, minute and
        /// second; numericUpDown6, 5 and 4 hold the end hour, minute and second. The hour spinners
        /// range from 0 to 23 and the others from 0 to 59. It also wires Load, SizeChanged,
        /// AfterSelect, both buttons and the graph's context-menu builder.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewShow_FIFO_Line_Form));
            this.label2 = new Label();
            this.button1 = new Button();
            this.comboBox3 = new ComboBox();
            this.groupBox3 = new GroupBox();
            this.button3 = new Button();
            this.label1 = new Label();
            this.groupBox2 = new GroupBox();
            this.colorDialog1 = new ColorDialog();
            this.treeView1 = new TreeView();
            this.zedGraphControl1 = new ZedGraphControl();
            this.groupBox4 = new GroupBox();
            this.dateTimePicker2 = new DateTimePicker();
            this.label6 = new Label();
            this.numericUpDown5 = new NumericUpDown();
            this.numericUpDown4 = new NumericUpDown();
            this.numericUpDown6 = new NumericUpDown();
            this.label3 = new Label();
            this.label5 = new Label();
            this.dateTimePicker1 = new DateTimePicker();
            this.numericUpDown3 = new NumericUpDown();
            this.label4 = new Label();
            this.label7 = new Label();
            this.numericUpDown2 = new NumericUpDown();
            this.numericUpDown1 = new NumericUpDown();
            this.label10 = new Label();
            this.imageList1 = new ImageList(this.components);
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("宋体", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(173, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(23, 14);
            this.label2.TabIndex = 52;
            this.label2.Text = "ms";
            // 
            // button1
            // 
            this.button1.Location = new Point(212, 16);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 51;
            this.button1.Text = "查看波形";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox3.FlatStyle = FlatStyle.System;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.ImeMode = ImeMode.On;
            this.comboBox3.Items.AddRange(new object[] {
            "10",
            "20",
            "50",
            "100",
            "200",
            "500",
            "1000",
            "2000",
            "5000",
            "10000",
            "60000"});
            this.comboBox3.Location = new Point(76, 16);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new Size(91, 20);
            this.comboBox3.TabIndex = 50;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.button3);
            this.groupBox3.Location = new Point(197, 754);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(115, 38);
            this.groupBox3.TabIndex = 57;
            this.groupBox3.TabStop = false;
            // 
            // button3
            // 
            this.button3.Image = ((Image)(resources.GetObject("button3.Image")));
            this.button3.ImageAlign = ContentAlignment.MiddleLeft;
            this.button3.Location = new Point(15, 13);
            this.button3.Name = "button3";
            this.button3.Size = new Size(77, 23);
            this.button3.TabIndex = 63;
            this.button3.Text = "导出(&I)";
            this.button3.TextAlign = ContentAlignment.MiddleRight;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 49;
            this.label1.Text = "每格时间：";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.comboBox3);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new Point(367, 22);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(292, 42);
            this.groupBox2.TabIndex = 56;
            this.groupBox2.TabStop = false;
            // 
            // treeView1
            // 
            this.treeView1.Location = new Point(5, 6);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(186, 787);
            this.treeView1.TabIndex = 54;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.EditButtons = MouseButtons.Left;
            this.zedGraphControl1.EditModifierKeys = Keys.Alt;
            this.zedGraphControl1.IsAutoScrollRange = false;
            this.zedGraphControl1.IsEnableHEdit = false;
            this.zedGraphControl1.IsEnableHPan = true;
            this.zedGraphControl1.IsEnableHZoom = true;
            this.zedGraphControl1.IsEnableVEdit = false;
            this.zedGraphControl1.IsEnableVPan = true;
            this.zedGraphControl1.IsEnableVZoom = true;
            this.zedGraphControl1.IsPrintFillPage = true;
            this.zedGraphControl1.IsPrintKeepAspectRatio = true;
            this.zedGraphControl1.IsScrollY2 = false;
            this.zedGraphControl1.IsShowContextMenu = true;
            this.zedGraphControl1.IsShowCopyMessage = true;
            this.zedGraphControl1.IsShowCursorValues = false;
            this.zedGraphControl1.IsShowHScrollBar = false;
            this.zedGraphControl1.IsShowPointValues = false;
            this.zedGraphControl1.IsShowVScrollBar = false;
            this.zedGraphControl1.IsSynchronizeXAxes = false;
            this.zedGraphControl1.IsSynchronizeYAxes = false;
            this.zedGraphControl1.IsZoomOnMouseCenter = false;
            this.zedGraphControl1.LinkButtons = MouseButtons.Left;
            this.zedGraphControl1.LinkModifierKeys = Keys.Alt;
            this.zedGraphControl1.Location = new Point(197, 100);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.PanButtons = MouseButtons.Left;
            this.zedGraphControl1.PanButtons2 = MouseButtons.Middle;
            this.zedGraphControl1.PanModifierKeys = Keys.Shift;
            this.zedGraphControl1.PanModifierKeys2 = Keys.None;
            this.zedGraphControl1.PointDateFormat = "g";
            this.zedGraphControl1.PointValueFormat = "G";
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new Size(944, 646);
            this.zedGraphControl1.TabIndex = 53;
            this.zedGraphControl1.ZoomButtons = MouseButtons.Left;
            this.zedGraphControl1.ZoomButtons2 = MouseButtons.None;
            this.zedGraphControl1.ZoomModifierKeys = Keys.None;
            this.zedGraphControl1.ZoomModifierKeys2 = Keys.None;
            this.zedGraphControl1.ZoomStepFraction = 0.1D;
            this.zedGraphControl1.ContextMenuBuilder += (sender, menuStrip, mousePt, objState) => this.zedGraphControl1_ContextMenuBuilder(sender, menuStrip, mousePt);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox2);
            this.groupBox4.Controls.Add(this.dateTimePicker2);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.numericUpDown5);
            this.groupBox4.Controls.Add(this.numericUpDown4);
            this.groupBox4.Controls.Add(this.numericUpDown6);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.dateTimePicker1);
            this.groupBox4.Controls.Add(this.numericUpDown3);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.numericUpDown2);
            this.groupBox4.Controls.Add(this.numericUpDown1);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Location = new Point(202, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(939, 88);
            this.groupBox4.TabIndex = 58;
            this.groupBox4.TabStop = false;
            this.groupBox4.Enter += new EventHandler(this.groupBox4_Enter);
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.CustomFormat = "yyyy-MM-dd";
            this.dateTimePicker2.Font = new Font("宋体", 9F);
            this.dateTimePicker2.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker2.Location = new Point(70, 53);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new Size(89, 21);
            this.dateTimePicker2.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("宋体", 9F);
            this.label6.Location = new Point(213, 59);
            this.label6.Name = "label6";
            this.label6.Size = new Size(11, 12);
            this.label6.TabIndex = 10;
            this.label6.Text = ":";
            // 
            // numericUpDown5
            // 
            this.numericUpDown5.Font = new Font("宋体", 9F);
            this.numericUpDown5.Location = new Point(226, 53);
            this.numericUpDown5.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDown5.Name = "numericUpDown5";
            this.numericUpDown5.Size = new Size(45, 21);
            this.numericUpDown5.TabIndex = 11;
            // 
            // numericUpDown4
            // 
            this.numericUpDown4.Font = new Font("宋体", 9F);
            this.numericUpDown4.Location = new Point(285, 53);
            this.numericUpDown4.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDown4.Name = "numericUpDown4";
            this.numericUpDown4.Size = new Size(45, 21);
            this.numericUpDown4.TabIndex = 13;
            // 
            // numericUpDown6
            // 
            this.numericUpDown6.Font = new Font("宋体", 9F);
            this.numericUpDown6.Location = new Point(167, 53);
            this.numericUpDown6.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numericUpDown6.Name = "numericUpDown6";
            this.numericUpDown6.Size = new Size(45, 21);
            this.numericUpDown6.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("宋体", 9F);
            this.label3.Location = new Point(5, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "开始时间:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("宋体", 9F);
            this.label5.Location = new Point(272, 59);
            this.label5.Name = "label5";
            this.label5.Size = new Size(11, 12);
            this.label5.TabIndex = 12;
            this.label5.Text = ":";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "yyyy-MM-dd";
            this.dateTimePicker1.Font = new Font("宋体", 9F);
            this.dateTimePicker1.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new Point(70, 12);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(89, 21);
            this.dateTimePicker1.TabIndex = 1;
            // 
            // numericUpDown3
            // 
            this.numericUpDown3.Font = new Font("宋体", 9F);
            this.numericUpDown3.Location = new Point(285, 12);
            this.numericUpDown3.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDown3.Name = "numericUpDown3";
            this.numericUpDown3.Size = new Size(45, 21);
            this.numericUpDown3.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("宋体", 9F);
            this.label4.Location = new Point(5, 57);
            this.label4.Name = "label4";
            this.label4.Size = new Size(59, 12);
            this.label4.TabIndex = 2;
            this.label4.Text = "结束时间:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("宋体", 9F);
            this.label7.Location = new Point(272, 18);
            this.label7.Name = "label7";
            this.label7.Size = new Size(11, 12);
            this.label7.TabIndex = 7;
            this.label7.Text = ":";
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.Font = new Font("宋体", 9F);
            this.numericUpDown2.Location = new Point(226, 12);
            this.numericUpDown2.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Size = new Size(45, 21);
            this.numericUpDown2.TabIndex = 6;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Font = new Font("宋体", 9F);
            this.numericUpDown1.Location = new Point(167, 12);
            this.numericUpDown1.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(45, 21);
            this.numericUpDown1.TabIndex = 4;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("宋体", 9F);
            this.label10.Location = new Point(213, 18);
            this.label10.Name = "label10";
            this.label10.Size = new Size(11, 12);
            this.label10.TabIndex = 5;
            this.label10.Text = ":";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "图片1.png");
            // 
            // NewShow_FIFO_Line_Form
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1153, 805);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.zedGraphControl1);
            this.Name = "NewShow_FIFO_Line_Form";
            this.Text = "NewShow_FIFO_Line_Form";
            this.Load += new EventHandler(this.NewShow_FIFO_Line_Form_Load);
            this.SizeChanged += new EventHandler(this.NewShow_FIFO_Line_Form_SizeChanged);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
        }

        public NewShow_FIFO_Line_Form()
        {
            InitializeComponent();
            // The form opens maximized, and NewShow_FIFO_Line_Form_SizeChanged fits the tree,
            // graph and export box to the form whenever its size changes.
            this.WindowState = FormWindowState.Maximized;
        }
        private void NewShow_FIFO_Line_Form_Load(object sender, EventArgs e)
        {
            // ShowZedLine has to run before any data is drawn, because DrawLineByData does nothing
            // until a curve exists.
            this.ShowZedLine();
            // LoadTreeFile catches and shows its own errors, so the grid-time index below is still
            // set when the folder is missing.
            this.LoadTreeFile();
            // Index 6 is "1000", matching the initial "1S/格" axis title.
            this.comboBox3.SelectedIndex = 6;
        }

        /// <summary>
        /// Builds a three-level tree with group folders, their subgroup folders, and then the file
        /// names without their extension. Nodes keep the order that GetDirectories and GetFiles
        /// return.
        /// </summary>
        void LoadTreeFile()
        {
            try
            {
                // The expected layout is FIFO_Data\<group>\<subgroup>\<name>.cap, relative to
                // Environment.CurrentDirectory, which can differ from the executable's folder. A
                // missing folder throws, and its message is shown.
                string path = Environment.CurrentDirectory + "\\FIFO_Data\\";
                DirectoryInfo folder = new DirectoryInfo(path);
                // Only the immediate subfolders are listed at each level; files lying directly in
                // a group folder are not shown.
                DirectoryInfo[] groupFolders = folder.GetDirectories();
                foreach (DirectoryInfo di in groupFolders)
                {
                    TreeNode treeNode = new TreeNode();
                    treeNode.Text = di.Name;
                    path = Environment.CurrentDirectory + "\\FIFO_Data\\" + di.Name + "\\";
                    folder = new DirectoryInfo(path);
                    DirectoryInfo[] subgroupFolders = folder.GetDirectories();
                    foreach (DirectoryInfo dis in subgroupFolders)
                    {
                        TreeNode treeNode2 = new TreeNode();
                        treeNode2.Text = dis.Name;
                        treeNode.Nodes.Add(treeNode2);
                        path = Environment.CurrentDirectory + "\\FIFO_Data\\" + di.Name + "\\" + dis.Name + "\\";
                        folder = new DirectoryInfo(path);
                        // Every file in the subgroup folder is examined, and the name test below
                        // picks out the .cap files.
                        FileInfo[] fis = folder.GetFiles();
                        foreach (FileInfo fi in fis)
                        {
                            string[] strs = fi.Name.Split('.');
                            // Only names whose second dot-separated part is exactly "cap" are
                            // listed, so "a.cap" and "a.cap.bak" qualify but "a.b.cap" does not.
                            // The node shows the part before the first dot.
                            if (strs.Length > 1 && strs[1] == "cap")
                            {
                                if (strs.Length > 0)
                                {
                                    TreeNode trNode = new TreeNode();
                                    trNode.Text = strs[0];
                                    treeNode2.Nodes.Add(trNode);
                                }
                            }
                        }
                    }
                    // A top node is added only after its whole subtree is built.
                    treeView1.Nodes.Add(treeNode);
                }
            }
            catch (Exception ex)
            {
                // A failure stops the scan. Groups already added stay in the tree, while the
                // failing group and any later ones are left out.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// fifoRead is used by ShowLine, ShowSearchData, tree selection and button2_Click. It is
        /// the reader ShowLine closes when stopReadFile is raised.
        /// </summary>
        private FIFO_IO_BaseClass fifoRead = new FIFO_IO_BaseClass();
        /// <summary>
        /// A separate reader for the export thread, so it opens its own stream on the file while
        /// fifoRead is closed by the drawing thread.
        /// </summary>
        private FIFO_IO_BaseClass fifoRead2 = new FIFO_IO_BaseClass();
        /// <summary>
        /// Rebuilt from the selected tree node by each reading method just before it opens the
        /// file.
        /// </summary>
        static string currentFile = string.Empty;//文件路径
        /// <summary>
        /// Set to the selected node's text on each tree selection, before that text is parsed as a
        /// date and time.
        /// </summary>
        static string currentFileName = string.Empty;//文件名称
        /// <summary>
        /// 显示搜索结果
        /// </summary>
        void ShowSearchData()
        {
            // Expects fifoRead to be open already. The tree and view button are disabled while
            // chunks are read and enabled again on reaching the end of the data.
            try
            {
                treeView1.Enabled = false;
                this.button1.Enabled = false;
                while (true)
                {
                    byte[] datas = fifoRead.Read_FIFO_DATA();
                    if (datas == null)
                    {

                        treeView1.Enabled = true;
                        this.button1.Enabled = true;
                        fifoRead.CloseFile();
                        break;
                    }
                    if (datas.Length == 0)
                    {
                        this.button1.Enabled = true;
                        treeView1.Enabled = true;
                        fifoRead.CloseFile();
                        break;
                    }
                    // Records here are 4 bytes holding two Int16 values, and only every 20th
                    // record is plotted. shortV / 1000 is integer division, so 1999 becomes 1
                    // before the conversion to double.
                    for (int i = 0; i < (datas.Length / 4); i += 20)
                    {
                        byte[] pwrByte = new byte[2];
                        // Record i starts at byte i * 4, and each pair of bytes is turned into an
                        // Int16 in the machine's byte order. Trailing bytes that do not fill a
                        // 4-byte record are skipped.
                        pwrByte[0] = datas[i * 4];
                        pwrByte[1] = datas[(i * 4) + 1];
                        short shortV = BitConverter.ToInt16(pwrByte, 0);
                        pwrByte[0] = datas[(i * 4) + 2];
                        pwrByte[1] = datas[(i * 4) + 3];
                        short shortV2 = BitConverter.ToInt16(pwrByte, 0);
                        // Only the first argument ends up on the graph, and LineAutoFromSystem
                        // likewise uses only its first argument, so shortV2 is not shown.
                        DrawLineByData(shortV / 1000, shortV2, 0);
                    }
                }
            }
            catch
            {
                MessageBox.Show("加载文件出错");
            }
        }

        /// <summary>
        /// 添加一个采样点并刷新曲线
        /// </summary>
        void DrawLineByData(double _vol, double _curr, double _pwr)
        {
            // Points go straight to list1, which is the list curve1 was built on. These checks
            // only require that a first curve exists with an editable point list, so ShowZedLine
            // must have run first.
            if (this.zedGraphControl1.GraphPane.CurveList.Count <= 0)
                return;

            // 获取第一条曲线
            LineItem curve = this.zedGraphControl1.GraphPane.CurveList[0] as LineItem;
            // The first curve is the one ShowZedLine added first; if that is not a LineItem, the
            // value is dropped.
            if (curve == null)
                return;

            // 获取当前曲线坐标点集合
            IPointListEdit list = curve.Points as IPointListEdit;
            // 如果该集合不可修改，则返回
            if (list == null) return;
            // X is the running sample index addX, not a time value.
            list1.Add(addX, _vol, "V");
            // Each call moves X on by one, so X counts the values drawn since the last ClearLine.
            addX++;
            // The Y range is adjusted for the new value before AxisChange, so a rescale and the
            // new point appear in the same repaint.
            this.LineAutoFromSystem(_vol, _curr, _pwr);
            this.zedGraphControl1.AxisChange();
            // Invalidate only queues a repaint, so many values queued in quick succession can be
            // painted together.
            this.zedGraphControl1.Invalidate();
        }

        /// <summary>
        /// These are the very lists the three curves are built on. In this file points are added
        /// only to list1, while ClearLine empties all three.
        /// </summary>
        private PointPairList list1 = new PointPairList();
        private PointPairList list2 = new PointPairList();
        private PointPairList list3 = new PointPairList();
        private double x = 2000;
        /// <summary>
        /// Set by button1_Click to ten grid divisions' worth of values and used as XAxis.Scale.Max.
        /// </summary>
        private int maxPoint = 2000;
        /// <summary>
        /// 根据采样值调整Y轴范围
        /// </summary>
        private void LineAutoFromSystem(double t_volt, double t_current, double t_power)
        {
            // Only t_volt is used. Worked example: the initial Max is 10 and a value of 9.5
            // exceeds 9, and 1000 > 10.45, so Min becomes 0, Max becomes GetNearInt(11.4) = 20 and
            // MajorStep becomes 2. Values that are zero or negative never pass the 90% test while
            // Max is positive.
            try
            {
                double maxWaveSpeed = 0;
                double minWaveSpeed = 0;
                // Each field loses its last character before parsing, so "10000" becomes "1000"
                // and minWaveSpeed is 1000.
                string waveRange = "10000/10000/100000"; //用户配置
                string[] tempWaveRange = waveRange.Split('/');
                double alarmHigh = Convert.ToDouble(tempWaveRange[1].Substring(0, tempWaveRange[1].Length - 1));
                maxWaveSpeed = Convert.ToDouble(tempWaveRange[2].Substring(0, tempWaveRange[2].Length - 1));
                minWaveSpeed = Convert.ToDouble(tempWaveRange[0].Substring(0, tempWaveRange[0].Length - 1));
                // The title is set on every call, so the first plotted value replaces the initial
                // " 音频物理值" that ShowZedLine set.
                this.zedGraphControl1.GraphPane.YAxis.Title.Text = " 采样物理值";
                // The Y scale is reset only when a value passes 90% of the current maximum; Min is
                // then forced to 0.
                if ((this.zedGraphControl1.GraphPane.YAxis.Scale.Max * 0.9) < t_volt)
                {

                    // With minWaveSpeed at 1000, values below about 909 (1000 / 1.1) get a Max of
                    // GetNearInt(v * 1.2). Larger ones get a fixed Max of 1010 with a step of 101.
                    if (minWaveSpeed > t_volt * 1.1)
                    {
                        // Once a rescale happens Min stays 0, so values below zero fall under the
                        // visible range.
                        this.zedGraphControl1.GraphPane.YAxis.Scale.Min = 0;
                        // Worked example: v = 50 gives v * 1.2 = 60. GetNearInt multiplies by 1.2
                        // again to 72 and rounds up to 80, so Max is 80 and MajorStep is 8.
                        this.zedGraphControl1.GraphPane.YAxis.Scale.Max = this.GetNearInt(t_volt * 1.2);
                        this.zedGraphControl1.GraphPane.YAxis.Scale.MajorStep = this.GetNearInt(t_volt * 1.2) / 10;
                    }
                    else
                    {
                        this.zedGraphControl1.GraphPane.YAxis.Scale.Min = 0;
                        this.zedGraphControl1.GraphPane.YAxis.Scale.Max = minWaveSpeed + 10;
                        this.zedGraphControl1.GraphPane.YAxis.Scale.MajorStep = (minWaveSpeed + 10) / 10;
                    }

                    this.zedGraphControl1.GraphPane.YAxis.Title.Text = " 采样物理值";
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// The value is multiplied by 1.2 and rounded up to the next multiple of 10; an exact
        /// multiple stays as it is, so 72 becomes 80 and 70 stays 70. Callers here pass only
        /// positive values below about 1091, well inside int range.
        /// </summary>
        private int GetNearInt(double number)
        {
            // Truncation comes before rounding up, so 72.9 becomes 72 and then 80.
            int tempInt = int.Parse(Math.Truncate(number * 1.2).ToString());
            int result = 0;
            // Ten consecutive integers always contain exactly one multiple of 10, and % gives 0
            // for it even when negative, so result is always set here.
            for (int i = 0; i < 10; i++)
            {
                if ((tempInt + i) % 10 == 0)
                {
                    result = tempInt + i;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 更改默认菜单为中文
        /// </summary>
        private void zedGraphControl1_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt)
        {
            // The cases match the Name values ZedGraph gives its built-in menu items, and items
            // with any other name keep their text. This runs each time the menu is about to open,
            // so the texts are applied anew every time.
            foreach (ToolStripMenuItem item in menuStrip.Items)
            {
                switch (item.Name)
                {
                    case "copied_to_clip":
                        item.Text = "复制到剪贴板";//原来：Copy To ClipBoard
                        break;

                    case "copy":
                        item.Text = "复制";
                        break;

                    case "page_setup":
                        item.Text = "页面设置...";//原来：Page Setup...
                        break;

                    case "print":
                        item.Text = "打印...";
                        break;

                    case "save_as":
                        item.Text = "另存图表...";//原来：Save Image As...
                        break;

                    case "set_default":
                        item.Text = "恢复默认大小";//原来：Set To Default Scale
                        break;

                    case "show_val":
                        item.Text = "显示节点数值";//原来：Show Point Values
                        break;

                    case "title_def":
                        item.Text = "标题";//原来：Title
                        break;

                    case "undo_all":
                        item.Text = "还原缩放/移动";//原来：Undo All Changes
                        break;

                    case "unpan":
                        item.Text = "还原移动";//原来：UnPan
                        break;

                    case "unzoom":
                        item.Text = "还原缩放";//原来：UnZoom
                        break;

                    case "x_title_def":
                        item.Text = "X 轴";//原来：X Axis
                        break;

                    case "y_title_def":
                        item.Text = "Y 轴";//原来：Y Axis
                        break;
                }
            }
        }

        /// <summary>
        /// 动态曲线加载函数
        /// </summary>
        LineItem curve1;
        /// <summary>
        /// curve2 and curve3 are built and styled but receive no points in this file.
        /// </summary>
        LineItem curve2;
        LineItem curve3;
        /// <summary>
        /// The curves are added in order, so curve1 is CurveList[0], the one DrawLineByData checks.
        /// The X axis spans 0 to 10 until button1_Click sets the real range. The empty catch leaves
        /// any curves added before a failure in place.
        /// </summary>
        void ShowZedLine()
        {
            try
            {
                GraphPane pane = this.zedGraphControl1.GraphPane;
                // 添加曲线
                curve1 = pane.AddCurve("", list1, Color.LimeGreen, SymbolType.Default);
                // 线宽为 1.8f 
                curve1.Line.Width = 1.8f;
                // With this set, ZedGraph scales pen widths with the pane's size, so the 1.8 width
                // grows and shrinks with the window.
                pane.IsPenWidthScaled = true;

                // Passing the empty string as the label gives each curve an empty legend entry.
                curve2 = pane.AddCurve("", list2, Color.Blue, SymbolType.Default);
                // The second curve is drawn against the right-hand Y2 axis (0 to 10); the first
                // uses the left axis (-10 to 10).
                curve2.IsY2Axis = true;

                curve3 = pane.AddCurve("", list3, Color.Tomato, SymbolType.Default);
                curve3.Line.Width = 1.8f;
                curve2.Line.Width = 1.8f;
                pane.Fill = new Fill(Color.White);
                this.zedGraphControl1.MasterPane.Fill.IsVisible = false;
                zedGraphControl1.GraphPane.Chart.Fill.IsVisible = false;
                pane.Title.Text = "历史音频";
                pane.Title.IsVisible = false;
                pane.YAxis.Title.Text = " 音频物理值";
                // This replaces the Chart.Fill whose IsVisible was cleared above, so the chart
                // area ends up with a new white fill.
                pane.Chart.Fill = new Fill(Color.White, Color.White, 45f);
                pane.YAxis.IsVisible = true;
                // With CrossAuto set, ZedGraph chooses where the Y axis crosses the X axis.
                pane.YAxis.CrossAuto = true;
                pane.YAxis.Scale.FontSpec.Size = 9f;
                pane.Y2Axis.Scale.FontSpec.Size = 9f;
                pane.YAxis.Scale.MajorStep = 1.0;
                pane.YAxis.Scale.Min = -10;
                pane.YAxis.Scale.Max = 10;
                pane.YAxis.Scale.MinorStepAuto = true;


                pane.Y2Axis.Scale.MajorStep = 1.0;
                pane.Y2Axis.Scale.Min = 0;
                pane.Y2Axis.Scale.Max = 10;
                pane.Y2Axis.Scale.MinorStepAuto = true;

                pane.Y2Axis.IsVisible = true;
                pane.Y2Axis.Scale.MinorStep = 1;
                pane.YAxis.Scale.MinorStep = 1;
                // With IsOpposite false, major ticks are not drawn on the opposite side of the
                // chart for either Y axis.
                pane.Y2Axis.MajorTic.IsOpposite = false;
                pane.YAxis.MajorTic.IsOpposite = false;
                pane.XAxis.Title.Text = "1S/格";
                pane.Y2Axis.MinorGrid.IsVisible = true;

                //设置x轴时间范围
                pane.XAxis.Scale.Min = 0;
                pane.XAxis.Scale.Max = 10;

                //XAxis网格线间隔（次小间隔）
                pane.XAxis.Scale.MinorStep = 1;
                //是否在chart矩阵内侧显示刻度
                pane.XAxis.MinorTic.IsInside = true;
                //设置网格的横线显示为虚线
                pane.XAxis.MajorGrid.DashOff = 3.0F;

                //x轴的主刻度设置，真实的每格对应的时间对应点数的值（主刻度）
                pane.XAxis.Scale.MajorStep = 1;
                // The X scale labels are hidden, so the time per division is shown only by the
                // axis title and the grid.
                pane.XAxis.Scale.IsVisible = false;
                //是否显示网格线
                pane.XAxis.MajorGrid.IsVisible = true;
                pane.XAxis.MajorGrid.Color = Color.Black;
                pane.YAxis.MajorGrid.IsVisible = true;
                pane.YAxis.MajorGrid.Color = Color.Black;
                pane.YAxis.MajorGrid.DashOff = 3.0F;
                pane.Y2Axis.MajorGrid.DashOff = 3.0F;

                // Min, Max and the steps were set explicitly above, so ZedGraph treats them as
                // fixed, and AxisChange lays the pane out around them instead of fitting the axes
                // to the data.
                zedGraphControl1.AxisChange();
                // curve3 stays in the pane but is hidden.
                curve3.IsVisible = false;
                // This turns on hover tooltips with point values, which the designer had turned
                // off.
                zedGraphControl1.IsShowPointValues = true;
            }
            catch (Exception)
            {

            }

        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                selectNode = e.Node;
                // The reader is closed and the plot cleared before the name is parsed, so a
                // ShowLine still reading sees its stream closed underneath it.
                fifoRead.CloseFile();
                this.ClearLine();
                currentFileName = e.Node.Text;
                string[] strs = currentFileName.Split('.');
                // File names are expected as "FIFO" followed by yyyy-MM-dd-HHmmss. The first three
                // '-' parts give the date, and the first six digits of the fourth give hour,
                // minute and second. Folder nodes fail this parse after the reader is closed and
                // the plot cleared, and the empty catch ignores the error.
                string str = strs[0].Replace("FIFO", "");
                // Only the first four '-' parts are used, and the fourth must hold at least six
                // characters, or Substring throws into the empty catch.
                string dateTimeString = str.Split('-')[0] + "-" + str.Split('-')[1] + "-" + str.Split('-')[2];
                this.dateTimePicker1.Value = DateTime.Parse(dateTimeString);
                this.dateTimePicker2.Value = DateTime.Parse(dateTimeString);
                // A value above a spinner's Maximum, for example an hour of 24, throws
                // ArgumentOutOfRangeException. The empty catch swallows it, and the later spinners
                // keep their old values.
                this.numericUpDown1.Value = decimal.Parse(str.Split('-')[3].Substring(0, 2));
                this.numericUpDown2.Value = decimal.Parse(str.Split('-')[3].Substring(2, 2));
                this.numericUpDown3.Value = decimal.Parse(str.Split('-')[3].Substring(4, 2));
                // The end is set one second after the start, carried into the minute, hour and day.
                DateTime end = DateTime.Parse(dateTimeString).Add(new TimeSpan((int)numericUpDown1.Value, (int)numericUpDown2.Value, (int)numericUpDown3.Value + 1));
                this.dateTimePicker2.Value = end.Date;
                this.numericUpDown6.Value = end.Hour;
                this.numericUpDown5.Value = end.Minute;
                this.numericUpDown4.Value = end.Second;
            }
            catch
            {

            }

        }

        /// <summary>
        /// list1 to list3 are the same objects the curves were built on, so emptying them clears
        /// the plotted curves without adding them again.
        /// </summary>
        void ClearLine()
        {
            // Each RemoveAt(0) shifts the remaining points down, so the list empties from the
            // front; an empty list is skipped.
            if (list1.Count > 0)
            {
                while (list1.Count > 0)
                {
                    list1.RemoveAt(0);
                }
            }

            if (list2.Count > 0)
            {
                while (list2.Count > 0)
                {
                    list2.RemoveAt(0);
                }
            }

            if (list3.Count > 0)
            {
                while (list3.Count > 0)
                {
                    list3.RemoveAt(0);
                }
            }
            // Resetting addX makes the next plotted value land at X = 0 again.
            addX = 0;
            // Only a repaint is queued here; the axis ranges keep whatever values they had.
            this.zedGraphControl1.Invalidate();
        }

        void CheckChangeState(CheckBox ck)
        {

        }

        /// <summary>
        /// The maximum starts at 0, so an empty list, or one holding only negative Y values,
        /// returns 0.
        /// </summary>
        double GetMaxVolt()
        {
            double maxVolt = 0;
            for (int i = 0; i < list1.Count; i++)
            {
                if (maxVolt < list1[i].Y)
                {
                    maxVolt = list1[i].Y;
                }
            }
            return maxVolt;
        }

        /// <summary>
        /// Same scan over list2 as for list1, again returning 0 when no Y value is above zero.
        /// </summary>
        double GetMaxCurrent()
        {
            double maxCurrent = 0;
            for (int i = 0; i < list2.Count; i++)
            {
                if (maxCurrent < list2[i].Y)
                {
                    maxCurrent = list2[i].Y;
                }
            }
            return maxCurrent;
        }

        /// <summary>
        /// Same scan over list3, with the same floor of 0.
        /// </summary>
        double GetMaxPower()
        {
            double maxPOW = 0;
            for (int i = 0; i < list3.Count; i++)
            {
                if (maxPOW < list3[i].Y)
                {
                    maxPOW = list3[i].Y;
                }
            }
            return maxPOW;
        }
        //设置曲线不使用Y2轴
        void SetY2Off()
        {
            // Moves all three curves onto the left Y axis, including curve2, which ShowZedLine put
            // on Y2. It needs ShowZedLine to have created the curves first.
            this.curve1.IsY2Axis = false;
            this.curve2.IsY2Axis = false;
            this.curve3.IsY2Axis = false;
        }

        private void NewShow_FIFO_Line_Form_SizeChanged(object sender, EventArgs e)
        {
            // The tree and graph sizes are taken from the form's outer size, so they follow every
            // resize, including the maximize at start.
            this.treeView1.Height = this.Height-40;
            // The export box keeps its X and stays 40 pixels above the form's bottom edge.
            groupBox3.Location = new Point(groupBox3.Location.X, this.Height - groupBox3.Height-40);
            // The graph fills the width to the right of the tree, less a 40-pixel margin.
            this.zedGraphControl1.Width = this.Width - treeView1.Width-40;
            // The graph height follows the form: with groupBox3 38 high, it is Height - 38 - 150 =
            // Height - 188.
            this.zedGraphControl1.Height = this.Height - groupBox3.Height - 50-100;
        }

        /// <summary>
        /// The path is built from the selected node and its parent only, and only the first chunk
        /// returned by Read_FIFO_DATA is processed. For each 4-byte record it builds a ListViewItem
        /// holding the running _pageId, the current time and the two Int16 values.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            string filePath =
           currentFile = Environment.CurrentDirectory + "\\FIFO_Data\\" + treeView1.SelectedNode.Parent.Text + "\\" + treeView1.SelectedNode.Text + ".cap";
            fifoRead.CloseFile();
            if (fifoRead.InitFIFO_Read_FILE_Stream(filePath))
            {
                byte[] datas = fifoRead.Read_FIFO_DATA();
                if (datas == null)
                {
                    fifoRead.CloseFile();
                    return;
                }
                if (datas.Length == 0)
                {
                    fifoRead.CloseFile();
                    return;
                }
                for (int i = 0; i < (datas.Length / 4); i++)
                {
                    byte[] pwrByte = new byte[2];
                    pwrByte[0] = datas[i * 4];
                    pwrByte[1] = datas[(i * 4) + 1];
                    short shortV = BitConverter.ToInt16(pwrByte, 0);
                    pwrByte[0] = datas[(i * 4) + 2];
                    pwrByte[1] = datas[(i * 4) + 3];
                    short shortV2 = BitConverter.ToInt16(pwrByte, 0);
                    ListViewItem item = new ListViewItem();
                    item.SubItems[0].Text = _pageId.ToString();
                    item.SubItems.Add(DateTime.Now.ToLongTimeString());
                    item.SubItems.Add((shortV).ToString());
                    item.SubItems.Add((shortV2).ToString());
                    // _pageId is static, so the numbering continues across calls and across form
                    // instances.
                    _pageId += 1;
                }
            }

        }
        /// <summary>
        /// 导出选中的历史波形
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            // The flag is raised before the export thread starts, so a running ShowLine stops at
            // its next check.
            stopReadFile = true;
            Thread thread = new Thread(ExportDataToExcel);
            // A new Thread is a foreground thread by default, so an export in progress keeps the
            // process running after the form closes.
            thread.Start();
        }
        /// <summary>
        /// This flag is shared by the UI thread, ShowLine and ExportDataToExcel. It is set when an
        /// export starts and cleared when that export finishes, fails to open the file or throws.
        /// </summary>
        bool stopReadFile = false;
        /// <summary>
        /// Counts the values ShowLine has queued for drawing; ShowLine resets it at its start.
        /// </summary>
        static int recordCount = 0;
        /// <summary>
        /// ShowLine and ExportDataToExcel both reset this to 1, and the export adds one for each
        /// value read.
        /// </summary>
        static int fileCount = 1;
        void ExportDataToExcel()
        {
            try
            {
                // The one-second pause gives a running ShowLine time to see stopReadFile and close
                // its reader before the same file is opened again.
                System.Threading.Thread.Sleep(1000);
                // This local hides the static field of the same name for the rest of the method.
                int recordCount = 0;
                NewShow_FIFO_Line_Form.fileCount = 1;
                // With the pickers' yyyy-MM-dd format, the string is the date followed by unpadded
                // hour:minute:second such as 9:5:0, which DateTime.Parse reads under the current
                // culture.
                string startTime = string.Format("{0} {1}:{2}:{3}", this.dateTimePicker1.Text, this.numericUpDown1.Value, this.numericUpDown2.Value, this.numericUpDown3.Value);
                string endTime = string.Format("{0} {1}:{2}:{3}", this.dateTimePicker2.Text, this.numericUpDown6.Value, this.numericUpDown5.Value, this.numericUpDown4.Value);
                DateTime startDateTime = DateTime.Parse(startTime);
                DateTime endDateTime = DateTime.Parse(endTime);
                // This is the same count as in ShowLine: whole milliseconds times 20, so 1000 ms
                // gives 20000 values.
                int recordNumber = (int)(endDateTime - startDateTime).TotalMilliseconds * 20;
                // The path takes three tree levels, group, subgroup and file. With a folder node
                // selected, a Parent is null, and the exception ends up in the catch, which clears
                // the flag and shows its message.
                string filePath =
                currentFile = Environment.CurrentDirectory + "\\FIFO_Data\\" + treeView1.SelectedNode.Parent.Parent.Text + "\\" + treeView1.SelectedNode.Parent.Text + "\\" + treeView1.SelectedNode.Text + ".cap";
                // Closing first releases any stream a previous export left open on this reader.
                fifoRead2.CloseFile();
                if (fifoRead2.InitFIFO_Read_FILE_Stream(filePath))
                {
                    // When start equals end, recordNumber is 0. The inner loop then takes nothing,
                    // the equality check ends reading after the first chunk, and WriteCSV gets a
                    // count of 0.
                    double[] dv = new double[recordNumber];
                    double[] dc = new double[recordNumber];
                    while (true)
                    {
                        byte[] datas = fifoRead2.Read_FIFO_DATA();
                        if (datas == null)
                        {
                            fifoRead2.CloseFile();
                            break;
                        }
                        if (datas.Length == 0)
                        {
                            fifoRead2.CloseFile();
                            break;
                        }
                        for (int i = 0; i < (datas.Length / 8) && recordCount < recordNumber; i++)
                        {
                            byte[] pwrByte = new byte[8];
                            pwrByte[0] = datas[i * 8];
                            pwrByte[1] = datas[(i * 8) + 1];
                            pwrByte[2] = datas[(i * 8) + 2];
                            pwrByte[3] = datas[(i * 8) + 3];
                            pwrByte[4] = datas[(i * 8) + 4];
                            pwrByte[5] = datas[(i * 8) + 5];
                            pwrByte[6] = datas[(i * 8) + 6];
                            pwrByte[7] = datas[(i * 8) + 7];
                            double v = BitConverter.ToDouble(pwrByte, 0);
                            // dv holds recordNumber values; the loop stops there, even mid-chunk.
                            // dc receives the same values as dv.
                            dv[recordCount] = v;
                            dc[recordCount] = v;
                            recordCount++;
                            fileCount++;
                        }
                        // If the file runs out before recordNumber values, the null or empty chunk
                        // ends reading instead, and the smaller recordCount is what gets written.
                        if (recordCount == recordNumber)
                        {
                            fifoRead2.CloseFile();
                            break;
                        }

                    }
                    // Clearing the flag lets a later ShowLine read again.
                    stopReadFile = false;
                    // Only the first recordCount values of dv are written.
                    ExcelHelper.WriteCSV(dv, DateTime.Now, recordCount);
                }
                else
                {
                    // The flag is cleared before the message, so ShowLine can read again while the
                    // box is still showing.
                    stopReadFile = false;
                    MessageBox.Show("打开文件失败,文件正在被使用!");
                }
            }
            catch(Exception ex)
            {
                // Clearing the flag here as well means a failed export does not keep ShowLine from
                // reading later.
                stopReadFile = false;
                fifoRead2.CloseFile();
                MessageBox.Show(ex.Message);
            }

        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                int max = 0;
                // comboBox3 is a DropDownList, so once an index is set its text is always one of
                // the listed values.
                int everyGridTime = int.Parse(comboBox3.Text);
                // This value is replaced in each branch below except the one where max is 3.
                double minorStep = everyGridTime / 10d;
                if (max == 0)
                {
                    // At 20 values per ms, the axis spans ten divisions of everyGridTime ms
                    // each. At 1000 ms, maxPoint = 1000 * 2 * 100 = 200000 and minorStep = 1000 /
                    // 5 * 100 = 20000, giving 200000 / 20000 = 10 divisions of 20000 points.
                    maxPoint = everyGridTime * 2 * 100;
                    minorStep = everyGridTime / 5d * 100;
                }
                else if (max == 1)
                {
                    maxPoint = everyGridTime * 2 * 5;
                    minorStep = everyGridTime / 10d * 5;

                }
                else if (max == 2)
                {
                    maxPoint = everyGridTime * 2 * 2;
                    minorStep = everyGridTime / 10d * 2;
                }
                else if (max == 3)
                {
                    maxPoint = everyGridTime * 2;
                }
                else
                {
                    maxPoint = everyGridTime * 2 / 10;
                    minorStep = everyGridTime / 10d * 0.1;
                }
                // Only the X axis is set here; the Y range is handled by LineAutoFromSystem as
                // values arrive.
                GraphPane pane = this.zedGraphControl1.GraphPane;
                // Values of 1000 or more are shown in whole seconds by integer division, so 60000
                // becomes "60s/格".
                if (everyGridTime < 1000)
                    pane.XAxis.Title.Text = string.Format("{0}ms/格", everyGridTime);
                else
                    pane.XAxis.Title.Text = string.Format("{0}s/格", everyGridTime / 1000);
                //设置x轴时间范围
                pane.XAxis.Scale.Min = 0;
                // One X unit is one plotted value, so at 20 values per millisecond a Max of 200000
                // covers 10000 ms, ten divisions of 1000 ms.
                pane.XAxis.Scale.Max = maxPoint;

                //XAxis网格线间隔（次小间隔）
                pane.XAxis.Scale.MinorStep = minorStep;
                //是否在chart矩阵内侧显示刻度
                pane.XAxis.MinorTic.IsInside = true;
                //设置网格的横线显示为虚线
                pane.XAxis.MajorGrid.DashOff = 1.0F;

                //x轴的主刻度设置，真实的每格对应的时间对应点数的值（主刻度）
                pane.XAxis.Scale.MajorStep = minorStep;
                // A magnitude of 0 keeps ZedGraph from rescaling the axis values by a power of
                // ten.
                pane.XAxis.Scale.Mag = 0;
                // Clearing on the UI thread before the thread starts means the new curve begins
                // empty at X = 0.
                this.ClearLine();
                // ShowLine takes the file from the tree's current selection and the range from the
                // pickers and spinners at the moment it starts.
                Thread thread = new Thread(ShowLine);
                thread.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The running row number used by button2_Click; it starts at 1.
        /// </summary>
        private static int _pageId = 1;
        void ShowLine()
        {
            try
            {
                // recordCount and fileCount are static, shared by all instances; the export thread
                // counts in its own recordCount. Each read resets them before counting.
                NewShow_FIFO_Line_Form.recordCount = 0;
                // fileCount is reset here but is not incremented in this method.
                NewShow_FIFO_Line_Form.fileCount = 1;

                string startTime = string.Format("{0} {1}:{2}:{3}", this.dateTimePicker1.Text, this.numericUpDown1.Value, this.numericUpDown2.Value, this.numericUpDown3.Value);
                string endTime = string.Format("{0} {1}:{2}:{3}", this.dateTimePicker2.Text, this.numericUpDown6.Value, this.numericUpDown5.Value, this.numericUpDown4.Value);
                DateTime startDateTime = DateTime.Parse(startTime);
                DateTime endDateTime = DateTime.Parse(endTime);
                // The cast applies to TotalMilliseconds before the multiply, so the range becomes
                // whole milliseconds times 20 values. A one-second span gives 1000 * 20 = 20000.
                // An end before the start gives a negative count, and allocating the arrays then
                // throws into the catch below.
                int recordNumber = (int)(endDateTime - startDateTime).TotalMilliseconds * 20;
                string filePath =
                currentFile = Environment.CurrentDirectory + "\\FIFO_Data\\" + treeView1.SelectedNode.Parent.Parent.Text + "\\" + treeView1.SelectedNode.Parent.Text + "\\" + treeView1.SelectedNode.Text + ".cap";
                // Closing first releases whatever stream fifoRead holds, for example one left open
                // by an earlier view.
                fifoRead.CloseFile();
                // If the file cannot be opened, the method ends without a message and the plot
                // stays empty.
                if (fifoRead.InitFIFO_Read_FILE_Stream(filePath))
                {
                    double[] dv = new double[recordNumber];
                    double[] dc = new double[recordNumber];
                    while (true)
                    {
                        // The export button sets this flag; the drawing thread then closes
                        // fifoRead and returns, so the file can be opened again through fifoRead2.
                        if (this.stopReadFile)
                        {
                            fifoRead.CloseFile();
                            return;
                        }
                        byte[] datas = fifoRead.Read_FIFO_DATA();
                        if (datas == null)
                        {
                            fifoRead.CloseFile();
                            break;
                        }
                        if (datas.Length == 0)
                        {
                            fifoRead.CloseFile();
                            break;
                        }
                        // Each value is 8 bytes read as a double in the machine's byte order. A
                        // trailing piece shorter than 8 bytes in a chunk is skipped.
                        for (int i = 0; i < (datas.Length / 8) && recordCount < recordNumber; i++)
                        {
                            // The flag is checked again for every value, so an export can stop the
                            // read mid-chunk.
                            if (this.stopReadFile)
                            {
                                fifoRead.CloseFile();
                                return;
                            }
                            byte[] pwrByte = new byte[8];
                            pwrByte[0] = datas[i * 8];
                            pwrByte[1] = datas[(i * 8) + 1];
                            pwrByte[2] = datas[(i * 8) + 2];
                            pwrByte[3] = datas[(i * 8) + 3];
                            pwrByte[4] = datas[(i * 8) + 4];
                            pwrByte[5] = datas[(i * 8) + 5];
                            pwrByte[6] = datas[(i * 8) + 6];
                            pwrByte[7] = datas[(i * 8) + 7];
                            double v = BitConverter.ToDouble(pwrByte, 0);
                            // v is declared inside the loop, so each queued call captures its own
                            // value. recordCount counts values queued, not yet drawn, and drawing
                            // can go on after this thread has ended.
                            this.BeginInvoke(new Action(() => DrawLineByData(v, v, v)));
                            recordCount++;
                        }

                        // The loop above stops at recordNumber, even mid-chunk, so reading ends
                        // here. Reading always starts at the first value of the file; the chosen
                        // times set only how many values are wanted.
                        if (recordCount == recordNumber)
                        {
                            // Closing here releases the file once enough values have been queued,
                            // before the UI thread has drawn them all.
                            fifoRead.CloseFile();
                            break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, including a bad time string, a folder node or a negative count,
                // closes fifoRead and shows the exception message.
                fifoRead.CloseFile();
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to groupBox4.Enter in InitializeComponent; its body is empty, so entering the
        /// group does nothing.
        /// </summary>
        private void groupBox4_Enter(object sender, EventArgs e)
        {

        }

        private void radioButton8_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}

/*
 * Batch-converts a folder tree of .ArMaterial files: each file's colour is copied onto one
 * template material that is loaded once, a preview thumbnail is rendered if chosen, and the result
 * is written to a "Converted" subfolder beside the source. The user first picks a template file
 * and a library folder, and Process is enabled only once both are set. buttonProcess_Click reads
 * the template and hands it to ProcessFolder. ProcessFolder walks the tree recursively, sharing
 * that single template object and two counters passed by ref. m_bProcessing blocks closing during
 * a run, and m_bAbort, set by the Abort button, is polled between steps to stop early.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
	public class ConvertPlasticsForm: Form
	{
#region Data Members

		FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
		/// <summary>
		/// True for the whole of buttonProcess_Click; OnClosing and buttonClose_Click check it to
		/// refuse closing mid-run.
		/// </summary>
		bool m_bProcessing;
		/// <summary>
		/// Cleared at the start of each run; ProcessFolder checks it before each file, before
		/// rendering a thumbnail, before writing and before each subfolder, returning as soon as it
		/// is set.
		/// </summary>
		bool m_bAbort;
		/// <summary>
		/// Static, so the checkbox choice carries over to the next instance of this form in the
		/// same process; the constructor copies it back into the checkbox.
		/// </summary>
		private static bool m_bGenerateThumbnail;

		/// <summary>
		/// Created lazily by the first CreateThumbnail call and reused for every later thumbnail.
		/// </summary>
		FlamingoNXtMaterialPreviewControl m_PreviewControl;
		private System.Windows.Forms.Label labelTemplate;
		private System.Windows.Forms.TextBox textBoxTemplate;
		private System.Windows.Forms.Button buttonTemplate;
		private System.Windows.Forms.Label labelLibrary;
		private System.Windows.Forms.Button buttonLibrary;
		private System.Windows.Forms.TextBox textBoxLibrary;
		private System.Windows.Forms.TextBox textBoxProcessing;
		private System.Windows.Forms.Button buttonProcess;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Label labelOutput;
		private System.Windows.Forms.CheckBox checkBoxCreateThunbNails;
		private System.Windows.Forms.Label labelThumbNailCookTime;
		private MIROZO.WinForms.RMAUINumericUpDown numericUpDown1;
		private System.Windows.Forms.Button buttonAbort;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Static with a default of 5, so the chosen render time also persists across instances;
        /// CreateThumbnail never waits less than 3 seconds whatever this holds.
        /// </summary>
        private static int m_iRenderTimeInSeconds = 5;
#endregion

#region Constructors

        #region Windows Form Designer generated code
        /// <summary>
        /// The InitializeComponent shown here never assigns this, so the constructor creates the
        /// container itself, and Dispose releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;

		
        #endregion

		/// <summary>
		/// Constructs the ConvertPlasticsForm instance. The default form
		/// initialization is done as well as the FlamingoNXtNet component
		///    initialization.
		/// </summary>
		public ConvertPlasticsForm ()
		{
			//Windows Form Designer generated code
			InitializeComponent();

			// The template picker starts in the user's documents folder and accepts only existing
			// files with the .ArMaterial extension.
			openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			openFileDialog1.CheckFileExists = true;
			openFileDialog1.AddExtension = true;
			openFileDialog1.Filter = "Material File (*.ArMaterial)|*.ArMaterial";
			openFileDialog1.DefaultExt = "ArMaterial";
			openFileDialog1.Title = "Select Template File";

            folderBrowserDialog1.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Overrides the designer's initial value of 1 with the stored static, so a reopened
            // form shows the last chosen render time.
            numericUpDown1.Value = m_iRenderTimeInSeconds;
            checkBoxCreateThunbNails.Checked = m_bGenerateThumbnail;
            // Called directly because setting Checked to the value it already has raises no
            // CheckedChanged, which would leave the label and spin box enable state unsynced.
            checkBoxCreateThunbNails_CheckedChanged(this, EventArgs.Empty );

			//Component intialization goes below. Be sure to keep
			//components as the very last component initialized.

			//Create the component container if it does not exist
			if (this.components == null)
			{
				this.components = new System.ComponentModel.Container();
			}

			//Initialize the setup component
            m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
				

			//Attach the component to the form
			m_SetUpComponent.AttachedToForm = this;
		}
#endregion

		/// <summary>
		/// Reopens the picker on the current template path. If no library is chosen yet, it points
		/// the folder browser at the template's directory as a starting place. Otherwise both paths
		/// are now known, so Process is enabled.
		/// </summary>
		private void buttonTemplate_Click(object sender, System.EventArgs e)
		{
			this.openFileDialog1.FileName = this.textBoxTemplate.Text;
			var dr = this.openFileDialog1.ShowDialog(this);
			if( DialogResult.OK == dr )
			{
				this.textBoxTemplate.Text = this.openFileDialog1.FileName;
				if( string.IsNullOrEmpty( this.textBoxLibrary.Text ) )
					folderBrowserDialog1.SelectedPath = System.IO.Path.GetDirectoryName( this.openFileDialog1.FileName );
				else
					this.buttonProcess.Enabled = true;
			}
		}

		/// <summary>
		/// Process is enabled only when a template was already chosen, so picking the library first
		/// leaves it disabled until the template follows.
		/// </summary>
		private void buttonLibrary_Click(object sender, System.EventArgs e)
		{
			var dr = this.folderBrowserDialog1.ShowDialog(this);
			if( DialogResult.OK == dr )
			{
				this.textBoxLibrary.Text = this.folderBrowserDialog1.SelectedPath ;
				if( !string.IsNullOrEmpty( this.textBoxTemplate.Text ) )
					this.buttonProcess.Enabled = true;
			}
		}

		/// <summary>
		/// Cancels every close request while a run is active, including the window's close box, not
		/// just the Close button.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if( m_bProcessing )
				e.Cancel=true;
			base.OnClosing (e);
		}

        /// <summary>
        /// Runs the whole conversion synchronously. It locks the selection, Close and Process
        /// buttons and enables Abort, then loads the template and calls ProcessFolder. After that
        /// it writes the totals line, even after an exception or abort, disposes the template and
        /// restores the buttons.
        /// </summary>
        private void buttonProcess_Click(object sender, System.EventArgs e)
		{
			this.buttonTemplate.Enabled = false;
			this.buttonLibrary.Enabled = false;
			this.buttonClose.Enabled = false;
			this.buttonProcess.Enabled = false;
			m_bProcessing=true;
			m_bAbort=false;
			CFlamingoNXtArMaterials.CArMaterial template = null;
			int filesProcessed = 0;
			int successfulConversions = 0;
			this.buttonAbort.Enabled = true;
			IntPtr hWnd;

            try
			{
				textBoxProcessing.Text = "Loading template file \"" + textBoxTemplate.Text + "\"";
				template = new CFlamingoNXtArMaterials.CArMaterial();
				// A Read result below 1 counts as failure; both error messages are appended under
				// the "Loading template" line, and ProcessFolder is not called.
				if( null == template )
					AppendProcessingText("Unable to create template material object");
				else if( template.Read(this.textBoxTemplate.Text) < 1 )
					AppendProcessingText( "Error reading template file");
				else
				{
					hWnd = IntPtr.Zero;
					template.SetThumbnail(ref hWnd, 0);
                    PrependProcessingText("Template file read successfully, processing library folder");
					// The two counters are passed by ref so every recursive call adds to the same
					// totals.
					ProcessFolder ( template, this.textBoxLibrary.Text, ref successfulConversions, ref filesProcessed ); 
				}
			}
			catch( Exception ex )
			{
				PrependProcessingText("Exception:\r\n" + ex.Message);
			}
			// For example, 3 files found with one unreadable gives "Successfully converted 2 out
			// of 3 materials found".
			PrependProcessingText("Successfully converted " + successfulConversions + " out of " + filesProcessed + " materials found");

			if (null != template)
				template.Dispose();
			template=null;

			buttonAbort.Enabled = false;
			buttonTemplate.Enabled = true;
			buttonLibrary.Enabled = true;
			buttonClose.Enabled = true;
			buttonProcess.Enabled = true;
			m_bProcessing=false;
		}

		/// <summary>
		/// Name of the output subfolder; ProcessFolder uses it both to build the output path and to
		/// skip that folder when recursing.
		/// </summary>
		private string Converted
		{
			get { return "Converted"; }
		}

		/// <summary>
		/// Depth-first walk. It converts the .ArMaterial files directly in sFolder, then recurses
		/// into each subfolder except its own Converted one. The template is one shared object, so
		/// per file only its Name, Color and (when enabled) thumbnail are replaced; anything else
		/// carries over unchanged. An exception in the file loop stops the remaining files of this
		/// folder, but the subfolders are still visited.
		/// </summary>
		protected void ProcessFolder(CFlamingoNXtArMaterials.CArMaterial template, string sFolder, ref int iSuccess, ref int iFileCount)
		{
			PrependProcessingText("Processing folder \"" + sFolder + "\"");
			// For example, "C:\Lib" gives "C:\Lib\Converted", created before any file is read.
			string sOutFolder = System.IO.Path.Combine(sFolder, Converted);
			try
			{
				if (!System.IO.Directory.Exists(sOutFolder))
					System.IO.Directory.CreateDirectory(sOutFolder);
				var sFiles = System.IO.Directory.GetFiles(sFolder, "*.ArMaterial"); 
				if( null == sFiles || sFiles.Length < 1 )
					AppendProcessingText( "No ArMaterial files found");
				else
				{
					// The total is raised by every match up front, so unreadable files and files
					// skipped by an abort still count as found.
					iFileCount += sFiles.Length;
					foreach( var sFile in sFiles )
					{
						if( m_bAbort )
							return;
						//first read the material
						PrependProcessingText("Reading file: \"" + sFile + "\"" );
						CFlamingoNXtArMaterials.CArMaterial proto = new CFlamingoNXtArMaterials.CArMaterial();
						if (null == proto)
							continue;
						if (proto.Read(sFile) < 1)
						{
							PrependProcessingText("*error* Reading material file");
						}
						else
						{
							// The output keeps the source file's base name, and only the colour is
							// taken from the source material.
							var fn = System.IO.Path.GetFileNameWithoutExtension(sFile);
							template.Name = fn;
							template.Color = proto.Color;
							// With thumbnails off, the template's thumbnail is left as it was from
							// the previous file or the initial SetThumbnail call.
							if (m_bGenerateThumbnail)
							{
								//do a thumbnail
								PrependProcessingText("Generating material preview");
								if( m_bAbort )
									return;
								// The preview is rendered from the shared template object, not
								// from proto, so it follows the name and colour just set.
								CreateThumbnail(template);
							}
							// For example, "C:\Lib\Red.ArMaterial" is written as
							// "C:\Lib\Converted\Red.ArMaterial".
							var sMatFile = System.IO.Path.Combine(sOutFolder, fn + ".ArMaterial");
							if( m_bAbort )
								return;
							if ( template.Write(sMatFile) < 1 )
								PrependProcessingText("*error* writing material file \"" + sMatFile + "\"");
							else
								++iSuccess; //wrote new material ok
						}
						proto.Dispose();
						proto = null;
					}
				}
			}
			catch( Exception ex )
			{
				PrependProcessingText("***Exception****:\r\n" + ex.Message );
			}
			// On abort the subfolders are skipped; each enclosing recursive call checks the same
			// flag and unwinds in turn.
			if (m_bAbort)
				return;
			try
			{
				var dirs = System.IO.Directory.GetDirectories(sFolder);
				if (null != dirs && dirs.Length > 0)
				{
					var sConvertedFolder = System.IO.Path.Combine(sFolder, Converted);
					foreach (var sDir in dirs)
					{
						if( m_bAbort )
							return;
						// The case-insensitive full-path compare skips the output folder created
						// above. For example, in "C:\Lib", "C:\Lib\Converted" is skipped while
						// "C:\Lib\Metals" is recursed into and gets its own
						// "C:\Lib\Metals\Converted".
						if (0 != string.Compare(sConvertedFolder, sDir, true))
							this.ProcessFolder(template, sDir, ref iSuccess, ref iFileCount);
					}
				}
			}
			catch( Exception ex )
			{
				PrependProcessingText("***Exception****:\r\n" + ex.Message );
			}
		}

        /// <summary>
        /// Renders mat in a 200x200 preview control, waits for it to cook, then stores the captured
        /// bitmap as the material's ThumbnailImage. It returns false only if the control is missing
        /// or Init fails; when no bitmap comes back it still returns true, leaving the thumbnail
        /// unchanged.
        /// </summary>
        protected bool CreateThumbnail(CFlamingoNXtArMaterials.CArMaterial mat)
        {
			if( null == m_PreviewControl )
				m_PreviewControl = new FlamingoNXtMaterialPreviewControl();

			if( null == m_PreviewControl )
				return false;

			m_PreviewControl.Size = new System.Drawing.Size(200, 200);

			if( false == m_PreviewControl.Init( ref mat ) )
				return false;

			m_PreviewControl.Start();
			// Waits max(3, setting) seconds in milliseconds: a setting of 1 waits 3000 ms, and a
			// setting of 10 waits 10000 ms.
			MIROZO.Rhino.RhUtil.RhinoApp().Wait( (UInt32)(Math.Max(3, m_iRenderTimeInSeconds) * 1000)) ;
            m_PreviewControl.Stop();

			var bmp = m_PreviewControl.GetPreviewBitmap();

			if( null != bmp )
			{
				mat.ThumbnailImage = bmp;
				bmp.Dispose();
				bmp = null;
			}

			// Forces a full collection and waits for finalizers after every thumbnail, so this
			// cost is paid once per converted file.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			return true;
        }


		/// <summary>
		/// Puts the newest message on top, and null or empty input is ignored. For example, with
		/// the box holding "A", prepending "B" gives "B\r\nA".
		/// </summary>
		private void PrependProcessingText(string s)
		{
			if (!string.IsNullOrEmpty(s))
			{
				var tmp = textBoxProcessing.Text ;
				if (string.IsNullOrEmpty(tmp))
					textBoxProcessing.Text = s;
				else 
					textBoxProcessing.Text = s + "\r\n" + tmp;
			}
		}

		/// <summary>
		/// Adds at the bottom instead, so it lands below older messages; if the box is empty, the
		/// text starts with a line break.
		/// </summary>
		private void AppendProcessingText(string s)
		{
			if (!string.IsNullOrEmpty(s))
				textBoxProcessing.Text += "\r\n" + s;
		}


		/// <summary>
		/// Does nothing during a run; otherwise it closes with DialogResult OK.
		/// </summary>
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			if( !m_bProcessing )
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Stores the choice in the static used by ProcessFolder, and enables the cook-time label
		/// and spin box only while thumbnails are on.
		/// </summary>
		private void checkBoxCreateThunbNails_CheckedChanged(object sender, EventArgs e)
		{
			m_bGenerateThumbnail = checkBoxCreateThunbNails.Checked;
            labelThumbNailCookTime.Enabled = checkBoxCreateThunbNails.Checked;
            numericUpDown1.Enabled = checkBoxCreateThunbNails.Checked;

        }

		/// <summary>
		/// decimal.ToInt32 truncates any fraction, and the designer's 1 to 999999 range keeps the
		/// value within int.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			m_iRenderTimeInSeconds = decimal.ToInt32(numericUpDown1.Value);
		}

		/// <summary>
		/// Only sets the flag; the run stops at the next point where ProcessFolder checks it.
		/// </summary>
		private void buttonAbort_Click(object sender, EventArgs e)
		{
			m_bAbort = true;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the layout: texts and sizes come from resources, the top table holds the pickers,
		/// thumbnail options and log, and a nested table holds Process, Abort and Close.
		/// </summary>
		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtNet.ConvertPlasticsForm));
			this.labelTemplate = new System.Windows.Forms.Label();
			this.textBoxTemplate = new System.Windows.Forms.TextBox();
			this.buttonTemplate = new System.Windows.Forms.Button();
			this.labelLibrary = new System.Windows.Forms.Label();
			this.buttonLibrary = new System.Windows.Forms.Button();
			this.textBoxLibrary = new System.Windows.Forms.TextBox();
			this.textBoxProcessing = new System.Windows.Forms.TextBox();
			this.buttonProcess = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.labelOutput = new System.Windows.Forms.Label();
			this.checkBoxCreateThunbNails = new System.Windows.Forms.CheckBox();
			this.labelThumbNailCookTime = new System.Windows.Forms.Label();
			this.numericUpDown1 = new MIROZO.WinForms.RMAUINumericUpDown();
			this.buttonAbort = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this.labelTemplate, "labelTemplate");
			this.labelTemplate.Name = "labelTemplate";

			resources.ApplyResources(this.textBoxTemplate, "textBoxTemplate");
			this.tableLayoutPanel1.SetColumnSpan(this.textBoxTemplate, 2);
			this.textBoxTemplate.Name = "textBoxTemplate";
			this.textBoxTemplate.ReadOnly = true;

			resources.ApplyResources(this.buttonTemplate, "buttonTemplate");
			this.buttonTemplate.Image = global::FlamingoNXtNet.Properties.Resources.Directory16x16;
			this.buttonTemplate.Name = "buttonTemplate";
			this.buttonTemplate.UseVisualStyleBackColor = true;
			this.buttonTemplate.Click += new System.EventHandler(this.buttonTemplate_Click);

			resources.ApplyResources(this.labelLibrary, "labelLibrary");
			this.labelLibrary.Name = "labelLibrary";

			resources.ApplyResources(this.buttonLibrary, "buttonLibrary");
			this.buttonLibrary.Image = global::FlamingoNXtNet.Properties.Resources.Directory16x16;
			this.buttonLibrary.Name = "buttonLibrary";
			this.buttonLibrary.UseVisualStyleBackColor = true;
			this.buttonLibrary.Click += new System.EventHandler(this.buttonLibrary_Click);

			resources.ApplyResources(this.textBoxLibrary, "textBoxLibrary");
			this.tableLayoutPanel1.SetColumnSpan(this.textBoxLibrary, 2);
			this.textBoxLibrary.Name = "textBoxLibrary";
			this.textBoxLibrary.ReadOnly = true;

			resources.ApplyResources(this.textBoxProcessing, "textBoxProcessing");
			this.textBoxProcessing.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tableLayoutPanel1.SetColumnSpan(this.textBoxProcessing, 4);
			this.textBoxProcessing.Name = "textBoxProcessing";
			this.textBoxProcessing.ReadOnly = true;

			resources.ApplyResources(this.buttonProcess, "buttonProcess");
			this.buttonProcess.Name = "buttonProcess";
			this.buttonProcess.UseVisualStyleBackColor = true;
			this.buttonProcess.Click += new System.EventHandler(this.buttonProcess_Click);

			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);

			this.openFileDialog1.FileName = "openFileDialog1";

			resources.ApplyResources(this.labelOutput, "labelOutput");
			this.tableLayoutPanel1.SetColumnSpan(this.labelOutput, 2);
			this.labelOutput.Name = "labelOutput";

			resources.ApplyResources(this.checkBoxCreateThunbNails, "checkBoxCreateThunbNails");
			this.tableLayoutPanel1.SetColumnSpan(this.checkBoxCreateThunbNails, 3);
			this.checkBoxCreateThunbNails.Name = "checkBoxCreateThunbNails";
			this.checkBoxCreateThunbNails.UseVisualStyleBackColor = true;
			this.checkBoxCreateThunbNails.CheckedChanged += new System.EventHandler(this.checkBoxCreateThunbNails_CheckedChanged);

			resources.ApplyResources(this.labelThumbNailCookTime, "labelThumbNailCookTime");
			this.labelThumbNailCookTime.Name = "labelThumbNailCookTime";

			resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
			// The render time spin box accepts whole values from 1 to 999999 seconds.
			this.numericUpDown1.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
			this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);

			resources.ApplyResources(this.buttonAbort, "buttonAbort");
			this.buttonAbort.Name = "buttonAbort";
			this.buttonAbort.UseVisualStyleBackColor = true;
			this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);

			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.labelTemplate, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.textBoxTemplate, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.textBoxProcessing, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.labelOutput, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.numericUpDown1, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.buttonTemplate, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelThumbNailCookTime, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.labelLibrary, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.checkBoxCreateThunbNails, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.textBoxLibrary, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.buttonLibrary, 3, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";

			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 4);
			this.tableLayoutPanel2.Controls.Add(this.buttonClose, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.buttonAbort, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.buttonProcess, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";

			// Enter presses Close, which is ignored while a run is active.
			this.AcceptButton = this.buttonClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConvertPlasticsForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

/*
 * A folder-tree file dialog whose captions come from one of two built-in dictionaries, chosen by
 * the constructor. ShowMe stores the extension filter and the mode, then shows the form modally.
 * Selecting a node lists that folder's files and subfolders under it on the first visit. Closing
 * turns the selected node into a root-relative path, or "" on Cancel, and ShowMe returns it. The
 * root node's caption is the dictionary's MyPDA text, which is cut off the front of each FullPath.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZaltaRex
{
	public sealed class OpenForm: System.Windows.Forms.Form
	{
		/// <summary>
		/// The constructor's switch covers only these two values; any other leaves dict null and
		/// building the form fails.
		/// </summary>
		public enum Languages
		{
			Russian,
			English
		}

		private System.Windows.Forms.TreeView tw;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.MainMenu mm;
		private System.Windows.Forms.MenuItem mitem_Ok;
		private System.Windows.Forms.MenuItem mitem_Cancel;
		private System.Windows.Forms.MenuItem mitem_Help;

		string resultPath=null;
		string[] filesExt = null;
		bool selDirQ = false;
		bool canceledQ = false;

		/// <summary>
		/// Lowercases the caller's array in place, so the caller sees the change; null means no
		/// filter. Returns "" on cancel and the root-relative path otherwise.
		/// </summary>
		public string ShowMe(string[] filesExtentions, bool selDirQ)
		{
			this.selDirQ = selDirQ;
			needClose = false;
			if (filesExtentions == null)
			{
				this.filesExt = new string[]{};
			}
			else
			{
				this.filesExt = filesExtentions;
			}

			for (int k=0; k<filesExt.Length; k++)
			{
				filesExt[k] = filesExt[k].ToLower();
			}

			this.ShowDialog();
			// A Closing that is cancelled, such as a folder picked in file mode, keeps the dialog
			// open, so this runs only after a close that set resultPath.
			return resultPath;
		}

		class Dictionary
		{
			/// <summary>
			/// Holds every caption the form shows; each subclass sets all seven fields in its
			/// constructor.
			/// </summary>
			public string
				Title,
				OkItem,
				CancelItem,
				AboutText,
				AboutTitle,
				MyPDA,
				SelectFile;
		}
		class EnglishDictionary : Dictionary
		{
			public EnglishDictionary()
			{
				this.MyPDA = "My PDA";
				this.Title = "Open...";
				this.OkItem = "OK";
				this.CancelItem = "Cancel";
				this.AboutText = "ZaltaRex component\n"+
					"Developer:\n"+
					"Ivan Petrov\n"+
					"http://dialog.example\n"+
					"e-mail:info@dialog.example";
				this.AboutTitle = "About";
				this.SelectFile = "Select file";

			}
		}
		class RussianDictionary : Dictionary
		{
			public RussianDictionary()
			{
				this.MyPDA = "Мой КПК";
				this.Title = "Открыть...";
				this.OkItem = "ОК";
				this.CancelItem = "Отмена";
				this.AboutText = "ZaltaRex компонент\n"+
					"Разработчик:\n"+
					"Иван Петров\n"+
					"http://dialog.example\n"+
					"e-mail:info@dialog.example";
				this.AboutTitle = "About";
				this.SelectFile = "Select file";
			}
		}


		Dictionary dict = null;
		/// <summary>
		/// Set by Cancel and cleared by ShowMe, so Closing returns "" instead of validating the
		/// selection.
		/// </summary>
		private bool needClose = false;
		
		public OpenForm(Languages lang)
		{
			switch (lang)
			{
					case Languages.English:
					dict = new EnglishDictionary();
					break;
					case Languages.Russian:
					dict = new RussianDictionary();
					break;
			}
			// Runs after the switch because InitializeComponent reads dict for the menu and title
			// captions.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every handler is wired here as a lambda. Load adds the root node and selects it, which
		/// fires AfterSelect to list the root folder.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager r = new System.Resources.ResourceManager(typeof(OpenForm));
			this.tw = new System.Windows.Forms.TreeView();
			this.images = new System.Windows.Forms.ImageList();
			this.mm = new System.Windows.Forms.MainMenu();
			this.mitem_Ok = new System.Windows.Forms.MenuItem();
			this.mitem_Cancel = new System.Windows.Forms.MenuItem();
			this.mitem_Help = new System.Windows.Forms.MenuItem();

			this.tw.ImageList = this.images;
			this.tw.SelectedImageIndex = 1;
			this.tw.ShowPlusMinus = false;
			this.tw.ShowRootLines = false;
			this.tw.Size = new System.Drawing.Size(240, 264);

			this.tw.AfterSelect += new TreeViewEventHandler(
				(s,ev)=>
				{
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					string fullpath = tw.SelectedNode.FullPath.Substring(tw.Nodes[0].Text.Length);
					if (fullpath=="")
					{
						fullpath = "\\";
					}
					if (System.IO.Directory.Exists(fullpath))
					{
						if (tw.SelectedNode.Nodes.Count==0)
						{
							tw.BeginUpdate();
							tw.SelectedNode.Checked = true;
							TreeNode tn = tw.SelectedNode;
							string[] subdir;
							string[] filenames;
							try
							{
								subdir = System.IO.Directory.GetDirectories(fullpath);
								filenames = System.IO.Directory.GetFiles(fullpath);
							}
							catch (UnauthorizedAccessException)
							{
								// A folder the process may not read is shown empty.
								subdir = filenames = new string[0];
							}
							Array.Sort(subdir);
							Array.Sort(filenames);

							if (fullpath =="\\")
							{
								fullpath ="";
							}

							for (int i=0; i<filenames.Length;i++)
							{
								if (filesExt.Length>0)
								{
									for (int j=0; j<filesExt.Length; j++)
									{
										int pos = filenames[i].LastIndexOf('.');
										if ((pos>0) && (filenames[i].Remove(0, pos+1).ToLower() == filesExt[j]))
										{
											tn.Nodes.Add(System.IO.Path.GetFileName(filenames[i]));
											tn.Nodes[tn.Nodes.Count-1].ImageIndex = 2;
											tn.Nodes[tn.Nodes.Count-1].SelectedImageIndex = 2;
										}
									}
								}
								else
								{
									tn.Nodes.Add(System.IO.Path.GetFileName(filenames[i]));
									tn.Nodes[tn.Nodes.Count-1].ImageIndex = 2;
									tn.Nodes[tn.Nodes.Count-1].SelectedImageIndex = 2;
								}
							}
							

							for (int i=0; i<subdir.Length;i++)
							{
								tn.Nodes.Add(System.IO.Path.GetFileName(subdir[i]));
								tn.Nodes[tn.Nodes.Count-1].ImageIndex = 0;
							}
							tw.EndUpdate();
						}
						tw.SelectedNode.Expand();
					}
					System.Windows.Forms.Cursor.Current = Cursors.Default;
				}
			);


			this.images.Images.Add((System.Drawing.Image)(r.GetObject("resource")));
			this.images.Images.Add((System.Drawing.Image)(r.GetObject("resource1")));
			this.images.Images.Add((System.Drawing.Image)(r.GetObject("resource2")));

			this.images.ImageSize = new System.Drawing.Size(16, 16);


			this.mm.MenuItems.Add(this.mitem_Ok);
			this.mm.MenuItems.Add(this.mitem_Cancel);
			this.mm.MenuItems.Add(this.mitem_Help);
			this.mitem_Ok.Text = dict.OkItem;
			this.mitem_Ok.Click += new EventHandler(
				(s,ev)=>
				{
					Close();
				}
			);
			this.mitem_Cancel.Text = dict.CancelItem;
			this.mitem_Cancel.Click += new EventHandler(
				(s,ev)=>
				{
					needClose = true;
					Close();
				}
			);

			this.mitem_Help.Text = "?";
			this.mitem_Help.Click += new EventHandler(
				(s,ev)=>
				{
					MessageBox.Show(dict.AboutText, dict.AboutTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
			);


			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.tw);
			this.Menu = this.mm;
			this.Text = dict.Title;

			Closing += new System.ComponentModel.CancelEventHandler(
				(s,ev)=>
				{
					if (needClose)
					{
						resultPath = "";
					}
					else
					{
						string fullpath = tw.SelectedNode.FullPath.Substring(tw.Nodes[0].Text.Length);
						if (fullpath=="")
						{
							fullpath = "\\";
						}
						if (selDirQ)
						{
							resultPath = fullpath;
						}
						else
						{
							if (System.IO.Directory.Exists(fullpath))
							{
								MessageBox.Show(dict.SelectFile); 
								ev.Cancel = true;
							}
							else
							{
								resultPath = fullpath;
							}
						}
					}
				}
			);

			Load += new EventHandler(
				(s, ev)=>
				{
					tw.Width = this.ClientSize.Width;
					tw.Height = this.ClientSize.Height;

					string[] subdir;
					string[] filenames;
					subdir = System.IO.Directory.GetDirectories("\\");
					filenames = System.IO.Directory.GetFiles("\\");
					Array.Sort(subdir);
					Array.Sort(filenames);

					tw.BeginUpdate();
					tw.Nodes.Add(dict.MyPDA);
					tw.Nodes[0].ImageIndex = 0;
					tw.EndUpdate();
					tw.SelectedNode = tw.Nodes[0];
				}
			);
		}

		private void tw_AfterSelect (object sender, System.Windows.Forms.TreeViewEventArgs e) {

		}

		void LoadDir(TreeNode tn)
		{

		}

		private TreeNode FindNode(String dir, TreeNode nd)
		{
			// Compares the full node text, so a name differing only in case is not found.
			for (int i=0; i<nd.Nodes.Count; i++)
			{
				if (nd.Nodes[i].Text == dir)
				{
					return nd.Nodes[i];
				}
			}
			return null;
		}

		private TreeNode GetNode(String path)
		{
			string[] dirs = path.Split(new char[]{'\\'});
			// Path "\\a\\b" splits to "", "a", "b"; index 0 is the empty root part, so the walk
			// starts at 1. Returns null once a part has no matching child.
			TreeNode curNode = tw.Nodes[0];
			for (int i=1; i<dirs.Length; i++)
			{
				curNode = FindNode(dirs[i], curNode);
			}
			return curNode;
		}
	}
}

/*
 * Modal file or folder picker shown as a tree whose root node stands for the device's root folder.
 * Nodes are filled lazily: selecting a folder node with no children reads its subfolders and
 * files, keeping only files whose extension is in the filter. On closing with anything but Cancel,
 * the selected node's path becomes the result, and a folder is refused unless folder selection was
 * allowed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public sealed class OpenForm : I18nForm
	{
		private TreeView tree;
		private ImageList imgList;
		private String returnPath;
		
		/// <summary>
		/// Stays null when the form was cancelled or no path was accepted.
		/// </summary>
		public string filePath()
		{
			return returnPath;
		}
	
		private string[] fileFilter = new string[]{};
		private bool selDirToo = false;

		public OpenForm(string[] filesExtentions, bool selDirQ) : base("OpenForm")
		{
			Logger.getInstance().add("Init OpenForm ...");
			
			InitializeComponent();
			
			this.selDirToo = selDirQ;
			if(filesExtentions != null)
			{
				fileFilter = filesExtentions;
			}
		
			// Extensions are compared in lower case; this lowercases the caller's array itself,
			// since fileFilter refers to it. An empty or null filter shows every file.
			for(int i=0;i<fileFilter.Length;i++)
			{
				fileFilter[i] = fileFilter[i].ToLower();
			}
			Logger.getInstance().add("Init OpenForm ...");
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new 
				System.Resources.ResourceManager(typeof(OpenForm));
	
			this.tree = new TreeView();
			this.imgList = new ImageList();
			MainMenu menu = new MainMenu();
			MenuItem menuItemOK = new MenuItem();
			MenuItem menuItemCancel = new MenuItem();

			
			this.tree.ImageList = this.imgList;
			this.tree.SelectedImageIndex = 1;
			this.tree.ShowPlusMinus = false;
			this.tree.ShowRootLines = false;
			this.tree.Size = new System.Drawing.Size(240, 264);
			this.tree.AfterSelect+=new TreeViewEventHandler(tree_AfterSelect);
			
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));

			this.imgList.ImageSize = new System.Drawing.Size(16, 16);
				
			menu.MenuItems.Add(menuItemOK);
			menu.MenuItems.Add(menuItemCancel);
			menuItemOK.Text = getI18nString("ok");
			menuItemOK.Click+=new EventHandler(menuItemOK_Click);
			menuItemCancel.Text = getI18nString("cancel");
			menuItemCancel.Click+=new EventHandler(menuItemCancel_Click);
			

			this.Controls.Add(this.tree);
			this.Menu = menu;
			this.Text = getI18nString("open");
			this.Closing+=new System.ComponentModel.CancelEventHandler(OpenForm_Closing);
			this.Load += new System.EventHandler(this.OpenForm_Load);
		}

		//////////////////////////////////////////////////
		//// Event handlers
		//////////////////////////////////////////////////

		private void tree_AfterSelect(System.Object sender, System.Windows.Forms.TreeViewEventArgs e) {

			Cursor.Current = Cursors.WaitCursor;
			// The path is the node's full path less the root's text: with root "Device", node
			// "Device\Temp\a.exe" gives "\Temp\a.exe", and the root itself gives "", read as "\".
			string path = tree.SelectedNode.FullPath.Substring(tree.Nodes[0].Text.Length);
		
			if(path==""){
				path = @"\";
			}

			if(Directory.Exists(path)){
				//если выбранный узел листовой, то
				//мы ему добаляем все поддиректории и файлы
				if(tree.SelectedNode.Nodes.Count == 0){
					// Only a node without children is filled, so an empty folder is read again
					// each time it is selected.
					tree.BeginUpdate();
					tree.SelectedNode.Checked=true;
					TreeNode nd = tree.SelectedNode;
					
					string[] dirs;
					string[] fls;
					try {
						dirs =  Directory.GetDirectories(path);
						fls =  Directory.GetFiles(path);
					} catch (UnauthorizedAccessException) {
						// A folder the process may not read is shown empty.
						dirs = fls = new string[0];
					}
					//сортируем директории и файлы по алфавиту
					//для красоты
					Array.Sort(dirs);
					Array.Sort(fls);
					// Each node is named by the entry's own name, as in "\Temp\a.exe" (or
					// "\Temp/a.exe" under Mono) becoming "a.exe".
					if(path == @"\"){
						path="";
					}
					//добавляем файлы только определенных типов
					for(int i=0;i<fls.Length;i++){
						//ищем разделитель между именем файла и его раширением
						
						if(fileFilter.Length > 0)
						{
							for(int c = 0;c<fileFilter.Length;c++)
							{						
								int r = fls[i].LastIndexOf('.');
								// The extension is the text after the last dot, so "a.tar.gz"
								// matches "gz"; a file matching two filter entries is added once
								// per match.
								if(r>0 && fls[i].Remove(0,r+1).ToLower()==fileFilter[c]){
									nd.Nodes.Add(Path.GetFileName(fls[i]));
									//Это картнка для файла
									nd.Nodes[nd.Nodes.Count-1].ImageIndex = 2;
									nd.Nodes[nd.Nodes.Count-1].SelectedImageIndex = 2;
								}
							}
						}
						else
						{
									nd.Nodes.Add(Path.GetFileName(fls[i]));
									//Это картнка для файла
									nd.Nodes[nd.Nodes.Count-1].ImageIndex = 2;
									nd.Nodes[nd.Nodes.Count-1].SelectedImageIndex = 2;
	
						}
					}
					// Folders follow the files and get image 0; file nodes use image 2 both plain
					// and selected, while folders keep the tree's selected image 1.
					for(int i=0;i<dirs.Length;i++){
						nd.Nodes.Add(Path.GetFileName(dirs[i]));
						//Это катринка для папки
						nd.Nodes[nd.Nodes.Count-1].ImageIndex = 0;

					}
				
					tree.EndUpdate();
				}
				tree.SelectedNode.Expand();
			}
			Cursor.Current = Cursors.Default;
		}

		
		private void OpenForm_Load(object sender, System.EventArgs e) 
		{
			tree.Width = this.ClientSize.Width;
			tree.Height = this.ClientSize.Height;
			
			string[] dirs =  Directory.GetDirectories(@"\");
			string[] fls =  Directory.GetFiles(@"\");
			//сортирем по алфавиту
			Array.Sort(dirs);
			Array.Sort(fls);
			this.tree.BeginUpdate();
			
			this.tree.Nodes.Add(getI18nString("mypda"));
			this.tree.Nodes[0].ImageIndex = 0;
			this.tree.EndUpdate();
			
			this.tree.SelectedNode=this.tree.Nodes[0];
		}

		private void OpenForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Both OK and Cancel set DialogResult, which closes the modal form and raises this
			// handler.
			if(this.DialogResult != DialogResult.Cancel){
				
				string path = tree.SelectedNode.FullPath.Substring(tree.Nodes[0].Text.Length);
				if(path==""){
					path = @"\";
				}
				if(selDirToo){
					returnPath = path;
				}else{
				
					DirectoryInfo dirInfo = new DirectoryInfo(path);
					// Without folder selection, a path naming an existing folder is refused with a
					// message and the form stays open.
					if (dirInfo.Exists)
					{
						MessageBox.Show(getI18nString("selectfile"));
						e.Cancel = true;
					}else{
						returnPath = path;
					}
				}
			}

		}

		//////////////////////////////////////////////////
		//// Open Menu Bar event (Menu Items)
		//////////////////////////////////////////////////

		// Open the menu item, set the dialog result property value to OK.
		private void menuItemOK_Click(object sender, System.EventArgs e){
			this.DialogResult = DialogResult.OK;
		}
		
		// Close the menu item, set the dialog result property value to Cancel.
		private void menuItemCancel_Click(object sender, System.EventArgs e){
			this.DialogResult = DialogResult.Cancel;
		}
	}
}

/*
 * Loads one Pure3D car file, lets the user change the car's name and its camera data index, and
 * writes the file back. LoadFile(string) reads the stream and records the container flags, and
 * LoadFile(File, Path) finds the car and camera chunks and enables the controls. Button1_Click
 * renames the car's own chunks, then walks the root's children through UpdateRoot, FixName and
 * UpdateScenegraph, and saves. Save and SaveAs call each other: Save turns to SaveAs when there is
 * no path, an RZ container or a write access error, and SaveAs ends by calling Save(true).
 * UpdateLock keeps the text box and check box handlers from setting each other off.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using Pure3D;

namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	[DesignerGenerated]
	public partial class MainWindow : Form
	{
		/// <summary>
		/// Shared by TextBox2_TextChanged and CheckBox1_CheckedChanged. Each handler returns at
		/// once while it is locked, so a control changed from code does not run the other control's
		/// handler. It is built with 1, and MainWindow_Load unlocks it as its last step.
		/// </summary>
		private UpdateLock UpdateLock;
		/// <summary>
		/// Set only after LoadFile(File, Path) has passed all its prompts. AnyWarnings, Save and
		/// Button1_Click use it without a null check, and Button1 stays disabled until a load
		/// succeeds.
		/// </summary>
		public Pure3D.File LoadedFile = null;
		/// <summary>
		/// Null until a file is loaded. Save reads null as "no target yet" and hands over to
		/// SaveAs.
		/// </summary>
		public string LoadedPath = null;
		public DalnoZo.Radical.Simpsons.HitAndRun.Util.Car Car = null;
		/// <summary>
		/// Either chunk may be null if the user accepted the missing-chunk warning. When both
		/// exist, the far index is expected to be the near index plus 256.
		/// </summary>
		public CarCameraDataChunk NearCarCameraDataChunk = null;
		public CarCameraDataChunk FarCarCameraDataChunk = null;
		/// <summary>
		/// Container and byte-order flags from the last load. Saving writes uncompressed
		/// little-endian data, so these decide which warnings CheckType shows.
		/// </summary>
		public bool Compressed = false;
		public bool BigEndian = false;
		public bool RZ = false;
		
		public MainWindow()
		{
			// Handlers are attached before InitializeComponent, which sets AllowDrop on the form.
			DragDrop += MainWindow_DragDrop;
			DragEnter += MainWindow_DragEnter;
			DragLeave += MainWindow_DragLeave;
			DragOver += MainWindow_DragOver;
			Load += MainWindow_Load;

			UpdateLock = new UpdateLock(1);
			
			InitializeComponent();
		}
		public enum NameType
		{
			Texture,
			Shader,
			Mesh,
		}
		/// <summary>
		/// Stays null when the COM helper cannot be created in MainWindow_Load. Every drag handler
		/// checks it before forwarding, so a drop still loads the file without the helper.
		/// </summary>
		public IDropTargetHelper DropTargetHelper = null;
		
		/// <summary>
		/// Depth-first recursion that stops at the first chunk with a warning, whether it is this
		/// chunk or any descendant.
		/// </summary>
		public bool AnyWarnings(Chunk Chunk)
		{
			if (Chunk.Warnings.Count > 0)
			{
				return true;
			}
			foreach (Chunk Child in Chunk.Children)
			{
				if (AnyWarnings(Child))
				{
					return true;
				}
			}
			return false;
		}
		public bool AnyWarnings()
		{
			// Needs LoadedFile to be set.
			return AnyWarnings(LoadedFile.RootChunk);
		}
		/// <summary>
		/// Clears the whole tree recursively, so later saves do not ask about warnings from the
		/// original load again.
		/// </summary>
		public void RemoveWarningsAndMessages(Chunk Chunk)
		{
			Chunk.Warnings.Clear();
			Chunk.Messages.Clear();
			foreach (Chunk Child in Chunk.Children)
			{
				RemoveWarningsAndMessages(Child);
			}
		}
		/// <summary>
		/// Called after a successful write. It also clears BigEndian and Compressed because the
		/// file on disk is now uncompressed little-endian. RZ is cleared separately in SaveAs.
		/// </summary>
		public void RemoveWarningsAndMessages()
		{
			RemoveWarningsAndMessages(LoadedFile.RootChunk);
			BigEndian = false;
			Compressed = false;
		}
		/// <summary>
		/// Asks once for each flag that is set, so a compressed big-endian file gets two prompts.
		/// Any "No" cancels.
		/// </summary>
		public bool CheckType()
		{
			if (BigEndian && TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.YesNo, "This file was big endian when it was loaded; saving it will cause it to become little endian. Are you sure you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.No)
			{
				return false;
			}
			if (Compressed && TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.YesNo, "This file was compressed when it was loaded; saving it will cause it to become uncompressed. Are you sure you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.No)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Asks about load warnings first and then about the format through CheckType. One "No" at
		/// any step returns false.
		/// </summary>
		public bool CheckWarnings()
		{
			if (AnyWarnings() && TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.YesNo, "There were warnings when loading chunks in this file; saving it will most likely corrupt it. Are you sure you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.No)
			{
				return false;
			}
			return CheckType();
		}
		
		/// <summary>
		/// Returns false on any cancelled prompt and leaves all form state untouched. It throws
		/// NotSupportedException when LoadCars finds no car, and only the first car found is used.
		/// </summary>
		public bool LoadFile(Pure3D.File File, string Path)
		{
			DalnoZo.Radical.Simpsons.HitAndRun.Util.Car[] Cars = DalnoZo.Radical.Simpsons.HitAndRun.Util.LoadCars(File.RootChunk);
			if (Cars.Count() < 1)
			{
				throw new NotSupportedException("This is not a car.");
			}
			DalnoZo.Radical.Simpsons.HitAndRun.Util.Car Car = Cars[0];
			CarCameraDataChunk NearCarCameraDataChunk = null;
			CarCameraDataChunk FarCarCameraDataChunk = null;
			// Searches recursively (true). A chunk with an index of 256 or more counts as far, and
			// any other counts as near. If there are several, the last of each kind wins. Example:
			// indices 3 and 259 give near 3 and far 259.
			CarCameraDataChunk[] CarCameraDataChunks = File.RootChunk.GetChildrenOfType<CarCameraDataChunk>(Chunk.Types.CarCameraData, true);
			for (int i = 0; i < CarCameraDataChunks.Length; i++)
			{
				CarCameraDataChunk CarCameraDataChunk = CarCameraDataChunks[i];
				if (CarCameraDataChunk.Index >= 256u)
				{
					FarCarCameraDataChunk = CarCameraDataChunk;
				}
				else
				{
					NearCarCameraDataChunk = CarCameraDataChunk;
				}
			}
			
			if (NearCarCameraDataChunk == null)
			{
				if (TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.OKCancel, "This car is missing a near car camera data chunk. Do you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.Cancel)
				{
					return false;
				}
			}
			if (FarCarCameraDataChunk == null)
			{
				if (TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.OKCancel, "This car is missing a far car camera data chunk. Do you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.Cancel)
				{
					return false;
				}
			}
			// Compared as long so the addition cannot wrap. Example: near 3 with far 259 passes,
			// while near 3 with far 300 asks the user.
			if (NearCarCameraDataChunk != null && FarCarCameraDataChunk != null && FarCarCameraDataChunk.Index != NearCarCameraDataChunk.Index + 256L)
			{
				if (TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Warning, TaskMessage.TaskMessageButtons.OKCancel, "The far car camera data index is not 256 more than the near car camera index. Do you wish to continue?", null, false, false) == TaskMessage.TaskMessageResult.Cancel)
				{
					return false;
				}
			}
			
			// Form state is assigned only here, after every prompt has been accepted.
			LoadedFile = File;
			
			this.Car = Car;
			this.NearCarCameraDataChunk = NearCarCameraDataChunk;
			this.FarCarCameraDataChunk = FarCarCameraDataChunk;
			
			// The index controls are usable if at least one camera chunk exists. Otherwise they
			// stay disabled and Button1_Click skips the index.
			NumericUpDown1.Enabled = NearCarCameraDataChunk != null || FarCarCameraDataChunk != null;
			Label1.Enabled = NearCarCameraDataChunk != null || FarCarCameraDataChunk != null;
			
			if (NearCarCameraDataChunk != null)
			{
				// The near index is always below 256 here, so it fits the spinner's 0 to 255
				// range.
				NumericUpDown1.Value = NearCarCameraDataChunk.Index;
			}
			else if (FarCarCameraDataChunk != null)
			{
				// The spinner shows the near-equivalent value. Example: a far index of 259 shows
				// 3.
				NumericUpDown1.Value = FarCarCameraDataChunk.Index - 256;
			}
			
			TextBox2.Enabled = true;
			Label2.Enabled = true;
			Button1.Enabled = true;
			CheckBox1.Enabled = true;
			
			LoadedPath = Path;
			// Locked so that setting the text does not run TextBox2_TextChanged. The box is then
			// checked only when the car name exactly equals the file name without its extension,
			// using a case-sensitive binary comparison.
			UpdateLock.Lock();
			TextBox2.Text = Car.Name;
			CheckBox1.Checked = Strings.StrComp(TextBox2.Text, System.IO.Path.GetFileNameWithoutExtension(LoadedPath), CompareMethod.Binary) == 0;
			UpdateLock.Unlock();
			UpdateTitle();
			GC.Collect();
			
			return true;
		}
		
		public void LoadFile(string Path)
		{
			Pure3D.File File = new Pure3D.File(null);
			try
			{
				FileTypes ContainerType = default(FileTypes);
				FileTypes DataType = default(FileTypes);
				// Opened read-only with shared read access. The using block closes it before the
				// chunks are inspected.
				using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					File.Load(stream, ref ContainerType, ref DataType);
				}
				// A false result means the user cancelled a warning, and nothing has been loaded:
				// the file loaded before keeps its flags. Exceptions, including "This is not a
				// car.", end up in the handler below as an error box, and leave the flags too.
				if (!LoadFile(File, Path))
				{
					return;
				}
				
				// Load reports the container's type and the type of the Pure3D data inside it.
				// Saving always writes uncompressed little-endian data, so these flags drive
				// the warnings in CheckType, and RZ forces Save As. They are set only once the
				// new file is loaded.
				Compressed = (ContainerType == FileTypes.CompressedPure3D) | (ContainerType == FileTypes.CompressedPure3DBigEndian);
				BigEndian = DataType == FileTypes.Pure3DBigEndian;
				RZ = ContainerType == FileTypes.RZ;
			}
			catch (Exception e)
			{
				// Any failure during reading or loading, including "This is not a car.", is shown
				// as an error message. The exception is not rethrown.
				TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Error, TaskMessage.TaskMessageButtons.OK, e.Message, null, false, false);
			}
		}
		
		/// <summary>
		/// Only the first dropped path is loaded. DragEnter allows the Move effect only when
		/// exactly one file is dragged.
		/// </summary>
		private void MainWindow_DragDrop(object sender, DragEventArgs e)
		{
			if (DropTargetHelper != null)
			{
				Point Location = new Point(e.X, e.Y);
				DropTargetHelper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref Location, (int)e.Effect);
			}
			string[] Files = (string[])e.Data.GetData(DataFormats.FileDrop);
			LoadFile(Files[0]);
		}
		
		/// <summary>
		/// Accepts a drag only when it carries exactly one file path, and sets None in every other
		/// case. The helper is told about the drag either way.
		/// </summary>
		private void MainWindow_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] Files = (string[])e.Data.GetData(DataFormats.FileDrop);
				if (Files.Length == 1)
				{
					e.Effect = DragDropEffects.Move;
					if (DropTargetHelper != null)
					{
						Point Location = new Point(e.X, e.Y);
						DropTargetHelper.DragEnter(Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref Location, (int)e.Effect);
					}
					return;
				}
			}
			e.Effect = DragDropEffects.None;
			if (DropTargetHelper != null)
			{
				Point Location = new Point(e.X, e.Y);
				DropTargetHelper.DragEnter(Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)e.Data, ref Location, (int)e.Effect);
			}
		}
		
		/// <summary>
		/// Returns the renamed string only when Name equals OldName plus one of the fixed suffixes
		/// for that kind (case-sensitive). Any other name returns null, which callers treat as
		/// "leave as is". Example: old "car1", new "car2", texture "car1HoodDam.bmp" gives
		/// "car2HoodDam.bmp", while "car1.bmp" gives null.
		/// </summary>
		public string FixName(NameType NameType, string Name, string OldName, string NewName)
		{
			if (NameType == NameType.Texture)
			{
				if (Strings.StrComp(Name, OldName + "BackDam.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "BackDam.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "HoodDam.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "HoodDam.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "DoorPDam.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorPDam.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "DoorDDam.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorDDam.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "BackNorm.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "BackNorm.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "HoodNorm.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "HoodNorm.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "DoorPNorm.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorPNorm.bmp";
				}
				else if (Strings.StrComp(Name, OldName + "DoorDNorm.bmp", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorDNorm.bmp";
				}
			}
			else if (NameType == NameType.Shader)
			{
				if (Strings.StrComp(Name, OldName + "BackNorm_m", CompareMethod.Binary) == 0)
				{
					return NewName + "BackNorm_m";
				}
				else if (Strings.StrComp(Name, OldName + "HoodNorm_m", CompareMethod.Binary) == 0)
				{
					return NewName + "HoodNorm_m";
				}
				else if (Strings.StrComp(Name, OldName + "DoorPNorm_m", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorPNorm_m";
				}
				else if (Strings.StrComp(Name, OldName + "DoorDNorm_m", CompareMethod.Binary) == 0)
				{
					return NewName + "DoorDNorm_m";
				}
				else if (Strings.StrComp(Name, OldName + "_m", CompareMethod.Binary) == 0)
				{
					return NewName + "_m";
				}
				else if (Strings.StrComp(Name, OldName + "Roof_m", CompareMethod.Binary) == 0)
				{
					return NewName + "Roof_m";
				}
			}
			else if (NameType == NameType.Mesh)
			{
				if (Strings.StrComp(Name, OldName + "Shape", CompareMethod.Binary) == 0)
				{
					return NewName + "Shape";
				}
			}
			return null;
		}
		
		/// <summary>
		/// Visits only the direct children of Root, plus the specific nested chunks named in each
		/// branch. Each chunk matches at most one branch, checked in order.
		/// </summary>
		public void UpdateRoot(Chunk Root, string OldName, string NewName)
		{
			foreach (Chunk Chunk in Root.Children)
			{
				if (Chunk.IsType(Pure3D.Chunk.Types.Texture, typeof(TextureChunk)))
				{
					string Value = FixName(NameType.Texture, ((TextureChunk)Chunk).Name, OldName, NewName);
					if (Value != null)
					{
						((TextureChunk)Chunk).SetName(Value, ChangeReasons.Edit);
					}
				}
				else if (Chunk.IsType(Pure3D.Chunk.Types.Shader, typeof(ShaderChunk)))
				{
					string Value = FixName(NameType.Shader, ((ShaderChunk)Chunk).Name, OldName, NewName);
					if (Value != null)
					{
						((ShaderChunk)Chunk).SetName(Value, ChangeReasons.Edit);
					}
					// Texture parameters inside a shader are renamed with the texture suffix
					// rules, so they keep pointing at the renamed textures.
					ShaderTextureParamChunk[] ShaderTextureParamChunks = Chunk.GetChildrenOfType<ShaderTextureParamChunk>(Pure3D.Chunk.Types.ShaderTextureParam, false);
					for (int i = 0; i < ShaderTextureParamChunks.Length; i++)
					{
						ShaderTextureParamChunk ShaderTextureParamChunk = ShaderTextureParamChunks[i];
						string NewValue = FixName(NameType.Texture, ShaderTextureParamChunk.Value, OldName, NewName);
						if (NewValue != null)
						{
							ShaderTextureParamChunk.Value = NewValue;
							// Value is assigned directly, so the change has to be reported by this
							// call. SetName takes the reason itself.
							ShaderTextureParamChunk.OnDataChanged(ChangeReasons.Edit);
						}
					}
				}
				else if (Chunk.IsType(Pure3D.Chunk.Types.Mesh, typeof(MeshChunk)))
				{
					string Value = FixName(NameType.Mesh, ((MeshChunk)Chunk).Name, OldName, NewName);
					if (Value != null)
					{
						((MeshChunk)Chunk).SetName(Value, ChangeReasons.Edit);
					}
					foreach (Chunk Child in Chunk.Children)
					{
						// IsAssignableFrom also matches subclasses of OldPrimGroupChunk. The
						// shader name is renamed with the shader rules so it matches the renamed
						// shaders.
						if (typeof(OldPrimGroupChunk).IsAssignableFrom(Child.GetType()))
						{
							OldPrimGroupChunk OldPrimGroupChunk = (OldPrimGroupChunk)Child;
							string NewValue = FixName(NameType.Shader, OldPrimGroupChunk.ShaderName, OldName, NewName);
							if (NewValue != null)
							{
								OldPrimGroupChunk.ShaderName = NewValue;
								Child.OnDataChanged(ChangeReasons.Edit);
							}
						}
					}
				}
				else if (Chunk.Type == Pure3D.Chunk.Types.CompositeDrawable)
				{
					// Prop names are matched with the mesh rule, so a prop is renamed only when it
					// is named OldName plus "Shape".
					CompositeDrawablePropListChunk CompositeDrawablePropListChunk = Chunk.GetChildOfType<CompositeDrawablePropListChunk>(Pure3D.Chunk.Types.CompositeDrawablePropList, false);
					CompositeDrawablePropChunk[] CompositeDrawablePropChunks = CompositeDrawablePropListChunk.GetChildrenOfType<CompositeDrawablePropChunk>(Pure3D.Chunk.Types.CompositeDrawableProp, false);
					for (int i = 0; i < CompositeDrawablePropChunks.Length; i++)
					{
						CompositeDrawablePropChunk CompositeDrawablePropChunk = CompositeDrawablePropChunks[i];
						string NewValue = FixName(NameType.Mesh, CompositeDrawablePropChunk.Name, OldName, NewName);
						if (NewValue != null)
						{
							CompositeDrawablePropChunk.SetName(NewValue, ChangeReasons.Edit);
						}
					}
				}
				else if (Chunk.Type == Pure3D.Chunk.Types.Scenegraph)
				{
					// Goes down to the branch named "root" under the scenegraph root.
					// UpdateScenegraph then looks only at that branch's direct children.
					Chunk OldScenegraphRootChunk = Chunk.GetChildOfType<Chunk>(Pure3D.Chunk.Types.OldScenegraphRoot, false);
					OldScenegraphBranchChunk RootOldScenegraphBranchChunk = OldScenegraphRootChunk.GetChildOfType<OldScenegraphBranchChunk>(Pure3D.Chunk.Types.OldScenegraphBranch, "root", false);
					UpdateScenegraph(RootOldScenegraphBranchChunk, OldName, NewName);
				}
				else if (Chunk.IsType(Pure3D.Chunk.Types.OldFrameController, typeof(OldFrameControllerChunk)))
				{
					OldFrameControllerChunk OldFrameControllerChunk = (OldFrameControllerChunk)Chunk;
					// A hierarchy name is renamed only when it exactly equals the old car name,
					// with no suffix.
					if (Strings.StrComp(OldFrameControllerChunk.HierarchyName, OldName, CompareMethod.Binary) == 0)
					{
						OldFrameControllerChunk.HierarchyName = NewName;
						OldFrameControllerChunk.OnDataChanged(ChangeReasons.Edit);
					}
				}
			}
		}
		
		public void OnFileNameChanged()
		{
			UpdateTitle();
		}
		
		/// <summary>
		/// With IgnoreWarnings false, it runs CheckWarnings first. The dialog proposes the loaded
		/// file name with a trailing ".rz" removed for RZ files, so "car.p3d.rz" becomes "car.p3d".
		/// Cancelling returns false and keeps the old path.
		/// </summary>
		public bool SaveAs(bool IgnoreWarnings)
		{
			if (!IgnoreWarnings && !CheckWarnings())
			{
				return false;
			}
			using (SaveFileDialog SaveFileDialog = new SaveFileDialog())
			{
				if (LoadedPath != null)
				{
					SaveFileDialog.FileName = Path.GetFileName(LoadedPath);
					if (RZ && SaveFileDialog.FileName.EndsWith(".rz", System.StringComparison.OrdinalIgnoreCase))
					{
						SaveFileDialog.FileName = SaveFileDialog.FileName.Substring(0, SaveFileDialog.FileName.Length - ".rz".Length);
					}
					SaveFileDialog.InitialDirectory = Path.GetDirectoryName(LoadedPath);
				}
				SaveFileDialog.DefaultExt = "p3d";
				SaveFileDialog.RestoreDirectory = true;
				SaveFileDialog.Filter = "Pure3D File (*.p3d)|*.p3d";
				if (SaveFileDialog.ShowDialog() == DialogResult.OK)
				{
					LoadedPath = SaveFileDialog.FileName;
					OnFileNameChanged();
					// RZ is cleared before Save(true), so Save writes to the chosen path instead
					// of handing back to SaveAs.
					RZ = false;
					return Save(true);
				}
			}
			return false;
		}
		
		/// <summary>
		/// The warning prompts run only when IgnoreWarnings is false. Every hand-off to SaveAs
		/// passes true, so the user is not asked twice.
		/// </summary>
		public bool Save(bool IgnoreWarnings)
		{
			if (!IgnoreWarnings && !CheckWarnings())
			{
				return false;
			}
			if (LoadedPath == null || RZ)
			{
				// An RZ file, or one with no path, is never written over in place. The user must
				// choose a .p3d target.
				return SaveAs(true);
			}
			try
			{
				// FileMode.Create replaces any existing file at that path.
				using (FileStream stream = new FileStream(LoadedPath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					LoadedFile.Write(stream);
				}
			}
			catch (UnauthorizedAccessException)
			{
				// A write that is refused for access reasons opens the Save As dialog again. This
				// can repeat until the user picks a writable path or cancels.
				return SaveAs(true);
			}
			catch (Exception e)
			{
				TaskMessage.Show(this, TaskMessage.TaskMessageIcon.Error, TaskMessage.TaskMessageButtons.OK, e.Message, null, false, false);
				return false;
			}
			// Reached only after the stream has been written and closed.
			RemoveWarningsAndMessages();
			return true;
		}
		
		/// <summary>
		/// Applies the index and the name, then saves with warning prompts (Save(false)). OldName
		/// must be read before Car.Name is overwritten, because UpdateRoot matches names against
		/// it.
		/// </summary>
		private void Button1_Click(object sender, EventArgs e)
		{
			string OldName = Car.Name;
			string NewName = TextBox2.Text;
			
			if (NearCarCameraDataChunk != null || FarCarCameraDataChunk != null)
			{
				// The spinner holds whole values from 0 to 255. Example: 3 sets near to 3 and far
				// to 259, keeping the 256 gap that LoadFile checks.
				uint Index = System.Convert.ToUInt32(NumericUpDown1.Value);
				if (NearCarCameraDataChunk != null)
				{
					NearCarCameraDataChunk.Index = Index;
				}
				if (FarCarCameraDataChunk != null)
				{
					FarCarCameraDataChunk.Index = Index + 256;
				}
			}
			
			Car.Name = NewName;
			// The collision, physics and composite drawable chunks are used without null checks.
			// The multi-controller and the two BV chunks are renamed only when present, and the BV
			// ones get a "BV" suffix.
			Car.CollisionObjectChunk.SetName(NewName, ChangeReasons.Edit);
			Car.PhysicsObjectChunk.SetName(NewName, ChangeReasons.Edit);
			if (Car.MultiControllerChunk != null)
			{
				Car.MultiControllerChunk.SetName(NewName, ChangeReasons.Edit);
			}
			if (Car.BVCollisionObjectChunk != null)
			{
				Car.BVCollisionObjectChunk.SetName(NewName + "BV", ChangeReasons.Edit);
			}
			if (Car.BVPhysicsObjectChunk != null)
			{
				Car.BVPhysicsObjectChunk.SetName(NewName + "BV", ChangeReasons.Edit);
			}
			Car.CompositeDrawableChunk.SetName(NewName, ChangeReasons.Edit);
			UpdateRoot(LoadedFile.RootChunk, OldName, NewName);
			Save(false);
		}

		/// <summary>
		/// Looks only at the direct children of the given branch. Name and DrawableName are checked
		/// separately, and each is renamed only when it exactly equals OldName.
		/// </summary>
		public void UpdateScenegraph(Chunk RootChunk, string OldName, string NewName)
		{
			foreach (Chunk Chunk in RootChunk.Children)
			{
				if (Chunk.IsType(Pure3D.Chunk.Types.OldScenegraphDrawable, typeof(OldScenegraphDrawableChunk)))
				{
					OldScenegraphDrawableChunk OldScenegraphDrawableChunk = (OldScenegraphDrawableChunk)Chunk;
					if (Strings.StrComp(OldScenegraphDrawableChunk.Name, OldName, CompareMethod.Binary) == 0)
					{
						OldScenegraphDrawableChunk.SetName(NewName, ChangeReasons.Edit);
					}
					if (Strings.StrComp(OldScenegraphDrawableChunk.DrawableName, OldName, CompareMethod.Binary) == 0)
					{
						OldScenegraphDrawableChunk.DrawableName = NewName;
						OldScenegraphDrawableChunk.OnDataChanged(ChangeReasons.Edit);
					}
				}
			}
		}

		private void MainWindow_DragLeave(object sender, EventArgs e)
		{
			if (DropTargetHelper != null)
			{
				DropTargetHelper.DragLeave();
			}
		}
		
		private void MainWindow_DragOver(object sender, DragEventArgs e)
		{
			if (DropTargetHelper != null)
			{
				Point Location = new Point(e.X, e.Y);
				DropTargetHelper.DragOver(ref Location, (int)e.Effect);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void UpdateTitle()
		{
			// The build number is added only when it is above zero. Example: version 1.2.0 shows
			// "1.2", and 1.2.3 shows "1.2.3".
			string FullVersion = My.MyProject.Application.Info.Version.Major.ToString() + "." + My.MyProject.Application.Info.Version.Minor.ToString();
			if (My.MyProject.Application.Info.Version.Build > 0)
			{
				FullVersion += "." + My.MyProject.Application.Info.Version.Build.ToString();
			}
			// The file name is put before the application title only once a path is known.
			if (LoadedPath != null)
			{
				Text = Path.GetFileName(LoadedPath) + " - " + My.MyProject.Application.Info.Title + " " + FullVersion;
			}
			else
			{
				Text = My.MyProject.Application.Info.Title + " " + FullVersion;
			}
		}

		private void MainWindow_Load(object sender, EventArgs e)
		{
			try
			{
				// Creating the COM helper can fail with COMException. In that case the helper
				// stays null and drag and drop work without it.
				DropTargetHelper = (IDropTargetHelper)new DragDropHelper();
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				DropTargetHelper = null;
			}
			UpdateTitle();
			// Only the first command-line argument is loaded, and any error goes to LoadFile's
			// error message.
			if (My.MyProject.Application.CommandLineArgs.Count > 0)
			{
				LoadFile(My.MyProject.Application.CommandLineArgs[0]);
			}
			// The lock is released only at the end, so the control handlers stay quiet during
			// startup and any command-line load.
			UpdateLock.Unlock();
		}

		/// <summary>
		/// After the user edits the name, the check box shows whether the name still exactly
		/// matches the file name. The lock stops CheckBox1_CheckedChanged from writing the text
		/// back.
		/// </summary>
		private void TextBox2_TextChanged(object sender, EventArgs e)
		{
			if (UpdateLock.IsLocked())
			{
				return;
			}
			UpdateLock.Lock();
			CheckBox1.Checked = Strings.StrComp(TextBox2.Text, Path.GetFileNameWithoutExtension(LoadedPath), CompareMethod.Binary) == 0;
			UpdateLock.Unlock();
		}

		/// <summary>
		/// Only checking the box acts, copying the file name without its extension into the name
		/// box. Unchecking it leaves the text unchanged.
		/// </summary>
		private void CheckBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLock.IsLocked())
			{
				return;
			}
			if (CheckBox1.Checked)
			{
				UpdateLock.Lock();
				TextBox2.Text = Path.GetFileNameWithoutExtension(LoadedPath);
				UpdateLock.Unlock();
			}
		}
	}
}

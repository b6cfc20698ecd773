/*
 * Drives MainWindow end to end. Each test writes car files into its own temporary folder and
 * starts the window with a command line set through reflection. It then checks the controls, the
 * loaded flags or the saved bytes. Load and Save use Pure3D.File directly, so a file can be
 * checked without the window or any message box. Dispose closes every window a test started and
 * deletes its folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalnoZo.Radical.HitAndRun.CarRenamer.My;
using Pure3D;
using Xunit;

namespace DalnoZo.Radical.HitAndRun.CarRenamer.Tests
{
	/// <summary>
	/// Each job of the program, through MainWindow as the application starts it. No test may
	/// reach a TaskMessage box unless Answer is running: it would wait for a click for ever.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own random folder and
		/// no test sees another's files.
		/// </summary>
		private readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly List<Form> Windows = new List<Form>();
		
		public MainWindowTests()
		{
			Directory.CreateDirectory(Folder);
		}
		
		public void Dispose()
		{
			Windows.ForEach(Window => Window.Dispose());
			Directory.Delete(Folder, true);
		}
		
		private string Write(string Name, byte[] Bytes)
		{
			string Path = System.IO.Path.Combine(Folder, Name);
			System.IO.File.WriteAllBytes(Path, Bytes);
			return Path;
		}
		
		/// <summary>Starts the main window as the program does, with this command line.</summary>
		private MainWindow Start(params string[] CommandLine)
		{
			// Sets the non-public InternalCommandLine of MyProject.Application, so the window
			// created next sees these arguments. The value stays on that shared object until the
			// next Start.
			typeof(MyApplication).GetProperty("InternalCommandLine", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MyProject.Application, new ReadOnlyCollection<string>(CommandLine));
			MainWindow Window = new MainWindow();
			Windows.Add(Window);
			// Tests check the window right after Start, so the command-line file must already be
			// open when Show returns.
			Window.Show();
			return Window;
		}
		
		private static IEnumerable<Chunk> AllChunks(Chunk Chunk)
		{
			// Yields the chunk, then its descendants depth first in file order, which is the order
			// the save test compares names in.
			return new[] { Chunk }.Concat(Chunk.Children.SelectMany(AllChunks));
		}
		
		private static Pure3D.File Load(byte[] Bytes)
		{
			Pure3D.File File = new Pure3D.File(null);
			// Load takes both types by ref. They start at RZ here and are never read back.
			FileTypes ContainerType = FileTypes.RZ, DataType = FileTypes.RZ;
			File.Load(new MemoryStream(Bytes), ref ContainerType, ref DataType);
			return File;
		}
		
		private static byte[] Save(Pure3D.File File)
		{
			MemoryStream Stream = new MemoryStream();
			File.Write(Stream);
			return Stream.ToArray();
		}
		
		private static void Drag(MainWindow Window, string Handler, DragEventArgs Event)
		{
			// Calls the private drag handler by name, with the window as sender, because a test
			// cannot perform a real drag.
			typeof(MainWindow).GetMethod(Handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Window, new object[] { Window, Event });
		}
		
		/// <summary>Answers every message box that opens with Result until the timer is stopped.</summary>
		private static Timer Answer(DialogResult Result)
		{
			Timer Timer = new Timer { Interval = 100 };
			// Ticks every 100 ms on the UI thread and gives every open form other than a
			// MainWindow this DialogResult. The caller stops it by disposing the returned timer.
			Timer.Tick += (Sender, Event) => Application.OpenForms.Cast<Form>().Where(Form => !(Form is MainWindow)).ToList().ForEach(Box => Box.DialogResult = Result);
			Timer.Start();
			return Timer;
		}
		
		[Fact]
		public void StartShowsTheTitleAndDisabledControls()
		{
			// With no file loaded, the title is the assembly title plus " 1.0" and every control
			// for a car is disabled.
			MainWindow Window = Start();
			Assert.Equal(typeof(MainWindow).Assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title + " 1.0", Window.Text);
			Assert.False(Window.TextBox2.Enabled || Window.CheckBox1.Enabled || Window.NumericUpDown1.Enabled || Window.Button1.Enabled);
		}
		
		[Fact]
		public void CommandLineOpensTheCar()
		{
			MainWindow Window = Start(Write("car.p3d", CarFiles.Car("car")));
			Assert.Equal("car", Window.TextBox2.Text);
			// 12 is the first camera chunk's index in CarFiles.Car. The name found matches the
			// file name, so the check box is ticked.
			Assert.Equal(12, Window.NumericUpDown1.Value);
			Assert.True(Window.CheckBox1.Checked && Window.Button1.Enabled);
			Assert.StartsWith("car.p3d - ", Window.Text);
		}
		
		[Fact]
		public void DropOpensOneFileAndRefusesTwo()
		{
			MainWindow Window = Start();
			string Path = Write("car.p3d", CarFiles.Car("car"));
			DragEventArgs Two = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Path, Path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
			Drag(Window, "MainWindow_DragEnter", Two);
			// More than one dropped path is refused with no effect. A single path is accepted as a
			// move, and dropping it loads the file.
			Assert.Equal(DragDropEffects.None, Two.Effect);
			DragEventArgs One = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
			Drag(Window, "MainWindow_DragEnter", One);
			Assert.Equal(DragDropEffects.Move, One.Effect);
			Drag(Window, "MainWindow_DragDrop", One);
			Assert.Equal("car", Window.TextBox2.Text);
		}
		
		[Fact]
		public void UseFileNameFollowsTheNameBothWays()
		{
			MainWindow Window = Start(Write("van.p3d", CarFiles.Car("car")));
			// The file is named van but holds car. Ticking the box copies the file name in, typing
			// another name unticks it, and typing the file name again ticks it back.
			Assert.False(Window.CheckBox1.Checked);
			Window.CheckBox1.Checked = true;
			Assert.Equal("van", Window.TextBox2.Text);
			Window.TextBox2.Text = "bus";
			Assert.False(Window.CheckBox1.Checked);
			Window.TextBox2.Text = "van";
			Assert.True(Window.CheckBox1.Checked);
		}
		
		[Fact]
		public void SaveRenamesEveryDerivedNameAndSetsTheCameraIndexes()
		{
			string Path = Write("car.p3d", CarFiles.Car("car"));
			MainWindow Window = Start(Path);
			Window.TextBox2.Text = "van";
			Window.NumericUpDown1.Value = 20;
			Window.Button1.PerformClick();
			
			// The save overwrites the loaded file in place, little-endian, as the first four bytes
			// show.
			byte[] Saved = System.IO.File.ReadAllBytes(Path);
			Assert.Equal(new byte[] { 0x50, 0x33, 0x44, 0xFF }, Saved.Take(4));
			string[] Names = AllChunks(Load(Saved).RootChunk).Select(Chunk =>
				Chunk is OldScenegraphDrawableChunk Drawable ? Drawable.Name + "/" + Drawable.DrawableName :
				Chunk is NamedChunk Named ? Named.Name :
				Chunk is ShaderTextureParamChunk Param ? Param.Value :
				Chunk is OldPrimGroupChunk PrimGroup ? PrimGroup.ShaderName :
				Chunk is OldFrameControllerChunk Controller ? Controller.HierarchyName :
				Chunk is CarCameraDataChunk Camera ? Camera.Index.ToString() : null).Where(Name => Name != null).ToArray();
			// Every name containing "car" is renamed, while "graph" and "root" stay. The second
			// camera keeps its distance of 256 from the first: 268 - 12 = 276 - 20.
			Assert.Equal(new[] { "vanHoodDam.bmp", "vanHoodNorm_m", "vanHoodNorm.bmp", "vanShape", "van_m", "van", "vanShape", "graph", "root", "van/van", "van", "van", "van", "van", "vanBV", "vanBV", "20", "276" }, Names);
		}
		
		[Fact]
		public void EveryContainerOpensWithItsFlags()
		{
			MainWindow Window = Start();
			var Files = new[]
			{
				new { Name = "plain.p3d", Bytes = CarFiles.Car("car"), Compressed = false, BigEndian = false, RZ = false },
				new { Name = "big.p3d", Bytes = CarFiles.Car("car", true), Compressed = false, BigEndian = true, RZ = false },
				new { Name = "lzr.p3d", Bytes = CarFiles.Compressed(CarFiles.Car("car"), false), Compressed = true, BigEndian = false, RZ = false },
				new { Name = "lzrbig.p3d", Bytes = CarFiles.Compressed(CarFiles.Car("car", true), true), Compressed = true, BigEndian = true, RZ = false },
				new { Name = "car.p3d.rz", Bytes = CarFiles.RZ(CarFiles.Car("car")), Compressed = false, BigEndian = false, RZ = true },
			};
			foreach (var File in Files)
			{
				// Read first outside the window, where a broken reader fails instead of showing
				// an error box; written back, every container gives the plain file.
				Assert.Equal(CarFiles.Car("car"), Save(Load(File.Bytes)));
				// Clears the name so that each load must fill it anew; otherwise a "car" left over
				// from the last file would pass.
				Window.TextBox2.Text = "";
				Window.LoadFile(Write(File.Name, File.Bytes));
				// Warnings are expected exactly for big-endian files, because the unknown last
				// chunk keeps raw bytes that cannot be turned little-endian. Only LZR counts as
				// Compressed, and only .rz as RZ.
				Assert.Equal(new object[] { File.Name, "car", 12m, File.Compressed, File.BigEndian, File.RZ, File.BigEndian }, new object[] { System.IO.Path.GetFileName(Window.LoadedPath), Window.TextBox2.Text, Window.NumericUpDown1.Value, Window.Compressed, Window.BigEndian, Window.RZ, Window.AnyWarnings() });
			}
		}
		
		[Fact]
		public void FixNameRenamesOnlyTheKnownNames()
		{
			MainWindow Window = Start();
			// Null means the name is left alone: a shader-style name is not a texture name, and
			// the old name must match including its case.
			Assert.Equal("vanDoorPNorm.bmp", Window.FixName(MainWindow.NameType.Texture, "carDoorPNorm.bmp", "car", "van"));
			Assert.Equal("vanRoof_m", Window.FixName(MainWindow.NameType.Shader, "carRoof_m", "car", "van"));
			Assert.Equal("vanShape", Window.FixName(MainWindow.NameType.Mesh, "carShape", "car", "van"));
			Assert.Null(Window.FixName(MainWindow.NameType.Texture, "carRoof_m", "car", "van"));
			Assert.Null(Window.FixName(MainWindow.NameType.Mesh, "CarShape", "car", "van"));
		}
		
		[Fact]
		public void FilesThatHoldNoCarOrNoPure3DAreRefused()
		{
			MainWindow Window = Start();
			Assert.Equal("This is not a car.", Assert.Throws<NotSupportedException>(() => Window.LoadFile(Load(CarFiles.Car("car", WithPhysics: false)), "car.p3d")).Message);
			Assert.Throws<InvalidDataException>(() => Load(new byte[] { 1, 2, 3, 4 }));
			byte[] Broken = CarFiles.Car("car");
			// Byte 8 is the low byte of the root's total size, so one more makes the root run past
			// the end of the file.
			Broken[8]++;
			Assert.Throws<InvalidDataException>(() => Load(Broken));
			
			// A cancelled question or an error box leaves the loaded .rz file, flags included.
			Window.LoadFile(Write("car.p3d.rz", CarFiles.RZ(CarFiles.Car("car"))));
			using (Timer Timer = Answer(DialogResult.Cancel))
			{
				// odd.p3d differs from the default car only in its second camera index, 300
				// instead of 268. none.p3d lacks the physics chunk and is not a car. Neither load
				// may replace the .rz file.
				Window.LoadFile(Write("odd.p3d", CarFiles.Car("odd", FarIndex: 300)));
				Window.LoadFile(Write("none.p3d", CarFiles.Car("none", WithPhysics: false)));
			}
			Assert.Equal(new object[] { "car.p3d.rz", "car", true }, new object[] { System.IO.Path.GetFileName(Window.LoadedPath), Window.TextBox2.Text, Window.RZ });
		}
	}
}

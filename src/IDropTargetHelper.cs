using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	/// <summary>
	/// The Windows shell's drag-image helper interface, with the members this program calls.
	/// </summary>
	[ComImport, Guid("4657278B-411B-11D2-839A-00C04FD918D0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDropTargetHelper
	{
		void DragEnter(IntPtr hwndTarget, IDataObject DataObject, ref Point Point, int Effect);
		void DragLeave();
		void DragOver(ref Point Point, int Effect);
		void Drop(IDataObject DataObject, ref Point Point, int Effect);
	}
}

// Stand-in for the Windows shell's drag-image helper, a COM class that Mono cannot create. It
// implements IDropTargetHelper so that drag and drop runs its whole path; it draws no drag image.
using System;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	public class DragDropHelper : IDropTargetHelper
	{
		public void DragEnter(IntPtr hwndTarget, IDataObject DataObject, ref Point Point, int Effect)
		{
		}
		
		public void DragLeave()
		{
		}
		
		public void DragOver(ref Point Point, int Effect)
		{
		}
		
		public void Drop(IDataObject DataObject, ref Point Point, int Effect)
		{
		}
	}
}

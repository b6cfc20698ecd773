/*
 * Shows a Windows Forms message box through the program's own enums, whose values equal the
 * matching Windows Forms values, so Show converts both ways by plain casts.
 */
using System.Windows.Forms;

namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	/// <summary>
	/// The program's question and error box, shown as a Windows Forms message box; Show returns
	/// the button pressed.
	/// </summary>
	public static class TaskMessage
	{
		public enum TaskMessageIcon
		{
			Error = MessageBoxIcon.Error,
			Warning = MessageBoxIcon.Warning,
		}
		public enum TaskMessageButtons
		{
			OK = MessageBoxButtons.OK,
			OKCancel = MessageBoxButtons.OKCancel,
			YesNo = MessageBoxButtons.YesNo,
		}
		public enum TaskMessageResult
		{
			OK = DialogResult.OK,
			Cancel = DialogResult.Cancel,
			Yes = DialogResult.Yes,
			No = DialogResult.No,
		}
		
		public static TaskMessageResult Show(IWin32Window Owner, TaskMessageIcon Icon, TaskMessageButtons Buttons, string Text, string Caption, bool RightAlign, bool RtlReading)
		{
			// Each flag adds its MessageBoxOptions bit or nothing, so with both false the options
			// are 0 and the box keeps its default left-to-right layout.
			MessageBoxOptions Options = (RightAlign ? MessageBoxOptions.RightAlign : 0) | (RtlReading ? MessageBoxOptions.RtlReading : 0);
			// The first button is always the default, so Enter picks OK or Yes.
			return (TaskMessageResult)MessageBox.Show(Owner, Text, Caption, (MessageBoxButtons)Buttons, (MessageBoxIcon)Icon, MessageBoxDefaultButton.Button1, Options);
		}
	}
}

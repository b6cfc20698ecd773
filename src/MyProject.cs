using System;
using Microsoft.VisualBasic.ApplicationServices;

namespace DalnoZo.Radical.HitAndRun.CarRenamer.My
{
	/// <summary>
	/// The start of the program, laid out as Visual Basic's application framework lays it out:
	/// MyProject.Application is the application, and its main form is a new MainWindow.
	/// </summary>
	internal static class MyProject
	{
		internal static readonly MyApplication Application = new MyApplication();
	}
	
	internal class MyApplication : WindowsFormsApplicationBase
	{
		[STAThread]
		internal static void Main(string[] Args)
		{
			MyProject.Application.Run(Args);
		}
		
		protected override void OnCreateMainForm()
		{
			MainForm = new MainWindow();
		}
	}
}

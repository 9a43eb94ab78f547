using System;
using System.Windows.Forms;
using LantaZo;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace PrideDex
{
	static class Program
	{
		/// <summary>
		/// The log is initialized first, since every class logs from its first line on.
		/// </summary>
		[STAThread]
		static void Main()
		{
			ClientEntities.InitializeLogger();
			Application.Run(new Controller().Initialize());
		}
	}
}

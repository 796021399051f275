// The host's part: a 640x480 window stands for the pendant's screen, into which the framework
// would load the panel.
using System;
using System.Drawing;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Tps.ControlPanel;

static class Program
{
	[STAThread]
	static void Main()
	{
		Form screen = new Form();
		screen.ClientSize = new Size(640, 480);
		screen.Text = "Supervision";
		TpsControlPanelExeSettings panel = new TpsControlPanelExeSettings();
		panel.Install(null, null);
		panel.ShowMe(screen);
		panel.Disposed += delegate { screen.Close(); };
		Application.Run(screen);
	}
}

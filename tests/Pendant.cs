using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.ControlPanel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The panel as the example opens it, on a state file of the test's own: the example's state
/// with the given key=value lines in place of its own.
/// </summary>
public sealed class Pendant : IDisposable
{
	// The names that the panel gives its level buttons and task list.
	public const string PathIncr = "ConPanSupPathSupIncrBtn", PathDecr = "ConPanSupPathSupDecrBtn";
	public const string JogIncr = "ConPanSupJogSupIncrBtn", JogDecr = "ConPanSupJogSupDecrBtn", Tasks = "ConPanSupTaskCbox";

	public readonly string StatePath = Path.GetTempFileName();
	public readonly Form Screen = new Form();
	public readonly TpsControlPanelExeSettings Panel;
	public readonly List<string> NonMotionMessages = new List<string>();

	public Pendant(params string[] lines)
	{
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "controller.txt"), StatePath, true);
		Set(lines);
		Environment.SetEnvironmentVariable("DCL_CONTROLLER", StatePath);
		TafReflector.SubscribeCategory(this, _onNonMotion, "NONMOTIONEXECUTION_CHANGED");
		Screen.ClientSize = new Size(640, 480);
		Screen.Show();
		Panel = new TpsControlPanelExeSettings();
		Panel.Install(null, null);
		Panel.ShowMe(Screen);
		Pump(() => false, 100);
	}

	/// <summary>
	/// Changes the state file from outside the program, as another client of the controller.
	/// </summary>
	public void Set(params string[] lines)
	{
		List<string> state = File.ReadAllLines(StatePath).ToList();
		foreach(string line in lines)
		{
			state[state.FindIndex(l => l.StartsWith(line.Split('=')[0] + "="))] = line;
		}
		File.WriteAllLines(StatePath, state);
	}

	public string State(string key)
	{
		return File.ReadAllLines(StatePath).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
	}

	public T Field<T>(string name)
	{
		return (T)typeof(TpsControlPanelExeSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Panel);
	}

	/// <summary>
	/// A control by the name that the panel gives it, else by its field.
	/// </summary>
	public Control Get(string name)
	{
		return Panel.Controls.Find(name, true).FirstOrDefault() ?? Field<Control>(name);
	}

	public void Click(string name)
	{
		_press(Get(name));
	}

	/// <summary>
	/// Presses the command bar's item with this text.
	/// </summary>
	public void Command(string text)
	{
		_press(_all(Panel).OfType<Button>().First(b => b.Text == text && b.Parent.Name != "GTPUMessageBox"));
	}

	public string Text(string name)
	{
		return Get(name).Text;
	}

	/// <summary>
	/// The caption of the message box shown over the panel, or null.
	/// </summary>
	public string Message
	{
		get
		{
			Control box = _all(Screen).FirstOrDefault(c => c.Name == "GTPUMessageBox");
			return box == null ? null : box.Controls[0].Text;
		}
	}

	public void AcknowledgeMessage()
	{
		_press(_all(Screen).First(c => c.Name == "GTPUMessageBox").Controls.OfType<Button>().Single());
	}

	public bool Pump(Func<bool> done, int milliseconds = 5000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while(!done() && DateTime.Now < end)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(20);
		}
		return done();
	}

	public void Dispose()
	{
		TafReflector.UnsubscribeCategory(this, _onNonMotion, "NONMOTIONEXECUTION_CHANGED");
		Screen.Dispose();
		File.Delete(StatePath);
	}

	private void _onNonMotion(object sender, TafReflectionMessage msg)
	{
		NonMotionMessages.Add((string)msg.Data);
	}

	private static void _press(Control control)
	{
		if(control is RadioButton)
		{
			((RadioButton)control).PerformClick();
		}
		else
		{
			((Button)control).PerformClick();
		}
	}

	private static IEnumerable<Control> _all(Control root)
	{
		return root.Controls.Cast<Control>().SelectMany(c => new[] {c}.Concat(_all(c)));
	}
}

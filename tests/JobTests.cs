/*
 * Tests drive the supervision panel through Pendant, which opens the panel on a private copy of
 * the controller's state file. The tests check what the panel shows and what it writes back to
 * that file. A test acts by pressing controls found by name or field, by changing the file from
 * outside, or by sending a bus message. Changes made from outside reach the panel from a polling
 * thread, so those checks pump the UI until they hold or time out.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Taf.Base;
using Xunit;
using static Pendant;

/// <summary>
/// One test a job of the panel, through the panel as the example opens it.
/// </summary>
public class JobTests
{
	[Fact]
	public void OpenListsEligibleTasksWithTheFirstSelected()
	{
		using(Pendant p = new Pendant())
		{
			ComboBox tasks = (ComboBox)p.Get(Tasks);
			// The tasks and levels come from the copied controller.txt; the first task starts at
			// path 100 and jog 150.
			Assert.Equal(new[] {"T_ROB1", "T_ROB2"}, tasks.Items.Cast<object>().Select(i => i.ToString()));
			Assert.Equal(0, tasks.SelectedIndex);
			Assert.True(p.Field<RadioButton>("_rdPathSupOn").Checked);
			Assert.Equal("100", p.Text("_textboxPathSup"));
			Assert.True(p.Field<RadioButton>("_rdJogSupOn").Checked);
			Assert.Equal("150", p.Text("_textboxJogSup"));
			Assert.True(p.Field<RadioButton>("_rdNonMotExeOff").Checked);
			Panel supervision = p.Field<Panel>("_pnlSupervision");
			using(Bitmap screen = new Bitmap(640, 480))
			{
				p.Panel.MainPanel.DrawToBitmap(screen, new Rectangle(0, 0, 640, 480));
				// This expects black one column left of the supervision panel, 50 pixels below its
				// top, so a line is drawn beside the panel.
				Assert.Equal(Color.Black.ToArgb(), screen.GetPixel(supervision.Left - 1, supervision.Top + 50).ToArgb());
			}
		}
	}

	[Fact]
	public void AnotherTaskShowsItsSettingsAndKeepsTheEditsOfTheTaskLeft()
	{
		using(Pendant p = new Pendant())
		{
			// The first task is raised to 105 before switching, and the later check finds 105
			// again, so edits are held per task and not lost when the selection changes.
			p.Click(PathIncr);
			((ComboBox)p.Get(Tasks)).SelectedIndex = 1;
			Assert.Equal("80", p.Text("_textboxPathSup"));
			Assert.Equal("120", p.Text("_textboxJogSup"));
			Assert.True(p.Field<RadioButton>("_rdPathSupOff").Checked);
			((ComboBox)p.Get(Tasks)).SelectedIndex = 0;
			Assert.Equal("105", p.Text("_textboxPathSup"));
			Assert.Equal("150", p.Text("_textboxJogSup"));
		}
	}

	[Fact]
	public void PathSupervisionStepsItsLevelAndTurnsOff()
	{
		using(Pendant p = new Pendant())
		{
			// From 100, one increase gives 105 and two decreases give 95, so each press steps by
			// 5.
			p.Click(PathIncr);
			Assert.Equal("105", p.Text("_textboxPathSup"));
			p.Click(PathDecr);
			p.Click(PathDecr);
			Assert.Equal("95", p.Text("_textboxPathSup"));
			p.Click("_rdPathSupOff");
			Assert.False(p.Get(PathIncr).Enabled);
			p.Command("OK");
			Assert.Equal("95", p.State("unit.ROB_1.path_level"));
			Assert.Equal("False", p.State("unit.ROB_1.path_on"));
		}
	}

	[Fact]
	public void JogSupervisionStepsItsLevelAndTurnsOff()
	{
		using(Pendant p = new Pendant())
		{
			// 150 less one step of 5 gives 145.
			p.Click(JogDecr);
			Assert.Equal("145", p.Text("_textboxJogSup"));
			p.Click("_rdJogSupOff");
			Assert.False(p.Get(JogDecr).Enabled);
			p.Command("OK");
			Assert.Equal("145", p.State("unit.ROB_1.jog_level"));
			Assert.Equal("False", p.State("unit.ROB_1.jog_on"));
		}
	}

	[Fact]
	public void NonMotionExecutionShowsOnForUnlimitedLoopAndTurnsOff()
	{
		// The given line replaces the copied file's own, so the panel opens with the unlimited
		// loop, which shows as On.
		using(Pendant p = new Pendant("non_motion_execution=EXECUTE_IN_UNLIMITED_LOOP"))
		{
			Assert.True(p.Field<RadioButton>("_rdNonMotExeOn").Checked);
			p.Click("_rdNonMotExeOff");
			p.Command("OK");
			Assert.Equal("EXECUTE_LAST_INSTRUCTION_ONLY", p.State("non_motion_execution"));
			// Turning it off also sends one OFF message on the bus, which Pendant collects.
			Assert.Equal(new[] {"OFF"}, p.NonMotionMessages);
		}
	}

	[Fact]
	public void OkWritesEveryTaskAndTheNonMotionModeUnderMastershipThenCloses()
	{
		using(Pendant p = new Pendant())
		{
			// The path level of ROB_1 goes from 100 to 95, and on the second task the jog level
			// goes from 120 to 125, so OK writes both units and not only the one shown.
			p.Click(PathDecr);
			((ComboBox)p.Get(Tasks)).SelectedIndex = 1;
			p.Click(JogIncr);
			p.Click("_rdNonMotExeOn");
			p.Command("OK");
			Assert.True(p.Panel.IsDisposed);
			Assert.Equal("95", p.State("unit.ROB_1.path_level"));
			Assert.Equal("125", p.State("unit.ROB_2.jog_level"));
			Assert.Equal("EXECUTE_IN_UNLIMITED_LOOP", p.State("non_motion_execution"));
			Assert.Equal(new[] {"ON"}, p.NonMotionMessages);
			// The mastership was released: the mode can no longer be written.
			Assert.Throws<DRAVEVIO.Robotics.Dcl.GeneralException>(() => new DRAVEVIO.Robotics.Dcl.Motion.Motion().RobNonMotionExecutionMode = 0);
		}
	}

	[Fact]
	public void CancelClosesAndWritesNothing()
	{
		using(Pendant p = new Pendant())
		{
			// The whole file text is compared, so any write, even of an unchanged value, fails the
			// test.
			string before = System.IO.File.ReadAllText(p.StatePath);
			p.Click(PathIncr);
			p.Click("_rdNonMotExeOn");
			p.Command("Cancel");
			Assert.True(p.Panel.IsDisposed);
			Assert.Equal(before, System.IO.File.ReadAllText(p.StatePath));
		}
	}

	[Fact]
	public void RefreshAndAConfigurationChangeReadTheLevelsAndModeAgain()
	{
		using(Pendant p = new Pendant())
		{
			p.Set("unit.ROB_1.path_level=200", "unit.ROB_2.jog_level=50", "non_motion_execution=EXECUTE_IN_UNLIMITED_LOOP");
			// Refresh reads every task again: the second task shows 50 without another command.
			p.Command("Refresh");
			Assert.Equal("200", p.Text("_textboxPathSup"));
			Assert.True(p.Field<RadioButton>("_rdNonMotExeOn").Checked);
			((ComboBox)p.Get(Tasks)).SelectedIndex = 1;
			Assert.Equal("50", p.Text("_textboxJogSup"));
			((ComboBox)p.Get(Tasks)).SelectedIndex = 0;
			Assert.Equal("200", p.Text("_textboxPathSup"));
			p.Set("unit.ROB_1.jog_level=60");
			// Without Refresh, a change reaches the panel only through the poll on another thread,
			// so the UI is pumped for up to 5 seconds until the box shows 60.
			Assert.True(p.Pump(() => p.Text("_textboxJogSup") == "60"));
		}
	}

	[Fact]
	public void RunningProgramDisablesSupervisionUntilItStops()
	{
		using(Pendant p = new Pendant())
		{
			p.Set("execution=RUNNING");
			// The execution change arrives from the polling thread, so this waits; the other
			// controls are checked only after the path panel has turned off.
			Assert.True(p.Pump(() => !p.Field<Panel>("_pnlPathSup").Enabled));
			Assert.False(p.Field<Panel>("_pnlJogSup").Enabled);
			Assert.False(p.Get(PathIncr).Enabled);
			p.Set("execution=STOPPED");
			Assert.True(p.Pump(() => p.Field<Panel>("_pnlPathSup").Enabled));
			Assert.True(p.Get(JogIncr).Enabled);
		}
	}

	[Fact]
	public void WithoutRightsALevelButtonOnlyShowsAccessDenied()
	{
		// An empty rights list grants nothing, so a level button shows the denial and the level
		// stays at 100.
		using(Pendant p = new Pendant("rights="))
		{
			p.Click(PathIncr);
			Assert.Equal("Access denied", p.Message);
			Assert.Equal("100", p.Text("_textboxPathSup"));
			p.AcknowledgeMessage();
			Assert.Null(p.Message);
		}
	}

	[Fact]
	public void JogChangedByAnotherViewIsReadAgain()
	{
		using(Pendant p = new Pendant())
		{
			p.Set("unit.ROB_1.jog_on=false");
			// The bus calls its handlers at once on this thread, so the jog setting, read again,
			// shows without pumping.
			TafReflector.SendTafReflectorMessage(new TafReflectionMessage("JOGSUPON_CHANGED", null, this));
			Assert.True(p.Field<RadioButton>("_rdJogSupOff").Checked);
			Assert.False(p.Get(JogIncr).Enabled);
		}
	}
}

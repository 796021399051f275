/*
 * Tests the supervision panel's rules by building a Pendant from setting strings, clicking its
 * controls by name, and asserting on their text and checked, enabled or visible states, the shown
 * message, disposal and the saved state. Each test wraps every Pendant in using, so each case
 * starts from only the settings it passes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Xunit;
using static Pendant;

/// <summary>
/// The rules that the jobs rest on: level stepping, the option, rights and view level, which
/// tasks are listed, and the failures of a save.
/// </summary>
public class RuleTests
{
	[Fact]
	public void LevelsStepToMultiplesOfFiveNeverUnderFiveNorOverTheMaximum()
	{
		// Path level 7 is off the grid of five and jog level 298 is two under the maximum of 300,
		// so the clicks below reach both bounds.
		using(Pendant p = new Pendant("unit.ROB_1.path_level=7", "unit.ROB_1.jog_level=298", "unit.ROB_1.max_level=300"))
		{
			// 7 steps down to 5, and a second decrement stays at 5, the floor.
			p.Click(PathDecr);
			Assert.Equal("5", p.Text("_textboxPathSup"));
			p.Click(PathDecr);
			Assert.Equal("5", p.Text("_textboxPathSup"));
			// 298 plus five would be 303, so it stops at 300; a decrement from there gives 295.
			p.Click(JogIncr);
			Assert.Equal("300", p.Text("_textboxJogSup"));
			p.Click(JogIncr);
			Assert.Equal("300", p.Text("_textboxJogSup"));
			p.Click(JogDecr);
			Assert.Equal("295", p.Text("_textboxJogSup"));
		}
	}

	[Fact]
	public void WithoutTheOptionJogShowsOffLockedAndNoLevelButtons()
	{
		// An empty options list leaves the option out.
		using(Pendant p = new Pendant("options="))
		{
			Assert.True(p.Field<RadioButton>("_rdJogSupOff").Checked);
			Assert.False(p.Field<RadioButton>("_rdJogSupOn").Enabled);
			Assert.False(p.Field<RadioButton>("_rdJogSupOff").Enabled);
			Assert.Empty(p.Panel.Controls.Find(JogIncr, true));
			Assert.Empty(p.Panel.Controls.Find(PathIncr, true));
		}
	}

	[Fact]
	public void RightsAndViewLevelDecideWhatMayBeChanged()
	{
		// With only UAS_CFG_WRITE, the non-motion switch is refused and falls back to Off, but the
		// path level still rises from 100 to 105.
		using(Pendant p = new Pendant("rights=UAS_CFG_WRITE"))
		{
			p.Click("_rdNonMotExeOn");
			Assert.True(p.Field<RadioButton>("_rdNonMotExeOff").Checked);
			Assert.Equal("Access denied", p.Message);
			p.AcknowledgeMessage();
			p.Click(PathIncr);
			Assert.Equal("105", p.Text("_textboxPathSup"));
		}
		// UAS_RAPID_DEBUG is the reverse: the level change is refused and stays at 100, while the
		// non-motion switch goes through without a message.
		using(Pendant p = new Pendant("rights=UAS_RAPID_DEBUG"))
		{
			p.Click(PathIncr);
			Assert.Equal("Access denied", p.Message);
			Assert.Equal("100", p.Text("_textboxPathSup"));
			p.AcknowledgeMessage();
			p.Click("_rdNonMotExeOn");
			Assert.True(p.Field<RadioButton>("_rdNonMotExeOn").Checked);
			Assert.Null(p.Message);
		}
		using(Pendant p = new Pendant("rights=UAS_RAPID_DEBUG", "UASViewLevel.level=Entry"))
		{
			Assert.False(p.Get(PathIncr).Visible);
			Assert.False(p.Field<Panel>("_pnlPathSup").Enabled);
			Assert.True(p.Field<Panel>("_pnlNonMotExe").Enabled);
		}
		// With no rights every panel is disabled, and OK leaves the panel open.
		using(Pendant p = new Pendant("rights=", "UASViewLevel.level=Entry"))
		{
			Assert.False(p.Field<Panel>("_pnlPathSup").Enabled);
			Assert.False(p.Field<Panel>("_pnlJogSup").Enabled);
			Assert.False(p.Field<Panel>("_pnlNonMotExe").Enabled);
			p.Command("OK");
			Assert.False(p.Panel.IsDisposed);
		}
	}

	[Fact]
	public void OnlyChangeableRobotsOnMotionTasksAreListed()
	{
		using(Pendant p = new Pendant("unit.ROB_2.change_allowed=false"))
		{
			Assert.Equal(new[] {"T_ROB1"}, ((ComboBox)p.Get(Tasks)).Items.Cast<object>().Select(i => i.ToString()));
		}
		// When no robot may change, the task list is empty and both level panels are disabled.
		using(Pendant p = new Pendant("unit.ROB_1.change_allowed=false", "unit.ROB_2.change_allowed=false"))
		{
			Assert.Empty(((ComboBox)p.Get(Tasks)).Items);
			Assert.False(p.Field<Panel>("_pnlPathSup").Enabled);
			Assert.False(p.Field<Panel>("_pnlJogSup").Enabled);
		}
	}

	[Fact]
	public void AFailedSaveShowsWhyAndOnlyAFailedNonMotionWriteCloses()
	{
		using(Pendant p = new Pendant())
		{
			// Deleting the state file makes the save fail; a failed supervision save keeps the
			// panel open.
			File.Delete(p.StatePath);
			p.Command("OK");
			Assert.Equal("Supervision not saved", p.Message);
			Assert.False(p.Panel.IsDisposed);
		}
		using(Pendant p = new Pendant("rights=UAS_RAPID_DEBUG"))
		{
			// A failed non-motion write reports too, but the panel closes once the message is
			// acknowledged.
			p.Click("_rdNonMotExeOn");
			File.Delete(p.StatePath);
			p.Command("OK");
			Assert.Equal("Non motion execution not saved", p.Message);
			Assert.False(p.Panel.IsDisposed);
			p.AcknowledgeMessage();
			Assert.True(p.Panel.IsDisposed);
		}
		using(Pendant p = new Pendant())
		{
			// A plain OK saves, closes, posts no non-motion message and stores
			// EXECUTE_LAST_INSTRUCTION_ONLY.
			p.Command("OK");
			Assert.True(p.Panel.IsDisposed);
			Assert.Empty(p.NonMotionMessages);
			Assert.Equal("EXECUTE_LAST_INSTRUCTION_ONLY", p.State("non_motion_execution"));
		}
	}
}

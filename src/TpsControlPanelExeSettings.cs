/*
 * Builds a control-panel dialog for each robot motion task. It shows and edits whether path and
 * jog supervision are on and at what level, along with the controller's non-motion execution mode.
 * The constructor creates the controls, reads the user's rights, and loads one
 * TaskSupervisionSettings per eligible robot unit into an array whose order matches the task combo
 * box. It then applies the enable rules in _disableControls. Edits flow through field copies of
 * the selected task into that array, and OK writes every task's entry and then the non-motion
 * mode. Controller configuration and RAPID execution events, plus one reflector category, keep the
 * view current on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Tps.Controls;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;

namespace DRAVEVIO.Robotics.Tps.ControlPanel
{
	/// <summary>
	/// Summary description for TpsControlPanelExeSettings.
	/// </summary>
	[TacControlPanelInfo("VIEWCPES_TXT_TITLE",
		"VIEWCPES_TXT_COMMENT", "TpsControlPanelExeSettings.dll",
		"DRAVEVIO.Robotics.Tps.ControlPanel.TpsControlPanelExeSettings", 
		ImagePath = "\\Tps\\tpu-executionSettings32.png")]
	[Tac(ContainerType=TacContainerType.RAPID)]
	public class TpsControlPanelExeSettings : DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMasterDialog, ITacSetup
	{
		private const string _BASE_URL = "/CONFIG/MOC/MOTION_SUP/";
		private const string _PATH_COL_DETECT_ON = "/path_col_detect_on";
		private const string _PATH_COL_DETECT_LEVEL = "/path_col_detect_level";
		private const string _JOG_COL_DETECT_ON = "/jog_col_detect_on";
		private const string _JOG_COL_DETECT_LEVEL = "/jog_col_detect_level";
		private const string _MOT_SUP_MAX_LEVEL = "/motion_sup_max_level";

		private const string _MOTION_PLANNER = "/CONFIG/MOC/MOTION_PLANNER/";
		private const string _USE_MOTION_SUP = "/use_motion_sup";

		private const string _CAB_TASKS = "/CONFIG/SYS/CAB_TASKS/";
		private const string _MOTION_TASK = "/MotionTask";

		private const string _MECHANICAL_UNIT_GROUP = "/CONFIG/SYS/MECHANICAL_UNIT_GROUP/";
		private const string _USE_MOTION_PLANNER = "/UseMotionPlanner";
		private const string _USE_MECHUNIT_GROUP = "/UseMechanicalUnitGroup";

		private TpsResourceManager _tpsRM;
		/// <summary>
		/// Black brush used by _drawPanelBorder to frame the supervision and execution panels; it
		/// is disposed in Dispose.
		/// </summary>
		private SolidBrush _brush;
		private DRAVEVIO.Robotics.Dcl.Motion.Motion _dclMotion;
		private DRAVEVIO.Robotics.Dcl.Rapid.Rapid _rapid;
		private DRAVEVIO.Robotics.Dcl.Controller _dclController;
		/// <summary>
		/// Level text box last made active, either by receiving focus or by a supervision radio
		/// change; null when both supervisions are off.
		/// </summary>
		private TextBox _target;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox _comboboxTaskSel;
		private Label _lblTask;
		/// <summary>
		/// Upper bound for the increment buttons. It is replaced by the selected task's MaxLevel in
		/// _initControls and on every task switch, and saved back into the previous task's entry
		/// when the selection changes.
		/// </summary>
		private int _motSupMaxLevel = 300;
		/// <summary>
		/// Lower bound for the decrement buttons; nothing in this class changes it.
		/// </summary>
		private int _motSupMinLevel = 5;
		/// <summary>
		/// One entry per eligible robot unit, in the same order as the combo box items, so the
		/// combo's SelectedIndex indexes this array directly.
		/// </summary>
		private TaskSupervisionSettings[] _taskSupSetting;
		/// <summary>
		/// Slot whose values the field copies currently hold. The selection-change handler saves
		/// the fields into this slot before loading the newly selected one.
		/// </summary>
		private int _previousComboboxIndex;
		private Panel _pnlSupervision;
		private Panel _pnlPathSup;
		private Label _lblPathSupTitle;
		private Label _lblPathSupLevelTitle;
		private RadioButton _rdPathSupOff;
		private RadioButton _rdPathSupOn;
		private TextBox _textboxPathSup;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btnPathSupIncr;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btnPathSupDecr;
		private Panel _pnlJogSup;
		private Label _lblJogSupTitle;
		private Label _lblJogSupLevelTitle;
		private RadioButton _rdJogSupOff;
		private RadioButton _rdJogSupOn;
		private TextBox _textboxJogSup;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btnJogSupIncr;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _btnJogSupDecr;
		private Panel _pnlExeSettings;
		private Label _lblExeSettings;
		private Label _lblNonMotExe;
		private Label _lblNonServoExe;
		private Label _lblNonIOExe;
		private Panel _pnlNonMotExe;
		private Panel _pnlNonServoExe;
		private Panel _pnlNonIOExe;
		private RadioButton _rdNonMotExeOn;
		private RadioButton _rdNonMotExeOff;
		private RadioButton _rdNonServoExeOn;
		private RadioButton _rdNonServoExeOff;
		private RadioButton _rdNonIOExeOn;
		private RadioButton _rdNonIOExeOff;
		/// <summary>
		/// View level string read from the system settings; _disableControls compares it with the
		/// name of the Entry view level.
		/// </summary>
		private string _UASViewLevel = string.Empty;
		/// <summary>
		/// Working copies of the selected task's flags and levels. The radio and step handlers keep
		/// the array entry at the selected index in step with them.
		/// </summary>
		private bool _pathSupOn;
		private int _pathSupLevel;
		private bool _jogSupOn;
		private int _jogSupLevel;
		/// <summary>
		/// True when the controller reports the option checked in the constructor. Without it the
		/// step buttons are neither wired nor added, and jog supervision is forced off.
		/// </summary>
		private bool _colDectInstalled;
		/// <summary>
		/// Results of the rights checks. Every test in this class treats a null grant as lacking
		/// that right.
		/// </summary>
		private DRAVEVIO.Robotics.Dcl.Controller.Grant _grantCFG;
		private DRAVEVIO.Robotics.Dcl.Controller.Grant _grantDEBUG;
		private DRAVEVIO.Robotics.Dcl.Cfg.Cfg _cfg;

		public TpsControlPanelExeSettings()
		{
			try
			{
				_tpsRM =new TpsResourceManager();
				_brush = new SolidBrush(Color.Black);
				MainPanel.Paint+=new PaintEventHandler(MainPanel_Paint);
				Icon = _tpsRM.GetImage ("tpu-executionSettings16.png");

				InitializeComponent();
			
				_dclController = new DRAVEVIO.Robotics.Dcl.Controller();
				// Must be known before _createControlsAndAdjustDerived, which wires the step
				// buttons and the jog On radio only when this is true.
				_colDectInstalled =_dclController.IsOptionPresent ("CODE");
			
				_dclMotion = new DRAVEVIO.Robotics.Dcl.Motion.Motion();
				_rapid = new DRAVEVIO.Robotics.Dcl.Rapid.Rapid();
				_cfg = new DRAVEVIO.Robotics.Dcl.Cfg.Cfg();
				// Both events are handled by marshalling the work onto the UI thread: the
				// configuration handler uses Invoke and the execution handler uses BeginInvoke.
				_cfg.Changed +=  new EventHandler(_cfg_Changed);
				_rapid.ExecutionChange += new DRAVEVIO.Robotics.Dcl.Rapid.Rapid.ExecutionChangeHandler(_rapid_ExecutionChange);

				DclConsole.WriteLine(DclBase.ControllerUrl);

				// Order matters. The controls must exist before _initControls fills them, and the
				// grants read by _getUASInfo must be set before _disableControls picks its branch.
				_createControlsAndAdjustDerived();
				_getUASInfo();
				_initControls();
				// Applies the rights and running-state rules once; each RAPID execution change and
				// each task switch applies them again.
				_disableControls(_rapid.Execution == DRAVEVIO.Robotics.Dcl.Rapid.ExecutionStatus.RUNNING);
				_subscribeTafReflector();
				// Gives fixed names to the task combo box and the four step buttons, so it can
				// only run after they were created.
				ABBinit();
				this.Name = "ConPanSup";
			}
			catch (DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				// Most methods below use the same split: controller errors go to ReThrowException
				// and all other exceptions to GenerateException, each tagged with the method's
				// name.
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this, "TpsControlPanelExeSettings", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this, "TpsControlPanelExeSettings", ex);
			}
		}//end of constructor method

		#region TacSetup members

		/// <summary>
		/// Nothing is undone here; the reflector subscription is dropped in the close paths, and
		/// controller events are dropped in Dispose.
		/// </summary>
		public void Uninstall()
		{
		}

		public bool Install(object tafSite, object initData)
		{
			try 
			{
				// The value is discarded. The read only serves to raise any controller error here,
				// where the catch below decides whether to close the panel.
				string dummy = _dclMotion.ActiveMechUnitName;
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				// For this one error code the panel stops listening and is closed first. The
				// exception is then rethrown on every failure path, so Install never returns true
				// after a caught controller error.
				if(gex.HResult == -(1073436571+97))
				{
					_unsubscribeTafReflector();
					CloseMe();
				}
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException(this,"TpsControlPanelExeSettings.Install", gex);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this, "TpsControlPanelExeSettings.Install", ex);
			}
			return true;
		}
		#endregion TacSetup 

		//Draws border around the panels
		private void _drawPanelBorder(PaintEventArgs pe, Panel panel)
		{
			try
			{
				// The fill reaches one pixel past each edge of the panel, and the panel then
				// paints over its own area, so only a one-pixel black frame stays visible.
				// Example: a panel at (8,15) sized 412x100 gives a fill at (7,14) sized 414x102.
				pe.Graphics.FillRectangle(_brush, panel.Left-1, panel.Top-1, panel.Width+2, panel.Height+2);
}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"_drawPanelBorder", ex);
			}
		}

		private void _initControls()
		{
			try
			{
				// The array is rebuilt first. Items are then added in array order, which keeps
				// combo index and array index equal for every later lookup.
				_readTaskSupSettings();
				foreach (TaskSupervisionSettings taskSupervisionSetting in _taskSupSetting)
				{
					// Each item shows the task name and carries that task's settings object as its
					// tag.
					_comboboxTaskSel.Items.Add(new ComboItemEx(taskSupervisionSetting.MechUnit.Task,taskSupervisionSetting));
				}

				// With no eligible task the combo stays empty, no selection handler is attached,
				// and the supervision controls keep their construction state.
				if(_comboboxTaskSel.Items.Count >0)
				{
					// Index 0 is selected before the SelectedIndexChanged handler is attached, so
					// this first selection does not run the save-into-previous-slot logic.
					_comboboxTaskSel.SelectedIndex = 0;
					this._previousComboboxIndex = this._comboboxTaskSel.SelectedIndex;
					if(_comboboxTaskSel.SelectedIndex <_taskSupSetting.Length)
					{
						this._pathSupOn = _taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupOn;
						// Jog supervision counts as on only when the option is installed, whatever
						// flag the unit reports.
						this._jogSupOn = _taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupOn && _colDectInstalled;
						this._pathSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupLevel;
						this._jogSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupLevel;						
						this._motSupMaxLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].MaxLevel;
					}
					_textboxPathSup.Text = _pathSupLevel.ToString();
					_textboxJogSup.Text = _jogSupLevel.ToString();
					_rdPathSupOn.Checked = _pathSupOn;
					_rdJogSupOn.Checked = _jogSupOn;
					this._comboboxTaskSel.SelectedIndexChanged +=new EventHandler(_comboboxTaskSel_SelectedIndexChanged);
					// Called directly because setting Checked raises CheckedChanged only when the
					// value changes. These calls sync the enabled state of the level controls and
					// write the flags back into entry 0.
					_onRdJogSupOnCheckedChanged(null,null);
					_onRdPathSupOnCheckedChanged(null,null);
				}
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_initControls", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_initControls", ex);
			}
		}//end of _initControls method
		
		private void _readTaskSupSettings()
		{
			try
			{
				// A unit is eligible when it is a robot, connected to a motion task, and allows
				// supervision changes. Every other robot unit object created in this loop is
				// disposed at once.
				ArrayList arraylist = new ArrayList();
				foreach (DRAVEVIO.Robotics.Dcl.Motion.MechUnitInfo mechUnitInfo in _dclMotion.MechUnits)
				{
					if (mechUnitInfo.Type == MechanicalUnitType.Robot)
					{
						DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit = new DRAVEVIO.Robotics.Dcl.Motion.MechUnit(mechUnitInfo);					
						if (mechUnit.MotionTaskConnected )
						{
							if(mechUnit.JogAndPathSupChangeAllowed)
							{
								// Kept units are handed to a settings object, which is disposed
								// later rather than the unit itself.
								TaskSupervisionSettings setting = new TaskSupervisionSettings(mechUnit);
								arraylist.Add(setting);
							}
							else
							{
								mechUnit.Dispose();
							}
						}
						else
						{
							mechUnit.Dispose();
						}
					}
				}//end of foreach loop
				// The array order here sets the combo box order and every index used later. The
				// settings read before, if any, release their units as they are replaced.
				if(_taskSupSetting != null)
				{
					foreach (TaskSupervisionSettings taskSupervisionSetting in _taskSupSetting)
					{
						taskSupervisionSetting.Dispose();
					}
				}
				// An empty list yields an empty array, not null, so later foreach loops over it
				// simply do nothing.
				_taskSupSetting = (TaskSupervisionSettings[])arraylist.ToArray(typeof(TaskSupervisionSettings));
				arraylist.Clear();
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_readTaskSupSettings", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_readTaskSupSettings", ex);
			}
		}//end of _readTaskSupSettings method
		
		private void _updateJogSupSettings()
		{
			try
			{
				if(_taskSupSetting!=null)
				{
					foreach (TaskSupervisionSettings taskSupervisionSetting in _taskSupSetting)
					{
						// Every entry's jog flag is refreshed from its unit. Only the task shown
						// in the combo also reloads its levels and flags into the field copies.
						taskSupervisionSetting.JogSupOn = taskSupervisionSetting.MechUnit.JogSupervisionEnabled;
						// The item's Text is the task name given when the item was built, so this
						// picks out the selected task by name.
						if(((TpsControlPanelExeSettings.ComboItemEx)_comboboxTaskSel.SelectedItem).Text ==taskSupervisionSetting.MechUnit.Task)
						{
							TaskSupervisionSettings mechUnitSetting = new TaskSupervisionSettings(taskSupervisionSetting.MechUnit);
							this._pathSupLevel = taskSupervisionSetting.MechUnit.PathSupervisionLevel;
							this._jogSupLevel = taskSupervisionSetting.MechUnit.JogSupervisionLevel;
							this._pathSupOn = taskSupervisionSetting.MechUnit.PathSupervisionEnabled;
							this._jogSupOn = taskSupervisionSetting.MechUnit.JogSupervisionEnabled;
							// This assignment replaces the one above it: the flag from the
							// settings entry, cleared when the option is missing.
							this._jogSupOn = taskSupervisionSetting.JogSupOn && this._colDectInstalled;
							// Setting the On radio raises its CheckedChanged handler when the
							// value changes and the handler is wired; that handler stores the flag
							// and updates the level controls.
							_rdJogSupOff.Checked = !_jogSupOn;
							_rdJogSupOn.Checked =_jogSupOn;
						}
					}
				}
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_updateJogSupSettings", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_updateJogSupSettings", ex);
			}
		}//end of _updateJogSupSettings method

		private void _subscribeTafReflector()
		{
			try
			{
				// Only the JOGSUPON_CHANGED category is routed to TafReflectorMessage_Recieved.
				// Unsubscribing passes the same handler and category.
				TafReflector.SubscribeCategory(this,new TafReflectorEventHandler(
					this.TafReflectorMessage_Recieved),
					"JOGSUPON_CHANGED"
					);
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_subscribeTafReflector", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_subscribeTafReflector", ex);
			}
		}//end of _subscribeTafReflector method

		private void _unsubscribeTafReflector()
		{
			try
			{
				// Called on each close path shown (OK, Cancel, a failed non-motion save, and the
				// Install error case) so a closing panel stops receiving reflector messages.
				TafReflector.UnsubscribeCategory(this, new TafReflectorEventHandler(
					this.TafReflectorMessage_Recieved),
					"JOGSUPON_CHANGED"
					);
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_unsubscribeTafReflector", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_unsubscribeTafReflector", ex);
			}
		}//end of _unsubscribeTafReflector method

		private void ABBinit()
		{
			_comboboxTaskSel.Name = "ConPanSupTaskCbox";
			_btnJogSupDecr.Name = "ConPanSupJogSupDecrBtn";
			_btnJogSupIncr.Name = "ConPanSupJogSupIncrBtn";
			_btnPathSupDecr.Name = "ConPanSupPathSupDecrBtn";
			_btnPathSupIncr.Name = "ConPanSupPathSupIncrBtn";
		}

		private bool _saveTaskSupervisionSettings()
		{
			try
			{

				// Without the configuration-write grant nothing is written and true is returned,
				// so the OK path goes on to the execution settings.
				if(_grantCFG !=null)
				{
					// Writes every task's entry, not only the selected one, so edits made on other
					// tasks before switching are saved as well.
					foreach (TaskSupervisionSettings taskSupervisionSetting in _taskSupSetting)
					{
						taskSupervisionSetting.WriteDataToController();
					}
				}
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				// One specific error code is reported as access denied; _saveExecutionSettings
				// tests the same code. Any other error shows a save-failed message and is traced.
				// Either way false is returned and the panel stays open.
				if(gex.HResult == -1073445867)
				{
					GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
						_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
						MessageBoxButtons.OK);
				}
				else
				{
					GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWEXES_TXT_SET_TSS_FAILED"),
						_tpsRM.GetString("VIEWEXES_TXT_SET_TSS_FAILED_CAPT"), MessageBoxIcon.Stop, 
						MessageBoxButtons.OK);
					DRAVEVIO.Robotics.Dcl.ExceptionHelp.TraceUnhandledSystemExceptions(this, "_saveTaskSupervisionSettings", gex);
				}
				return false;
			}
			catch(Exception ex)
			{
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWEXES_TXT_SET_TSS_FAILED"),
					_tpsRM.GetString("VIEWEXES_TXT_SET_TSS_FAILED_CAPT"), MessageBoxIcon.Stop, 
					MessageBoxButtons.OK);
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.TraceUnhandledSystemExceptions(this, "_saveTaskSupervisionSettings", ex);
				return false;
			}
			return true;
		}

		private bool _saveExecutionSettings()
		{
			// Records whether mastership was actually taken, so the finally block releases it only
			// in that case.
			bool masterHold = false;

			try
			{
				// Only the non-motion mode is written here, and only with the debug grant; without
				// the grant true is returned without any write.
				if(_grantDEBUG !=null)
				{
					bool doTafReflectorMessage = false;
					string refMsgData = string.Empty; 
					if(_rdNonMotExeOn.Checked)
					{
						// Mastership is requested only when the controller's mode differs from the
						// radio. An unchanged setting therefore costs no mastership request and
						// sends no message.
						if (_dclMotion.RobNonMotionExecutionMode != DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_IN_UNLIMITED_LOOP)
						{
							_dclController.RequestMaster(DRAVEVIO.Robotics.Dcl.MastershipResource.CFG);
							masterHold = true;
							_dclMotion.RobNonMotionExecutionMode = DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_IN_UNLIMITED_LOOP;
							// Carries the new state to other reflector subscribers as ON or OFF.
							refMsgData = "ON";
							doTafReflectorMessage = true;
						}
					}
					else
					{
						if(_dclMotion.RobNonMotionExecutionMode != DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_LAST_INSTRUCTION_ONLY)
						{
							_dclController.RequestMaster(DRAVEVIO.Robotics.Dcl.MastershipResource.CFG);
							masterHold = true;
							_dclMotion.RobNonMotionExecutionMode = DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_LAST_INSTRUCTION_ONLY;
							refMsgData = "OFF";
							doTafReflectorMessage = true;
						}
					}
					// The message goes out only after the mode was written, so subscribers hear of
					// actual changes.
					if(doTafReflectorMessage)
					{
						TafReflectionMessage tafmsg = new TafReflectionMessage(
							"NONMOTIONEXECUTION_CHANGED",
							refMsgData, this);
						TafReflector.SendTafReflectorMessage(tafmsg);

					}					
				}
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				if(gex.HResult == -1073445867)
				{
					GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
						_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
						MessageBoxButtons.OK);
				}
				else
				{
					// This message box gets OnNMESaveFailed as its callback, which unsubscribes
					// and closes the panel after a failed mode write.
					GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnNMESaveFailed),
						_tpsRM.GetString("VIEWEXES_TXT_SET_NME_FAILED"), 
						_tpsRM.GetString("VIEWEXES_TXT_SET_NME_FAILED_CAPT"), MessageBoxIcon.Stop, 
						MessageBoxButtons.OK);
					DRAVEVIO.Robotics.Dcl.ExceptionHelp.TraceHandledSystemExceptions(this, "_saveExecutionSettings", gex);
				}
				return false;
			}
			catch(Exception ex)
			{
				GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnNMESaveFailed), 
					_tpsRM.GetString("VIEWEXES_TXT_SET_NME_FAILED"),
					_tpsRM.GetString("VIEWEXES_TXT_SET_NME_FAILED_CAPT"), MessageBoxIcon.Stop, 
					MessageBoxButtons.OK);
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.TraceHandledSystemExceptions(this, "_saveExecutionSettings", ex);
				return false;
			}
			finally
			{
				// Runs on success and on every failure that happened after mastership was granted.
				if (masterHold)
				{
					_dclController.ReleaseMaster(DRAVEVIO.Robotics.Dcl.MastershipResource.CFG);
				}
			}

			return true;
		}

		public new void ShowMe(Control newParent)
		{
			try
			{
				// Each time the panel is shown, the array is rebuilt from the controller. The
				// radios are then set from the current field copies, and both handlers run so the
				// array entry and the enabled states match before the base class shows the panel.
				_readTaskSupSettings();
				_rdPathSupOn.Checked = _pathSupOn;
				_rdJogSupOn.Checked = _jogSupOn;
				this._onRdJogSupOnCheckedChanged(null, null);
				this._onRdPathSupOnCheckedChanged(null, null);
				base.ShowMe(newParent);
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				// Controller errors here are shown to the user as a message box instead of being
				// rethrown.
				DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox.Show(this,  null,
					gex.Message,
					this._tpsRM.GetString("MOTSUP_TXT_CFGHANDLINGERRORTITLE"),
					MessageBoxIcon.Stop,
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"ShowMe", ex);
			}
		}

		private void OnNMESaveFailed(object sender, MessageBoxEventArgs e)
		{
			try
			{
				// This close path is used by the failed non-motion save; the subscription is
				// dropped before CloseMe.
				_unsubscribeTafReflector();
				CloseMe();
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "OnNMESaveFailed", ex);
			}
		}

		private void TafReflectorMessage_Recieved(object sender, TafReflectionMessage msg)
		{
			try
			{
				// The category is checked again, although only this category was subscribed.
				if (msg.Category == "JOGSUPON_CHANGED")
				{
					_updateJogSupSettings();
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "TafReflectorMessage_Recieved", ex);
			}
		}

		private void _onTextBoxClicked(object sender, EventArgs e)
		{
			try
			{
				// Only the two level text boxes are wired to this handler, so the cast holds.
				_target = (TextBox) sender;
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "_onTextBoxClicked", ex);
			}
		}

		protected override void ActionItem_Click(object sender, EventArgs e)
		{
			bool saveOk = true;
			try
			{
				// Task supervision is saved first and execution settings second. A failure in the
				// first skips the second, and a failure in either keeps the panel open with its
				// reflector subscription.
				saveOk = _saveTaskSupervisionSettings();
				if(saveOk)
				{
					saveOk = _saveExecutionSettings();
				}
				if(saveOk)
				{
					_unsubscribeTafReflector();
					// The reflector subscription is dropped before the base action runs.
					base.ActionItem_Click (sender, e);
				}
			}
			catch(Exception ex)
			{
				// Exceptions here are only traced; the panel stays as it is.
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.TraceUnhandledSystemExceptions(this, "ActionItem_Click", ex);
			}
		}

		protected override void CancelItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Cancel writes nothing. Edits held in the array are replaced when ShowMe rebuilds
				// it from the controller.
				_unsubscribeTafReflector();
				base.CancelItem_Click (sender, e);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "CancelItem_Click", ex);
			}
		}

		private void _btnPathSupDecr_Click(object sender, EventArgs e)
		{
			try
			{
				int remainder =0;
				// The selected task's array entry is the source of truth, so the field is reloaded
				// from it before stepping.
				_pathSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupLevel;
				// Stepping only happens above the minimum of 5. Any level from 6 to 10 lands
				// exactly on 5, so the result never drops below it.
				if(_pathSupLevel > _motSupMinLevel)
				{
					// Steps down to the next lower multiple of 5. For example, 37 has remainder 2
					// and becomes 35, while 35 has remainder 0 and becomes 30.
					remainder = _pathSupLevel %5;
					if(remainder ==0)
					{
						_pathSupLevel -=5;
					}
					else
					{
						_pathSupLevel-=remainder;
					}
					_textboxPathSup.Text = _pathSupLevel.ToString();
					_taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupLevel = _pathSupLevel;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_btnPathSupDecr_Click", ex);
			}
		}

		private void _btnPathSupIncr_Click(object sender, EventArgs e)
		{
			try
			{
				_pathSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupLevel;
				// Stepping only happens while below the maximum. Adding 5 and then removing the
				// remainder rounds up to the next multiple of 5: 37 gives 42 then 40, 35 gives 40,
				// and 298 gives 303 then 300.
				if(_pathSupLevel < _motSupMaxLevel)
				{
					_pathSupLevel +=5;
					// With a maximum that is a multiple of 5, the result never passes it. With any
					// other maximum, the last step can land just above it.
					_pathSupLevel-= _pathSupLevel %5;
					_textboxPathSup.Text = _pathSupLevel.ToString();
					_taskSupSetting[_comboboxTaskSel.SelectedIndex].PathSupLevel = _pathSupLevel;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_btnPathSupIncr_Click", ex);
			}
		}

		/// <summary>
		/// Wired in place of the step and focus handlers when rights are missing; it only shows the
		/// access-denied message.
		/// </summary>
		private void uas_click(object sender, EventArgs e)
		{
			try
			{
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
					_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"uas_click", ex);
			}
		}

		private void _btnJogSupDecr_Click(object sender, EventArgs e)
		{
			try
			{
				int remainder =0;
				// Same stepping rules as the path decrement: 23 becomes 20, 20 becomes 15, and the
				// level never goes below 5.
				_jogSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupLevel;
				if(_jogSupLevel > _motSupMinLevel)
				{
					remainder = _jogSupLevel %5;
					if(remainder ==0)
					{
						_jogSupLevel -=5;
					}
					else
					{
						_jogSupLevel-=remainder;
					}
					_textboxJogSup.Text = _jogSupLevel.ToString();
					_taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupLevel = _jogSupLevel;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_btnJogSupDecr_Click", ex);
			}
		}

		private void _btnJogSupIncr_Click(object sender, EventArgs e)
		{
			try
			{
				// Same rounding as the path increment: 12 gives 17 then 15, and stepping stops
				// once the maximum is reached.
				_jogSupLevel = _taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupLevel;
				if(_jogSupLevel < _motSupMaxLevel)
				{
					_jogSupLevel +=5;
					_jogSupLevel-= _jogSupLevel %5;
					_textboxJogSup.Text = _jogSupLevel.ToString();
					_taskSupSetting[_comboboxTaskSel.SelectedIndex].JogSupLevel = _jogSupLevel;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_btnJogSupIncr_Click", ex);
			}
		}

		private void _onRdJogSupOnCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// Also called directly with null arguments after programmatic changes; only the
				// radios are read, so the arguments are never used.
				this._jogSupOn = this._rdJogSupOn.Checked;
				// Writes the flag into the selected task's entry, so a selection must exist.
				this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].JogSupOn = this._jogSupOn;
				// The level box, its label and both step buttons follow the On radio.
				_textboxJogSup.Enabled = _rdJogSupOn.Checked;
				_lblJogSupLevelTitle.Enabled = _rdJogSupOn.Checked;
				_btnJogSupDecr.Enabled = _rdJogSupOn.Checked;
				_btnJogSupIncr.Enabled = _rdJogSupOn.Checked;
				// _target goes to the jog box when jog is on, else to the path box when path is
				// on, else to null.
				if(_rdJogSupOn.Checked )
				{
					_target = _textboxJogSup;
					_textboxJogSup.SelectAll();
				}
				else if(!_rdJogSupOn.Checked && _rdPathSupOn.Checked)
				{
					_target = _textboxPathSup;
					_textboxPathSup.SelectAll();
				}
				else
				{
					_target = null;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_onRdJogSupOnCheckedChanged", ex);
			}
		}

		private void _onRdPathSupOnCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				this._pathSupOn = this._rdPathSupOn.Checked;
				this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].PathSupOn = this._pathSupOn;
				// Unlike the jog handler, the path text box also needs the option installed, while
				// the step buttons follow the radio alone.
				_textboxPathSup.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
				_lblPathSupLevelTitle.Enabled = _rdPathSupOn.Checked;
				_btnPathSupDecr.Enabled = _rdPathSupOn.Checked ;
				_btnPathSupIncr.Enabled = _rdPathSupOn.Checked ;
				// Same choice of _target as the jog handler, with the roles of the two boxes
				// swapped.
				if(_rdPathSupOn.Checked)
				{
					_target = _textboxPathSup;
					_textboxPathSup.SelectAll();
				}
				else if(!_rdPathSupOn.Checked && _rdJogSupOn.Checked)
				{
					_target = _textboxJogSup;
					_textboxJogSup.SelectAll();
				}
				else
				{
					_target = null;
				}
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_onRdPathSupOnCheckedChanged", ex);
			}
		}

		private void _comboboxTaskSel_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Saves the field copies into the slot shown until now, before the new task's
				// values overwrite them. Reversing these two blocks would lose the edits made on
				// the previous task.
				this._taskSupSetting[this._previousComboboxIndex].JogSupOn = this._jogSupOn;
				this._taskSupSetting[this._previousComboboxIndex].JogSupLevel = this._jogSupLevel;
				this._taskSupSetting[this._previousComboboxIndex].PathSupOn = this._pathSupOn;
				this._taskSupSetting[this._previousComboboxIndex].PathSupLevel = this._pathSupLevel;
				this._taskSupSetting[this._previousComboboxIndex].MaxLevel = this._motSupMaxLevel;

				// Without the option the jog flag loads as false, and the direct handler call
				// below writes that false into the new entry.
				this._jogSupOn = this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].JogSupOn && this._colDectInstalled;
				this._jogSupLevel = this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].JogSupLevel;
				this._pathSupOn = this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].PathSupOn;
				this._pathSupLevel = this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].PathSupLevel;
				this._motSupMaxLevel = this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].MaxLevel;

				this._rdPathSupOn.Checked = this._pathSupOn;
				this._rdJogSupOn.Checked = this._jogSupOn;
				// Both radios of each pair are set explicitly, so each pair agrees with the loaded
				// flags.
				this._rdPathSupOff.Checked = !this._pathSupOn;
				this._rdJogSupOff.Checked = !this._jogSupOn;

			
				// Called directly because the assignments above raise no event when a radio's
				// value is unchanged.
				this._onRdJogSupOnCheckedChanged(null,null);
				this._onRdPathSupOnCheckedChanged(null,null);

				this._textboxPathSup.Text = this._pathSupLevel.ToString();
				this._textboxJogSup.Text = this._jogSupLevel.ToString();
				// Updated last, so the next switch saves into the slot now shown.
				this._previousComboboxIndex = this._comboboxTaskSel.SelectedIndex;
				// The rights and running-state rules are applied again to the controls now showing
				// the new task.
				this._disableControls(_rapid.Execution == DRAVEVIO.Robotics.Dcl.Rapid.ExecutionStatus.RUNNING);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this,"_comboboxTaskSel_SelectedIndexChanged", ex);
			}
		}

		private void _createControlsAndAdjustDerived()
		{
			try
			{
				#region Variable declarations and panel settings
				int panel_top = 10;
				int panel_left = 8;
				// Example with a form width of 640: panel_width is (640 - 32) / 3 = 202 by integer
				// division. The supervision panel is 2 * 202 + 8 = 412 wide at left 8, and the
				// execution panel starts at 8 + 412 + 8 = 428 with width 202. Both panels are
				// MainPanel.Height minus 80 tall.
				int panel_height = MainPanel.Height - panel_top - 70;
				int panel_width = (this.Width - 4*panel_left)/3;

				int rd_btn_left = 16;
				// Vertical offset from each path-row control to the matching jog-row control. For
				// example, the path radio panel at top 100 puts the jog radio panel at 205.
				int panel_row_padding = 105;
				#endregion Variable declarations

				#region Supervision Panel
				//Settings for the supervision panel
				this._pnlSupervision = new Panel();
				_pnlSupervision.BackColor = MainPanel.BackColor;
				this._pnlSupervision.Location = new Point(panel_left, panel_top + 5);
				this._pnlSupervision.Size = new Size(2*panel_width +panel_left, panel_height);
				MainPanel.Controls.Add(this._pnlSupervision);
				#endregion Supervision Panel

				#region Path Settings Panel
				this._pnlPathSup = new Panel();
				_pnlPathSup.BackColor = MainPanel.BackColor;
				_pnlPathSup.Location = new Point(48, 100);
				_pnlPathSup.Size = new Size(90, 65);
				_pnlSupervision.Controls.Add(_pnlPathSup);

				// Path Sup Title
				this._lblPathSupTitle = new Label();
				_lblPathSupTitle.Font = TpsFont.Font10b;
				_lblPathSupTitle.Text = this._tpsRM.GetString("MOTSUP_TXT_PATHSUP");
				_lblPathSupTitle.Location = new Point (rd_btn_left, panel_top+62);
				_lblPathSupTitle.Size = new Size (160,16);
				_pnlSupervision.Controls.Add(_lblPathSupTitle);

				// Path Sup Level
				this._lblPathSupLevelTitle = new Label();
				_lblPathSupLevelTitle.Font = TpsFont.Font10;
				_lblPathSupLevelTitle.Text = this._tpsRM.GetString("MOTSUP_TXT_SENSITIVITY");
				_lblPathSupLevelTitle.Location = new Point (142, panel_top +90);
				_lblPathSupLevelTitle.Size  = new Size (104, 24);
				_pnlSupervision.Controls.Add( _lblPathSupLevelTitle);

				// Radio Button On and Off for Path Sup
				this._rdPathSupOff = new RadioButton();
				_rdPathSupOff.Font = TpsFont.Font10;
				_rdPathSupOff.Text = _tpsRM.GetString("MOTSUP_TXT_OFF");
				_rdPathSupOff.Location = new Point(0, 0);
				_rdPathSupOff.Size = new Size(88, 24);
				_rdPathSupOff.Checked = !_pathSupOn;
				_pnlPathSup.Controls.Add(_rdPathSupOff);

				this._rdPathSupOn = new RadioButton();
				_rdPathSupOn.Font = TpsFont.Font10;
				_rdPathSupOn.Text = _tpsRM.GetString("MOTSUP_TXT_ON");
				_rdPathSupOn.Location = new Point(0, 40);
				_rdPathSupOn.Size = new Size(88, 24);
				_rdPathSupOn.CheckedChanged +=new EventHandler(_onRdPathSupOnCheckedChanged);
				_rdPathSupOn.Checked = _pathSupOn;
				_pnlPathSup.Controls.Add(_rdPathSupOn);

				// Text box for Path Sup
				this._textboxPathSup = new TextBox();
				_textboxPathSup.Font = TpsFont.Font12;
				_textboxPathSup.Location = new Point(158, panel_top + 120);
				_textboxPathSup.Size = new Size(72, 24);
				_textboxPathSup.Enabled = false;
				_textboxPathSup.GotFocus +=new EventHandler(_onTextBoxClicked);
				_pnlSupervision.Controls.Add(_textboxPathSup);

				// Buttons for Path Sup
				this._btnPathSupDecr = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
				_btnPathSupDecr.Size = new Size(64, 64);
				_btnPathSupDecr.Location = new Point(252, panel_top+90);
				_btnPathSupDecr.BackgroundImage = _tpsRM.GetImage("tpu-blueminus32.png");

				this._btnPathSupIncr = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
				_btnPathSupIncr.Size = _btnPathSupDecr.Size ;
				_btnPathSupIncr.Location = new Point(_btnPathSupDecr.Left + _btnPathSupDecr.Width + 10, _btnPathSupDecr.Top);
				_btnPathSupIncr.BackgroundImage = _tpsRM.GetImage("tpu-blueplus32.png");
				// Without the option the step buttons exist but are neither wired nor added to a
				// panel; _disableControls still sets their Enabled and Visible values.
				if (_colDectInstalled)
				{
					_btnPathSupDecr.Click +=new EventHandler(_btnPathSupDecr_Click);
					_pnlSupervision.Controls.Add(_btnPathSupDecr);
				
					_btnPathSupIncr.Click +=new EventHandler(_btnPathSupIncr_Click);
					_pnlSupervision.Controls.Add(_btnPathSupIncr);
				}
				#endregion Path Settings Panel

				#region Joginng Settings Panel

				_pnlJogSup = new Panel();
				_pnlJogSup.BackColor = MainPanel.BackColor;
				_pnlJogSup.Location = new Point(_pnlPathSup.Left, (_pnlPathSup.Top + panel_row_padding));
				_pnlJogSup.Size = new Size(_pnlPathSup.Width, _pnlPathSup.Height);
				_pnlSupervision.Controls.Add(_pnlJogSup);

				//Jog Title
				_lblJogSupTitle = new Label();
				_lblJogSupTitle.Font = TpsFont.Font10b;
				_lblJogSupTitle.Text = this._tpsRM.GetString("MOTSUP_TXT_JOGSUP");
				_lblJogSupTitle.Location = new Point (_lblPathSupTitle.Left, (_lblPathSupTitle.Top + panel_row_padding));
				_lblJogSupTitle.Size = new Size (160,16);
				_pnlSupervision.Controls.Add(_lblJogSupTitle);

				_lblJogSupLevelTitle  = new Label();
				_lblJogSupLevelTitle.Font = TpsFont.Font10;
				_lblJogSupLevelTitle.Text =this._tpsRM.GetString("MOTSUP_TXT_SENSITIVITY");
				_lblJogSupLevelTitle.Location = new Point(_lblPathSupLevelTitle.Left, (_lblPathSupLevelTitle.Top + panel_row_padding));
				_lblJogSupLevelTitle.Size = new Size(104, 24);
				_pnlSupervision.Controls.Add(_lblJogSupLevelTitle);

				_rdJogSupOff = new RadioButton();
				_rdJogSupOff.Font = TpsFont.Font10;
				_rdJogSupOff.Text = _tpsRM.GetString("MOTSUP_TXT_OFF");
				_rdJogSupOff.Location = new Point (0,0);
				_rdJogSupOff.Size = new Size(88,24);
				_rdJogSupOff.Checked = !_jogSupOn;
				_pnlJogSup.Controls.Add(_rdJogSupOff);

				_rdJogSupOn = new RadioButton();
				_rdJogSupOn.Font = TpsFont.Font10;
				_rdJogSupOn.Text = _tpsRM.GetString("MOTSUP_TXT_ON");
				_rdJogSupOn.Location = new Point (0, 40);
				_rdJogSupOn.Size = new Size(88,24);
				_rdJogSupOn.Checked = _jogSupOn;
				_pnlJogSup.Controls.Add(_rdJogSupOn);

				_textboxJogSup = new TextBox();
				_textboxJogSup.Font = TpsFont.Font12;
				_textboxJogSup.Location = new Point(_textboxPathSup.Left, _textboxPathSup.Top + panel_row_padding);
				_textboxJogSup.Size = new Size (72, 24);
				_textboxJogSup.GotFocus += new EventHandler(_onTextBoxClicked);
				_pnlSupervision.Controls.Add (_textboxJogSup);
				
				_btnJogSupDecr = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
				_btnJogSupDecr.Size = _btnPathSupDecr.Size;
				_btnJogSupDecr.Location = new Point (_btnPathSupDecr.Left, (_btnPathSupDecr.Top + panel_row_padding));
				_btnJogSupDecr.BackgroundImage = _tpsRM.GetImage("tpu-blueminus32.png");

				_btnJogSupIncr = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
				_btnJogSupIncr.Size = _btnPathSupIncr.Size;
				_btnJogSupIncr.Location = new Point (_btnPathSupIncr.Left, (_btnPathSupIncr.Top + panel_row_padding));
				_btnJogSupIncr.BackgroundImage = _tpsRM.GetImage("tpu-blueplus32.png");

				// The jog On radio is wired only with the option. Without it, both jog radios are
				// forced to Off and disabled, and the jog box is disabled.
				if (this._colDectInstalled)
				{
					_rdJogSupOn.CheckedChanged +=new EventHandler(_onRdJogSupOnCheckedChanged);
					_btnJogSupIncr.Click +=new EventHandler(_btnJogSupIncr_Click);
					_btnJogSupDecr.Click +=new EventHandler(_btnJogSupDecr_Click);
					_pnlSupervision.Controls.Add(_btnJogSupDecr);
					_pnlSupervision.Controls.Add(_btnJogSupIncr);
				}
				else
				{
					_rdJogSupOff.Checked=true;
					_rdJogSupOff.Enabled = false;
					_rdJogSupOn.Checked=false;
					_rdJogSupOn.Enabled = false;
					_textboxJogSup.Enabled = false;
				}
				#endregion Jogging Settings Panel

				#region General Supervision Settings
				_lblTask = new Label();
				_lblTask.Font = TpsFont.Font10b;
				_lblTask.Text = _tpsRM.GetString("QUICKSE_TXT_RUNHT");
				_lblTask.Location = new Point (rd_btn_left, 16);
				_lblTask.Size = new Size (160, 16);
				_pnlSupervision.Controls.Add(_lblTask);

				_comboboxTaskSel = new DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox();
				_comboboxTaskSel.Font = TpsFont.Font13b;
				_comboboxTaskSel.Location = new Point (rd_btn_left,32);
				// The width runs from the combo's left edge to the plus button's right edge. The
				// plus button sits at 252 + 64 + 10 = 326 and ends at 390, so the combo is 390 -
				// 16 = 374 wide.
				_comboboxTaskSel.Size = new Size (_btnPathSupIncr.Right - _comboboxTaskSel.Left , 27);
				_pnlSupervision.Controls.Add(_comboboxTaskSel);
				#endregion General Supervision Settings

				#region Execution Settings
				//Settings for the execution settings panel
				this._pnlExeSettings = new Panel();
				_pnlExeSettings.BackColor = MainPanel.BackColor;
				_pnlExeSettings.Location = new Point(_pnlSupervision.Width + _pnlSupervision.Left + panel_left, panel_top + 5);
				_pnlExeSettings.Size = new Size(panel_width, panel_height);
				MainPanel.Controls.Add(_pnlExeSettings);

				this._lblExeSettings = new Label();
				_lblExeSettings.Font = TpsFont.Font10b;
				_lblExeSettings.Text = this._tpsRM.GetString("CTRLEXES_TXT_CAPTION");
				_lblExeSettings.Location = new Point(panel_left, panel_top + 14);
				_lblExeSettings.Size = new Size(160,16);
				_pnlExeSettings.Controls.Add(this._lblExeSettings);

				string offString = _tpsRM.GetString("CTRLEXES_TXT_OFF");
				string onString = _tpsRM.GetString("CTRLEXES_TXT_ON");
				int padding = 15; 

				//Non-Motion Execution
				int top = this._lblExeSettings.Height + this._lblExeSettings.Top + 8 ;
				this._lblNonMotExe = new Label();
				_lblNonMotExe.Font = TpsFont.Font10;
				_lblNonMotExe.Location = new Point(rd_btn_left, top);
				_lblNonMotExe.Size = new Size (panel_width-2*rd_btn_left, 16);
				_lblNonMotExe.Text = this._tpsRM.GetString("VIEWEXES_TXT_NONMOTEXE");
				_pnlExeSettings.Controls.Add(this._lblNonMotExe);

				top = this._lblNonMotExe.Height + this._lblNonMotExe.Top;
				this._pnlNonMotExe = new Panel();
				_pnlNonMotExe.BackColor = MainPanel.BackColor;
				_pnlNonMotExe.Location = new Point(rd_btn_left, top + 5);
				_pnlNonMotExe.Size = new Size(300,24);
		

				this._rdNonMotExeOff = new RadioButton();
				_rdNonMotExeOff.Font = TpsFont.Font10;
				_rdNonMotExeOff.Text = offString;
				_rdNonMotExeOff.Location = new Point(0,0);
				_rdNonMotExeOff.Size = new Size(88,24);
				// The non-motion radios show the controller's current mode: Off only for
				// EXECUTE_LAST_INSTRUCTION_ONLY, and On for any other mode.
				if(_dclMotion.RobNonMotionExecutionMode == DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_LAST_INSTRUCTION_ONLY)
				{
					_rdNonMotExeOff.Checked = true;
				}
				else
				{
					_rdNonMotExeOff.Checked = false;
				}
				_pnlNonMotExe.Controls.Add(_rdNonMotExeOff);

				this._rdNonMotExeOn = new RadioButton();
				_rdNonMotExeOn.Font = TpsFont.Font10;
				_rdNonMotExeOn.Text = onString;
				_rdNonMotExeOn.Location = new Point(_rdNonMotExeOff.Width+1, 0);
				_rdNonMotExeOn.Size = new Size(88,24);
				_rdNonMotExeOn.Checked =!_rdNonMotExeOff.Checked; 
				_pnlNonMotExe.Controls.Add(_rdNonMotExeOn);

				_pnlExeSettings.Controls.Add(this._pnlNonMotExe);

				top = this._pnlNonMotExe.Height + this._pnlNonMotExe.Top + padding;
				//Non-Servo Execution
				this._lblNonServoExe = new Label();
				_lblNonServoExe.Font = TpsFont.Font10;
				_lblNonServoExe.Location = new Point(rd_btn_left,top);
				_lblNonServoExe.Size = new Size (panel_width-2*rd_btn_left,16);
				_lblNonServoExe.Text = this._tpsRM.GetString("VIEWEXES_TXT_NONSRVEXE");

				top = this._lblNonServoExe.Height + this._lblNonServoExe.Top;
				this._pnlNonServoExe = new Panel();
				_pnlNonServoExe.BackColor = MainPanel.BackColor;
				_pnlNonServoExe.Location = new Point(rd_btn_left,top + 5);
				_pnlNonServoExe.Size = new Size(300,24);

				this._rdNonServoExeOff = new RadioButton();
				_rdNonServoExeOff.Font = TpsFont.Font10;
				_rdNonServoExeOff.Text = offString;
				_rdNonServoExeOff.Location = new Point(0,0);
				_rdNonServoExeOff.Size = new Size(88,24);
				// Off only when the non-servo mode is NO_EXECUTION; the On radio below is set to
				// the opposite.
				if(_dclMotion.RobNonServoExecutionMode == DRAVEVIO.Robotics.Dcl.Motion.RobNonServoExecutionMode.NO_EXECUTION)
				{
					_rdNonServoExeOff.Checked = true;
				}
				else
				{
					_rdNonServoExeOff.Checked = false;
				}
				_pnlNonServoExe.Controls.Add(_rdNonServoExeOff);
			
				this._rdNonServoExeOn = new RadioButton();
				_rdNonServoExeOn.Font = TpsFont.Font10;
				_rdNonServoExeOn.Text = onString;
				_rdNonServoExeOn.Location = new Point(_rdNonServoExeOff.Size.Width+1,0);
				_rdNonServoExeOn.Size = new Size(88,24);
				_rdNonServoExeOn.Checked = !_rdNonServoExeOff.Checked; 
				_pnlNonServoExe.Controls.Add(_rdNonServoExeOn);

				top = this._pnlNonServoExe.Height + this._pnlNonServoExe.Top + padding;
				//Non-IO execution
				this._lblNonIOExe = new Label();
				_lblNonIOExe.Location = new Point(rd_btn_left, top);
				_lblNonIOExe.Size = new Size (panel_width-2*rd_btn_left,16);
				_lblNonIOExe.Text = this._tpsRM.GetString("VIEWEXES_TXT_NONIOEXE");

				top = this._lblNonIOExe.Height + this._lblNonIOExe.Top;
				this._pnlNonIOExe = new Panel();
				_pnlNonIOExe.BackColor = MainPanel.BackColor;
				_pnlNonIOExe.Location = new Point(rd_btn_left, top + 5);
				_pnlNonIOExe.Size = new Size(300, 24);

				this._rdNonIOExeOff = new RadioButton();
				_rdNonIOExeOff.Font = TpsFont.Font10;
				_rdNonIOExeOff.Text = offString;
				_rdNonIOExeOff.Location = new Point(0,0);
				_rdNonIOExeOff.Size = new Size(88,24);
				// Off only when the non-IO mode is NO_EXECUTION; the On radio below is set to the
				// opposite.
				if(_dclMotion.RobNonIOExecutionMode == DRAVEVIO.Robotics.Dcl.Motion.RobNonIOExecutionMode.NO_EXECUTION)
				{
					_rdNonIOExeOff.Checked = true;
				}
				else
				{
					_rdNonIOExeOff.Checked = false;
				}
				_pnlNonIOExe.Controls.Add(_rdNonIOExeOff);
			
				this._rdNonIOExeOn = new RadioButton();
				_rdNonIOExeOn.Font = TpsFont.Font10;
				_rdNonIOExeOn.Text = onString;
				_rdNonIOExeOn.Location = new Point(_rdNonIOExeOff.Size.Width+1,0);
				_rdNonIOExeOn.Size = new Size(88,24);
				_rdNonIOExeOn.Checked = !_rdNonIOExeOff.Checked; 
				_pnlNonIOExe.Controls.Add(_rdNonIOExeOn);
				
				#endregion Execution Settings

				//Adding a refresh button
				DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu menu = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
				DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem refreshItem = new DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem();
				refreshItem.Text = _tpsRM.GetString("COMMON_TXT_REFRESH");
				refreshItem.Enabled = true;
				refreshItem.Click+=new EventHandler(_onRefreshClick);
				menu.MenuItems.Add(refreshItem);
				Menu = menu;
                ActionItemEnabled = true;
                CancelItemEnabled = true;
            }
			catch(GeneralException gex)
			{	
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this, "_createControlsAndAdjustDerived", gex);
			}
			catch(Exception ex)
			{	
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this, "_createControlsAndAdjustDerived", ex);
			}
		}

		private void _executionChangeUI(object sender, System.EventArgs args)
		{
			try
			{
				// Runs on the UI thread via BeginInvoke from _rapid_ExecutionChange. A running
				// program disables the supervision controls.
				_disableControls(_rapid.Execution == DRAVEVIO.Robotics.Dcl.Rapid.ExecutionStatus.RUNNING);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "_executionChangeUI", ex);
			}
		}

		private void _pnlChangeDataUI(object sender, System.EventArgs args)
		{
			bool doTafReflectorMessage = false;
			string refMsgData = string.Empty; 
			// Runs on the UI thread via Invoke. The non-motion pair is set to Off for any mode
			// other than EXECUTE_IN_UNLIMITED_LOOP; for that mode the second test sets On. The
			// resulting state is broadcast as a NONMOTIONEXECUTION_CHANGED message.
			if(_rdNonMotExeOn.Checked || _rdNonMotExeOff.Checked)
			{
				if(_dclMotion.RobNonMotionExecutionMode != DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_IN_UNLIMITED_LOOP)
				{
					_rdNonMotExeOff.Checked = true;
					doTafReflectorMessage = true;
					refMsgData = "OFF";
				}
				else if(_dclMotion.RobNonMotionExecutionMode != DRAVEVIO.Robotics.Dcl.Motion.RobNonMotionExecutionMode.EXECUTE_LAST_INSTRUCTION_ONLY)
				{
					_rdNonMotExeOn.Checked = true;
					doTafReflectorMessage = true;
					refMsgData = "ON";
				}
			}
			if (doTafReflectorMessage)
			{
				TafReflectionMessage tafmsg = new TafReflectionMessage(
					"NONMOTIONEXECUTION_CHANGED"
					, refMsgData, this);
				TafReflector.SendTafReflectorMessage(tafmsg);
			}
			// Uses the same eligibility filter as _readTaskSupSettings, but copies only the levels
			// into the existing array; the on/off flags in the array stay as they are.
			foreach (DRAVEVIO.Robotics.Dcl.Motion.MechUnitInfo mechUnitInfo in _dclMotion.MechUnits)
			{
				if (mechUnitInfo.Type == MechanicalUnitType.Robot)
				{
					DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit = new DRAVEVIO.Robotics.Dcl.Motion.MechUnit(mechUnitInfo);					
					if (mechUnit.MotionTaskConnected )
					{
						if (mechUnit.JogAndPathSupChangeAllowed)
						{
							TaskSupervisionSettings mechUnitSetting = new TaskSupervisionSettings(mechUnit);
							// The selected task, matched by the combo's text, also updates the
							// field copies and the text boxes.
							if(mechUnitSetting.MechUnit.Task == this._comboboxTaskSel.Text)
							{
								this._pathSupLevel = mechUnitSetting.PathSupLevel;
								this._jogSupLevel = mechUnitSetting.JogSupLevel;
								this._textboxJogSup.Text = this._jogSupLevel.ToString();
								this._textboxPathSup.Text = this._pathSupLevel.ToString();
								this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].PathSupLevel = this._pathSupLevel;
								this._taskSupSetting[this._comboboxTaskSel.SelectedIndex].JogSupLevel = this._jogSupLevel;
								
							}
							else
							{
								// Other tasks are found by item text, which is the task name;
								// break stops at the first match.
								for(int i =0; i< this._comboboxTaskSel.Items.Count; i++)
								{
									if(mechUnitSetting.MechUnit.Task == this._comboboxTaskSel.Items[i].ToString())
									{
										this._taskSupSetting[i].PathSupLevel = mechUnitSetting.PathSupLevel;
										this._taskSupSetting[i].JogSupLevel = mechUnitSetting.JogSupLevel;
										break;
									}
								}
							}
							// The levels are copied, so the wrapper and its unit are released.
							mechUnitSetting.Dispose();
						}
						else
						{
							mechUnit.Dispose();
						}
					}
					else
					{
						mechUnit.Dispose();
					}
				}
			}//end of foreach loop
		}

		private void _onRefreshClick(object sender, EventArgs ce)
		{
			try
			{
				// Goes through the same path as a controller configuration change.
				this._cfg_Changed(sender, ce);
			}
			catch(Exception ex)
			{	
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "_onRefreshClick", ex);
			}		
		}

		private void _cfg_Changed(object sender, EventArgs args)
		{
			try
			{
				// Invoke waits until _pnlChangeDataUI has run on the UI thread, so the refresh is
				// complete when this handler returns.
				this.Invoke(new EventHandler<EventArgs>(_pnlChangeDataUI), new object[]{sender, args});
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "_cfg_Changed", ex);
			}
		}

		private void _rapid_ExecutionChange(object sender, DRAVEVIO.Robotics.Dcl.Rapid.Rapid.ExecutionArgs args)
		{
			try
			{
				EventHandler eh = new EventHandler(this._executionChangeUI);
				// BeginInvoke queues the update on the UI thread without waiting for it.
				BeginInvoke(eh, new object[] {sender, args});
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "_rapid_ExecutionChange", ex);
			}
		}

		private void _getUASInfo()
		{
			try
			{
				DRAVEVIO.Robotics.Tps.Settings.TpsFPSystemSettings fpSystemSettings = new DRAVEVIO.Robotics.Tps.Settings.TpsFPSystemSettings(string.Empty);
				// This level string is later matched against the name of the Entry view level.
				this._UASViewLevel = fpSystemSettings.GetProperty("UASViewLevel", "level");
				// A null grant from either check means that right is missing, as tested by both
				// save methods and by _disableControls.
				this._grantCFG = this._dclController.CheckUASRights("UAS_CFG_WRITE");
				this._grantDEBUG = this._dclController.CheckUASRights("UAS_RAPID_DEBUG");
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this,"_getUASInfo", gex);
			}
			catch (Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this,"_getUASInfo", ex);
			}//end of try catch block
		}

		private void _disableControls(bool disable)
		{
			try
			{
				// All access-denied handlers are removed first, so repeated calls attach at most
				// one copy of each. Removing a handler that is not attached does nothing.
				this._btnJogSupIncr.Click	-= new EventHandler(this.uas_click);
				this._btnJogSupDecr.Click	-= new EventHandler(this.uas_click);		
				this._textboxJogSup.GotFocus	-= new EventHandler(this.uas_click);
				this._rdJogSupOff.Click		-= new EventHandler(this.uas_rdJogSupOff_click);
			
				this._btnPathSupIncr.Click	-= new EventHandler(this.uas_click);
				this._btnPathSupDecr.Click	-= new EventHandler(this.uas_click);
				this._textboxPathSup.GotFocus	-= new EventHandler(this.uas_click);
				this._rdPathSupOff.Click  	-= new EventHandler(this.uas_rdPathSupOff_click);
			
				this._rdNonMotExeOn.Click	-= new EventHandler(this.uas_rdNonMotExeOn_Click);
				this._rdNonMotExeOff.Click   -= new EventHandler(this.uas_rdNonMotExeOff_Click);	
				// A running program disables the supervision radio panels and level controls, but
				// leaves the OK action enabled.
				if(disable)
				{
                    this.ActionItemEnabled = true;
                    this._pnlPathSup.Enabled = false;
					this._pnlJogSup.Enabled = false;

					this._lblPathSupLevelTitle.Enabled = false;
					this._btnPathSupDecr.Enabled = false;
					this._btnPathSupIncr.Enabled = false;

					this._lblJogSupLevelTitle.Enabled = false;
					this._btnJogSupDecr.Enabled = false;
					this._btnJogSupIncr.Enabled = false;
				}
				else
				{
                    bool uasViewLevelEntry = UASViewLevelTypes.Entry.ToString().Equals(this._UASViewLevel);
						
					// Both grants: everything is editable, with each level control following its
					// On radio.
					if(_grantCFG != null && _grantDEBUG !=null)
					{
						ActionItemEnabled = true;
							
						_pnlPathSup.Enabled = true;
						_pnlJogSup.Enabled = true;
						_pnlNonMotExe.Enabled = true;
		
						_textboxPathSup.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
						_lblPathSupLevelTitle.Enabled = _rdPathSupOn.Checked && this._colDectInstalled; 
						_btnPathSupDecr.Enabled = _rdPathSupOn.Checked;
						_btnPathSupIncr.Enabled = _rdPathSupOn.Checked;

						_textboxJogSup.Enabled  =_rdJogSupOn.Checked;
						_lblJogSupLevelTitle.Enabled = _rdJogSupOn.Checked;
						_btnJogSupDecr.Enabled = _rdJogSupOn.Checked;
						_btnJogSupIncr.Enabled = _rdJogSupOn.Checked;
					}
					else if(_grantCFG == null && _grantDEBUG != null)
					{
						if(uasViewLevelEntry)
						{
							_btnPathSupDecr.Visible = false;
							_btnPathSupIncr.Visible = false;
							_btnJogSupDecr.Visible = false;
							_btnJogSupIncr.Visible = false;

							_pnlPathSup.Enabled = false;
							_pnlJogSup.Enabled = false;
							_pnlNonMotExe.Enabled = false;
							
							_textboxPathSup.Enabled = false;
							_lblPathSupLevelTitle.Enabled = false; 
							_btnPathSupDecr.Enabled = false;
							_btnPathSupIncr.Enabled = false;
							
							_textboxJogSup.Enabled  = false;
							_lblJogSupLevelTitle.Enabled = false;
							_btnJogSupDecr.Enabled = false;
							_btnJogSupIncr.Enabled = false;

							_btnPathSupDecr.Visible = false;
							_btnPathSupIncr.Visible = false;
							_btnJogSupDecr.Visible = false;
							_btnJogSupIncr.Visible = false;

							_pnlNonMotExe.Enabled = false;
						}
						else //Basic View
						{
							this._btnPathSupDecr.Visible = this._colDectInstalled;
							this._btnPathSupIncr.Visible = this._colDectInstalled;
							this._btnJogSupDecr.Visible = this._colDectInstalled;
							this._btnJogSupIncr.Visible = this._colDectInstalled;

							// The real step, focus and radio handlers are swapped for
							// access-denied ones, so using them shows the message instead of
							// editing.
							this._btnJogSupIncr.Click	-= new EventHandler(this._btnJogSupIncr_Click);
							this._btnJogSupDecr.Click	-= new EventHandler(this._btnJogSupDecr_Click);		
							this._textboxJogSup.GotFocus	-= new EventHandler(this._onTextBoxClicked);
							this._rdJogSupOn.CheckedChanged	-= new EventHandler(this._onRdJogSupOnCheckedChanged);
			
							this._btnPathSupIncr.Click	-= new EventHandler(this._btnPathSupIncr_Click);
							this._btnPathSupDecr.Click	-= new EventHandler(this._btnPathSupDecr_Click);
							this._textboxPathSup.GotFocus	-= new EventHandler(this._onTextBoxClicked);
							this._rdPathSupOn.CheckedChanged -= new EventHandler(this._onRdPathSupOnCheckedChanged);
			
							this._btnJogSupIncr.Click	+= new EventHandler(this.uas_click);
							this._btnJogSupDecr.Click	+= new EventHandler(this.uas_click);		
							this._textboxJogSup.GotFocus	+= new EventHandler(this.uas_click);
							this._rdJogSupOff.Click		+= new EventHandler(this.uas_rdJogSupOff_click);
			
							this._btnPathSupIncr.Click	+= new EventHandler(this.uas_click);
							this._btnPathSupDecr.Click	+= new EventHandler(this.uas_click);
							this._textboxPathSup.GotFocus	+= new EventHandler(this.uas_click);
							this._rdPathSupOff.Click  	+= new EventHandler(this.uas_rdPathSupOff_click);
						}
						_pnlNonMotExe.Enabled = true;
                        ActionItemEnabled = true;
                    }
					else if (_grantCFG != null && _grantDEBUG == null)
					{
						// Configuration-write grant present but debug missing: supervision stays
						// editable. The non-motion pair is disabled at Entry level; otherwise
						// clicking its On radio shows access denied.
						if(uasViewLevelEntry)
						{
							_pnlNonMotExe.Enabled = false;
						}
						else
						{
							_pnlNonMotExe.Enabled = true;
							_rdNonMotExeOn.Click	+= new EventHandler(this.uas_rdNonMotExeOn_Click);
						}
						this._btnPathSupDecr.Visible = this._colDectInstalled;
						this._btnPathSupIncr.Visible = this._colDectInstalled;
						this._btnJogSupDecr.Visible = this._colDectInstalled;
						this._btnJogSupIncr.Visible = this._colDectInstalled;

						_pnlPathSup.Enabled = true;
						_pnlJogSup.Enabled = true;

						
						_textboxPathSup.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
						_lblPathSupLevelTitle.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
						_btnPathSupDecr.Enabled = _rdPathSupOn.Checked;
						_btnPathSupIncr.Enabled = _rdPathSupOn.Checked;

						_textboxJogSup.Enabled  =_rdJogSupOn.Checked;
						_lblJogSupLevelTitle.Enabled = _rdJogSupOn.Checked;
						_btnJogSupDecr.Enabled = _rdJogSupOn.Checked;
						_btnJogSupIncr.Enabled = _rdJogSupOn.Checked;
                        ActionItemEnabled = true;
                    }
					else if (uasViewLevelEntry)
					{
                        // Neither grant at Entry view level: every supervision control is disabled
                        // and the step buttons hidden, and OK is disabled too.
                        ActionItemEnabled = false;
                        _pnlPathSup.Enabled = false;
						_pnlJogSup.Enabled = false;
						_pnlNonMotExe.Enabled = false;
							
						_textboxPathSup.Enabled = false;
						_lblPathSupLevelTitle.Enabled = false; 
						_btnPathSupDecr.Enabled = false;
						_btnPathSupIncr.Enabled = false;
							
						_textboxJogSup.Enabled  = false;
						_lblJogSupLevelTitle.Enabled = false;
						_btnJogSupDecr.Enabled = false;
						_btnJogSupIncr.Enabled = false;

						_btnPathSupDecr.Visible = false;
						_btnPathSupIncr.Visible = false;
						_btnJogSupDecr.Visible = false;
						_btnJogSupIncr.Visible = false;

						_pnlNonMotExe.Enabled = false;
					}
					else
					{
                        // Neither grant at other view levels: the controls look enabled, but the
                        // non-motion radios and all supervision inputs are redirected to
                        // access-denied handlers.
                        ActionItemEnabled = true;

                        _pnlPathSup.Enabled = true;
						_pnlJogSup.Enabled = true;
						_pnlNonMotExe.Enabled = true;

						_textboxPathSup.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
						_lblPathSupLevelTitle.Enabled = _rdPathSupOn.Checked && this._colDectInstalled;
						_btnPathSupDecr.Enabled = _rdPathSupOn.Checked;
						_btnPathSupIncr.Enabled = _rdPathSupOn.Checked;

						_textboxJogSup.Enabled  =_rdJogSupOn.Checked;
						_lblJogSupLevelTitle.Enabled = _rdJogSupOn.Checked;
						_btnJogSupDecr.Enabled = _rdJogSupOn.Checked;
						_btnJogSupIncr.Enabled = _rdJogSupOn.Checked;

						this._rdNonMotExeOn.Click		+= new EventHandler(this.uas_rdNonMotExeOn_Click);
						this._rdNonMotExeOff.Click	+= new EventHandler(this.uas_rdNonMotExeOff_Click);

						this._btnJogSupIncr.Click	-= new EventHandler(this._btnJogSupIncr_Click);
						this._btnJogSupDecr.Click	-= new EventHandler(this._btnJogSupDecr_Click);		
						this._textboxJogSup.GotFocus	-= new EventHandler(this._onTextBoxClicked);
						this._rdJogSupOn.CheckedChanged	-= new EventHandler(this._onRdJogSupOnCheckedChanged);
			
						this._btnPathSupIncr.Click	-= new EventHandler(this._btnPathSupIncr_Click);
						this._btnPathSupDecr.Click	-= new EventHandler(this._btnPathSupDecr_Click);
						this._textboxPathSup.GotFocus	-= new EventHandler(this._onTextBoxClicked);
						this._rdPathSupOn.CheckedChanged -= new EventHandler(this._onRdPathSupOnCheckedChanged);
			
						this._btnJogSupIncr.Click	+= new EventHandler(this.uas_click);
						this._btnJogSupDecr.Click	+= new EventHandler(this.uas_click);		
						this._textboxJogSup.GotFocus	+= new EventHandler(this.uas_click);
						this._rdJogSupOff.Click		+= new EventHandler(this.uas_rdJogSupOff_click);
			
						this._btnPathSupIncr.Click	+= new EventHandler(this.uas_click);
						this._btnPathSupDecr.Click	+= new EventHandler(this.uas_click);
						this._textboxPathSup.GotFocus	+= new EventHandler(this.uas_click);
						this._rdPathSupOff.Click  	+= new EventHandler(this.uas_rdPathSupOff_click);
					}

					// With no eligible task, the supervision radio panels are disabled whatever
					// the grants.
					if(_comboboxTaskSel.Items.Count ==0)
					{
						_pnlPathSup.Enabled = _pnlJogSup.Enabled = false;
					}
				}
			}				
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"_disableControls", ex);
			}
		}

		protected void MainPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
			try
			{
				// The frames are painted onto MainPanel, which holds both panels, before the base
				// paint runs.
				_drawPanelBorder(pe, _pnlSupervision);
				_drawPanelBorder(pe, _pnlExeSettings);
				base.OnPaint(pe);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(this, "MainPanel_Paint", ex);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				// The IsDisposed guard turns a second call into a no-op, including the base call.
				if(!this.IsDisposed)
				{				
					if( disposing )
					{
						// The settings objects are released first, before the controls and the
						// controller objects.
						foreach (TaskSupervisionSettings taskSupervisionSetting in _taskSupSetting)
						{
							taskSupervisionSetting.Dispose();
						}
						this._taskSupSetting = null;
					
						if( this._lblTask!= null)
						{
							this._lblTask.Dispose();
						}
						this._lblTask = null;

						if( this._comboboxTaskSel != null)
						{
							this._comboboxTaskSel.Dispose();
						}
						this._comboboxTaskSel = null;
					
						if( this._textboxPathSup != null)
						{
							this._textboxPathSup.Dispose();
						}
						this._textboxPathSup = null;
					
						if( this._rdPathSupOn != null)
						{
							this._rdPathSupOn.Dispose();
						}
						this._rdPathSupOn = null;
					
						if( this._rdPathSupOff != null)
						{
							this._rdPathSupOff.Dispose();
						}
						this._rdPathSupOff = null;
					
						if( this._lblPathSupLevelTitle != null)
						{
							this._lblPathSupLevelTitle.Dispose();
						}
						this._lblPathSupLevelTitle = null;
					
						if( this._lblPathSupTitle != null)
						{
							this._lblPathSupTitle.Dispose();
						}
						this._lblPathSupTitle = null;
					
						if( this._btnPathSupIncr != null)
						{
							this._btnPathSupIncr.Dispose();
						}
						this._btnPathSupIncr = null;
					
						if( this._btnPathSupDecr != null)
						{
							this._btnPathSupDecr.Dispose();
						}
						this._btnPathSupDecr = null;
					
						if( this._pnlPathSup != null)
						{
							this._pnlPathSup.Dispose();
						}
						this._pnlPathSup = null;
					
						if( this._textboxJogSup != null)
						{
							this._textboxJogSup.Dispose();
						}
						this._textboxJogSup = null;
					
						if( this._rdJogSupOn != null)
						{
							this._rdJogSupOn.Dispose();
						}
						this._rdJogSupOn = null;
					
						if( this._rdJogSupOff != null)
						{
							this._rdJogSupOff.Dispose();
						}
						this._rdJogSupOff = null;
					
						if( this._lblJogSupLevelTitle != null)
						{
							this._lblJogSupLevelTitle.Dispose();
						}
						this._lblJogSupLevelTitle = null;
					
						if( this._lblJogSupTitle != null)
						{
							this._lblJogSupTitle.Dispose();
						}
						this._lblJogSupTitle = null;
					
						if( this._btnJogSupIncr != null)
						{
							this._btnJogSupIncr.Dispose();
						}
						this._btnJogSupIncr = null;
					
						if( this._btnJogSupDecr != null)
						{
							this._btnJogSupDecr.Dispose();
						}
						this._btnJogSupDecr = null;
					
						if( this._pnlJogSup != null)
						{
							this._pnlJogSup.Dispose();
						}
						this._pnlJogSup = null;
					
						if( this._pnlSupervision != null)
						{
							this._pnlSupervision.Dispose();
						}
						this._pnlSupervision = null;

						if(this._lblNonIOExe != null)
						{
							this._lblNonIOExe.Dispose();
						}
						this._lblNonIOExe = null;

						if(this._rdNonIOExeOff != null)
						{
							this._rdNonIOExeOff.Dispose();
						}
						this._rdNonIOExeOff = null;

						if(this._rdNonIOExeOn != null)
						{
							this._rdNonIOExeOn.Dispose();
						}
						this._rdNonIOExeOn = null;

						if(this._pnlNonIOExe != null)
						{
							this._pnlNonIOExe.Dispose();
						}
						this._pnlNonIOExe = null;

						if(this._lblNonServoExe != null)
						{
							this._lblNonServoExe.Dispose();
						}
						this._lblNonServoExe = null;

						if(this._rdNonServoExeOff != null)
						{
							this._rdNonServoExeOff.Dispose();
						}
						this._rdNonServoExeOff = null;

						if(this._rdNonServoExeOn != null)
						{
							this._rdNonServoExeOn.Dispose();
						}
						this._rdNonServoExeOn = null;

						if(this._pnlNonServoExe != null)
						{
							this._pnlNonServoExe.Dispose();
						}
						this._pnlNonServoExe = null;

						if(this._lblNonMotExe != null)
						{
							this._lblNonMotExe.Dispose();
						}
						this._lblNonMotExe = null;

						if(this._rdNonMotExeOff != null)
						{
							this._rdNonMotExeOff.Dispose();
						}
						this._rdNonMotExeOff = null;

						if(this._rdNonMotExeOn != null)
						{
							this._rdNonMotExeOn.Dispose();
						}
						this._rdNonMotExeOn = null;

						if(this._pnlNonMotExe != null)
						{
							this._pnlNonMotExe.Dispose();
						}
						this._pnlNonMotExe = null;
					
						if( this._lblExeSettings != null)
						{
							this._lblExeSettings.Dispose();
						}
						this._lblExeSettings = null;
					
						if( this._pnlExeSettings != null)
						{
							this._pnlExeSettings.Dispose();
						}
						this._pnlExeSettings = null;

						if( this._dclController != null)
						{
							this._dclController.Dispose();
						}
						this._dclController = null;

						if( this._dclMotion != null)
						{
							this._dclMotion.Dispose();
						}
						this._dclMotion = null;
					
						if( this._brush != null)
						{
							this._brush.Dispose();
						}
						this._brush= null;

						if( this._rapid != null)
						{
							// The handler is removed before the object is disposed, so its events
							// no longer call into this form.
							this._rapid.ExecutionChange -= new 
								DRAVEVIO.Robotics.Dcl.Rapid.Rapid.ExecutionChangeHandler(_rapid_ExecutionChange);
							this._rapid.Dispose();
						}
						this._rapid = null;
						
						if( this._cfg != null)
						{
							// Same order as for the RAPID object: unsubscribe from configuration
							// changes, then dispose.
							this._cfg.Changed -= new EventHandler(this._cfg_Changed);
							this._cfg.Dispose();
						}
						this._cfg = null;
					}
					base.Dispose( disposing );
				}
			}
			catch(DRAVEVIO.Robotics.Dcl.GeneralException gex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException (this, "Dispose", gex);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException (this, "Dispose", ex);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion


		private void uas_rdPathSupOff_click(object sender, EventArgs e)
		{
			try
			{
				// Wired in place of the Off handler when rights are missing. If Off is checked,
				// the pair is turned back to On; otherwise Off is set. The access-denied message
				// follows either way.
				if(_rdPathSupOff.Checked)
				{
					_rdPathSupOff.Checked = false;
					_rdPathSupOn.Checked = true;
				}
				else
				{
					_rdPathSupOff.Checked = true;
				}
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
					_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"uas_rdPathSupOff_click", ex);
			}
		}

		private void uas_rdJogSupOff_click(object sender, EventArgs e)
		{
			try
			{
				// Same pattern for the jog pair: a checked Off is turned back to On, otherwise Off
				// is set, then the message is shown.
				if(_rdJogSupOff.Checked)
				{
					_rdJogSupOff.Checked = false;
					_rdJogSupOn.Checked = true;
				}
				else
				{
					_rdJogSupOff.Checked = true;
				}
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
					_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"uas_rdJogSupOff_click", ex);
			}
		}

		private void uas_rdNonMotExeOn_Click(object sender, EventArgs e)
		{
			try
			{
				// Same pattern for the non-motion On radio: when On is checked it is moved back to
				// Off, otherwise On is set, then the message is shown.
				if(_rdNonMotExeOn.Checked)
				{
					_rdNonMotExeOn.Checked = false;
					_rdNonMotExeOff.Checked = true;
				}
				else
				{
					_rdNonMotExeOn.Checked = true;
				}
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
					_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"uas_rdNonMotExeOn_Click", ex);
			}
		}
		
		private void uas_rdNonMotExeOff_Click(object sender, EventArgs e)
		{
			try
			{
				// Tests the On radio, exactly as the On handler does, before showing the same
				// access-denied message.
				if(_rdNonMotExeOn.Checked)
				{
					_rdNonMotExeOn.Checked = false;
					_rdNonMotExeOff.Checked = true;
				}
				else
				{
					_rdNonMotExeOn.Checked = true;
				}
				GTPUMessageBox.Show(this, null, _tpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), 
					_tpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), MessageBoxIcon.Asterisk, 
					MessageBoxButtons.OK);
			}
			catch(Exception ex)
			{
				DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(this,"uas_rdNonMotExeOff_Click", ex);
			}
		}

		#region Class ComboItem
		/// <summary>
		/// Combo box item pairing a display text with a tag. The combo shows ToString, which is the
		/// text, and other methods compare that text with task names.
		/// </summary>
		private class ComboItemEx
		{
			private object _tag;
			private string _text;

			public ComboItemEx(string text)
			{
				_text = text;
			}//end of constructor method

			/// <summary>
			/// Used by _initControls with the task name and that task's TaskSupervisionSettings.
			/// </summary>
			public ComboItemEx(string text, object tag)
			{
				_text = text;
				_tag = tag;
			}//end of constructor method

			public object Tag
			{
				get
				{
					return _tag;
				}
				set
				{
					_tag = value;						
				}
			}//end of Tag method

			public string Text
			{
				get
				{
					return _text;
				}
				set
				{
					_text = value;
				}
			}//end of Text method

			public override string ToString()
			{
				return _text;
			}//end of ToString method
		}
		#endregion Class ComboItem
	}
}

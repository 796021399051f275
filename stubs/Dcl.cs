// Stand-in for the robot controller and its client library, which cannot be had here. The
// controller's state is one plain text file of key=value lines (DclBase.ControllerUrl): the
// objects below read it at every call and write it at once; a change made to it from outside
// the program is raised as a program execution or configuration change, on another thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace DRAVEVIO.Robotics.Controllers.MotionDomain
{
	public enum MechanicalUnitType
	{
		Robot,
		Other
	}
}

namespace DRAVEVIO.Robotics.Dcl
{
	public class GeneralException : Exception
	{
		// The stand-in's codes for a state file that can't be reached and a write without the mastership.
		internal const int ControllerUnreachable = -1073414146;
		internal const int MastershipNotHeld = -1073414145;

		public GeneralException(string message, Exception innerException) : base(message, innerException)
		{
		}

		internal GeneralException(string message, int hResult) : base(message)
		{
			HResult = hResult;
		}
	}

	public static class ExceptionHelp
	{
		public static void ReThrowException(object sender, string method, GeneralException ex)
		{
			ExceptionDispatchInfo.Capture(ex).Throw();
		}

		public static void GenerateException(object sender, string method, Exception ex)
		{
			throw new GeneralException(_where(sender, method) + ex.Message, ex);
		}

		public static void HandleException(object sender, string method, Exception ex)
		{
			Console.WriteLine(_where(sender, method) + ex);
		}

		public static void TraceHandledSystemExceptions(object sender, string method, Exception ex)
		{
			HandleException(sender, method, ex);
		}

		public static void TraceUnhandledSystemExceptions(object sender, string method, Exception ex)
		{
			HandleException(sender, method, ex);
		}

		private static string _where(object sender, string method)
		{
			return sender.GetType().FullName + "." + method + ": ";
		}
	}

	public static class DclConsole
	{
		public static void WriteLine(string text)
		{
			Console.WriteLine(text);
		}
	}

	public enum MastershipResource
	{
		CFG
	}

	public abstract class DclBase : IDisposable
	{
		/// <summary>
		/// The controller's state file: the path in DCL_CONTROLLER, else controller.txt beside
		/// the program.
		/// </summary>
		public static string ControllerUrl
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DCL_CONTROLLER");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "controller.txt") : path;
			}
		}

		public virtual void Dispose()
		{
		}
	}

	public class Controller : DclBase
	{
		public class Grant
		{
			internal Grant()
			{
			}
		}

		public bool IsOptionPresent(string option)
		{
			return ControllerState.GetList("options").Contains(option);
		}

		/// <summary>
		/// A grant when the user holds the right, else null.
		/// </summary>
		public Grant CheckUASRights(string right)
		{
			return ControllerState.GetList("rights").Contains(right) ? new Grant() : null;
		}

		public void RequestMaster(MastershipResource resource)
		{
			ControllerState.SetMaster(resource, true);
		}

		public void ReleaseMaster(MastershipResource resource)
		{
			ControllerState.SetMaster(resource, false);
		}
	}

	/// <summary>
	/// The state file, the mastership this program holds, and the watch for changes made from
	/// outside the program.
	/// </summary>
	internal static class ControllerState
	{
		private static readonly object _lock = new object();
		private static readonly HashSet<MastershipResource> _mastership = new HashSet<MastershipResource>();
		// The state as this program last saw or wrote it, so that its own writes raise nothing.
		private static Dictionary<string, string> _known;
		private static string _knownPath;
		private static Timer _timer;
		private static Action<ICollection<string>> _changed;

		internal static string Get(string key)
		{
			string path = DclBase.ControllerUrl;
			string value = _value(_read(path), key);
			if(value == null)
			{
				throw new GeneralException(path + " holds no " + key, null);
			}
			return value;
		}

		internal static int GetInt(string key)
		{
			return int.Parse(Get(key));
		}

		internal static bool GetBool(string key)
		{
			return bool.Parse(Get(key));
		}

		internal static T GetEnum<T>(string key)
		{
			return (T)Enum.Parse(typeof(T), Get(key), true);
		}

		internal static string[] GetList(string key)
		{
			return Get(key).Split(new char[] {' ', ','}, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// The names of the mechanical units, in the order in which the file first names them.
		/// </summary>
		internal static IEnumerable<string> UnitNames()
		{
			return _readLines(DclBase.ControllerUrl).Select(_key).Where(k => k != null && k.StartsWith("unit.")).Select(k => k.Split('.')[1]).Distinct();
		}

		internal static void Set(string key, object value)
		{
			lock(_lock)
			{
				string path = DclBase.ControllerUrl;
				List<string> lines = _readLines(path).ToList();
				string text = value.ToString();
				string line = key + "=" + text;
				int index = lines.FindIndex(l => _key(l) == key);
				if(index < 0)
				{
					lines.Add(line);
				}
				else
				{
					lines[index] = line;
				}
				File.WriteAllLines(path, lines);
				if(_known != null && _knownPath == path)
				{
					_known[key] = text;
				}
			}
		}

		internal static bool HasMaster(MastershipResource resource)
		{
			lock(_lock)
			{
				return _mastership.Contains(resource);
			}
		}

		internal static void SetMaster(MastershipResource resource, bool held)
		{
			lock(_lock)
			{
				if(held)
				{
					_mastership.Add(resource);
				}
				else
				{
					_mastership.Remove(resource);
				}
			}
		}

		internal static void Watch(Action<ICollection<string>> handler)
		{
			lock(_lock)
			{
				_changed += handler;
				if(_timer == null)
				{
					_snapshot();
					_timer = new Timer(_poll, null, 200, Timeout.Infinite);
				}
			}
		}

		internal static void Unwatch(Action<ICollection<string>> handler)
		{
			lock(_lock)
			{
				_changed -= handler;
				if(_changed == null && _timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
			}
		}

		private static void _poll(object state)
		{
			List<string> keys = new List<string>();
			Action<ICollection<string>> changed;
			lock(_lock)
			{
				if(_timer == null)
				{
					return;
				}
				Dictionary<string, string> before = _known;
				string path = _knownPath;
				_snapshot();
				if(before != null && _known != null && path == _knownPath)
				{
					keys = before.Keys.Union(_known.Keys).Where(k => _value(before, k) != _value(_known, k)).ToList();
				}
				changed = _changed;
			}
			// Raised outside the lock: a handler may wait for the UI thread, which reads the state.
			if(keys.Count > 0 && changed != null)
			{
				changed(keys);
			}
			lock(_lock)
			{
				if(_timer != null)
				{
					_timer.Change(200, Timeout.Infinite);
				}
			}
		}

		private static void _snapshot()
		{
			_knownPath = DclBase.ControllerUrl;
			try
			{
				_known = _read(_knownPath);
			}
			catch(Exception)
			{
				// Missing or being written from outside: compared again at the next poll.
				_known = null;
			}
		}

		private static string _value(Dictionary<string, string> state, string key)
		{
			string value;
			return state.TryGetValue(key, out value) ? value : null;
		}

		private static Dictionary<string, string> _read(string path)
		{
			Dictionary<string, string> state = new Dictionary<string, string>();
			foreach(string line in _readLines(path))
			{
				string key = _key(line);
				if(key != null && !state.ContainsKey(key))
				{
					state.Add(key, line.Substring(line.IndexOf('=') + 1).Trim());
				}
			}
			return state;
		}

		private static string[] _readLines(string path)
		{
			if(!File.Exists(path))
			{
				throw new GeneralException("The controller's state file " + path + " is missing", GeneralException.ControllerUnreachable);
			}
			return File.ReadAllLines(path);
		}

		private static string _key(string line)
		{
			string trimmed = line.Trim();
			int equals = trimmed.IndexOf('=');
			return trimmed.StartsWith("#") || equals <= 0 ? null : trimmed.Substring(0, equals).Trim();
		}
	}
}

namespace DRAVEVIO.Robotics.Dcl.Rapid
{
	public enum ExecutionStatus
	{
		RUNNING,
		STOPPED
	}

	public class Rapid : DclBase
	{
		public delegate void ExecutionChangeHandler(object sender, ExecutionArgs args);

		public class ExecutionArgs : EventArgs
		{
		}

		public event ExecutionChangeHandler ExecutionChange;

		public Rapid()
		{
			ControllerState.Watch(_onStateChanged);
		}

		public ExecutionStatus Execution
		{
			get { return ControllerState.GetEnum<ExecutionStatus>("execution"); }
		}

		public override void Dispose()
		{
			ControllerState.Unwatch(_onStateChanged);
		}

		private void _onStateChanged(ICollection<string> keys)
		{
			ExecutionChangeHandler handler = ExecutionChange;
			if(handler != null && keys.Contains("execution"))
			{
				handler(this, new ExecutionArgs());
			}
		}
	}
}

namespace DRAVEVIO.Robotics.Dcl.Cfg
{
	public class Cfg : DclBase
	{
		public event EventHandler Changed;

		public Cfg()
		{
			ControllerState.Watch(_onStateChanged);
		}

		public override void Dispose()
		{
			ControllerState.Unwatch(_onStateChanged);
		}

		private void _onStateChanged(ICollection<string> keys)
		{
			EventHandler handler = Changed;
			if(handler != null && keys.Any(k => k != "execution"))
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}

namespace DRAVEVIO.Robotics.Dcl.Motion
{
	using DRAVEVIO.Robotics.Controllers.MotionDomain;

	public enum RobNonMotionExecutionMode
	{
		EXECUTE_LAST_INSTRUCTION_ONLY,
		EXECUTE_IN_UNLIMITED_LOOP
	}

	public enum RobNonServoExecutionMode
	{
		NO_EXECUTION,
		EXECUTE
	}

	public enum RobNonIOExecutionMode
	{
		NO_EXECUTION,
		EXECUTE
	}

	public class MechUnitInfo
	{
		internal MechUnitInfo(string name)
		{
			Name = name;
			Type = ControllerState.GetEnum<MechanicalUnitType>("unit." + name + ".type");
		}

		public string Name { get; private set; }

		public MechanicalUnitType Type { get; private set; }
	}

	public class Motion : DclBase
	{
		public string ActiveMechUnitName
		{
			get { return ControllerState.Get("active_unit"); }
		}

		public MechUnitInfo[] MechUnits
		{
			get { return ControllerState.UnitNames().Select(name => new MechUnitInfo(name)).ToArray(); }
		}

		/// <summary>
		/// Written only while this program holds the CFG mastership.
		/// </summary>
		public RobNonMotionExecutionMode RobNonMotionExecutionMode
		{
			get { return ControllerState.GetEnum<RobNonMotionExecutionMode>("non_motion_execution"); }
			set
			{
				if(!ControllerState.HasMaster(MastershipResource.CFG))
				{
					throw new GeneralException("Writing the non-motion execution mode needs the CFG mastership", GeneralException.MastershipNotHeld);
				}
				ControllerState.Set("non_motion_execution", value);
			}
		}

		public RobNonServoExecutionMode RobNonServoExecutionMode
		{
			get { return ControllerState.GetEnum<RobNonServoExecutionMode>("non_servo_execution"); }
		}

		public RobNonIOExecutionMode RobNonIOExecutionMode
		{
			get { return ControllerState.GetEnum<RobNonIOExecutionMode>("non_io_execution"); }
		}
	}

	public class MechUnit : DclBase
	{
		private readonly string _key;

		public MechUnit(MechUnitInfo info)
		{
			_key = "unit." + info.Name + ".";
		}

		public string Task
		{
			get { return ControllerState.Get(_key + "task"); }
		}

		public bool MotionTaskConnected
		{
			get { return ControllerState.GetBool(_key + "connected"); }
		}

		public bool JogAndPathSupChangeAllowed
		{
			get { return ControllerState.GetBool(_key + "change_allowed"); }
		}

		public int JogAndPathMaxLevel
		{
			get { return ControllerState.GetInt(_key + "max_level"); }
		}

		public bool PathSupervisionEnabled
		{
			get { return ControllerState.GetBool(_key + "path_on"); }
			set { ControllerState.Set(_key + "path_on", value); }
		}

		public int PathSupervisionLevel
		{
			get { return ControllerState.GetInt(_key + "path_level"); }
			set { ControllerState.Set(_key + "path_level", value); }
		}

		public bool JogSupervisionEnabled
		{
			get { return ControllerState.GetBool(_key + "jog_on"); }
			set { ControllerState.Set(_key + "jog_on", value); }
		}

		public int JogSupervisionLevel
		{
			get { return ControllerState.GetInt(_key + "jog_level"); }
			set { ControllerState.Set(_key + "jog_level", value); }
		}
	}
}

// Stand-in for the teach pendant's application framework, which loads control panels and
// cannot be had here: the dialog that a panel derives from, its non-modal message box, the
// pendant's controls, texts, images and fonts, the message bus between views, and the
// attributes and interface by which the framework finds and installs a panel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Controls;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// The pendant's combo box is a list to pick from, not a text to type.
	/// </summary>
	public class ComboBox : System.Windows.Forms.ComboBox
	{
		public ComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
		}
	}

	public class Button : System.Windows.Forms.Button
	{
	}

	public class MainMenu : System.Windows.Forms.MainMenu
	{
	}

	public class MenuItem : System.Windows.Forms.MenuItem
	{
	}

	/// <summary>
	/// A dialog filling the pendant's screen: MainPanel above a command bar holding the menu's
	/// items, OK (the action item) and Cancel.
	/// </summary>
	public class GTPUMasterDialog : UserControl
	{
		private Panel _mainPanel;
		private Panel _commandBar;
		private Button _actionItem;
		private Button _cancelItem;
		private MainMenu _menu;

		public GTPUMasterDialog()
		{
			Size = new Size(640, 480);
			_mainPanel = new Panel();
			_mainPanel.Size = new Size(640, 430);
			_mainPanel.Dock = DockStyle.Fill;
			_commandBar = new Panel();
			_commandBar.Height = 50;
			_commandBar.Dock = DockStyle.Bottom;
			_actionItem = _addCommand("OK", DockStyle.Right, delegate(object sender, EventArgs e) { ActionItem_Click(sender, e); });
			_cancelItem = _addCommand("Cancel", DockStyle.Right, delegate(object sender, EventArgs e) { CancelItem_Click(sender, e); });
			Controls.Add(_mainPanel);
			Controls.Add(_commandBar);
		}

		public Panel MainPanel
		{
			get { return _mainPanel; }
		}

		public Image Icon { get; set; }

		public MainMenu Menu
		{
			get { return _menu; }
			set
			{
				_menu = value;
				foreach(MenuItem item in value.MenuItems)
				{
					_addCommand(item.Text, DockStyle.Left, delegate { item.PerformClick(); }).Enabled = item.Enabled;
				}
			}
		}

		public bool ActionItemEnabled
		{
			get { return _actionItem.Enabled; }
			set { _actionItem.Enabled = value; }
		}

		public bool CancelItemEnabled
		{
			get { return _cancelItem.Enabled; }
			set { _cancelItem.Enabled = value; }
		}

		public void ShowMe(Control parent)
		{
			Dock = DockStyle.Fill;
			parent.Controls.Add(this);
			BringToFront();
		}

		public void CloseMe()
		{
			if(Parent != null)
			{
				Parent.Controls.Remove(this);
			}
			Dispose();
		}

		protected virtual void ActionItem_Click(object sender, EventArgs e)
		{
			CloseMe();
		}

		protected virtual void CancelItem_Click(object sender, EventArgs e)
		{
			CloseMe();
		}

		private Button _addCommand(string text, DockStyle dock, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Font = TpsFont.Font12;
			button.Width = 110;
			button.Dock = dock;
			button.Click += click;
			_commandBar.Controls.Add(button);
			return button;
		}
	}

	public delegate void MessageBoxEventHandler(object sender, MessageBoxEventArgs e);

	public class MessageBoxEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The pendant's message box is not modal: it lies over its owner and Show returns at once.
	/// Its button closes it, then calls the callback. The panel asks only for OK.
	/// </summary>
	public static class GTPUMessageBox
	{
		public static void Show(Control owner, MessageBoxEventHandler callback, string text, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
		{
			Panel box = new Panel();
			box.Name = "GTPUMessageBox";
			box.BorderStyle = BorderStyle.FixedSingle;
			box.BackColor = SystemColors.Window;
			box.Size = new Size(420, 180);
			box.Location = new Point((owner.Width - box.Width) / 2, (owner.Height - box.Height) / 2);
			Label title = new Label();
			title.Font = TpsFont.Font13b;
			title.Text = caption;
			title.SetBounds(12, 12, 396, 26);
			Label message = new Label();
			message.Font = TpsFont.Font10;
			message.Text = text;
			message.SetBounds(12, 44, 396, 72);
			Button ok = new Button();
			ok.Font = TpsFont.Font12;
			ok.Text = "OK";
			ok.SetBounds(box.Width - 124, box.Height - 56, 110, 42);
			ok.Click += delegate
			{
				owner.Controls.Remove(box);
				box.Dispose();
				if(callback != null)
				{
					callback(owner, new MessageBoxEventArgs());
				}
			};
			box.Controls.AddRange(new Control[] {title, message, ok});
			owner.Controls.Add(box);
			box.BringToFront();
		}
	}
}

namespace DRAVEVIO.Robotics.Tps.Resources
{
	/// <summary>
	/// Texts from TpsTexts.txt beside the program; the pendant's images are missing, so each is
	/// a blank placeholder.
	/// </summary>
	public class TpsResourceManager
	{
		private static Dictionary<string, string> _texts;

		public string GetString(string key)
		{
			if(_texts == null)
			{
				_texts = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TpsTexts.txt"))
					.Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
			}
			string text;
			return _texts.TryGetValue(key, out text) ? text : key;
		}

		public Image GetImage(string name)
		{
			return new Bitmap(32, 32);
		}
	}
}

namespace DRAVEVIO.Robotics.Tps.Controls
{
	/// <summary>
	/// The pendant's fonts, in a family whose lines fit the panel's 16-pixel labels.
	/// </summary>
	public static class TpsFont
	{
		public static readonly Font Font10 = new Font("Liberation Sans", 10f);
		public static readonly Font Font10b = new Font("Liberation Sans", 10f, FontStyle.Bold);
		public static readonly Font Font12 = new Font("Liberation Sans", 12f);
		public static readonly Font Font13b = new Font("Liberation Sans", 13f, FontStyle.Bold);
	}
}

namespace DRAVEVIO.Robotics.Tps.Settings
{
	/// <summary>
	/// The pendant's system settings; the stand-in keeps them in the controller's state file as
	/// category.name=value.
	/// </summary>
	public class TpsFPSystemSettings
	{
		public TpsFPSystemSettings(string path)
		{
		}

		public string GetProperty(string category, string name)
		{
			return ControllerState.Get(category + "." + name);
		}
	}
}

namespace DRAVEVIO.Robotics.Taf.Base
{
	public delegate void TafReflectorEventHandler(object sender, TafReflectionMessage msg);

	public class TafReflectionMessage
	{
		public TafReflectionMessage(string category, object data, object sender)
		{
			Category = category;
			Data = data;
			Sender = sender;
		}

		public string Category { get; private set; }

		public object Data { get; private set; }

		public object Sender { get; private set; }
	}

	/// <summary>
	/// The message bus between views: a message goes to every handler subscribed to its category.
	/// </summary>
	public static class TafReflector
	{
		private static readonly List<Tuple<object, TafReflectorEventHandler, string>> _subscriptions = new List<Tuple<object, TafReflectorEventHandler, string>>();

		public static void SubscribeCategory(object subscriber, TafReflectorEventHandler handler, string category)
		{
			lock(_subscriptions)
			{
				_subscriptions.Add(Tuple.Create(subscriber, handler, category));
			}
		}

		public static void UnsubscribeCategory(object subscriber, TafReflectorEventHandler handler, string category)
		{
			lock(_subscriptions)
			{
				_subscriptions.RemoveAll(s => s.Item1 == subscriber && s.Item2.Equals(handler) && s.Item3 == category);
			}
		}

		public static void SendTafReflectorMessage(TafReflectionMessage msg)
		{
			List<TafReflectorEventHandler> handlers;
			lock(_subscriptions)
			{
				handlers = _subscriptions.Where(s => s.Item3 == msg.Category).Select(s => s.Item2).ToList();
			}
			foreach(TafReflectorEventHandler handler in handlers)
			{
				handler(msg.Sender, msg);
			}
		}
	}
}

namespace DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime
{
	public interface ITacSetup
	{
		bool Install(object tafSite, object initData);

		void Uninstall();
	}

	public enum UASViewLevelTypes
	{
		Entry,
		Basic
	}

	public enum TacContainerType
	{
		RAPID
	}

	/// <summary>
	/// Names a control panel's title and comment texts, its DLL and class, for the framework's
	/// list of panels; nothing here lists panels.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TacControlPanelInfoAttribute : Attribute
	{
		public TacControlPanelInfoAttribute(string titleKey, string commentKey, string assembly, string className)
		{
		}

		public string ImagePath { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TacAttribute : Attribute
	{
		public TacContainerType ContainerType { get; set; }
	}
}

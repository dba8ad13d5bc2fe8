using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasySetOwner.Tests
{
	/// <summary>
	/// Drives forms, message boxes and popup menus as a user would: each run's body gets a UI thread
	/// of its own that owns its forms, and each step waits on a second thread until its window is
	/// open, then acts on that UI thread while the program's own modal loops run.
	/// </summary>
	public static class Ui
	{
		public class Step
		{
			public Func<bool> Ready;
			public Action Act;
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		static Control invoker;

		/// <summary>Runs body with the steps taken in order; fails when a step is not reached.</summary>
		public static void Run(Action body, params Step[] steps)
		{
			string failure = null;
			bool bodyDone = false;
			Thread driver = new Thread(() =>
			{
				for (int i = 0; i < steps.Length && failure == null; i++)
				{
					bool started = false;
					DateTime deadline = DateTime.Now.AddSeconds(20);
					while (!started && failure == null)
					{
						if (DateTime.Now > deadline || bodyDone)
							failure = "step " + (i + 1) + " of " + steps.Length + " was not reached";
						Step step = steps[i];
						invoker.BeginInvoke((MethodInvoker)delegate
						{
							if (!started && failure == null && step.Ready())
							{
								started = true;
								try
								{
									step.Act();
								}
								catch (Exception e)
								{
									failure = "step " + (i + 1) + ": " + (e.InnerException ?? e).Message;
								}
							}
						});
						Thread.Sleep(150);
					}
				}
				while (failure != null && !bodyDone)
				{
					invoker.BeginInvoke((MethodInvoker)CloseAll);
					Thread.Sleep(300);
				}
			});
			driver.IsBackground = true;
			Exception error = null;
			using (ManualResetEventSlim ready = new ManualResetEventSlim())
			{
				Thread ui = new Thread(() =>
				{
					invoker = new Control();
					invoker.CreateControl();
					ready.Set();
					try
					{
						body();
						// The quit that the program's Application.Exit posts comes back through
						// the X server; taken here, it ends no later test's loop.
						for (int i = 0; i < 10; i++)
						{
							Thread.Sleep(30);
							Application.DoEvents();
						}
					}
					catch (Exception e)
					{
						error = e;
					}
				});
				ui.SetApartmentState(ApartmentState.STA);
				ui.Start();
				ready.Wait();
				driver.Start();
				ui.Join();
			}
			bodyDone = true;
			driver.Join();
			if (error != null)
				throw new Exception(error.Message, error);
			Assert.True(failure == null, failure);
		}

		static void CloseAll()
		{
			ContextMenu menu = OpenMenu();
			if (menu != null)
				Call(Get(menu, "tracker"), "Deactivate");
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				form.DialogResult = DialogResult.Cancel;
				form.Dispose();
			}
			Application.Exit();
		}

		public static Step When(Func<bool> ready, Action act)
		{
			return new Step { Ready = ready, Act = act };
		}

		public static T Shown<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
		}

		public static Step On<T>(Action<T> act) where T : Form
		{
			return When(() => Shown<T>() != null, () => act(Shown<T>()));
		}

		static Form MessageForm()
		{
			return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
		}

		/// <summary>Waits for a message box, hands its text to check, and answers it.</summary>
		public static Step OnMessage(Action<string> check, DialogResult answer = DialogResult.OK)
		{
			return When(() => MessageForm() != null, () =>
			{
				Form box = MessageForm();
				string text = (string)Get(box, "msgbox_text");
				box.DialogResult = answer;
				check(text);
			});
		}

		public static Step Message(string expected, DialogResult answer = DialogResult.OK)
		{
			return OnMessage(text => Assert.Equal(expected, text), answer);
		}

		/// <summary>The popup menu now open: the menu field of the form that holds the grab.</summary>
		public static ContextMenu OpenMenu()
		{
			Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object grab = x11.GetField("Grab", Any).GetValue(null);
			Control owner = Control.FromHandle((IntPtr)Get(grab, "Hwnd"));
			if (owner == null)
				return null;
			ContextMenu menu = owner.GetType().GetFields(Any).Where(f => f.FieldType == typeof(ContextMenu))
				.Select(f => (ContextMenu)f.GetValue(owner)).FirstOrDefault();
			return menu != null && Get(menu, "Wnd") != null ? menu : null;
		}

		/// <summary>Waits for the popup menu, lets check see it, and picks the item at path through
		/// the menu's tracker, as a click on it does.</summary>
		public static Step OnMenu(Action<ContextMenu> check, params string[] path)
		{
			return When(() => OpenMenu() != null, () =>
			{
				ContextMenu menu = OpenMenu();
				check(menu);
				Menu parent = menu;
				MenuItem item = null;
				foreach (string text in path)
				{
					item = parent.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
					if (item.MenuItems.Count > 0)
						parent = item;
				}
				Call(Get(menu, "tracker"), "ExecFocusedItem", item.Parent, item);
			});
		}

		/// <summary>Clicks a top-level item of the popup menu with the mouse (xdotool): where the
		/// menu runs inside Application.Run, its loop must end before the handler runs.</summary>
		public static Step Click(string text)
		{
			return When(() => OpenMenu() != null, () =>
			{
				ContextMenu menu = OpenMenu();
				MenuItem item = menu.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
				Rectangle bounds = (Rectangle)Get(item, "bounds");
				Point window = ((Control)Get(menu, "Wnd")).Location;
				Process.Start("xdotool", "mousemove 0 0 sleep 0.2 mousemove " + (window.X + bounds.X + bounds.Width / 2) + " "
					+ (window.Y + bounds.Y + bounds.Height / 2) + " click 1");
			});
		}

		public static Step Menu(params string[] path)
		{
			return OnMenu(menu => { }, path);
		}

		public static object Get(object target, string field)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Any);
				if (info != null)
					return info.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, Any).Invoke(target, args);
		}

		/// <summary>The control of form whose Text is text, at any depth.</summary>
		public static T Find<T>(Control parent, string text) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				if (child is T && child.Text == text)
					return (T)child;
				T found = Find<T>(child, text);
				if (found != null)
					return found;
			}
			return null;
		}

		public static void Press(Control parent, string text)
		{
			Find<Button>(parent, text).PerformClick();
		}

		/// <summary>A tap on a check box or radio button.</summary>
		public static void Tap(Control box)
		{
			typeof(Control).GetMethod("OnClick", Any).Invoke(box, new object[] { EventArgs.Empty });
		}

		public static void MenuClick(Form form, string text)
		{
			form.Menu.MenuItems.Cast<MenuItem>().First(m => m.Text == text).PerformClick();
		}
	}
}

/*
 * Plays the popup menu's Owner and Run picks against a device that holds owners and programs. It
 * then reads the device's owner record to see which fields were written and whether the startup
 * owner came back.
 */
using System.Linq;
using System.Threading;
using EasySetOwner;
using Xunit;

namespace EasySetOwner.Tests
{
	public class PopupTests
	{
		static readonly string[] Bob = { "Bob Example", "Example Co", "2 Sample Road", "555-0199", "bob@example.com" };
		static readonly string[] Long = { "Bartholomew Alexander Example-Longname", "Example Co", "2 Sample Road", "555-0199", "bartholomew.alexander@longname.example.com" };

		[Fact]
		public void OwnerPick_WritesAllFiveFieldsIntoTheOwnerRecord()
		{
			using (Device device = new Device())
			{
				device.AddOwner(Bob);
				Ui.Run(device.Start, Ui.Menu("Owner", "Bob Example"));
				Assert.Equal(Bob, device.Record());

				// Fields longer than their room are cut, each keeping its zero character.
				device.AddOwner(Long);
				Ui.Run(device.Start, Ui.Menu("Owner", Long[0]));
				// The name and the e-mail are too long for their room and come back as their first
				// 35 characters; the shorter fields are unchanged.
				Assert.Equal(new[] { Long[0].Substring(0, 35), "Example Co", "2 Sample Road", "555-0199", Long[4].Substring(0, 35) }, device.Record());
			}
		}

		[Fact]
		public void RunPick_SetsOwnerAndEnds_WhileTheRestoreWaitsForTheProgramToExit()
		{
			using (Device device = new Device())
			{
				// -1 seconds restores when the program exits; the program runs 1.5 seconds, so the
				// menu ends while the restore thread is still waiting.
				device.AddProgram(device.Program("app.exe", 1.5), device.AddOwner(Bob), -1);
				Ui.Run(device.Start, Ui.Menu("Run", "app"));
				Assert.True(Global.IsRunThreads());
				Assert.Equal(Bob, device.Record());
				// Blocks until the restore is done, after which no run thread is left.
				Device.WaitForRestore();
				Assert.False(Global.IsRunThreads());
				Assert.Equal(Device.Alex, device.Record());
			}
		}

		[Fact]
		public void RunProgram_RestoresAfterItsSeconds_EvenWhileTheProgramStillRuns()
		{
			using (Device device = new Device())
			{
				ProgramBean program = device.AddProgram(device.Program("long.exe", 6), device.AddOwner(Bob), 1);
				// RunProgram returns 0 without waiting for the six-second program.
				Assert.Equal(0, Global.RunProgram(program));
				Assert.Equal(Bob[0], device.Record()[0]);
				// Two seconds gives the one-second restore some margin while the program is still
				// running.
				Thread.Sleep(2000);
				Assert.Equal(Device.Alex[0], device.Record()[0]);
			}
		}

		[Fact]
		public void RunPick_ShowsWhyTheRunFailed_AndLeavesTheStartupOwner()
		{
			using (Device device = new Device())
			{
				OwnerBean bob = device.AddOwner(Bob);
				device.AddProgram(device.Folder + @"\missing.exe", bob, 5);
				ProgramBean orphan = device.AddProgram(device.Program("orphan.exe", 0), bob, 5);
				Ui.Run(device.Start, Ui.Menu("Run", "missing"), Ui.Message("The program did not start"));
				Assert.Equal(Device.Alex, device.Record());
				// With its owner deleted, the shortcut's owner cannot be set, so Run reports the
				// failure and the record stays the startup owner.
				XMLModel.getInstance().deleteUser(bob);
				Ui.Run(device.Start, Ui.Menu("Run", "orphan"), Ui.Message("Cannot set the owner"));
				Assert.Equal(Device.Alex, device.Record());
			}
		}
	}
}

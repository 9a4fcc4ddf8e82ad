using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace IdReader.Tests
{
    /// <summary>
    /// Installer1 loaded from the program's folder and called as Mono's installutil calls it (the
    /// installer's On... steps; Mono's Installer.Install does nothing), with the targetdir
    /// parameter a setup passes.
    /// </summary>
    public class InstallerTests
    {
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        static Installer Installer1()
        {
            var type = Assembly.LoadFrom(Path.Combine(Tool.Build, "ClassLibrary1.dll")).GetType("ClassLibrary1.Installer1");
            var installer = (Installer)Activator.CreateInstance(type);
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetdir"] = Tool.Build + "/x";
            return installer;
        }

        static void Run(params string[] steps)
        {
            var installer = Installer1();
            foreach (string step in steps)
                typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { new Hashtable() });
        }

        static object RunValue()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(RunKey))
                return key.GetValue("tortaviaIdReader");
        }

        [Fact]
        public void InstallEndsTheRunningToolStartsTheNewOneAndUninstallRemovesIt()
        {
            Environment.CurrentDirectory = Tool.Build;
            string exe = Path.Combine(Tool.Build, "IdReaderShield.exe");
            using (var running = new Tool("none"))
            {
                Thread.Sleep(1000); // the window maps just after the service starts
                Run("OnBeforeInstall", "OnAfterInstall");
                Assert.True(running.WaitForExit(20000));
            }
            Tool.Until(Tool.Answers);
            Assert.Equal(exe, RunValue());

            Run("OnBeforeUninstall", "OnAfterUninstall");
            Tool.Until(() => !Tool.Answers());
            Assert.Null(RunValue());
            Run("OnBeforeUninstall", "OnAfterUninstall");
        }
    }
}

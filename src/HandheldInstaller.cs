using System;
using System.Collections;

using System.Runtime.InteropServices;
using System.IO;
using System.Configuration.Install;
using System.DirectoryServices;
using EVT.RetailFramework.Logging;

using System.ComponentModel;

namespace HandheldApp
{
	[RunInstaller(true)]
	public class HandheldInstaller : System.Configuration.Install.Installer
	{
		private const String VirtualDirectoryName = "EVTRetail";
		private const String AppFriendlyName = "EVTRetail";
		#region Install Overriders Method

		/// <summary>
		/// Sets up the EVTRetail virtual directory on IIS site 1, pointing at the install folder
		/// given by TARGETDIR.
		/// </summary>
		public override void Install(System.Collections.IDictionary stateSaver)
		{
			base.Install(stateSaver);
			String assemblyPath = Context.Parameters["TARGETDIR"];
			Logger.LogNotice(LogCategory.Setup, "Creating EvtRetail Virtual Directory for Path {0}", assemblyPath);
			// Any existing directory with this name is removed first so that Children.Add does not
			// fail because the name is taken.
			DeleteVirtualDirectory(1, VirtualDirectoryName);
			CreateVirtualDirectory(1, VirtualDirectoryName, assemblyPath, AppFriendlyName, true);
		}

		public override void Uninstall(System.Collections.IDictionary savedState)
		{
			base.Uninstall (savedState);
			DeleteVirtualDirectory(1, VirtualDirectoryName);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);
			DeleteVirtualDirectory(1, VirtualDirectoryName);
		}

		#endregion
		
		private void CreateVirtualDirectory(int serverId, string name, string path, string friendlyName, bool AccessScript)
		{
			DirectoryEntry webSite = new DirectoryEntry(string.Format("IIS://localhost/W3SVC/{0}/Root", serverId));
			// The entry is created locally here and is written to IIS only by CommitChanges.
			DirectoryEntry virtualDirectory = webSite.Children.Add(name, "IIsWebVirtualDir");
			try
			{
				// Set the properties for the virtual directory;
				// the application root will be established under 
				// the virtual directory
				virtualDirectory.Properties["Path"][0] = path;
				virtualDirectory.Properties["AccessScript"][0] = AccessScript;
				virtualDirectory.Properties["AppFriendlyName"][0] = friendlyName;
				virtualDirectory.Properties["AppRoot"][0] = string.Format("/LM/W3SVC/{0}/Root/{1}", serverId, name);
				// 2 is the IIS value for a pooled application.
				virtualDirectory.Properties["AppIsolated"][0] = 2;

				// Add script maps for HttpHandlers and such.
				// These are configured the same as the script maps that setup
				// would create on a per directory level
				String aspnet_isapi_path = System.IO.Path.Combine(FrameworkDirectory, "aspnet_isapi.dll");
				// Script maps point to aspnet_isapi.dll in the runtime directory of the running
				// framework, so they follow whichever framework runs the installer.
				AddScriptMap(virtualDirectory, ".aspx", aspnet_isapi_path,
					ScriptMapFlags.ScriptEngine,
					"GET,HEAD,POST,DEBUG");
				// The .config map also checks that the file exists.
				AddScriptMap(virtualDirectory, ".config", aspnet_isapi_path,
					ScriptMapFlags.ScriptEngine | ScriptMapFlags.VerifyFile,
					"GET,HEAD,POST,DEBUG");

				// Commit changes;
				// Changes are also committed when you
				// call Close or Dispose
				virtualDirectory.CommitChanges();
			}
			finally
			{
				// Both entries are closed whether or not the changes were committed.
				virtualDirectory.Close();
				webSite.Close();
			}
		}

		private void AddScriptMap(DirectoryEntry entry,
			string filetype, string path, ScriptMapFlags flags,
			string verbs)
		{
			// Each value is comprised of the following:
			// Extension,Path,[Flags[,Verbs]]
			entry.Properties["ScriptMaps"].Add(
				string.Format("{0},{1},{2},{3}",
				filetype, path, (int) flags, verbs));
		}

		private string FrameworkDirectory 
		{
			get 
			{
				return System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
			}
		}

		private void DeleteVirtualDirectory(int ServerId, string VirtualDirName)
		{
			try
			{
				string DirToDelete = "IIS://localhost/W3SVC/" + ServerId.ToString() + "/Root";
				using (DirectoryEntry entdir = new DirectoryEntry(DirToDelete))
				{
					Object[] args = {"IIsWebVirtualDir", VirtualDirName};
					// Any error, including a missing directory, is swallowed, so install, uninstall
					// and rollback may call this freely.
					entdir.Invoke("Delete", args);
				}
			}
			catch
			{
				//folder does not exist nothing to delete.
			}
		}
	}
}

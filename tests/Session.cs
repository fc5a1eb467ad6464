using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the README's start, the console host, on typed commands as a player would, with its own
/// PlayerPrefs file and working folder. The player is put in data set A unless a test says otherwise.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string Folder;
	public readonly string PrefsFile;

	public Session(string dataSet = "A")
	{
		Folder = Path.Combine(Path.GetTempPath(), "pipes-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
		PrefsFile = Path.Combine(Folder, "prefs.txt");
		if (dataSet != null)
			File.WriteAllText(PrefsFile, "s\tDataSet\t" + dataSet + "\n");
	}

	/// <summary>
	/// One launch of the game. Returns the screens: [0] after start, [i] after the i-th command.
	/// A script exception (written to standard error) fails the test.
	/// </summary>
	public string[] Run(params string[] commands)
	{
		string host = Path.Combine(AppContext.BaseDirectory, "PipesHost.dll");
		var info = new ProcessStartInfo("dotnet") {
			WorkingDirectory = Folder,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		info.ArgumentList.Add(host);
		info.ArgumentList.Add("--prefs");
		info.ArgumentList.Add(PrefsFile);
		using (Process p = Process.Start(info))
		{
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			foreach (string c in commands)
				p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			Assert.True(p.WaitForExit(60000), "the game did not end");
			Assert.Equal("", err.Result);
			Assert.Equal(0, p.ExitCode);
			string[] screens = ("\n" + output.Result).Split("\n> ");
			return screens;
		}
	}

	public void Dispose()
	{
		Directory.Delete(Folder, true);
	}
}

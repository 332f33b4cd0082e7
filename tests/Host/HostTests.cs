using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Flamingo.Tests.Host
{
  // The start as a person runs it: the host example loads the plug-in, then runs typed commands.
  public class HostTests
  {
    static string RunHost(string commands)
    {
      string bin = Path.GetDirectoryName(typeof(HostTests).Assembly.Location);
      var info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Host.exe") + "\"")
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true
      };
      info.EnvironmentVariables["HOST_SETTINGS_DIR"] = Path.Combine(Path.GetTempPath(), "HostTestsSettings");
      using (Process host = Process.Start(info))
      {
        host.StandardInput.Write(commands);
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
        Assert.True(host.WaitForExit(60000), output);
        return output;
      }
    }

    [Fact]
    public void LoadsThePlugInSavesAndReopensADocumentWithAnObjectAndNamesAnUnknownCommand()
    {
      string file = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N") + ".3dm");
      try
      {
        string output = RunHost("Box 0,0,0 2,3,4\nSave " + file + "\nNew\nOpen " + file + "\nFrobnicate\nExit\n");
        Assert.Contains("Loaded plug-in Flamingo nXt", output);
        Assert.Contains("Opened " + file + ": 1 objects, 0 lights.", output);
        Assert.Contains("Unknown command: Frobnicate", output);
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FlamingoNXtNet;
using TallaVel;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006's form that applies a template material to every material file of a folder tree.
  public class ConvertPlasticsTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void ConvertingAFolderWritesEachFileOnceWithAThumbnailOfItsOwnColour()
    {
      string folder = Path.Combine(Path.GetTempPath(), "convert-" + Guid.NewGuid().ToString("N"));
      try
      {
        // A green template and a red file, thumbnails on.
        string[] converted = m_session.ConvertPlasticsFolder(folder);
        Assert.Equal(new[] { "1 of 1", Path.Combine("Converted", "Red.ArMaterial") + " Red.ArMaterial", "red" }, converted);
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }
  }

  public sealed partial class Old006Session
  {
    /// <summary>
    /// A green template and a folder holding a red material file, the folder converted by the
    /// form with thumbnails on: how many files were converted of how many found, the files of the
    /// folder tree (below the folder), and the colour of the template's thumbnail after (the
    /// strongest of red, green and blue in its middle).
    /// </summary>
    public string[] ConvertPlasticsFolder(string folder)
    {
      Directory.CreateDirectory(folder);
      var template = new CFlamingoNXtArMaterials.CArMaterial();
      template.Color = new ArNxtColor(0, 200, 0, 255);
      var red = new CFlamingoNXtArMaterials.CArMaterial();
      red.Color = new ArNxtColor(200, 0, 0, 255);
      red.Export(Path.Combine(folder, "Red.ArMaterial"));
      var args = new object[] { template, folder, 0, 0 };
      using (var form = new ConvertPlasticsForm())
      {
        ((CheckBox)typeof(ConvertPlasticsForm).GetField("checkBoxCreateThunbNails", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Checked = true;
        typeof(ConvertPlasticsForm).GetMethod("ProcessFolder", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
      }
      using (System.Drawing.Bitmap b = template.ThumbnailImage)
      {
        System.Drawing.Color c = b.GetPixel(b.Width / 2, b.Height / 2);
        return new[] { args[2] + " of " + args[3],
          string.Join(" ", Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f, StringComparer.Ordinal)),
          c.R > c.G && c.R > c.B ? "red" : c.G > c.B ? "green" : "blue" };
      }
    }
  }
}

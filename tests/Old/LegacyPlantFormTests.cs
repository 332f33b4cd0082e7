using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FlamingoNXtNet.WinForms;
using Rhino;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 007's plant browser of version-2 plant libraries, answered by 006's LegacyPlantForm.
  public class LegacyPlantFormTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void PlantBrowserWarnsOnOkWithNoPlantAndReturnsThePlantPickedThen()
    {
      string folder = Path.Combine(Path.GetTempPath(), "plants-" + Guid.NewGuid().ToString("N"));
      try
      {
        Assert.Equal(new[] { "True", Path.Combine(folder, "Trees.plib"), "Broadleaf", "Maple", "Select Plant", "Plants", "OK Cancel Help", "True", "Trees(Broadleaf(Oak Maple) Pine)" }, m_session.PickLegacyPlant(folder));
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
    /// A library Trees.plib holding the folder Broadleaf with the plants Oak and Maple, and the plant Pine (a
    /// library is an XML tree to the toolkit's stand-in: an element holding elements a folder, an empty one a
    /// plant), beside the document saved in that folder; the SDK's plant browser opened, OK pressed with no plant
    /// selected (its warning answered OK), then Maple selected and OK pressed: whether a plant was picked, its
    /// library, folder and name, the title of the warning, then the browser still shown after it: its title, its
    /// buttons' words, whether its tree and buttons lie whole in it, apart, and the tree's nodes.
    /// </summary>
    public string[] PickLegacyPlant(string folder)
    {
      Directory.CreateDirectory(folder);
      File.WriteAllText(Path.Combine(folder, "Trees.plib"), "<Trees><Broadleaf><Oak/><Maple/></Broadleaf><Pine/></Trees>");
      RhinoDoc.ActiveDoc.Write3dmFile(Path.Combine(folder, "model.3dm"), null);
      var asked = new List<string>();
      var open = new List<string>();
      var clock = System.Diagnostics.Stopwatch.StartNew();
      EventHandler idle = (o, e) =>
      {
        Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray();
        Form browser = shown.OfType<LegacyPlantForm>().FirstOrDefault();
        Form warning = shown.FirstOrDefault(f => f != browser);
        if (null != warning)
        {
          asked.Add(warning.Text);
          warning.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        }
        else if (null != browser && 0 == asked.Count)
          ((Button)browser.Controls.Find("buttonOK", true).Single()).PerformClick();
        else if (null != browser && 0 == open.Count)
        {
          Control[] controls = new[] { "treeViewPlants", "buttonOK", "buttonCancel", "buttonHelp" }.Select(n => browser.Controls.Find(n, true).Single()).ToArray();
          open.Add(browser.Text);
          open.Add(string.Join(" ", controls.Skip(1).Select(c => c.Text)));
          // Each control whole in the form and clear of the others.
          open.Add(controls.All(c => browser.ClientRectangle.Contains(c.Bounds) && 1 == controls.Count(d => d.Bounds.IntersectsWith(c.Bounds))).ToString());
          var tree = (TreeView)controls[0];
          Func<TreeNodeCollection, string> nodes = null;
          nodes = ns => string.Join(" ", ns.Cast<TreeNode>().Select(n => n.Text + (0 < n.Nodes.Count ? "(" + nodes(n.Nodes) + ")" : "")));
          open.Add(nodes(tree.Nodes));
          tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Trees").Nodes.Cast<TreeNode>().Single(n => n.Text == "Broadleaf").Nodes.Cast<TreeNode>().Single(n => n.Text == "Maple");
          ((Button)controls[1]).PerformClick();
        }
        else if (null != browser && clock.Elapsed > TimeSpan.FromSeconds(30))
          browser.Close(); // OK with Maple did not close it
      };
      Application.Idle += idle;
      try
      {
        string library = "", plantFolder = "", plant = "";
        bool picked = FlamingoNXtSDK.SDK.FlamingoSDK.ModalFlamingo2PlantBrowser(null, ref library, ref plantFolder, ref plant);
        var result = new List<string> { picked.ToString(), library, plantFolder, plant };
        result.AddRange(asked);
        result.AddRange(open);
        return result.ToArray();
      }
      finally
      {
        Application.Idle -= idle;
      }
    }
  }
}

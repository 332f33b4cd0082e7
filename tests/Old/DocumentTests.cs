using System;
using System.IO;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006's document data (its WriteDocument/ReadDocument chunks) through the host's document file.
  public class DocumentTests
  {
    [Fact]
    public void DocumentChunksWrittenAndReadBackEqual()
    {
      Old006Session session = Old006Session.Start();
      string file = Path.Combine(Path.GetTempPath(), "old006-" + Guid.NewGuid().ToString("N") + ".3dm");
      try
      {
        byte[] fresh = session.WriteDocumentData();
        session.SetDocumentSettings();
        session.AddMaterial("Red");
        session.AddMaterial("Glass");
        session.SetAndGetSun(-120f, 35f, 40.7f, -74f, 5f, new DateTime(2018, 3, 1, 9, 15, 0), -5f, 0.9f, 0.4f, 0.1f, 2);
        byte[] written = session.WriteDocumentData();
        Assert.NotEqual(fresh, written);

        session.SaveNewAndOpen(file);

        Assert.Equal(written, session.WriteDocumentData());
        Assert.Equal(new[] { "Red", "Glass" }, session.MaterialNames());

        // A material of an older Flamingo is converted from the library it names.
        Assert.Equal(0.75f, session.LegacyMaterialShininess(file + ".lib", 0.75f));
      }
      finally
      {
        File.Delete(file);
        Old006Session.Stop(session);
      }
    }
  }
}

using System;
using Xunit;

namespace Flamingo.Tests.Old
{
  // Jobs of 006 that its start sets up: the dock bar with its pages, the event watcher, the drop target, the material editors, the options page and the settings files.
  public class JobTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void DockBarShowsEachPageAndListsANewMaterial()
    {
      Assert.Equal(new[] { "FlamingoNXtNet.FlamingoNXtDockBar", "FlamingoNXtNet.FlamingoNXtDockBarUserControl", "True" }, m_session.DockBar());
      m_session.AddMaterial("Dock bar test");
      Assert.Contains("Dock bar test", m_session.DockBarMaterialNames());
    }

    [Fact]
    public void EventWatcherFlagsAnAddedAndADeletedObject()
    {
      Assert.Equal(new[] { true, true }, m_session.RenderMeshFlagsOfAnAddAndADelete());
      // A mesh's change that does not touch its render leaves a pending light change alone.
      Assert.True(m_session.LightFlagAfterTheBoxIsRenamed());
    }

    [Fact]
    public void OptionsPageIsLeftOutForAnotherRendererAndItsOkWritesTheSetting()
    {
      // Not the current renderer (the host stand-in makes only render plug-ins current, and 006
      // is a utility plug-in): no page.
      Assert.Empty(m_session.OptionsPages());

      int[] r = m_session.OptionsPageFlipApplyDefaultsCancel();
      Assert.Equal(0, r[0]); // PAGE_OK: the dialog closes
      Assert.NotEqual(r[1], r[2]); // OK wrote the flipped box
      Assert.Equal(1, r[3]); // a fresh install inserts plants as meshes
      Assert.Equal(r[2], r[4]); // Cancel shows the setting again
    }

    [Fact]
    public void SettingsFilesKeepWhetherMaterialImagesAreLinkedOrEmbeddedForTheNextStart()
    {
      bool[] old = m_session.LinkEmbed();
      try
      {
        foreach (var linkEmbed in new[] { new[] { false, true }, new[] { true, false } })
        {
          m_session.SaveLinkEmbed(linkEmbed[0], linkEmbed[1]);
          Old006Session next = Old006Session.Start();
          try
          {
            Assert.Equal(linkEmbed, next.LinkEmbed());
          }
          finally
          {
            Old006Session.Stop(next);
          }
        }
      }
      finally
      {
        m_session.SaveLinkEmbed(old[0], old[1]);
      }
    }

    [Fact]
    public void MaterialDroppedOnAnObjectIsAssignedToIt()
    {
      Guid material = m_session.AddMaterial("Dropped");
      Assert.Equal(new[] { true, true }, m_session.DropMaterialOnObject(material, m_session.ObjectId));
      Guid assigned;
      Assert.True(m_session.GetMaterialId(m_session.ObjectId, out assigned));
      Assert.Equal(material, assigned);
      Assert.Contains("Material \"Dropped\" assigned to object", m_session.Output);
    }

    [Fact]
    public void SimpleAndAdvancedEditorsKeepAChangeOkedAtOnceAndLeaveTheMaterialAloneOnceClosed()
    {
      Guid material = m_session.AddMaterial("Before");
      Assert.Equal(new[] { "OK", "FlamingoNXtMaterialEditorSimpleForm", "After simple", "0.6" }, m_session.EditMaterial(material, false, "After simple", 0.6m));
      Assert.Equal(new[] { "OK", "FlamingoNXtMaterialEditorAdvancedForm", "After advanced", "0.7" }, m_session.EditMaterial(material, true, "After advanced", 0.7m));
      Assert.Contains("After advanced", m_session.MaterialNames());
      // Once closed, an editor leaves the material alone (its OK waits at most 5 s for the preview).
      string[] thumbnail = m_session.ThumbnailAcrossMessagesOf(material, 6000);
      Assert.Equal(new[] { thumbnail[0], thumbnail[0] }, thumbnail);
    }
  }
}

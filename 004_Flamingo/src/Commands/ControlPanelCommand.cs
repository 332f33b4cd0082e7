using System;
using System.Linq;
using System.Runtime.InteropServices;

using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.UI;

namespace Flamingo.Commands
{
  #region Command Base Class

  /// <summary>
  /// Base class for Flamingo control panel command.
  /// </summary>
  public abstract class ControlPanelCommand : FlamingoCommand
  {
    /// <summary>
    /// Every control panel command requires Flamingo to be the current renderer and requires a
    /// licence.
    /// </summary>
    protected ControlPanelCommand()
      : base(true, true)
    {
    }

    /// <summary>
    /// Shared helper methods used to show, hide or toggle the visibility of the flamingo control panel.
    /// </summary>
    internal static Result Helper(Mode mode)
    {
      Guid flamingoPanelId;
      // The toggle decision is taken once, from the Flamingo panel's state, so every panel in the
      // list opens or closes together.
      bool flamingoPanelVisible = FlamingonXtPlugIn.GetControlPanelVisibilityState(out flamingoPanelId);
      Guid[] panelIds = new[]
        {
          PanelIds.Materials,
          PanelIds.Environment,
          PanelIds.Libraries,
          PanelIds.GroundPlane,
          flamingoPanelId
        };

      // Starts from the dock bar that holds the Materials panel, so the other panels open beside
      // it when it is already docked.
      Guid dockBarId = Panels.PanelDockBar(panelIds[0]);
      foreach (Guid panelId in panelIds)
      {
        switch (mode)
        {
          case Mode.Show:
            OpenPanel(ref dockBarId, panelId);
            break;
          case Mode.Hide:
            Panels.ClosePanel(panelId);
            break;
          default:
            // When toggling, all five panels follow the Flamingo panel's visibility, even if some
            // of them were already in the other state.
            if (flamingoPanelVisible)
            {
              Panels.ClosePanel(panelId);
            }
            else
            {
              OpenPanel(ref dockBarId, panelId);
            }
            break;
        }
      }

      // Reopening the first panel brings it to the front of its dock bar, so Materials ends up
      // active after the loop.
      if (Panels.GetOpenPanelIds().Contains(panelIds[0]))
      {
        Panels.OpenPanel(panelIds[0]);
      }

      return Result.Success;
    }

    /// <summary>
    /// Helper to open a panel docked with the last particular panel opened.
    /// </summary>
    private static void OpenPanel(ref /*input*/ /*output*/ Guid dockBarId, Guid panelId)
    {
      // The first open panel found sets the dock bar for later panels, but only while no dock bar
      // has been chosen yet.
      if (Panels.GetOpenPanelIds().Contains(panelId) && (dockBarId == Guid.Empty))
      {
        dockBarId = Panels.PanelDockBar(panelId);
        if (dockBarId != Guid.Empty)
        {
          // The panel is already docked, so it stays where it is and its dock bar becomes the
          // target for the rest.
          return;
        }
      }

      // The returned dock bar is passed back through the ref argument, so each later panel docks
      // with the one opened before it.
      dockBarId = Panels.OpenPanel(dockBarId, panelId);
    }

    /// <summary>
    /// Command option for ShowHidePanel helper
    /// </summary>
    internal enum Mode
    {
      /// <summary>
      /// The values 0 to 2 are kept explicit; any value other than Show or Hide is handled as a
      /// toggle.
      /// </summary>
      Show = 0,
      Hide = 1,
      Toggle = 2
    }
  }

  #endregion
}

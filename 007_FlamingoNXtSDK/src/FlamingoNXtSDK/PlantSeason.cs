/*
 * Plant seasons numbered 0 to 6, plus FromDocument at -1, the season the parameterless Plant
 * constructor assigns.
 */
namespace FlamingoNXtSDK
{
  [System.Runtime.InteropServices.GuidAttribute("080F26CE-CF71-4D0F-AD3F-2D9A7CB24170")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum PlantSeason
  {
    FromDocument = -1,
    EarlySpring = 0,
    Spring = 1,
    LateSpring = 2,
    Summer = 3,
    LateSummer = 4,
    Autumn = 5,
    Winter = 6
  }
}

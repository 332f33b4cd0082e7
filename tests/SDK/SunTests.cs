using System;
using FlamingoNXtSDK;
using Xunit;

namespace Flamingo.Tests.SDK
{
  public class SunTests
  {
    [Fact]
    public void ConstructorClampsOutOfRangeValues()
    {
      var sun = new Sun(true, 270f, -100f, 48.8f, 2.3f, -10f, new DateTime(2018, 6, 21, 12, 0, 0), 1f, false, 1.5f, 0.5f, -1f, 9);
      Assert.Equal(180f, sun.Azimuth);
      Assert.Equal(-90f, sun.Altitude);
      Assert.Equal(0f, sun.North);
      Assert.Equal(1f, sun.Intensity);
      Assert.Equal(0f, sun.Cloudiness);
      Assert.Equal(7, sun.Channel);
      Assert.Equal(48.8f, sun.Latitude);
    }
  }
}

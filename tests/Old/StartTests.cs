using System;
using Xunit;

namespace Flamingo.Tests.Old
{
  // 006 starts in the host stand-in: OnLoadPlugIn runs its steps and registers its SDK.
  public class StartTests
  {
    [Fact]
    public void LoadsPrintsItsVersionAndItsSdkIsTheInternalSdk()
    {
      Old006Session session = Old006Session.Start();
      try
      {
        Assert.Equal("Success", session.LoadResult);
        Assert.Contains("Loading Flamingo nXt Version 3.0.0.0, Date Built ", session.Output);
        Assert.Equal("FlamingoNXtNet.InternalSDK", session.SdkTypeName);
      }
      finally
      {
        Old006Session.Stop(session);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.ModelDesk.RoadGenerator.PluginDefinition;
using torneTec.ModelDesk.RoadGenerator.PluginHost;
using Xunit;

namespace PluginHost.Tests
{
  public class PluginHostTests : IDisposable
  {
    private List<PLUGIN_MESSAGE> m_Messages = new List<PLUGIN_MESSAGE>();

    public PluginHostTests()
    {
      MessageManager.Instance.MessageSubmitted += m_Messages.Add;
    }

    public void Dispose()
    {
      MessageManager.Instance.MessageSubmitted -= m_Messages.Add;
    }

    [Fact]
    public void SubmitMessageHandsTheMatchingMessageToListeners()
    {
      ImportHost lHost = new ImportHost();
      PluginInformation lData = new PluginInformation("P");
      lHost.SubmitMessage(lData, "a", MessageTypes.Information);
      lHost.SubmitMessage(lData, "b", MessageTypes.Warning);
      lHost.SubmitMessage(lData, "c", MessageTypes.Error);

      Assert.Equal(new[] { typeof(PLUGIN_INFO_MESSAGE), typeof(PLUGIN_WARNING_MESSAGE), typeof(PLUGIN_ERROR_MESSAGE) },
        m_Messages.ConvertAll(lMessage => lMessage.GetType()));
      Assert.Equal("Pa Pb Pc", string.Join(" ", m_Messages.ConvertAll(lMessage => lMessage.PluginName + lMessage.Text)));
    }
  }
}

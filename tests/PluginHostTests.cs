/*
 * xUnit tests of the plugin host covering message routing by type, loading the sample plugin's
 * .dll from a folder, file matching, indexer bounds and unloading. Each test instance collects the
 * messages submitted through the shared MessageManager. It subscribes in the constructor and
 * unsubscribes in Dispose, so the instance stops collecting once its test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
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

    /// <summary>
    /// A fresh folder that holds a copy of the sample plugin's .dll
    /// </summary>
    private static string PluginFolder()
    {
      // A new temporary folder per call keeps each test's plugins apart; the copy requires
      // SamplePlugin.dll to sit in the test output folder.
      string lFolder = Directory.CreateTempSubdirectory().FullName;
      File.Copy(Path.Combine(AppContext.BaseDirectory, "SamplePlugin.dll"), Path.Combine(lFolder, "SamplePlugin.dll"));
      return lFolder;
    }

    private static ImportHost LoadedHost()
    {
      ImportHost lHost = new ImportHost();
      Assert.True(lHost.LoadPluginsFromDirectory(PluginFolder()));
      return lHost;
    }

    /// <summary>
    /// Minimal plugin with settable Data, so several can share one PluginInformation, and a flag
    /// that records whether Dispose ran.
    /// </summary>
    private class FakePlugin : IPluginBasic
    {
      public PluginInformation Data { get; set; }
      public bool Disposed;
      public bool Initialize(IHost Host) { return true; }
      public void Dispose() { Disposed = true; }
    }

    [Fact]
    public void SubmitMessageHandsTheMatchingMessageToListeners()
    {
      ImportHost lHost = new ImportHost();
      PluginInformation lData = new PluginInformation("P");
      lHost.SubmitMessage(lData, "a", MessageTypes.Information);
      lHost.SubmitMessage(lData, "b", MessageTypes.Warning);
      lHost.SubmitMessage(lData, "c", MessageTypes.Error);

      // One message per call, in submission order, with its class picked by MessageTypes:
      // Information, Warning and Error give the info, warning and error classes.
      Assert.Equal(new[] { typeof(PLUGIN_INFO_MESSAGE), typeof(PLUGIN_WARNING_MESSAGE), typeof(PLUGIN_ERROR_MESSAGE) },
        m_Messages.ConvertAll(lMessage => lMessage.GetType()));
      Assert.Equal("Pa Pb Pc", string.Join(" ", m_Messages.ConvertAll(lMessage => lMessage.PluginName + lMessage.Text)));
    }

    [Fact]
    public void LoadPluginsFromDirectoryLoadsPluginsAndSkipsBrokenFiles()
    {
      string lFolder = PluginFolder();
      // A .dll that is not an assembly must be skipped without failing the load, which leaves only
      // the CSV plugin.
      File.WriteAllText(Path.Combine(lFolder, "broken.dll"), "no assembly");
      ImportHost lHost = new ImportHost();
      Assert.True(lHost.LoadPluginsFromDirectory(lFolder));
      Assert.Equal("CSV import", Assert.Single(lHost.AvailablePlugins).Data.Name);

      ImportHost lEmptyHost = new ImportHost();
      // Loading reports false both for a missing folder and for an existing folder without
      // plugins.
      Assert.False(lEmptyHost.LoadPluginsFromDirectory(Path.Combine(lFolder, "missing")));
      Assert.False(lEmptyHost.LoadPluginsFromDirectory(Directory.CreateTempSubdirectory().FullName));
      Assert.Empty(lEmptyHost.AvailablePlugins);
    }

    [Fact]
    public void ImportHostFindsThePluginsThatCanHandleAFile()
    {
      ImportHost lHost = LoadedHost();
      Assert.True(lHost.CanAtLeastOnePluginsHandleFile("roads.csv"));
      Assert.Single(lHost.GetAllPluginsThatCanHandleFile("roads.csv"));
      Assert.False(lHost.CanAtLeastOnePluginsHandleFile("notes.txt"));
      Assert.Empty(lHost.GetAllPluginsThatCanHandleFile("notes.txt"));
    }

    [Fact]
    public void IndexerOutsideTheRangeThrows()
    {
      ImportHost lHost = LoadedHost();
      // With one plugin loaded, only index 0 is valid, so both neighbouring indexes throw.
      Assert.Throws<IndexOutOfRangeException>(() => lHost[-1]);
      Assert.Throws<IndexOutOfRangeException>(() => lHost[1]);
    }

    [Fact]
    public void UnloadDisposesThePluginsAndEmptiesTheList()
    {
      Predicate<PLUGIN_MESSAGE> lDisposed = lMessage => lMessage.Text == "disposed";
      ImportHost lHost = LoadedHost();
      // Unloading null returns true but leaves the list unchanged and disposes nothing.
      Assert.True(lHost.UnloadPlugin(null));
      Assert.Single(lHost.AvailablePlugins);
      Assert.False(m_Messages.Exists(lDisposed));
      Assert.True(lHost.UnloadPlugin(lHost[0]));
      Assert.Empty(lHost.AvailablePlugins);
      Assert.Single(m_Messages.FindAll(lDisposed));

      ImportHost lAllHost = LoadedHost();
      lAllHost.UnloadAllPlugin();
      Assert.Empty(lAllHost.AvailablePlugins);
      // Two in total: one from the plugin unloaded on its own above and one from the plugin that
      // UnloadAllPlugin disposed.
      Assert.Equal(2, m_Messages.FindAll(lDisposed).Count);
    }

    [Fact]
    public void UnloadPluginRemovesThePluginItDisposed()
    {
      PluginHost<FakePlugin> lHost = new PluginHost<FakePlugin>();
      PluginInformation lData = new PluginInformation("Shared");
      // Both plugins share the same Data and differ only as instances. After the second is
      // unloaded, the plugin still listed must be the first one, which was not disposed.
      lHost.AvailablePlugins.Add(new FakePlugin { Data = lData });
      lHost.AvailablePlugins.Add(new FakePlugin { Data = lData });

      lHost.UnloadPlugin(lHost[1]);

      Assert.DoesNotContain(lHost.AvailablePlugins, lPlugin => lPlugin.Disposed);
    }
  }
}

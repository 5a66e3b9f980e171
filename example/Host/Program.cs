/*
 * Loads the import plugins found next to the executable and prints their names. For each
 * command-line path it then prints every plugin that claims the path, or a note that none does,
 * and finally unloads all plugins.
 */
using System;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.ModelDesk.RoadGenerator.PluginDefinition;
using torneTec.ModelDesk.RoadGenerator.PluginHost;

namespace Host
{
  /// <summary>
  /// Console host that loads the import plugins of its own folder
  /// </summary>
  class Program
  {
    static void Main(string[] Args)
    {
      ImportHost lHost = new ImportHost();
      // Subscribed before loading so that messages submitted while plugins load are printed too;
      // the class name tells information, warning and error apart.
      MessageManager.Instance.MessageSubmitted += lMessage =>
        Console.WriteLine("{0} from {1}: {2}", lMessage.GetType().Name, lMessage.PluginName, lMessage.Text);

      lHost.LoadPluginsFromDirectory(AppContext.BaseDirectory);
      for (int lIndex = 0; lIndex < lHost.AvailablePlugins.Count; lIndex++)
      {
        Console.WriteLine("Loaded plugin: {0}", lHost[lIndex].Data.Name);
      }

      foreach (string lFile in Args)
      {
        if (lHost.CanAtLeastOnePluginsHandleFile(lFile))
        {
          foreach (IPluginConvertFile lPlugin in lHost.GetAllPluginsThatCanHandleFile(lFile))
          {
            Console.WriteLine("{0}: {1}", lFile, lPlugin.Data.Name);
          }
        }
        else
        {
          Console.WriteLine("{0}: no plugin can handle it", lFile);
        }
      }

      lHost.UnloadAllPlugin();
    }
  }
}

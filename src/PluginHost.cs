using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using torneTec.ModelDesk.RoadGenerator.Messages;
using torneTec.ModelDesk.RoadGenerator.PluginDefinition;

namespace torneTec.ModelDesk.RoadGenerator.PluginHost
{
  /// <summary>
  /// Basic class to get plugins work
  /// </summary>
  public class PluginHost<T> : IHost where T : IPluginBasic
  {
    #region "Attributes"

    private string m_TempPath;
    private string m_ModelDeskPath;
    private List<T> m_AvailablePlugins;

    #endregion

    #region "Properties"

    public List<T> AvailablePlugins
    {
      get { return m_AvailablePlugins; }
    }

    /// <summary>
    /// Returns the temp path 
    /// </summary>
    public string TempPath
    {
      get
      {
        return m_TempPath;
      }
      set
      {
        if (value != m_TempPath)
        {
          m_TempPath = value;
        }
      }
    }

    /// <summary>
    /// Returns the path to ModelDesk if available
    /// </summary>
    public string ModelDeskPath
    {
      get
      {
        return m_ModelDeskPath;
      }
      set
      {
        if (value != m_ModelDeskPath)
        {
          m_ModelDeskPath = value;
        }
      }
    }

    #endregion

    #region "Initialization"

    public PluginHost()
    {
      m_AvailablePlugins = new List<T>();
      // Defaults to the user temp folder; ModelDeskPath stays null until set.
      m_TempPath = Path.GetTempPath();
      m_ModelDeskPath = null;
    }

    #endregion

    #region "IHost Interface"

    public void SubmitMessage(PluginInformation Data, string Message, MessageTypes MessageType)
    {
      switch (MessageType)
      {
        case MessageTypes.Information:
          // Data.Name is read for every type; a message type outside these three is dropped.
          MessageManager.Instance.Submit(new PLUGIN_INFO_MESSAGE(Data.Name, Message));
          break;
        case MessageTypes.Warning:
          MessageManager.Instance.Submit(new PLUGIN_WARNING_MESSAGE(Data.Name, Message));
          break;
        case MessageTypes.Error:
          MessageManager.Instance.Submit(new PLUGIN_ERROR_MESSAGE(Data.Name, Message));
          break;
      }
    }

    #endregion

    #region "Operations"

    /// <summary>
    /// Loads all plugins of type T that are found in the .dll files of the directory
    /// </summary>
    public bool LoadPluginsFromDirectory(string DirectoryPath)
    {      
      if (!Directory.Exists(DirectoryPath))
      {
        return false;
      }

      bool lSuccess = false;

      //Load all available .dll files
      string[] lDllList = Directory.GetFiles(DirectoryPath, "*.dll");

      foreach (string lDll in lDllList)
      {
        try
        {
          Assembly lLibrary = Assembly.LoadFrom(lDll);
          Type[] lTypes = lLibrary.GetTypes();

          T lConcretePlugin = default(T);

          //Search for every class that implements the interface that was specified in <T>
          foreach(Type lType in lTypes)
          {
            if (lType.IsPublic && !lType.IsAbstract && lType.IsClass)
            {
              // The interface is matched by full name, ignoring case, so a plugin built against
              // its own copy of the interface assembly still matches by name; the cast below can
              // still fail if the type identities differ.
              Type lInterface = lType.GetInterface(typeof(T).FullName, true);
              if (lInterface != null)
              {
                lConcretePlugin = (T)Activator.CreateInstance(lType);
                // A plugin whose Initialize returns false is dropped without Dispose being called.
                if (lConcretePlugin.Initialize(this))
                {
                  // True as soon as one plugin in any file initializes, even if every other file
                  // fails.
                  lSuccess = true;
                  AvailablePlugins.Add(lConcretePlugin);
                }
              }
            }
          }
        }
        catch
        {
          // Any failure in one library (bad image, missing dependency, failed cast or Initialize
          // throwing) skips the rest of that file only; plugins already added from it stay loaded.
          continue;
        }
      }

      return lSuccess;
    }

    /// <summary>
    /// Unloads all plugins inside the host
    /// </summary>
    public void UnloadAllPlugin()
    {
      foreach (T lPlugin in AvailablePlugins)
      {
        lPlugin.Dispose();
      }

      // Every plugin is disposed before the list is emptied, so no disposed plugin stays reachable
      // through the host.
      m_AvailablePlugins.Clear();
    }

    /// <summary>
    /// Unloads a single plugin from the host
    /// </summary>
    public bool UnloadPlugin(T PluginToUnload)
    {
      //Do nothing if the argument is null
      if (PluginToUnload == null)
      {
        // A null argument counts as success; the method never returns false.
        return true;
      }
      //Try to unload the specified plugin
      else
      {
        foreach (T Plugin in AvailablePlugins)
        {
          // Plugins are matched by reference equality of their Data unless its type overloads ==,
          // so a different instance with equal Data is not found.
          if (Plugin.Data == PluginToUnload.Data)
          {
            Plugin.Dispose();
            // Removing inside the foreach is only allowed because of the break right after it;
            // the disposed Plugin is the one removed.
            m_AvailablePlugins.Remove(Plugin);
            break;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Allows the user to access specified plugins by index
    /// </summary>
    public T this[int Index]
    {
      get
      {
        // Checked here so callers get IndexOutOfRangeException rather than the list's
        // ArgumentOutOfRangeException.
        if (Index < 0 || Index >= AvailablePlugins.Count)
        {
          throw new IndexOutOfRangeException();
        }
        else
        {
          return AvailablePlugins[Index];
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Special plugin host for import plugins
  /// </summary>
  public class ImportHost : PluginHost<IPluginConvertFile>
  {
    /// <summary>
    /// Checks if at least one plugin can handle the file
    /// </summary>
    public bool CanAtLeastOnePluginsHandleFile(string FilePath)
    {
      bool lSuccess = false;
      // Every plugin is asked even after a match, so CanHandleFile runs once per plugin.
      foreach (IPluginConvertFile lPlugin in AvailablePlugins)
      {
        if (lPlugin.CanHandleFile(FilePath))
        {
          lSuccess = true;
        }
      }

      return lSuccess;
    }

    /// <summary>
    /// Checks every plugin if it can handle the specified file
    /// </summary>
    public List<IPluginConvertFile> GetAllPluginsThatCanHandleFile(string FilePath)
    {
      List<IPluginConvertFile> lPlugins = new List<IPluginConvertFile>();

      foreach (IPluginConvertFile lPlugin in AvailablePlugins)
      {
        if (lPlugin.CanHandleFile(FilePath))
        {
          lPlugins.Add(lPlugin);
        }
      }

      return lPlugins;
    }
  }
}

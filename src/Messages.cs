using System;

namespace torneTec.ModelDesk.RoadGenerator.Messages
{
  /// <summary>
  /// Common base of the messages that plugins submit
  /// </summary>
  public class PLUGIN_MESSAGE
  {
    #region "Attributes"

    private string m_PluginName;
    private string m_Text;

    #endregion

    #region "Properties"

    /// <summary>
    /// Returns the name of the plugin that submitted the message
    /// </summary>
    public string PluginName
    {
      get { return m_PluginName; }
    }

    /// <summary>
    /// Returns the message text
    /// </summary>
    public string Text
    {
      get { return m_Text; }
    }

    #endregion

    #region "Initialization"

    public PLUGIN_MESSAGE(string PluginName, string Text)
    {
      m_PluginName = PluginName;
      m_Text = Text;
    }

    #endregion
  }

  public class PLUGIN_INFO_MESSAGE : PLUGIN_MESSAGE
  {
    public PLUGIN_INFO_MESSAGE(string PluginName, string Text) : base(PluginName, Text) { }
  }

  public class PLUGIN_WARNING_MESSAGE : PLUGIN_MESSAGE
  {
    public PLUGIN_WARNING_MESSAGE(string PluginName, string Text) : base(PluginName, Text) { }
  }

  public class PLUGIN_ERROR_MESSAGE : PLUGIN_MESSAGE
  {
    public PLUGIN_ERROR_MESSAGE(string PluginName, string Text) : base(PluginName, Text) { }
  }

  /// <summary>
  /// Hands every submitted message to the listeners of MessageSubmitted
  /// </summary>
  public class MessageManager
  {
    #region "Attributes"

    private static readonly MessageManager m_Instance = new MessageManager();

    #endregion

    #region "Properties"

    /// <summary>
    /// Returns the one shared manager
    /// </summary>
    public static MessageManager Instance
    {
      get { return m_Instance; }
    }

    /// <summary>
    /// Raised for every submitted message
    /// </summary>
    public event Action<PLUGIN_MESSAGE> MessageSubmitted;

    #endregion

    #region "Operations"

    public void Submit(PLUGIN_MESSAGE Message)
    {
      MessageSubmitted?.Invoke(Message);
    }

    #endregion
  }
}

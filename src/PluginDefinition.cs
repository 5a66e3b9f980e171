namespace torneTec.ModelDesk.RoadGenerator.PluginDefinition
{
  /// <summary>
  /// Kinds of message a plugin can submit to its host
  /// </summary>
  public enum MessageTypes
  {
    Information,
    Warning,
    Error
  }

  /// <summary>
  /// What a plugin tells about itself
  /// </summary>
  public class PluginInformation
  {
    #region "Attributes"

    private string m_Name;

    #endregion

    #region "Properties"

    /// <summary>
    /// Returns the name of the plugin
    /// </summary>
    public string Name
    {
      get { return m_Name; }
    }

    #endregion

    #region "Initialization"

    public PluginInformation(string Name)
    {
      m_Name = Name;
    }

    #endregion
  }

  /// <summary>
  /// The host that a plugin reports to
  /// </summary>
  public interface IHost
  {
    void SubmitMessage(PluginInformation Data, string Message, MessageTypes MessageType);
  }

  /// <summary>
  /// Basic contract of every plugin
  /// </summary>
  public interface IPluginBasic
  {
    PluginInformation Data { get; }

    bool Initialize(IHost Host);

    void Dispose();
  }

  /// <summary>
  /// Plugin that converts files it can handle
  /// </summary>
  public interface IPluginConvertFile : IPluginBasic
  {
    bool CanHandleFile(string FilePath);
  }
}
